// Stand-in for the maker's UI library, written for this project: a command text box, plot data types and a bitmap presenter.
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;

namespace Dravario.UI.Controls
{
    /// <summary>One line through the points (X[i], Y[i]).</summary>
    public record PlotItem(string Name, double[] X, double[] Y);

    public readonly record struct AxisRange(double Min, double Max);

    /// <summary>TextBox showing ProxyText; Enter runs Command with the typed text, the wheel runs Increment/DecrementCommand.</summary>
    public class CommandTextBox : TextBox
    {
        public static readonly StyledProperty<string?> ProxyTextProperty = AvaloniaProperty.Register<CommandTextBox, string?>(nameof(ProxyText));
        public static readonly StyledProperty<ICommand?> CommandProperty = AvaloniaProperty.Register<CommandTextBox, ICommand?>(nameof(Command));
        public static readonly StyledProperty<ICommand?> IncrementCommandProperty = AvaloniaProperty.Register<CommandTextBox, ICommand?>(nameof(IncrementCommand));
        public static readonly StyledProperty<ICommand?> DecrementCommandProperty = AvaloniaProperty.Register<CommandTextBox, ICommand?>(nameof(DecrementCommand));
        public static readonly StyledProperty<bool> ReactMouseWheelProperty = AvaloniaProperty.Register<CommandTextBox, bool>(nameof(ReactMouseWheel));

        public string? ProxyText { get => GetValue(ProxyTextProperty); set => SetValue(ProxyTextProperty, value); }
        public ICommand? Command { get => GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public ICommand? IncrementCommand { get => GetValue(IncrementCommandProperty); set => SetValue(IncrementCommandProperty, value); }
        public ICommand? DecrementCommand { get => GetValue(DecrementCommandProperty); set => SetValue(DecrementCommandProperty, value); }
        public bool ReactMouseWheel { get => GetValue(ReactMouseWheelProperty); set => SetValue(ReactMouseWheelProperty, value); }

        protected override Type StyleKeyOverride => typeof(TextBox);

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ProxyTextProperty) Text = ProxyText;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                Run(Command, Text);
                Text = ProxyText; // show the value the view model accepted
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnPointerWheelChanged(PointerWheelEventArgs e)
        {
            if (ReactMouseWheel && e.Delta.Y != 0)
            {
                Run(e.Delta.Y > 0 ? IncrementCommand : DecrementCommand, null);
                e.Handled = true;
                return;
            }
            base.OnPointerWheelChanged(e);
        }

        static void Run(ICommand? cmd, object? arg)
        {
            if (cmd != null && cmd.CanExecute(arg)) cmd.Execute(arg);
        }
    }

    /// <summary>Draws DataBitmap scaled to fit, aspect ratio kept, centred.</summary>
    public class BitmapPresenter : Control
    {
        public static readonly StyledProperty<Bitmap?> DataBitmapProperty = AvaloniaProperty.Register<BitmapPresenter, Bitmap?>(nameof(DataBitmap));
        public Bitmap? DataBitmap { get => GetValue(DataBitmapProperty); set => SetValue(DataBitmapProperty, value); }

        static BitmapPresenter() => AffectsRender<BitmapPresenter>(DataBitmapProperty);

        public override void Render(DrawingContext context)
        {
            var bmp = DataBitmap;
            if (bmp == null || bmp.Size.Width <= 0 || bmp.Size.Height <= 0) return;
            Size s = bmp.Size;
            double k = Math.Min(Bounds.Width / s.Width, Bounds.Height / s.Height);
            double w = s.Width * k, h = s.Height * k;
            context.DrawImage(bmp, new Rect(s), new Rect((Bounds.Width - w) / 2, (Bounds.Height - h) / 2, w, h));
        }
    }
}
