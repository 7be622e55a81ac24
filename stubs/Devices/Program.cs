/*
 * Stand-in for the maker's LINTag V1 tagger / LINCam V4 camera, written for this project (the real
 * devices are hardware): `tagger|camera <port> <events-file>` serves GET /state, POST /settings and
 * GET /data on http://127.0.0.1:<port> (HTTP/1.1), streaming the events file once per run.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Logging;

public static class StandInDevice
{
    public static int Main(string[] args)
    {
        if (args.Length < 3 || args[0] is not ("tagger" or "camera") || !int.TryParse(args[1], out var port))
        {
            Console.Error.WriteLine("usage: tagger|camera <port> <events-file>");
            return 2;
        }
        Build(args[0], port, args[2]).Run();
        return 0;
    }

    /// <summary>The stand-in `mode` (tagger or camera) on 127.0.0.1:port (0: any free port).</summary>
    public static WebApplication Build(string mode, int port, string eventsFile)
    {
        Device device = mode == "tagger" ? new Tagger(File.ReadLines(eventsFile)) : new Camera(File.ReadLines(eventsFile));
        var builder = WebApplication.CreateBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port, l => l.Protocols = HttpProtocols.Http1));
        var app = builder.Build();

        app.MapGet("/state", () => Results.Bytes(device.GetState(true), "application/x-protobuf"));
        app.MapPost("/settings", async (HttpRequest request) =>
        {
            var body = new MemoryStream();
            await request.Body.CopyToAsync(body);
            return Results.Bytes(device.Apply(body.ToArray()), "application/x-protobuf");
        });
        app.MapGet("/data", async (HttpContext context) =>
        {
            var ct = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted, app.Lifetime.ApplicationStopping).Token;
            context.Response.ContentType = "application/octet-stream";
            try
            {
                await context.Response.StartAsync(ct);
                await context.Response.Body.FlushAsync(ct);
                while (device.NextFrame() is { } frame)
                {
                    if (frame.Length > 0)
                    {
                        await context.Response.Body.WriteAsync(frame, ct);
                        await context.Response.Body.FlushAsync(ct);
                    }
                    await Task.Delay(50, ct);
                }
                await Task.Delay(Timeout.Infinite, ct); // the file is done: stay open, idle, until the client goes
            }
            catch (OperationCanceledException)
            {
            }
        });
        return app;
    }
}

/// <summary>One played device; all members are thread-safe.</summary>
internal abstract class Device
{
    protected readonly Lock Gate = new();

    /// <summary>The serialized State; newInterval starts a new counting interval (GET /state).</summary>
    public abstract byte[] GetState(bool newInterval);

    /// <summary>Applies serialized Settings and answers the serialized State.</summary>
    public abstract byte[] Apply(byte[] settings);

    /// <summary>The next /data frame (up to 1000 events, shared cursor); empty: nothing now; null: file done.</summary>
    public abstract byte[]? NextFrame();
}
