/*
 * Sets up the control and gives its Recorder child a view model from the shared service container.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.DependencyInjection;
using LINCam_Capture.ViewModels;

namespace LINCam_Capture.Views
{
    public partial class CruiseControl : UserControl
    {
        public CruiseControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates Recorder; GetRequiredService throws
            // if no such view model is registered.
            Recorder.DataContext = Ioc.Default.GetRequiredService<DotPhotonsRecorderViewModel>();
        }
    }
}
