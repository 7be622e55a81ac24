// Stand-in for the maker's UI library, written for this project: a simple line plot with wheel zoom and drag pan on X.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;

namespace Dravario.UI.Controls
{
    public class TwoDPlot : Control
    {
        public static readonly StyledProperty<IEnumerable<PlotItem>?> PlotItemsProperty = AvaloniaProperty.Register<TwoDPlot, IEnumerable<PlotItem>?>(nameof(PlotItems));
        public static readonly StyledProperty<AxisRange> XRangeProperty = AvaloniaProperty.Register<TwoDPlot, AxisRange>(nameof(XRange), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<AxisRange> YRangeProperty = AvaloniaProperty.Register<TwoDPlot, AxisRange>(nameof(YRange));
        public static readonly StyledProperty<AxisRange> PanZoomConstraintsXProperty = AvaloniaProperty.Register<TwoDPlot, AxisRange>(nameof(PanZoomConstraintsX));
        public static readonly StyledProperty<bool> EnableZoomYProperty = AvaloniaProperty.Register<TwoDPlot, bool>(nameof(EnableZoomY));
        public static readonly StyledProperty<bool> EnablePanYProperty = AvaloniaProperty.Register<TwoDPlot, bool>(nameof(EnablePanY));
        public static readonly StyledProperty<bool> ShowLegendProperty = AvaloniaProperty.Register<TwoDPlot, bool>(nameof(ShowLegend));
        public static readonly StyledProperty<bool> ZoomXSecondaryWheelProperty = AvaloniaProperty.Register<TwoDPlot, bool>(nameof(ZoomXSecondaryWheel));

        public IEnumerable<PlotItem>? PlotItems { get => GetValue(PlotItemsProperty); set => SetValue(PlotItemsProperty, value); }
        public AxisRange XRange { get => GetValue(XRangeProperty); set => SetValue(XRangeProperty, value); }
        public AxisRange YRange { get => GetValue(YRangeProperty); set => SetValue(YRangeProperty, value); }
        public AxisRange PanZoomConstraintsX { get => GetValue(PanZoomConstraintsXProperty); set => SetValue(PanZoomConstraintsXProperty, value); }
        public bool EnableZoomY { get => GetValue(EnableZoomYProperty); set => SetValue(EnableZoomYProperty, value); }
        public bool EnablePanY { get => GetValue(EnablePanYProperty); set => SetValue(EnablePanYProperty, value); }
        public bool ShowLegend { get => GetValue(ShowLegendProperty); set => SetValue(ShowLegendProperty, value); }
        /// <summary>When true, X zooms with the horizontal (secondary) wheel instead of the vertical one.</summary>
        public bool ZoomXSecondaryWheel { get => GetValue(ZoomXSecondaryWheelProperty); set => SetValue(ZoomXSecondaryWheelProperty, value); }

        static readonly IBrush[] Colors = { Brushes.DeepSkyBlue, Brushes.Orange, Brushes.LimeGreen, Brushes.Magenta, Brushes.Yellow };
        static readonly IBrush Back = new SolidColorBrush(Color.FromRgb(0x14, 0x14, 0x14));
        static readonly IPen Frame = new Pen(Brushes.Gray, 1);
        Point? _drag;

        static TwoDPlot() => AffectsRender<TwoDPlot>(PlotItemsProperty, XRangeProperty, YRangeProperty, PanZoomConstraintsXProperty,
            EnableZoomYProperty, EnablePanYProperty, ShowLegendProperty, ZoomXSecondaryWheelProperty);

        public TwoDPlot() => ClipToBounds = true;

        Rect Area => new Rect(50, 6, Math.Max(1, Bounds.Width - 58), Math.Max(1, Bounds.Height - 26));

        // A range with Max <= Min falls back to the data extent on that axis.
        AxisRange Eff(AxisRange r, bool x)
        {
            if (r.Max > r.Min) return r;
            var v = (PlotItems ?? Enumerable.Empty<PlotItem>()).SelectMany(p => x ? p.X : p.Y).Where(double.IsFinite).ToList();
            return v.Count == 0 || v.Max() <= v.Min() ? new AxisRange(0, 1) : new AxisRange(v.Min(), v.Max());
        }

        static string Fmt(double v) => v.ToString("G4", CultureInfo.InvariantCulture);
        static FormattedText Text(string s, IBrush b) => new FormattedText(s, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, Typeface.Default, 10, b);

        public override void Render(DrawingContext ctx)
        {
            ctx.FillRectangle(Back, new Rect(Bounds.Size));
            Rect a = Area;
            AxisRange xr = Eff(XRange, true), yr = Eff(YRange, false);
            double Px(double x) => a.X + (x - xr.Min) / (xr.Max - xr.Min) * a.Width;
            double Py(double y) => a.Bottom - (y - yr.Min) / (yr.Max - yr.Min) * a.Height;

            for (int i = 0; i <= 4; i++)
            {
                double xv = xr.Min + (xr.Max - xr.Min) * i / 4, yv = yr.Min + (yr.Max - yr.Min) * i / 4;
                var tx = Text(Fmt(xv), Brushes.LightGray);
                ctx.DrawLine(Frame, new Point(Px(xv), a.Bottom), new Point(Px(xv), a.Bottom + 4));
                ctx.DrawText(tx, new Point(Math.Clamp(Px(xv) - tx.Width / 2, 0, Bounds.Width - tx.Width), a.Bottom + 5));
                var ty = Text(Fmt(yv), Brushes.LightGray);
                ctx.DrawLine(Frame, new Point(a.X - 4, Py(yv)), new Point(a.X, Py(yv)));
                ctx.DrawText(ty, new Point(a.X - 6 - ty.Width, Math.Clamp(Py(yv) - ty.Height / 2, 0, Bounds.Height - ty.Height)));
            }
            ctx.DrawRectangle(null, Frame, a);

            var items = (PlotItems ?? Enumerable.Empty<PlotItem>()).ToList();
            using (ctx.PushClip(a))
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var p = items[i];
                    var geo = new StreamGeometry();
                    using (var g = geo.Open())
                    {
                        bool open = false;
                        for (int k = 0; k < Math.Min(p.X.Length, p.Y.Length); k++)
                        {
                            if (!double.IsFinite(p.X[k]) || !double.IsFinite(p.Y[k])) continue;
                            var pt = new Point(Px(p.X[k]), Py(p.Y[k]));
                            if (open) g.LineTo(pt); else { g.BeginFigure(pt, false); open = true; }
                        }
                        if (open) g.EndFigure(false);
                    }
                    ctx.DrawGeometry(null, new Pen(Colors[i % Colors.Length], 1.2), geo);
                }
            }
            if (ShowLegend)
                for (int i = 0; i < items.Count; i++)
                {
                    var t = Text(items[i].Name, Colors[i % Colors.Length]);
                    ctx.DrawText(t, new Point(a.Right - t.Width - 6, a.Y + 4 + i * 14));
                }
        }

        // Zoom around value v by factor f (< 1 zooms in).
        static AxisRange Zoom(AxisRange r, double v, double f) => new AxisRange(v - (v - r.Min) * f, v + (r.Max - v) * f);

        AxisRange ConstrainX(AxisRange r)
        {
            var c = PanZoomConstraintsX;
            if (c.Max <= c.Min) return r;
            double w = Math.Min(r.Max - r.Min, c.Max - c.Min);
            double min = Math.Clamp(r.Min, c.Min, c.Max - w);
            return new AxisRange(min, min + w);
        }

        protected override void OnPointerWheelChanged(PointerWheelEventArgs e)
        {
            base.OnPointerWheelChanged(e);
            Rect a = Area;
            Point p = e.GetPosition(this);
            AxisRange xr = Eff(XRange, true), yr = Eff(YRange, false);
            double dx = ZoomXSecondaryWheel ? e.Delta.X : e.Delta.Y;
            if (dx != 0)
                SetCurrentValue(XRangeProperty, ConstrainX(Zoom(xr, xr.Min + (p.X - a.X) / a.Width * (xr.Max - xr.Min), dx > 0 ? 0.8 : 1.25)));
            if (EnableZoomY && e.Delta.Y != 0)
                SetCurrentValue(YRangeProperty, Zoom(yr, yr.Min + (a.Bottom - p.Y) / a.Height * (yr.Max - yr.Min), e.Delta.Y > 0 ? 0.8 : 1.25));
            e.Handled = true;
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            if (!e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) return;
            _drag = e.GetPosition(this);
            e.Pointer.Capture(this);
        }

        protected override void OnPointerMoved(PointerEventArgs e)
        {
            base.OnPointerMoved(e);
            if (_drag is not Point last) return;
            Point p = e.GetPosition(this);
            _drag = p;
            Rect a = Area;
            AxisRange xr = Eff(XRange, true), yr = Eff(YRange, false);
            double sx = -(p.X - last.X) / a.Width * (xr.Max - xr.Min);
            SetCurrentValue(XRangeProperty, ConstrainX(new AxisRange(xr.Min + sx, xr.Max + sx)));
            if (EnablePanY)
            {
                double sy = (p.Y - last.Y) / a.Height * (yr.Max - yr.Min);
                SetCurrentValue(YRangeProperty, new AxisRange(yr.Min + sy, yr.Max + sy));
            }
        }

        protected override void OnPointerReleased(PointerReleasedEventArgs e)
        {
            base.OnPointerReleased(e);
            _drag = null;
            e.Pointer.Capture(null);
        }
    }
}
