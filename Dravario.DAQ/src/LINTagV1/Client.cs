/*
 * The LINTag V1 tagger over plain HTTP: GET /state, POST /settings, and GET /data, whose frames
 * are an int32 count followed by that many 32-byte RawEvents.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Dravario.DAQ.Transport;
using Dravario.Proto.DAQ.LINTagV1;

namespace Dravario.DAQ.LINTagV1;

public class Client : DeviceClient<State, Settings, DataPack>, IClient
{
    protected override async Task<DataPack?> ReadFrameAsync(Stream stream, CancellationToken ct)
    {
        if (await ReadExactlyOrEndAsync(stream, 4, ct) is not { } count)
            return null;
        var bytes = await ReadExactlyOrEndAsync(stream, BitConverter.ToInt32(count) * Marshal.SizeOf<RawEvent>(), ct);
        return bytes is null ? null : new DataPack(MemoryMarshal.Cast<byte, RawEvent>(bytes).ToArray());
    }
}
