/*
 * Avalonia user control code-behind whose constructor just loads the control's XAML-defined
 * layout.
 */
using Avalonia.Controls;
using Dravario.UI.Controls;

namespace LINCam_Capture.Views
{
    public partial class MainCanvas : UserControl
    {
        public MainCanvas()
        {
            InitializeComponent();
        }
    }
}
