// Test helper: runs a stand-in device (stubs/Devices) in this process, fed from events text.
using Microsoft.AspNetCore.Builder;

// Tests that restart a device take its port back: no other test may run meanwhile.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dravario.Tests;

public sealed class Device : IAsyncDisposable
{
    private Device(WebApplication app) => App = app;

    public WebApplication App { get; }
    public Uri Uri => new(App.Urls.First() + "/");

    public static async Task<Device> StartAsync(string mode, IEnumerable<string> events, int port = 0)
    {
        var file = Path.GetTempFileName();
        await File.WriteAllLinesAsync(file, events);
        var app = StandInDevice.Build(mode, port, file);
        await app.StartAsync();
        return new Device(app);
    }

    public async ValueTask DisposeAsync()
    {
        await App.StopAsync();
        await App.DisposeAsync();
    }

    /// <summary>Waits until the condition holds; fails after the timeout.</summary>
    public static async Task Until(Func<bool> condition, int seconds = 15)
    {
        for (var end = DateTime.UtcNow.AddSeconds(seconds); !condition(); await Task.Delay(50))
            if (DateTime.UtcNow > end)
                throw new TimeoutException("condition not reached");
    }
}
