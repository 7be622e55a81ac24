// LINCam Capture's main view model: the camera's status and settings,
// the live view (image, 1D plots, integration window) fed from the client, and the kept values.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Dravario.Base.DAQ;
using Dravario.Base.Histogram;
using Dravario.DAQ.Enums;
using Dravario.DAQ.LINCamV4;
using Dravario.Proto.DAQ.LINCamV4;
using Dravario.UI.Controls;
using Google.Protobuf.Collections;
using LINCam_Capture.Configuration;
using LINCam_Capture.Models;
using Name1D = LINCam_Capture.Models.Histograms.Name1D;

namespace LINCam_Capture.ViewModels;

public partial class MainViewModel : ObservableObject
{
    /// <summary>
    /// Read once in the constructor to seed the kept values, and written back only by
    /// MirrorStateToConfig.
    /// </summary>
    private readonly LinCamCaptureConfiguration _config;
    /// <summary>
    /// Built over HistogramsModel, so whatever it fills or clears is what Refresh draws next.
    /// </summary>
    private readonly HistogramsFiller _filler;
    private readonly DispatcherTimer _timer;
    /// <summary>
    /// Restarted in each Tick, so the captured rate there covers only the time since the previous
    /// tick.
    /// </summary>
    private readonly Stopwatch _cpsWatch = Stopwatch.StartNew();
    private long _received;
    /// <summary>
    /// Starts true so the first tick draws before any data arrives. Data, display-setting changes,
    /// Clear and CPS-panel states set it, and Refresh resets it.
    /// </summary>
    private bool _dirty = true;

    public IClient Client { get; }
    public Histograms HistogramsModel { get; } = new();
    public TimeSeriesQueue<double, double> CpsQueue => HistogramsModel.CpsQueue;
    /// <summary>
    /// Six affine coefficients read by Transform. The constructor and MirrorStateToConfig clone the
    /// array, so edits here and in the configuration never reach each other.
    /// </summary>
    public float[] PositionTransform { get; set; }

    // device
    [ObservableProperty] private string _deviceUri;
    [ObservableProperty] private LinCamDeviceState _deviceState;
    [ObservableProperty] private string _systemSerialNumber = "";
    [ObservableProperty] private string _systemGuid;
    [ObservableProperty] private TimeSpan _upTime;
    [ObservableProperty] private double _mcpCps;
    [ObservableProperty] private double _tdcStopCps;
    [ObservableProperty] private double _capturedCpsValue;
    [ObservableProperty] private double _fpgaTmpr;
    [ObservableProperty] private double _detectorTmpr;
    [ObservableProperty] private bool _pcstatus;
    [ObservableProperty] private bool _tdcStartRisingSlope;
    [ObservableProperty] private bool _tdcStopRisingSlope;
    [ObservableProperty] private bool _pc;
    [ObservableProperty] private uint _cfdThresholdVal;
    [ObservableProperty] private uint _cfdZeroVal;
    [ObservableProperty] private double _timeOffsetS;
    [ObservableProperty] private int _fGenSel;

    // live view
    [ObservableProperty] private uint _timeBinningPs;
    [ObservableProperty] private bool _timeGateEnabled;
    [ObservableProperty] private int _timeGateA;
    [ObservableProperty] private int _timeGateB;
    [ObservableProperty] private int _selectedSpatialBinning;
    [ObservableProperty] private bool _intensityLog;
    /// <summary>
    /// Fraction of the highest pixel count at which ToBitmap turns white.
    /// </summary>
    [ObservableProperty] private double _intensityMax;
    [ObservableProperty] private WriteableBitmap? _mainImage;
    [ObservableProperty] private WriteableBitmap? _clbrImage;
    /// <summary>
    /// Selected casts this to Name1D, and Panel depends on that, so a change also raises the four
    /// IsPlotsNVisible properties.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsPlots0Visible), nameof(IsPlots1Visible), nameof(IsPlots2Visible), nameof(IsPlots3Visible))]
    private int _selectedOneDPlotIndex;
    [ObservableProperty] private bool _logY;
    /// <summary>
    /// A value of 0 means no rolling window, which is shown as ∞.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RollingDurationMsString))]
    private uint _rollingMs;

    // the four plot panels: 0 DeltaT, 1 A/Q1..Q12/ClbrDt, 2 RefDiff, 3 CPS
    [ObservableProperty] private IEnumerable<PlotItem> _histItems0 = [];
    [ObservableProperty] private IEnumerable<PlotItem> _histItems1 = [];
    [ObservableProperty] private IEnumerable<PlotItem> _histItems2 = [];
    [ObservableProperty] private IEnumerable<PlotItem> _histItems3 = [];
    [ObservableProperty] private AxisRange _histXRange0 = new(0, 4096);
    [ObservableProperty] private AxisRange _histXRange1 = new(0, 4096);
    /// <summary>
    /// Matches the -250 start Refresh gives RefDiff bins.
    /// </summary>
    [ObservableProperty] private AxisRange _histXRange2 = new(-250, 250);
    [ObservableProperty] private AxisRange _histXRange3; // empty: the data's extent
    [ObservableProperty] private AxisRange _histYRange0;
    [ObservableProperty] private AxisRange _histYRange1;
    [ObservableProperty] private AxisRange _histYRange2;
    [ObservableProperty] private AxisRange _histYRange3;
    public AxisRange HistXZoomConst0 { get; } = new(0, 4096);
    public AxisRange HistXZoomConst1 { get; } = new(0, 4096);
    public AxisRange HistXZoomConst2 { get; } = new(-250, 250);
    public AxisRange HistXZoomConst3 { get; }

    public int[] SpatialBinningItems { get; } = [256, 512, 1024, 2048, 4096];
    /// <summary>
    /// The names come in the enum's value order, and Selected casts the chosen list index straight
    /// to Name1D.
    /// </summary>
    public string[] OneDPlotItems { get; } = Enum.GetNames<Name1D>();
    public bool IsPlots0Visible => Panel == 0;
    public bool IsPlots1Visible => Panel == 1;
    public bool IsPlots2Visible => Panel == 2;
    public bool IsPlots3Visible => Panel == 3;
    public string RollingDurationMsString => RollingMs == 0 ? "∞" : $"{RollingMs} ms";
    public bool UiActive => true;
    public bool ServiceMode => _config.serviceMode;

    private Name1D Selected => (Name1D)SelectedOneDPlotIndex;
    /// <summary>
    /// A, every Q entry and ClbrDt share panel 1.
    /// </summary>
    private int Panel => Selected switch { Name1D.DeltaT => 0, Name1D.RefDiff => 2, Name1D.CPS => 3, _ => 1 };

    public MainViewModel()
    {
        // Both services must be registered first, because GetRequiredService throws otherwise.
        _config = Ioc.Default.GetRequiredService<LinCamCaptureConfiguration>();
        Client = Ioc.Default.GetRequiredService<IClient>();
        // Created before the settings below, because assigning a non-default TimeBinningPs or
        // RollingMs runs Clear, which uses the filler.
        _filler = new HistogramsFiller(HistogramsModel);
        var c = _config;
        PositionTransform = (float[])c.PositionTransform.Clone();
        TimeBinningPs = c.TimeBinningPs;
        TimeGateEnabled = c.TimeGateEnabled;
        TimeGateA = c.TimeGateA;
        TimeGateB = c.TimeGateB;
        SelectedSpatialBinning = c.SpatialBinning;
        IntensityLog = c.IntensityLog;
        IntensityMax = c.IntensityMax;
        SelectedOneDPlotIndex = c.SelectedOneDPlotIndex;
        LogY = c.LogY;
        RollingMs = c.RollingMs;

        // Attached before DeviceUri is set, because that assignment starts the connection.
        Client.DataReceived += OnData;
        Client.StateReceived += OnState;
        Client.ClientConnected += (_, uri) => DeviceState = uri is null ? LinCamDeviceState.Disconnected : LinCamDeviceState.Online;
        // The generated setter runs OnDeviceUriChanged only when the value differs from the
        // current null, so a null configured address starts no connection.
        DeviceUri = c.DeviceUri;
        // This overload starts the timer at once, and Tick then runs on the UI thread every 500 ms
        // at background priority.
        _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(500), DispatcherPriority.Background, (_, _) => Tick());
    }

    /// <summary>Copies the values kept across runs into the configuration.</summary>
    public void MirrorStateToConfig()
    {
        var c = _config;
        c.DeviceUri = DeviceUri;
        c.TimeBinningPs = TimeBinningPs;
        c.TimeGateEnabled = TimeGateEnabled;
        c.TimeGateA = TimeGateA;
        c.TimeGateB = TimeGateB;
        c.PositionTransform = (float[])PositionTransform.Clone();
        c.SpatialBinning = SelectedSpatialBinning;
        c.IntensityLog = IntensityLog;
        c.IntensityMax = IntensityMax;
        c.SelectedOneDPlotIndex = SelectedOneDPlotIndex;
        c.LogY = LogY;
        c.RollingMs = RollingMs;
    }

    /// <summary>
    /// Every new address reconnects. The Uri constructor throws on null or on a string that is not
    /// an absolute URI.
    /// </summary>
    partial void OnDeviceUriChanged(string value) => Client.Connect(new Uri(value));

    partial void OnFGenSelChanged(int value) => Client.Update(new Settings { FgenDivider = (uint)value });

    // Counts of different binnings do not mix; leaving the infinite window drops what it summed.
    partial void OnTimeBinningPsChanged(uint value) => Clear();

    /// <summary>
    /// Only leaving the infinite window clears the counts. Going from 0 to 100 ms clears them,
    /// while going from 100 to 200 ms, or from 100 ms to 0, keeps them.
    /// </summary>
    partial void OnRollingMsChanged(uint oldValue, uint newValue)
    {
        if (oldValue == 0)
            Clear();
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        // These properties only change how the present counts are drawn, so flagging dirty lets
        // the next Tick redraw without new data.
        if (e.PropertyName is nameof(SelectedSpatialBinning) or nameof(IntensityLog) or nameof(IntensityMax)
            or nameof(SelectedOneDPlotIndex) or nameof(LogY))
            _dirty = true;
    }

    /// <summary>The client's DataReceived handler (UI thread): maps the positions, fills the histograms.</summary>
    public void OnData(object? sender, DataPack pack)
    {
        // Counts raw events for the captured rate that Tick computes.
        _received += pack.Length;
        // Histograms receive the remapped positions, while the rest of the pack passes through
        // unchanged.
        _filler.Fill(Transform(pack), TimeBinningPs, RollingMs);
        _dirty = true;
    }

    private void OnState(object? sender, State state)
    {
        // A state without telemetry reads as empty, so rates, uptime and temperatures come out 0.
        // The trimming below makes room for t.CountMcp.Count new ticks: with 35,900 kept and 200
        // arriving, the 100 oldest are popped, and a batch above 36,000 empties the queue.
        var t = state.Telemetry ?? new Telemetry();
        // The CPS history (36000 entries) keeps the latest ticks: a full queue would take no more.
        while (CpsQueue.Count > 0 && CpsQueue.Count + t.CountMcp.Count > 36000)
            CpsQueue.Pop();
        _filler.FillStats(state);
        // A state changes only the CPS plot, so it forces a redraw only while that panel is shown.
        // The |= keeps a flag already set by data.
        _dirty |= IsPlots3Visible;
        var tickS = t.TelemetryTickPs * 1e-12;
        // The rate is the mean count per tick divided by the tick length in seconds. A 1e9 ps (1
        // ms) tick with counts averaging 50 gives 50,000 cps. No counts or a zero tick gives 0
        // instead of a division by zero.
        double Rate(RepeatedField<uint> counts) => counts.Count == 0 || tickS == 0 ? 0 : counts.Average(v => (double)v) / tickS;
        // Any state received marks the device online, whatever an earlier ClientConnected
        // reported.
        DeviceState = LinCamDeviceState.Online;
        SystemSerialNumber = state.Profile?.SerialNumber ?? "";
        SystemGuid = state.Profile?.SystemGuid ?? "";
        UpTime = TimeSpan.FromSeconds(t.Uptime);
        McpCps = Rate(t.CountMcp);
        TdcStopCps = Rate(t.CountTdcDetector);
        FpgaTmpr = t.FpgaTemperature.FirstOrDefault();
        DetectorTmpr = t.DetectorTemperature.FirstOrDefault();
        Pcstatus = t.PhotocathodeIsOn;
        var s = state.Settings ?? new Settings();
        TdcStartRisingSlope = s.TdcStartRise;
        TdcStopRisingSlope = s.TdcStopRise;
        Pc = s.PhotocathodeOn;
        CfdThresholdVal = s.CfdThreshold;
        CfdZeroVal = s.CfdZero;
        TimeOffsetS = s.VtacStartOffsetPs * 1e-12;
    }

    // x' = t0*x + t1*y + t2, y' = t3*x + t4*y + t5, kept within the 12-bit position range.
    private DataPack Transform(DataPack p)
    {
        var t = PositionTransform;
        // The identity transform returns the pack itself, skipping the copy.
        if (t.SequenceEqual([1f, 0, 0, 0, 1, 0]))
            return p;
        var x = new ushort[p.Length];
        var y = new ushort[p.Length];
        for (int i = 0; i < p.Length; i++)
        {
            // The value is computed in float, clamped, then truncated. With t = [1, 0, 10, 0, 1,
            // 0], x = 4090 becomes 4100 and is clamped to 4095.
            x[i] = (ushort)Math.Clamp(t[0] * p.X[i] + t[1] * p.Y[i] + t[2], 0, 4095);
            y[i] = (ushort)Math.Clamp(t[3] * p.X[i] + t[4] * p.Y[i] + t[5], 0, 4095);
        }
        // Only X and Y are new arrays; every other array is the input pack's own.
        return new DataPack
        {
            Length = p.Length, X = x, Y = y, A = p.A, Start = p.Start, Stop = p.Stop, Q = p.Q, Mark = p.Mark,
            GpinTime = p.GpinTime, GpinValue = p.GpinValue, RefTime = p.RefTime, ReferenceDiffHist = p.ReferenceDiffHist,
        };
    }

    [RelayCommand]
    private void Clear()
    {
        // Setting the flag makes the next Tick show the emptied histograms.
        _filler.Clear();
        _dirty = true;
    }

    [RelayCommand]
    private void SetRollingMs(object? text)
    {
        // Accepts "250", "250 ms" or "250ms". A non-string, negative or unparsable value leaves
        // RollingMs unchanged.
        if (uint.TryParse((text as string ?? "").Replace("ms", "").Trim(), out var ms))
            RollingMs = ms;
    }

    [RelayCommand]
    private void IncrementRollingMs() => RollingMs += 100;

    [RelayCommand]
    private void DecrementRollingMs() => RollingMs = RollingMs > 100 ? RollingMs - 100 : 0;

    private void Tick()
    {
        // Divides by the measured elapsed time rather than the nominal 500 ms. For example, 3,000
        // events over 0.5 s give 6,000 per second.
        CapturedCpsValue = _received / _cpsWatch.Elapsed.TotalSeconds;
        _received = 0;
        _cpsWatch.Restart();
        if (_dirty)
            Refresh();
    }

    /// <summary>Redraws the images and the selected 1D plot from the histograms.</summary>
    public void Refresh()
    {
        // The old bitmaps are held until the new ones are assigned and only then disposed, so
        // bindings move to the new images first.
        var (main, clbr) = (MainImage, ClbrImage);
        MainImage = ToBitmap(HistogramsModel.XY[SelectedSpatialBinning]);
        ClbrImage = ToBitmap(HistogramsModel.ClbrCxCy);
        main?.Dispose();
        clbr?.Dispose();

        double[] x, y;
        if (Selected == Name1D.CPS)
        {
            // The CPS panel plots the kept history as time against value, not a histogram.
            x = CpsQueue.Select(e => e.Time).ToArray();
            y = CpsQueue.Select(e => e.Value).ToArray();
        }
        else
        {
            // Any name not listed, such as a Q entry, indexes Q by its distance from Q1 (Q1 gives
            // 0, Q3 gives 2).
            var h = Selected switch
            {
                Name1D.DeltaT => HistogramsModel.DeltaT,
                Name1D.A => HistogramsModel.A,
                Name1D.RefDiff => HistogramsModel.RefDiff,
                Name1D.ClbrDt => HistogramsModel.ClbrDt,
                _ => HistogramsModel.Q[Selected - Name1D.Q1],
            };
            // Bin i is plotted at x0 + i, with RefDiff starting at -250 and every other histogram
            // at 0.
            double x0 = Selected == Name1D.RefDiff ? -250 : 0;
            x = Enumerable.Range(0, h.Bins).Select(i => x0 + i).ToArray();
            y = h.Value.Select(v => (double)v).ToArray();
        }
        // Negatives are clipped to 0 before log10(1 + v), so 0 stays 0 and 99 gives 2.
        if (LogY)
            y = y.Select(v => Math.Log10(1 + Math.Max(0, v))).ToArray();
        PlotItem[] items = [new PlotItem(Selected.ToString(), x, y)];
        // Leaves 5% headroom above the peak, so a peak of 200 gives 0..210. Empty or non-positive
        // data gets 0..1.
        var yr = new AxisRange(0, y.Length > 0 && y.Max() > 0 ? y.Max() * 1.05 : 1);
        // Only the shown panel's items and Y range change; hidden panels keep their last plot.
        switch (Panel)
        {
            case 0: HistItems0 = items; HistYRange0 = yr; break;
            case 1: HistItems1 = items; HistYRange1 = yr; break;
            case 2: HistItems2 = items; HistYRange2 = yr; break;
            default: HistItems3 = items; HistYRange3 = yr; break;
        }
        _dirty = false;
    }

    // Grey scale, saturating at IntensityMax of the highest count; log10(1+c) when IntensityLog.
    private WriteableBitmap ToBitmap(Histogram2D<int> h)
    {
        // The histogram is square with n bins per side, read row-major at r * n + i.
        int n = h.Bins;
        var v = h.Value;
        // Uses the natural log ln(1 + c), so 0 stays 0.
        Func<double, double> f = IntensityLog ? c => Math.Log(1 + c) : c => c;
        // Counts at or above IntensityMax times the peak are white. With a peak of 1,000 and
        // IntensityMax 0.5, top is 500, so a count of 250 gives grey 127 on the linear scale.
        // Max(1, …) keeps top positive for an empty histogram.
        double top = f(Math.Max(1, v.Max() * IntensityMax));
        var bmp = new WriteableBitmap(new PixelSize(n, n), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Premul);
        using var fb = bmp.Lock();
        var row = new int[n];
        for (int r = 0; r < n; r++)
        {
            for (int i = 0; i < n; i++)
            {
                var c = v[r * n + i];
                // Non-positive counts are black; otherwise the ratio is capped at 1 and truncated
                // into 0..255.
                int g = c <= 0 ? 0 : (int)(255 * Math.Min(1, f(c) / top));
                // Opaque grey: alpha 0xFF and equal blue, green and red bytes in the Bgra8888
                // pixel.
                row[i] = unchecked((int)0xFF000000) | g << 16 | g << 8 | g;
            }
            // Rows are placed by RowBytes, which may exceed 4 * n, so they are not packed back to
            // back.
            Marshal.Copy(row, 0, fb.Address + r * fb.RowBytes, n);
        }
        return bmp;
    }
}
