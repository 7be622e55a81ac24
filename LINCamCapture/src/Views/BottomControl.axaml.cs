/*
 * Avalonia user control code-behind whose constructor only loads its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using LINCam_Capture.ViewModels;
using Dravario.UI.Controls;

namespace LINCam_Capture.Views;

public partial class BottomControl : UserControl
{
    public BottomControl()
    {
        InitializeComponent();
    }
}
