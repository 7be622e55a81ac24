using Dravario.Proto.DAQ.LINTagV1;
using Dravario.Proto.DAQ.LINTagV1Service;
using Dravario.DAQ.LINTagV1;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Builder;
using Xunit;
using DaqProgram = Dravario.DAQ.Service.Program;

namespace Dravario.Tests;

/// <summary>The DAQ service as its program joins it, with the stand-in tagger as device.</summary>
public class DaqServiceTests
{
    // Pairs of a start on input 0 (rising, channel 0) and a stop on input 1 (falling, channel 9)
    // 500 ps later, every µs; input 2 ticks in between.
    private static IEnumerable<string> Events(int pairs) => Enumerable.Range(0, pairs).SelectMany(i => new[]
        { $"0,{i * 1_000_000L}", $"9,{i * 1_000_000L + 500}", $"2,{i * 1_000_000L + 700}" });

    /// <summary>
    /// Port 0 lets the system pick the port. app.Urls is read after StartAsync, so the client
    /// channel gets the address actually bound.
    /// </summary>
    private static async Task<(WebApplication, LinkerService.LinkerServiceClient)> StartService(Uri tagger)
    {
        var app = await Task.Run(() => DaqProgram.Build([$"--TaggerUri={tagger}", "--Port=0"]));
        await app.StartAsync();
        return (app, new LinkerService.LinkerServiceClient(GrpcChannel.ForAddress(app.Urls.First())));
    }

    [Fact]
    public async Task StateAndSettingsReachTheTagger()
    {
        await using var tagger = await Device.StartAsync("tagger", Events(300_000));
        var (app, service) = await StartService(tagger.Uri);
        await using var _ = app;

        // Telemetry can be absent before the first status arrives. The null comparison is then
        // false, so the input counts as not counting.
        static bool Counting(State s, int input) => s.Telemetry?.Cps.ElementAtOrDefault(input) > 0;
        await Device.Until(() => Counting(service.GetState(new StateRequest()), 0) && Counting(service.GetState(new StateRequest()), 2));
        Assert.Equal("LT1-STANDIN", service.GetState(new StateRequest()).Profile.SerialNumber);

        // This disables input 2, and the reply echoes the new settings. The wait below passes only
        // when input 2's rate drops to zero while input 0 keeps counting, which shows the change
        // reached the device.
        var settings = service.SetSettings(new Settings { InputEnabled = { true, true, false, true, true, true, true, true } });
        Assert.False(settings.InputEnabled[2]);
        await Device.Until(() => service.GetState(new StateRequest()) is var s && !Counting(s, 2) && Counting(s, 0));
    }

    [Fact]
    public async Task CorrelatorHistogramsTheTagsOfItsChannels()
    {
        // The test starts no tagger at this address, so the settings calls below run before any
        // device is connected.
        var (app, service) = await StartService(new Uri("http://127.0.0.1:1/"));
        await using var _ = app;
        var request = new CorrelatorSettings
        {
            StartChannel = 0, StartSlope = Slope.Rising, StopChannel = 1, StopSlope = Slope.Falling, WindowPs = 2000,
            BinSize = BinSize.Ps25, CorrelatorType = CorrelatorType.StartStopMerge, IsCorrelating = true,
        };
        // A 2000 ps window with 25 ps bins gives 160 bins. The stop side, input 1 falling, matches
        // the channel 9 events.
        service.SetCorrelatorSettings(request);
        Assert.Equal(request, service.GetCorrelatorSettings(new CorrelatorSettingsRequest()));

        var tooWide = request.Clone();
        tooWide.WindowPs = 1_000_001;
        // A window above 1,000,000 ps is refused with an RpcException, and the stored settings
        // keep the 2000 ps window.
        Assert.Throws<RpcException>(() => service.SetCorrelatorSettings(tooWide));
        Assert.Equal(2000u, service.GetCorrelatorSettings(new CorrelatorSettingsRequest()).WindowPs);

        await using var tagger = await Device.StartAsync("tagger", Events(3000));
        service.SetLintagIpAddress(new SetIpRequest { IpAddress = tagger.Uri.ToString() });
        // Each of the 3000 pairs should add exactly one count. The input 2 tick at +700 ps is not
        // on the start or stop channel, and the next start is 1 µs away, far outside the 2000 ps
        // window.
        await Device.Until(() => service.GetCorrelatorHistogram(new CorrelatorHistogramRequest()).Bins.Sum(b => b) == 3000);

        var histogram = service.GetCorrelatorHistogram(new CorrelatorHistogramRequest());
        Assert.Equal(160, histogram.Bins.Count);
        var peak = histogram.Bins.ToList().IndexOf(3000u);
        // The bin holding all 3000 counts must have its time within half a 25 ps bin of the 500 ps
        // start-stop delay.
        Assert.InRange(500, histogram.TimeBins[peak] - 12.5, histogram.TimeBins[peak] + 12.5);

        service.SendCorrelatorClear(new CorrelatorClearRequest());
        Assert.All(service.GetCorrelatorHistogram(new CorrelatorHistogramRequest()).Bins, b => Assert.Equal(0u, b));
    }

    [Fact]
    public async Task RecordingWritesTheTagsSentIntoNumberedFiles()
    {
        var (app, service) = await StartService(new Uri("http://127.0.0.1:1/"));
        await using var _ = app;
        // Starting a recording before any saving path is set must fail.
        Assert.Throws<RpcException>(() => service.SetFileWriterRecordingStart(new FileWriterRecordingStartRequest()));

        var dir = Directory.CreateTempSubdirectory().FullName;
        service.SetFileWriterRecordingpath(new FileWriterSavingPath { SavingPath = Path.Combine(dir, "run.photons") });
        service.SetFileWriterRecordingStart(new FileWriterRecordingStartRequest());
        Assert.Equal(FileWriterState.Recording, service.GetFileWriterStatus(new FileWriterStatusRequest()).FileWriterState);

        // Every pack the correlator saw went to the writer too.
        service.SetCorrelatorSettings(new CorrelatorSettings { StopChannel = 1, StopSlope = Slope.Falling, WindowPs = 2000, IsCorrelating = true });
        await using var tagger = await Device.StartAsync("tagger", Events(2000));
        service.SetLintagIpAddress(new SetIpRequest { IpAddress = tagger.Uri.ToString() });
        // Waiting for a Profile as well ensures a state has reached the service, since the
        // SystemSerial attribute checked below comes from it.
        await Device.Until(() => service.GetCorrelatorHistogram(new CorrelatorHistogramRequest()).Bins.Sum(b => b) == 2000
            && service.GetState(new StateRequest()).Profile != null);
        service.SetFileWriterRecordingStop(new FileWriterRecordingStopRequest());

        var status = service.GetFileWriterStatus(new FileWriterStatusRequest());
        // After stopping, the writer must be back in Ready with the chunk counter at 1 for the one
        // finished file, run_0.photons. No .temp file may remain in the folder.
        Assert.Equal((FileWriterState.Ready, 1u), (status.FileWriterState, status.ChunkNumber));
        Assert.Single(Directory.GetFiles(dir));
        var file = D7Reader.Read(Path.Combine(dir, "run_0.photons"));
        // Channel 9 is stored as ch10 and channel 0 as ch1. e[2..] strips the "9," prefix to get
        // each stop event's T0, and these must arrive in the order sent.
        Assert.Equal(Events(2000).Where(e => e.StartsWith("9,")).Select(e => ulong.Parse(e[2..])),
            file.Get<RawEvent>("/tdc/rawtags/ch10").Select(e => e.T0));
        Assert.Equal(2000, file.Get<RawEvent>("/tdc/rawtags/ch1").Length);
        Assert.NotEmpty(file.Get<double>("/status/cps/ch1"));
        Assert.Equal("LT1-STANDIN", file.Attributes["SystemSerial"]);
    }
}
