/*
 * Avalonia user control code-behind; construction only builds the visual tree from its XAML
 * markup.
 */
using Avalonia.Controls;
using Dravario.UI.Controls;

namespace LINCam_Capture.Views
{
    public partial class MainCanvasUsr : UserControl
    {
        public MainCanvasUsr()
        {
            InitializeComponent();
        }
    }
}
