/*
 * Avalonia user control whose constructor loads its XAML-defined layout through
 * InitializeComponent.
 */
using Avalonia.Controls;

namespace LINCam_Capture.Views;

public partial class Plots0Ctrl : UserControl
{
    public Plots0Ctrl()
    {
        InitializeComponent();
    }
}
