using System.ComponentModel;
using System.Threading.Channels;
using Grpc.Net.Client;
using Avalonia.Headless.XUnit;
using CommunityToolkit.Mvvm.DependencyInjection;
using Dravario.DAQ.LINCamV4;
using Dravario.Proto.DAQ.LINCamV4;
using LINCam_Capture.ViewModels;
using Xunit;
using ImageBins = Dravario.Proto.DAQ.LINCamV4.HistorgamsRequest.Types.ImageBins;

namespace Dravario.Tests;

/// <summary>Recording and remote control through App's Ioc, with the stand-in camera as device.</summary>
[Collection("LINCam")]
public class LINCamRecordingTests
{
    // Photon i at (i % 4096, 3i % 4096), its delay 1600 ps (DeltaT bin 100 at 16 ps), 1 µs apart.
    private static IEnumerable<string> Photons(int n) =>
        Enumerable.Range(0, n).Select(i => $"{i % 4096},{3 * i % 4096},{1_000_000L * i + 1600},{1_000_000L * i}");

    /// <summary>
    /// FileNumber 0 makes the first file end in _0; ChunkTime 0 and ChunkRecord false switch off
    /// chunking that a test before may have turned on.
    /// </summary>
    private static DotPhotonsRecorderViewModel Recorder(string dir)
    {
        var recorder = Ioc.Default.GetRequiredService<DotPhotonsRecorderViewModel>();
        (recorder.FilePath, recorder.FileNumber, recorder.ChunkTime, recorder.ChunkRecord) = (Path.Combine(dir, "rec.photons"), 0, 0, false);
        return recorder;
    }

    private static async Task<Device> Camera(MainViewModel vm, int photons, int port = 0)
    {
        var camera = await Device.StartAsync("camera", Photons(photons), port);
        vm.DeviceUri = camera.Uri.ToString();
        return camera;
    }

    private static async Task Disconnect(MainViewModel vm, Device camera)
    {
        // DeviceUri moves to a port where nothing listens before the camera stops, so the client
        // has nothing to reconnect to; waiting on ClientConnected keeps the next test from
        // starting while still connected.
        vm.DeviceUri = "http://127.0.0.1:1/";
        await camera.DisposeAsync();
        await Device.Until(() => !Ioc.Default.GetRequiredService<DotPhotonsRecorderViewModel>().ClientConnected);
    }

    [AvaloniaFact]
    public async Task RecordingWritesThePhotonsReceivedAndNumbersTheFiles()
    {
        var vm = LINCamCaptureTests.Vm();
        var dir = Directory.CreateTempSubdirectory().FullName;
        var recorder = Recorder(dir);
        // Recording starts before the camera exists, so all 2500 photons fall into the file.
        recorder.IsRecording = true;
        var camera = await Camera(vm, 2500);
        await Device.Until(() => recorder.FilePhotonCount == 2500);
        recorder.IsRecording = false;
        await Disconnect(vm, camera);

        // Stopping closed file 0 and moved the number on to 1.
        Assert.Equal(1, recorder.FileNumber);
        // The number goes before the extension: rec.photons becomes rec_0.photons.
        var file = D7Reader.Read(Path.Combine(dir, "rec_0.photons"));
        Assert.Equal(Enumerable.Range(0, 2500).Select(i => (ushort)(i % 4096)), file.Get<ushort>("/photons/x"));
        Assert.Equal(Enumerable.Range(0, 2500).Select(i => (ushort)(3 * i % 4096)), file.Get<ushort>("/photons/y"));
        // Each delay is 1600 ps, which is bin 100 at 16 ps per bin.
        Assert.All(file.Get<ushort>("/photons/dt"), dt => Assert.Equal(100, dt));
        // Photon 1000 starts at 1,000,000 * 1000 + 1600 = 1,000,001,600 ps.
        Assert.Equal(1_000_001_600ul, file.Get<ulong>("/start/time")[1000]);
        // Photons 1 µs apart put 1000 in each millisecond, so the first photon of ms 0, 1 and 2
        // has index 0, 1000 and 2000.
        Assert.Equal(new ulong[] { 0, 1000, 2000 }, file.Get<ulong>("/photons/ms"));
        Assert.Equal("16", file.Attributes["/photons/TacChannel"]);
    }

    [AvaloniaFact]
    public async Task ChunkTimeClosesTheFileAndOpensTheNext()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var recorder = Recorder(dir);
        // A dot in the chosen name stays in every chunk's name.
        (recorder.FilePath, recorder.ChunkTime, recorder.ChunkRecord) = (Path.Combine(dir, "rec.a.photons"), 1, true);
        // The chunk timer closes file 0 and opens file 1 on a pool thread; the test stops the
        // recording in that same step, once file 1 is open, so no third chunk can follow.
        var stopped = new TaskCompletionSource();
        // The handler runs on the thread that raises PropertyChanged, which for a chunk change is
        // the timer's pool thread, so the stop happens inside the chunk step itself.
        void StopAtFile1(object? sender, PropertyChangedEventArgs e)
        {
            // IsRecording turning true with FileNumber 1 marks that file 1 has just been opened.
            if (e.PropertyName == nameof(recorder.IsRecording) && recorder.IsRecording && recorder.FileNumber == 1)
            {
                recorder.IsRecording = false;
                stopped.SetResult();
            }
        }
        recorder.PropertyChanged += StopAtFile1;
        recorder.IsRecording = true;
        try { await stopped.Task.WaitAsync(TimeSpan.FromSeconds(15)); }
        finally { recorder.PropertyChanged -= StopAtFile1; }
        // Stopping closes file 1 and moves the number on to 2.
        Assert.Equal(2, recorder.FileNumber);
        // Order sorts the names, so the check does not depend on the order GetFiles returns them
        // in.
        Assert.Equal(["rec.a_0.photons", "rec.a_1.photons"], Directory.GetFiles(dir).Select(Path.GetFileName).Order());
    }

    [AvaloniaFact]
    public async Task RecordingResumesIntoTheNextFileAfterAConnectionLoss()
    {
        var vm = LINCamCaptureTests.Vm();
        var recorder = Recorder(Directory.CreateTempSubdirectory().FullName);
        recorder.RecoverAfterConnectionLoss = true;
        var camera = await Camera(vm, 10);
        await Device.Until(() => recorder.ClientConnected);
        recorder.IsRecording = true;
        // The port is kept so the restarted camera listens at the address DeviceUri already names.
        var port = camera.Uri.Port;
        await camera.DisposeAsync();
        await Device.Until(() => !recorder.ClientConnected);
        // Losing the device stops recording and closes file 0, leaving FileNumber at 1.
        Assert.False(recorder.IsRecording);
        Assert.Equal(1, recorder.FileNumber);

        camera = await Camera(vm, 10, port);
        // On reconnect the recorder starts again on its own, writing into file 1.
        await Device.Until(() => recorder.IsRecording);
        recorder.IsRecording = false;
        Assert.Equal(2, recorder.FileNumber);
        await Disconnect(vm, camera);
    }

    [AvaloniaFact]
    public void TimeGateKeepsOnlyThePhotonsWithinIt()
    {
        var vm = LINCamCaptureTests.Vm();
        (vm.TimeGateEnabled, vm.TimeGateA, vm.TimeGateB) = (true, 50, 150);
        var path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "gate.photons");
        // The writer is built directly with unbounded channels, with no device or view model, and
        // filters against the gate on the view model set above.
        var writer = new LinCamV4FileWriterB(path, Channel.CreateUnbounded<State>(), Channel.CreateUnbounded<DataPack>());
        // Start minus stop gives bins 49, 50, 150 and 151; the gate keeps both bounds 50 and 150
        // and drops the photons outside.
        writer.PushPhotonsIncrement(new DataPack
        {
            Length = 4, X = [1, 2, 3, 4], Y = [5, 6, 7, 8],
            Start = [16 * 49, 16 * 50, 16 * 150, 16 * 151], Stop = [0, 0, 0, 0],
        });
        // Dispose finishes the file before D7Reader opens it.
        writer.Dispose();

        var file = D7Reader.Read(path);
        Assert.Equal(new ushort[] { 2, 3 }, file.Get<ushort>("/photons/x"));
        Assert.Equal(new ushort[] { 50, 150 }, file.Get<ushort>("/photons/dt"));
    }

    // The remote-control service that App serves on localhost:50051 (a 4096² image is about 17 MB).
    private static LINCamRemote.LINCamRemoteClient Remote() =>
        new(GrpcChannel.ForAddress("http://localhost:50051", new GrpcChannelOptions { MaxReceiveMessageSize = null }));

    [AvaloniaFact]
    public async Task SyncRepliesWithTheSettingsBeforeAndAppliesThePresentFields()
    {
        var vm = LINCamCaptureTests.Vm();
        var remote = Remote();
        // A camera with no photons still reports state, which is all the sync needs.
        var camera = await Camera(vm, 0);
        await Device.Until(() => vm.DeviceState == Dravario.DAQ.Enums.LinCamDeviceState.Online);
        var dir = Directory.CreateTempSubdirectory().FullName;
        Recorder(dir); // no chunk time left by another test

        // The reply holds the settings as they were before this call, hence the default 16 ps
        // binning, identity transform and no recording.
        var before = await remote.SyncAsync(new LINCamRemoteSettings
        {
            TdcStartRise = false, StopThreshold = 99, TimeBinnig = 32, TimeGateEnable = true, TimeGateA = 3,
            PositionTransform = { 1, 0, 5, 0, 1, 5 }, PositionTransformDevice = { 2, 0, 0, 0, 2, 0 },
            FilePath = Path.Combine(dir, "remote.photons"), FileNumber = 4, IsRecording = true,
        });
        Assert.True(before.DeviceConnected);
        Assert.Equal(("LC4-STANDIN", 16u, false), (before.DeviceSn, before.TimeBinnig, before.IsRecording));
        Assert.Equal(new double[] { 1, 0, 0, 0, 1, 0 }, before.PositionTransform);

        // The device-side fields reach the view model later, so the second sync waits for them.
        await Device.Until(() => !vm.TdcStartRisingSlope && vm.CfdThresholdVal == 99);
        // Only IsRecording is set here; the fields left unset keep the values from the first sync.
        var after = await remote.SyncAsync(new LINCamRemoteSettings { IsRecording = false });
        Assert.Equal((false, 99u, 32u, true, 3), (after.TdcStartRise, after.StopThreshold, after.TimeBinnig, after.TimeGateEnable, after.TimeGateA));
        Assert.Equal(new double[] { 2, 0, 0, 0, 2, 0 }, after.PositionTransformDevice);
        Assert.Equal(new double[] { 1, 0, 5, 0, 1, 5 }, after.PositionTransform);
        // The reply still shows recording on because it reports the state from before this call
        // stopped it.
        Assert.True(after.IsRecording);
        // The file is numbered from FileNumber 4 sent with the first sync.
        Assert.True(File.Exists(Path.Combine(dir, "remote_4.photons")));

        await Disconnect(vm, camera);
    }

    [AvaloniaFact]
    public async Task GetHistogramsCopiesImageAndDeltaTAndClearsWhenAsked()
    {
        var vm = LINCamCaptureTests.Vm();
        var remote = Remote();
        var camera = await Camera(vm, 3000);
        // Waits until all 3000 photons have been counted before any copy is taken.
        await Device.Until(() => vm.HistogramsModel.DeltaT.Value.Sum() == 3000);

        var small = await remote.GetHistogramsAsync(new HistorgamsRequest { ImageBins = ImageBins.Image256 });
        // The 256 image has 256 * 256 = 65,536 cells.
        Assert.Equal((256u, 65_536), (small.ImageSize, small.Image.Count));
        Assert.Equal(3000, small.Image.Sum(c => c));
        Assert.Equal(3000u, small.DeltaT[100]);
        // ClearAfter clears only after copying, so this reply still sums to 3000.
        var large = await remote.GetHistogramsAsync(new HistorgamsRequest { ImageBins = ImageBins.Image4096, ClearAfter = true });
        Assert.Equal((4096u, 4096 * 4096, 3000L), (large.ImageSize, large.Image.Count, large.Image.Sum(c => (long)c)));
        // An undefined bin size gives an empty image, but DeltaT still has 4096 bins, all zero
        // after the clear above.
        var unknown = await remote.GetHistogramsAsync(new HistorgamsRequest { ImageBins = (ImageBins)9 });
        Assert.Equal((0u, 0, 4096, 0L), (unknown.ImageSize, unknown.Image.Count, unknown.DeltaT.Count, unknown.DeltaT.Sum(c => (long)c)));
        await Disconnect(vm, camera);

        // While integrating, the clear also empties the window, so its photons are not taken off again later.
        vm.RollingMs = 10;
        vm.OnData(null, LINCamCaptureTests.Pack(200, 100, 100, 1600, ms: 1));
        await remote.GetHistogramsAsync(new HistorgamsRequest { ImageBins = ImageBins.Image256, ClearAfter = true });
        // The pack at 30 ms pushes the 200 photons from 1 ms out of the window; had the clear left
        // them there, they would be taken off the new counts again, leaving less than the 100 new
        // photons.
        vm.OnData(null, LINCamCaptureTests.Pack(100, 100, 100, 1600, ms: 30));
        var after = await remote.GetHistogramsAsync(new HistorgamsRequest { ImageBins = ImageBins.Image256 });
        Assert.InRange(after.Image.Max(), 1u, 100u);
        Assert.InRange(after.DeltaT[100], 1u, 100u);
    }
}
