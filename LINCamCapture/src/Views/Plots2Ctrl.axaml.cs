/*
 * Avalonia user control whose constructor only loads its layout from the paired markup.
 */
using Avalonia.Controls;

namespace LINCam_Capture.Views;

public partial class Plots2Ctrl : UserControl
{
    public Plots2Ctrl()
    {
        InitializeComponent();
    }
}
