using System.Collections.Concurrent;
using Dravario.DAQ.LINCamV4;
using Dravario.Proto.DAQ.LINCamV4;
using Xunit;

namespace Dravario.Tests;

public class LinCamClientTests
{
    [Fact]
    public async Task ClientReceivesPhotonsAndStateFollowsUpdatesAndReconnects()
    {
        var photons = Enumerable.Range(0, 1500).Select(i => (X: i % 4096, Y: (7 * i) % 4096, Start: 1_000_000L * i + 900, Stop: 1_000_000L * i)).ToArray();
        var camera = await Device.StartAsync("camera", photons.Select(p => $"{p.X},{p.Y},{p.Start},{p.Stop}"));
        var uri = camera.Uri;

        using var client = await Task.Run(() => new Client());
        var packs = new ConcurrentQueue<DataPack>();
        var connections = new ConcurrentQueue<Uri?>();
        State? state = null;
        client.DataReceived += (_, pack) => packs.Enqueue(pack);
        client.StateReceived += (_, s) => state = s;
        client.ClientConnected += (_, uri) => connections.Enqueue(uri);
        client.Connect(uri);

        await Device.Until(() => packs.Sum(p => p.Length) == photons.Length && state != null);
        var received = packs.SelectMany(p => Enumerable.Range(0, p.Length).Select(i => (p.X[i], p.Y[i], p.Start[i], p.Stop[i], p[i].DeltaT)));
        // Each delay is start minus stop, 900 ps for every photon.
        Assert.Equal(photons.Select(p => ((ushort)p.X, (ushort)p.Y, (ulong)p.Start, (ulong)p.Stop, 900ul)), received);
        Assert.Equal("LC4-STANDIN", state!.Profile.SerialNumber);
        Assert.Equal(uri, Assert.Single(connections));

        client.Update(new Settings { CfdThreshold = 77, PositionTransform = { 1, 0, 10, 0, 1, 20 } });
        // Update changes client.Settings at once; the device's copy arrives later through
        // StateReceived, hence the wait that follows.
        Assert.Equal(77u, client.Settings.CfdThreshold);
        await Device.Until(() => state!.Settings.PositionTransform.SequenceEqual(new double[] { 1, 0, 10, 0, 1, 20 }));
        Assert.True(client.Settings.PhotocathodeOn);

        await camera.DisposeAsync();
        // The second event comes from the connection loss; the client keeps retrying, so a camera
        // back on the same port brings the third.
        await Device.Until(() => connections.Count == 2);
        Assert.Null(connections.Last());
        await using var back = await Device.StartAsync("camera", [], uri.Port);
        await Device.Until(() => connections.Count == 3);
        Assert.Equal(uri, connections.Last());
    }
}
