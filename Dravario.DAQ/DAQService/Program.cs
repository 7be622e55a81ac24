/*
 * The DAQ service: the LINTag V1 client on the tagger address of its settings (TaggerUri), the
 * online correlator on it, and LINTagService over HTTP/2 on localhost at the settings' Port.
 * Settings come from appsettings.json, overridable on the command line (--TaggerUri=… --Port=…).
 */
using System;
using System.Net;
using Dravario.DAQ.LINTagV1;
using Dravario.DAQ.OnlineHistogramming;
using Dravario.DAQ.Service.LINTag;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Dravario.DAQ.Service;

public static class Program
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var client = new Client();
        client.Connect(new Uri(builder.Configuration["TaggerUri"]!));
        builder.WebHost.ConfigureKestrel(o =>
            o.Listen(IPAddress.Loopback, builder.Configuration.GetValue<int>("Port"), l => l.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        builder.Services.AddSingleton(new LINTagService(client, new LINTagV1OnlineCorrelator(client)));
        var app = builder.Build();
        app.MapGrpcService<LINTagService>();
        return app;
    }
}
