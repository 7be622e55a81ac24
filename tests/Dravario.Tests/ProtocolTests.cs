/*
 * Checks the generated protobuf code for the Dravario schemas. Messages round-trip through bytes
 * and JSON with field presence kept, every top-level and nested message type of seven schema files
 * parses from empty input, and the service descriptors report their method counts. A
 * NativeReaderService served by Kestrel then answers both a unary call and a bidirectional stream
 * from the generated client.
 */
using Dravario.Proto.Base;
using Dravario.Proto.DAQ;
using Dravario.Proto.DAQ.LINCamV4;
using Dravario.Proto.DAQ.LINTagV1;
using Dravario.Proto.DAQ.LINTagV1Service;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using CamState = Dravario.Proto.DAQ.LINCamV4.State;
using CamSettings = Dravario.Proto.DAQ.LINCamV4.Settings;

namespace Dravario.Tests;

public class ProtocolTests
{
    [Fact]
    public void HolderMessagesRoundTripAndNameTheirFieldsInJson()
    {
        var state = new CamState
        {
            Settings = new CamSettings { PhotocathodeOn = true, PositionTransform = { 1, 0, 5, 0, 1, -5 } },
            Profile = new Dravario.Proto.DAQ.LINCamV4.Profile { SerialNumber = "SN-1" },
            Telemetry = new Dravario.Proto.DAQ.LINCamV4.Telemetry { CountMcp = { 7, 8 } },
        };
        var back = CamState.Parser.ParseFrom(state.ToByteArray());
        Assert.Equal(state, back);
        // Optional fields track presence: one that was set reports Has as true after the round
        // trip, and one never set reports false.
        Assert.True(back.Settings.HasPhotocathodeOn);
        Assert.False(back.Settings.HasCfdZero);
        // JsonFormatter writes lowerCamelCase field names and enum values by their proto names,
        // such as PS_25 and FALLING.
        Assert.Contains("\"positionTransform\": [ 1, 0, 5, 0, 1, -5 ]", JsonFormatter.Default.Format(back));

        var corr = new CorrelatorSettings { BinSize = BinSize.Ps25, StartSlope = Slope.Falling, WindowPs = 2000 };
        var corrBack = CorrelatorSettings.Parser.ParseFrom(corr.ToByteArray());
        Assert.Equal(corr, corrBack);
        Assert.False(corrBack.HasStopSlope);
        var json = JsonFormatter.Default.Format(corrBack);
        Assert.Contains("\"binSize\": \"PS_25\"", json);
        Assert.Contains("\"startSlope\": \"FALLING\"", json);
        // Finds the enum value by its proto name in the descriptor and checks that the generated
        // C# member has the same number.
        Assert.Equal(TdcClockConfig.Int25Mhz1900Ps, (TdcClockConfig)TdcClockReflection.Descriptor.EnumTypes[0].FindValueByName("INT_25MHZ_1900PS").Number);
    }

    [Fact]
    public void EveryMessageOfEverySchemaResolvesThroughItsDescriptor()
    {
        FileDescriptor[] files =
        {
            BaseReflection.Descriptor, TdcClockReflection.Descriptor, DaqReflection.Descriptor, LintagV1Reflection.Descriptor,
            LintagV1ServiceReflection.Descriptor, LincamV4Reflection.Descriptor, LincamV4RemoteReflection.Descriptor,
        };
        var count = 0;
        foreach (var file in files)
        foreach (var message in file.MessageTypes.Concat(file.MessageTypes.SelectMany(m => m.NestedTypes)).Where(m => m.ClrType != null))
        {
            // Empty input parses to a message with every field at its default.
            var instance = message.Parser.ParseFrom(ByteString.Empty);
            Assert.Same(message, instance.Descriptor);
            Assert.Equal(message.Fields.InDeclarationOrder().Count, message.Fields.InFieldNumberOrder().Count);
            count++;
        }
        // The total of top-level and first-level nested types across all seven files.
        Assert.Equal(31, count);
        Assert.Equal("dravario.daq.NativeReaderService", NativeReaderService.Descriptor.FullName);
        Assert.Equal(11, LinkerService.Descriptor.Methods.Count);
        Assert.Equal(2, LINCamRemote.Descriptor.Methods.Count);
    }

    private class NativeReader : NativeReaderService.NativeReaderServiceBase
    {
        public override Task<InfoResponse> Info(InfoRequest request, ServerCallContext context) =>
            Task.FromResult(new InfoResponse { Version = "test-1" });

        /// <summary>
        /// Echoes the ClockConfig of each request and ends the response stream once the client
        /// completes its requests.
        /// </summary>
        public override async Task Control(IAsyncStreamReader<NativeSettings> requests, IServerStreamWriter<NativeStatus> responses, ServerCallContext context)
        {
            await foreach (var settings in requests.ReadAllAsync())
                await responses.WriteAsync(new NativeStatus { ClockConfig = settings.ClockConfig });
        }
    }

    [Fact]
    public async Task NativeReaderServiceBindsAServerAndAClient()
    {
        var builder = WebApplication.CreateBuilder();
        // Port 0 lets the system pick a free port, and HTTP/2 alone is needed because gRPC runs
        // over plaintext without protocol negotiation.
        builder.WebHost.UseKestrel(o => o.Listen(System.Net.IPAddress.Loopback, 0, l => l.Protocols = HttpProtocols.Http2));
        builder.Services.AddGrpc();
        await using var app = builder.Build();
        app.MapGrpcService<NativeReader>();
        await app.StartAsync();

        // After StartAsync, app.Urls holds the address actually bound, including the chosen port.
        using var channel = GrpcChannel.ForAddress(app.Urls.First());
        var client = new NativeReaderService.NativeReaderServiceClient(channel);
        Assert.Equal("test-1", (await client.InfoAsync(new InfoRequest())).Version);
        using var call = client.Control();
        await call.RequestStream.WriteAsync(new NativeSettings { ClockConfig = TdcClockConfig.Ext10Mhz1900Ps });
        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));
        Assert.Equal(TdcClockConfig.Ext10Mhz1900Ps, call.ResponseStream.Current.ClockConfig);
        // Completing the request stream ends the server's loop, so the next MoveNext returns
        // false.
        await call.RequestStream.CompleteAsync();
        Assert.False(await call.ResponseStream.MoveNext(CancellationToken.None));
        await app.StopAsync();
    }
}
