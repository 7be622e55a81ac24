/*
 * The plain-HTTP connection that the device clients share: the control connection polls
 * GET /state and sends POST /settings (protobuf bodies), the data connection reads the long
 * GET /data response frame by frame. While an address is set and the device is gone, both keep
 * retrying. Events are raised on the synchronization context that was current when the client was
 * made (the UI thread in a desktop program), else on the reading thread.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf;

namespace Dravario.DAQ.Transport;

/// <summary>One connection to the device; setting Uri repoints it.</summary>
public class DeviceConnection
{
    private Uri? _uri;
    private CancellationTokenSource _repoint = new();

    public Uri? Uri
    {
        get => _uri;
        set
        {
            _uri = value;
            var old = Interlocked.Exchange(ref _repoint, new CancellationTokenSource());
            old.Cancel();
        }
    }

    internal CancellationToken Repointed => _repoint.Token;
}

public abstract class DeviceClient<TState, TSettings, TPack> : IDisposable
    where TState : IMessage<TState>, new()
    where TSettings : IMessage<TSettings>
{
    private static readonly MessageParser<TState> StateParser = new(() => new TState());
    private readonly HttpClient _http = new() { Timeout = Timeout.InfiniteTimeSpan };
    private readonly SynchronizationContext? _context = SynchronizationContext.Current;
    private readonly CancellationTokenSource _stop = new();
    private Uri? _connectedTo;

    public DeviceConnection ControlClient { get; } = new();
    public DeviceConnection DataClient { get; } = new();

    /// <summary>The latest State the device reported.</summary>
    public TState State { get; private set; } = new();

    public event EventHandler<TState>? StateReceived;
    public event EventHandler<TPack>? DataReceived;
    /// <summary>The device's address when it answers, null when it is lost.</summary>
    public event EventHandler<Uri?>? ClientConnected;

    protected DeviceClient()
    {
        Task.Run(ControlLoop);
        Task.Run(DataLoop);
    }

    /// <summary>Points both connections at the device (null: none).</summary>
    public void Connect(Uri? uri)
    {
        ControlClient.Uri = uri;
        DataClient.Uri = uri;
    }

    /// <summary>Sends the settings and takes the State the device answers with.</summary>
    public void Update(TSettings settings)
    {
        if (ControlClient.Uri is not { } uri)
            return;
        try
        {
            using var content = new ByteArrayContent(settings.ToByteArray());
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            using var response = _http.PostAsync(new Uri(uri, "settings"), content, timeout.Token).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            SetState(StateParser.ParseFrom(response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult()));
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or InvalidProtocolBufferException)
        {
            // The device is gone; the control loop reports the loss.
        }
    }

    /// <summary>Reads one frame of /data; null at the end of the response.</summary>
    protected abstract Task<TPack?> ReadFrameAsync(Stream stream, CancellationToken ct);

    protected static async Task<byte[]?> ReadExactlyOrEndAsync(Stream stream, int count, CancellationToken ct)
    {
        var buffer = new byte[count];
        var read = await stream.ReadAtLeastAsync(buffer, count, false, ct);
        return read < count ? null : buffer;
    }

    private void Raise(Action raise)
    {
        if (_context is null)
            raise();
        else
            _context.Post(_ => raise(), null);
    }

    private void SetState(TState state)
    {
        State = state;
        Raise(() => StateReceived?.Invoke(this, state));
    }

    private void SetConnected(Uri? uri)
    {
        if (Equals(_connectedTo, uri))
            return;
        _connectedTo = uri;
        Raise(() => ClientConnected?.Invoke(this, uri));
    }

    private async Task ControlLoop()
    {
        while (!_stop.IsCancellationRequested)
        {
            var uri = ControlClient.Uri;
            try
            {
                if (uri is not null)
                {
                    using var cts = CancellationTokenSource.CreateLinkedTokenSource(_stop.Token, ControlClient.Repointed);
                    cts.CancelAfter(TimeSpan.FromSeconds(2));
                    var state = StateParser.ParseFrom(await _http.GetByteArrayAsync(new Uri(uri, "state"), cts.Token));
                    SetConnected(uri);
                    SetState(state);
                }
                else
                    SetConnected(null);
                await Task.Delay(250, _stop.Token);
            }
            catch (OperationCanceledException) when (_stop.IsCancellationRequested)
            {
                return;
            }
            catch (Exception)
            {
                SetConnected(null);
                await Task.Delay(250);
            }
        }
    }

    private async Task DataLoop()
    {
        while (!_stop.IsCancellationRequested)
        {
            var uri = DataClient.Uri;
            try
            {
                if (uri is null)
                {
                    await Task.Delay(250, _stop.Token);
                    continue;
                }
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(_stop.Token, DataClient.Repointed);
                using var response = await _http.GetAsync(new Uri(uri, "data"), HttpCompletionOption.ResponseHeadersRead, cts.Token);
                response.EnsureSuccessStatusCode();
                await using var stream = await response.Content.ReadAsStreamAsync(cts.Token);
                while (await ReadFrameAsync(stream, cts.Token) is { } pack)
                    Raise(() => DataReceived?.Invoke(this, pack));
            }
            catch (OperationCanceledException) when (_stop.IsCancellationRequested)
            {
                return;
            }
            catch (Exception)
            {
                await Task.Delay(250);
            }
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        _http.Dispose();
        GC.SuppressFinalize(this);
    }
}
