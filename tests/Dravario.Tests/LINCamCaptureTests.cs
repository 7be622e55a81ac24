// Tests of LINCam Capture, run headless through App's own Ioc setup.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Media.Imaging;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.DependencyInjection;
using Dravario.Base.Utils;
using Dravario.DAQ.LINCamV4;
using Dravario.UI;
using Dravario.UI.Controls;
using LINCam_Capture.Configuration;
using LINCam_Capture.ViewModels;
using LINCam_Capture.Views;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(Dravario.Tests.LINCamTestApp))]
// One App for all tests: App.RegisterServices configures Ioc.Default, which can be done once only.
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace Dravario.Tests;

/// <summary>
/// Points the program's state to a temp folder and supplies the headless App builder for the
/// Avalonia test attributes.
/// </summary>
public static class LINCamTestApp
{
    // The program's state folder goes to a temp dir, and the kept device address to a port where
    // nothing listens, before App registers its services.
    [ModuleInitializer]
    internal static void PointStateToTemp()
    {
        // The process id in the folder name keeps two concurrent test runs from sharing one state
        // file.
        var dir = Path.Combine(Path.GetTempPath(), $"lincam-tests-{Environment.ProcessId}");
        Directory.CreateDirectory(dir); // .NET ignores a config home that does not exist
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        File.WriteAllText(AppDataPaths.ForApp("LINCam_Capture", "state.json"), "{\"DeviceUri\":\"http://127.0.0.1:1/\"}");
    }

    // App starts under the desktop lifetime, as the program does (main window, remote service on
    // localhost:50051); the headless session sets up without starting, so the lifetime is handed in.
    // The tests share it: a test that closes a window must not end it (and with it the remote service).
    public static AppBuilder BuildAvaloniaApp()
    {
        // With UseHeadlessDrawing off, drawing goes through the real backend from Program's
        // builder rather than headless stubs, so bitmaps hold pixels that Pixel can read.
        var builder = LINCam_Capture.Program.BuildAvaloniaApp().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
        // The lifetime is set through the private _lifetime field by reflection; if AppBuilder has
        // no such field, the ! turns that into a NullReferenceException at startup.
        typeof(AppBuilder).GetField("_lifetime", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(builder,
            new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown });
        return builder;
    }
}

[Collection("LINCam")]
public class LINCamCaptureTests
{
    /// <summary>
    /// Returns the single MainViewModel shared by all tests and puts back every setting that the
    /// tests here change, so no result depends on the order the tests run in.
    /// </summary>
    internal static MainViewModel Vm()
    {
        var vm = Ioc.Default.GetRequiredService<MainViewModel>();
        vm.RollingMs = 0;
        vm.SelectedOneDPlotIndex = 0;
        vm.SelectedSpatialBinning = 1;
        vm.LogY = false;
        vm.IntensityLog = false;
        vm.IntensityMax = 1;
        (vm.TimeBinningPs, vm.TimeGateEnabled, vm.TimeGateA, vm.TimeGateB, vm.PositionTransform) = (16, false, 0, 4095, [1, 0, 0, 0, 1, 0]);
        // The clear comes after the resets, so the histograms are emptied under the default
        // binning and time settings.
        vm.ClearCommand.Execute(null);
        return vm;
    }

    // n photons at (x, y), delay dtPs, all at time ms.
    internal static DataPack Pack(int n, ushort x, ushort y, ulong dtPs, ulong ms = 1) => new()
    {
        Length = n,
        X = Enumerable.Repeat(x, n).ToArray(),
        Y = Enumerable.Repeat(y, n).ToArray(),
        Start = Enumerable.Repeat(ms * 1_000_000_000 + dtPs, n).ToArray(),
        Stop = Enumerable.Repeat(ms * 1_000_000_000, n).ToArray(),
    };

    /// <summary>
    /// HistItems0 must hold exactly one series; Single throws otherwise.
    /// </summary>
    private static double[] DeltaTPlot(MainViewModel vm) => vm.HistItems0.Single().Y;

    /// <summary>
    /// Reads one 32-bit pixel at row y, column x, with 4 bytes per pixel and RowBytes per row;
    /// 0xFFFFFFFF is opaque white and 0xFF000000 opaque black in any byte order.
    /// </summary>
    private static uint Pixel(WriteableBitmap bmp, int x, int y)
    {
        using var fb = bmp.Lock();
        return (uint)Marshal.ReadInt32(fb.Address + y * fb.RowBytes + 4 * x);
    }

    [AvaloniaFact]
    public void MainWindowOpensWithEveryViewBoundToItsViewModel()
    {
        var vm = Vm();
        var window = new MainWindow { DataContext = vm };
        window.Show();
        // Refresh pushes the histogram data into the bitmaps and plots the views are bound to.
        vm.Refresh();
        var all = window.GetVisualDescendants().ToList();

        Assert.NotNull(window.Icon);
        Assert.Single(all.OfType<MainView>());
        Assert.Single(all.OfType<BottomControl>());
        var recorder = all.OfType<CruiseControl>().Single().FindControl<DotPhotonsRecorder>("Recorder");
        Assert.Same(Ioc.Default.GetRequiredService<DotPhotonsRecorderViewModel>(), recorder!.DataContext);
        Assert.True(all.OfType<MainCanvasUsr>().Single().IsVisible);
        Assert.False(all.OfType<MainCanvas>().Single().IsVisible);
        Assert.Same(vm.MainImage, all.OfType<MainCanvasUsr>().Single().GetVisualDescendants().OfType<BitmapPresenter>().Single().DataBitmap);
        Assert.Same(vm.ClbrImage, all.OfType<MainCanvas>().Single().FindControl<BitmapPresenter>("ClbrBitmap")!.DataBitmap);
        Assert.True(all.OfType<Plots0Ctrl>().Single().IsVisible);
        Assert.False(all.OfType<Plots3Ctrl>().Single().IsVisible);
        UserControl[] plots = [all.OfType<Plots0Ctrl>().Single(), all.OfType<Plots1Ctrl>().Single(), all.OfType<Plots2Ctrl>().Single(), all.OfType<Plots3Ctrl>().Single()];
        Assert.Same(vm.HistItems0, plots[0].FindControl<TwoDPlot>("mainPlot")!.PlotItems);
        Assert.All(plots, p => Assert.NotNull(p.FindControl<TwoDPlot>("mainPlot")));

        // Choosing the CPS plot swaps which plot control is visible, checked on the same visual
        // tree without a fresh layout pass.
        vm.SelectedOneDPlotIndex = (int)LINCam_Capture.Models.Histograms.Name1D.CPS;
        Assert.True(all.OfType<Plots3Ctrl>().Single().IsVisible);
        Assert.False(all.OfType<Plots0Ctrl>().Single().IsVisible);
        // The shared lifetime shuts down only on explicit shutdown, so closing this window leaves
        // App and its remote service running.
        window.Close();
    }

    [AvaloniaFact]
    public void DataPacksFillTheImageAndTheDeltaTPlot()
    {
        var vm = Vm();
        // A delay of 1600 ps at 16 ps per bin lands in DeltaT bin 100.
        vm.OnData(null, Pack(50, 1024, 3072, 1600)); // bin 1600 / 16 = 100
        vm.Refresh();

        // In XY[1] a 4096 coordinate range maps to 512 cells per side (divide by 8): (1024, 3072)
        // becomes column 128, row 384, index 384 * 512 + 128.
        Assert.Equal(50, vm.HistogramsModel.XY[1].Value[(3072 / 8) * 512 + 1024 / 8]);
        Assert.Equal(50, DeltaTPlot(vm)[100]);
        Assert.Equal(50, DeltaTPlot(vm).Sum());
        // The only filled cell is drawn white at (128, 384) while the swapped point (384, 128)
        // stays black, which shows x and y are not exchanged.
        Assert.Equal(0xFFFFFFFFu, Pixel(vm.MainImage!, 128, 384));
        Assert.Equal(0xFF000000u, Pixel(vm.MainImage!, 384, 128));

        vm.LogY = true;
        vm.Refresh();
        // With LogY the plot shows log10(count + 1): 50 photons give log10(51), about 1.7076.
        Assert.Equal(Math.Log10(51), DeltaTPlot(vm)[100], 6);
    }

    [AvaloniaFact]
    public void RollingWindowDropsOldPhotons()
    {
        var vm = Vm();
        // With a 10 ms window, the pack at 30 ms pushes out the packs at 1 ms and 5 ms, because
        // both are more than 10 ms older; their delays 1600, 3200 and 4800 ps fall in bins 100,
        // 200 and 300.
        vm.RollingMs = 10;
        vm.OnData(null, Pack(100, 100, 100, 1600, ms: 1));
        vm.OnData(null, Pack(100, 100, 100, 3200, ms: 5));
        // Checked before the late pack, so a zero in bin 100 afterwards comes from dropping
        // photons, not from never counting them.
        Assert.True(vm.HistogramsModel.DeltaT.Value[100] > 0);
        vm.OnData(null, Pack(100, 100, 100, 4800, ms: 30));
        vm.Refresh();

        var y = DeltaTPlot(vm);
        Assert.Equal(0, y[100]);
        Assert.Equal(0, y[200]);
        Assert.True(y[300] > 0);
    }

    [AvaloniaFact]
    public void OverfullRollingQueueClears()
    {
        var vm = Vm();
        vm.RollingMs = 100_000;
        // Four packs of 1,000,001 photons (4,000,004) still leave counts, while the fifth
        // (5,000,005) overflows the queue and empties both histograms, including the newest pack's
        // photons.
        var pack = Pack(1_000_001, 100, 100, 1600);
        for (int i = 0; i < 4; i++)
            vm.OnData(null, pack);
        Assert.True(vm.HistogramsModel.DeltaT.Value[100] > 0);
        vm.OnData(null, pack); // 5,000,005 photons within the window: more than the queue holds
        Assert.All(vm.HistogramsModel.XY[0].Value, c => Assert.Equal(0, c));
        Assert.All(vm.HistogramsModel.DeltaT.Value, c => Assert.Equal(0, c));
    }

    [AvaloniaFact]
    public void ClearEmptiesImageAndPlot()
    {
        var vm = Vm();
        // The point (2000, 2000) falls in cell (250, 250) of the 512 image, which must be black
        // again after the clear.
        vm.OnData(null, Pack(20, 2000, 2000, 1600));
        vm.ClearCommand.Execute(null);
        vm.Refresh();
        Assert.Equal(0, DeltaTPlot(vm).Sum());
        Assert.All(vm.HistogramsModel.XY[1].Value, c => Assert.Equal(0, c));
        Assert.Equal(0xFF000000u, Pixel(vm.MainImage!, 250, 250));
    }

    [AvaloniaFact]
    public void SpatialBinningSwitchesTheImageSize()
    {
        var vm = Vm();
        // SelectedSpatialBinning is an index into SpatialBinningItems, and each item is the side
        // length in pixels of the square image.
        for (int i = 0; i < vm.SpatialBinningItems.Length; i++)
        {
            vm.SelectedSpatialBinning = i;
            vm.Refresh();
            Assert.Equal(new PixelSize(vm.SpatialBinningItems[i], vm.SpatialBinningItems[i]), vm.MainImage!.PixelSize);
        }
    }

    [AvaloniaFact]
    public void StateSavedOnExitIsReadAtNextStart()
    {
        var vm = Vm();
        vm.SelectedSpatialBinning = 3;
        vm.SelectedOneDPlotIndex = 2;
        vm.IntensityMax = 0.25;
        vm.RollingMs = 700;
        vm.PositionTransform = [2, 0, 1, 0, 2, 3];
        var conf = Ioc.Default.GetRequiredService<LinCamCaptureConfiguration>();
        // serviceMode is set before the save, so the assert below shows that the state file does
        // not bring it back.
        conf.serviceMode = true;
        // OnExit's path
        vm.MirrorStateToConfig();
        JsonSettingsStore.Save(AppDataPaths.ForApp("LINCam_Capture", "state.json"), conf);
        // Changing the live objects after the save shows that Start reads its values from the file
        // alone.
        conf.serviceMode = false;
        vm.PositionTransform = [1, 0, 0, 0, 1, 0];

        // RegisterServices' path
        static LinCamCaptureConfiguration Start()
        {
            var c = new LinCamCaptureConfiguration();
            JsonSettingsStore.OverlayFromFile(AppDataPaths.ForApp("LINCam_Capture", "state.json"), c);
            // serviceMode is forced off after the state file is read; only config.json can turn it
            // on, as the end of this test checks.
            c.serviceMode = false;
            c.InterpolateFromConfigJSON(null);
            return c;
        }
        var next = Start();
        // DeviceUri is the dead address written by the module initializer, kept unchanged through
        // the save.
        Assert.Equal((3, 2, 0.25, 700u, "http://127.0.0.1:1/"), (next.SpatialBinning, next.SelectedOneDPlotIndex, next.IntensityMax, next.RollingMs, next.DeviceUri));
        Assert.Equal([2f, 0, 1, 0, 2, 3], next.PositionTransform);
        Assert.False(next.serviceMode);

        var configJson = AppDataPaths.ForApp("LINCam_Capture", "config.json");
        File.WriteAllText(configJson, "{\"serviceMode\": true}");
        // config.json is deleted in any case, so later starts in other tests do not pick up
        // service mode.
        try { Assert.True(Start().serviceMode); }
        finally { File.Delete(configJson); }
    }
}
