/*
 * Stand-in for the maker's LINTag V1 time tagger, written for this project: plays `channel,t0_ps`
 * lines as frames of an int32 count plus 32-byte RawEvents, drops disabled inputs, counts cps.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using Dravario.Proto.Base;
using Dravario.Proto.DAQ.LINTagV1;
using Google.Protobuf;

internal sealed class Tagger : Device
{
    private readonly List<(int Channel, ulong T0)> _events = [];
    private readonly Settings _settings = new() { InputEnabled = { true, true, true, true, true, true, true, true } };
    private readonly long[] _counts = new long[8];
    private int _cursor;
    private DateTime _since = DateTime.UtcNow;

    public Tagger(IEnumerable<string> lines)
    {
        foreach (var line in lines)
        {
            var p = line.Split(',');
            if (p.Length >= 2 && int.TryParse(p[0], CultureInfo.InvariantCulture, out var c) && c is >= 0 and < 16
                && ulong.TryParse(p[1], CultureInfo.InvariantCulture, out var t))
                _events.Add((c, t));
        }
    }

    public override byte[] GetState(bool newInterval)
    {
        lock (Gate)
        {
            var now = DateTime.UtcNow;
            var seconds = Math.Max((now - _since).TotalSeconds, 1e-3);
            var telemetry = new Telemetry { FpgaTemperature = 45.0, FpgaBuildTime = new DateTimeMessage { Seconds = 1735689600 } };
            for (var i = 0; i < 8; i++)
                telemetry.Cps.Add(_settings.InputEnabled[i] ? _counts[i] / seconds : 0);
            if (newInterval)
            {
                Array.Clear(_counts);
                _since = now;
            }
            return new State { Telemetry = telemetry, Settings = _settings.Clone(), Profile = new Profile { SerialNumber = "LT1-STANDIN" } }.ToByteArray();
        }
    }

    public override byte[] Apply(byte[] body)
    {
        var s = Settings.Parser.ParseFrom(body);
        lock (Gate)
            for (var i = 0; i < 8; i++)
                _settings.InputEnabled[i] = i >= s.InputEnabled.Count || s.InputEnabled[i];
        return GetState(false);
    }

    public override byte[]? NextFrame()
    {
        lock (Gate)
        {
            if (_cursor >= _events.Count)
                return null;
            var end = Math.Min(_cursor + 1000, _events.Count);
            var frame = new byte[4 + 32 * (end - _cursor)];
            var n = 0;
            for (; _cursor < end; _cursor++)
            {
                var (channel, t0) = _events[_cursor];
                if (!_settings.InputEnabled[channel % 8])
                    continue;
                BinaryPrimitives.WriteUInt64LittleEndian(frame.AsSpan(4 + 32 * n), t0);
                BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(12 + 32 * n), channel);
                _counts[channel % 8]++;
                n++;
            }
            BinaryPrimitives.WriteInt32LittleEndian(frame, n);
            return n == 0 ? [] : frame[..(4 + 32 * n)];
        }
    }
}
