// Stand-in for the maker's UI library, written for this project: the recording pane, bound by name to a DotPhotonsRecorderViewModel.
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Dravario.UI.Controls;

namespace Dravario.UI
{
    public class DotPhotonsRecorder : UserControl
    {
        public DotPhotonsRecorder()
        {
            var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,*"), RowDefinitions = new RowDefinitions("Auto,Auto,Auto,Auto,Auto,Auto,Auto,Auto") };
            int row = 0;
            void Add(string label, Control c)
            {
                var l = new TextBlock { Text = label, Margin = new Avalonia.Thickness(0, 2, 8, 2), VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(l, row); Grid.SetRow(c, row++); Grid.SetColumn(c, 1);
                grid.Children.Add(l); grid.Children.Add(c);
            }
            TextBlock Value(string path) => new TextBlock { [!TextBlock.TextProperty] = new Binding(path), VerticalAlignment = VerticalAlignment.Center };
            Binding TwoWay(string path) => new Binding(path) { Mode = BindingMode.TwoWay };

            Add("File", Value("FileName"));
            Add("Number", Value("FileNumberFormatted"));
            Add("Photons", Value("FilePhotonCountFormatted"));
            Add("Time", Value("AcquisitionTime"));

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4 };
            buttons.Children.Add(new Button { Name = "BrowseButton", Content = "Browse", [!Button.CommandProperty] = new Binding("Browse_ClickedCommand") });
            buttons.Children.Add(new ToggleButton
            {
                Name = "RecordButton", Content = "Record",
                [!ToggleButton.IsCheckedProperty] = TwoWay("IsRecording"),
                [!IsEnabledProperty] = new Binding("CanStartRecording"),
            });
            Add("", buttons);

            var chunk = new StackPanel { Orientation = Orientation.Horizontal, Spacing = 4 };
            chunk.Children.Add(new CommandTextBox
            {
                ReactMouseWheel = true, MinWidth = 80,
                [!CommandTextBox.ProxyTextProperty] = new Binding("ChunkTimeString"),
                [!CommandTextBox.CommandProperty] = new Binding("ParseTimeStringCommand"),
                [!CommandTextBox.IncrementCommandProperty] = new Binding("IncrementChunkTimeCommand"),
                [!CommandTextBox.DecrementCommandProperty] = new Binding("DecrementChunkTimeCommand"),
            });
            chunk.Children.Add(new Button { Content = "+", [!Button.CommandProperty] = new Binding("IncrementChunkTimeCommand") });
            chunk.Children.Add(new Button { Content = "-", [!Button.CommandProperty] = new Binding("DecrementChunkTimeCommand") });
            Add("Chunk", chunk);

            Add("", new CheckBox { Content = "Chunk after chunk", [!ToggleButton.IsCheckedProperty] = TwoWay("ChunkRecord") });
            Add("", new CheckBox { Content = "Recover after connection loss", [!ToggleButton.IsCheckedProperty] = TwoWay("RecoverAfterConnectionLoss") });
            Content = grid;
        }
    }
}
