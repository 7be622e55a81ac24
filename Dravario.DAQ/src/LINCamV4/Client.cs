/*
 * The LINCam V4 camera over plain HTTP: GET /state, POST /settings, and GET /data, whose frames are
 * an int32 length, a DataHeader of that length, then total_bytes of payload in which the header's
 * data_map names each array by offset, item count and element type.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Dravario.DAQ.Transport;
using Dravario.Proto.DAQ.LINCamV4;

namespace Dravario.DAQ.LINCamV4;

public class Client : DeviceClient<State, Settings, DataPack>, IClient
{
    public Settings Settings => State.Settings ?? new Settings();

    public void SetPhotocathodeOn(bool on) => Update(new Settings { PhotocathodeOn = on });

    protected override async Task<DataPack?> ReadFrameAsync(Stream stream, CancellationToken ct)
    {
        if (await ReadExactlyOrEndAsync(stream, 4, ct) is not { } length
            || await ReadExactlyOrEndAsync(stream, BitConverter.ToInt32(length), ct) is not { } headerBytes)
            return null;
        var header = DataHeader.Parser.ParseFrom(headerBytes);
        if (await ReadExactlyOrEndAsync(stream, header.TotalBytes, ct) is not { } payload)
            return null;

        T[] Array<T>(string name) where T : unmanaged =>
            header.DataMap.TryGetValue(name, out var slice)
                ? MemoryMarshal.Cast<byte, T>(payload.AsSpan(slice.OffsetBytes, slice.Items * Marshal.SizeOf<T>())).ToArray()
                : [];

        var x = Array<ushort>("x");
        return new DataPack
        {
            Length = x.Length,
            X = x,
            Y = Array<ushort>("y"),
            A = Array<ushort>("a"),
            Start = Array<ulong>("start"),
            Stop = Array<ulong>("stop"),
            Mark = Array<uint>("mark"),
            Q = Array<ushort>("q"),
            GpinTime = Array<ulong>("gpin_time"),
            GpinValue = Array<ushort>("gpin_value"),
            RefTime = Array<ulong>("ref_time"),
            ReferenceDiffHist = Array<uint>("ref_diff_hist"),
        };
    }
}
