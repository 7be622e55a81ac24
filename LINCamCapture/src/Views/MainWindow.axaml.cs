/*
 * Avalonia window whose constructor builds its XAML-declared content through InitializeComponent.
 */
using Avalonia.Controls;

namespace LINCam_Capture.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
