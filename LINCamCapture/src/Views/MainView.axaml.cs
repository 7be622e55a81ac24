/*
 * Avalonia user control whose constructor loads its XAML-declared layout via InitializeComponent.
 */
using Avalonia;
using Avalonia.Controls;

namespace LINCam_Capture.Views;

public partial class MainView : UserControl
{
    public MainView()
    {
        InitializeComponent();
    }
}
