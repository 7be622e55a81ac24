/*
 * Stand-in for the maker's LINCam V4 camera, written for this project: plays `x,y,start_ps,stop_ps[,a]`
 * lines as frames of an int32 header length, a DataHeader and the arrays it names; keeps merged
 * Settings (photocathode, position transform) and reports counts and a few telemetry values.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Dravario.Proto.DAQ.LINCamV4;
using Google.Protobuf;
using TypeCode = Dravario.Proto.Base.TypeCode;

internal sealed class Camera : Device
{
    private readonly List<(double X, double Y, ulong Start, ulong Stop, ushort A)> _photons = [];
    private readonly Settings _settings = new() { PhotocathodeOn = true };
    private readonly DateTime _started = DateTime.UtcNow;
    private DateTime _since = DateTime.UtcNow;
    private int _cursor;
    private long _sent;

    public Camera(IEnumerable<string> lines)
    {
        var inv = CultureInfo.InvariantCulture;
        foreach (var line in lines)
        {
            var p = line.Split(',');
            ushort a = 0;
            if (p.Length >= 4 && double.TryParse(p[0], inv, out var x) && double.TryParse(p[1], inv, out var y)
                && ulong.TryParse(p[2], inv, out var start) && ulong.TryParse(p[3], inv, out var stop)
                && (p.Length == 4 || ushort.TryParse(p[4], inv, out a)))
                _photons.Add((x, y, start, stop, a));
        }
    }

    public override byte[] GetState(bool newInterval)
    {
        lock (Gate)
        {
            var now = DateTime.UtcNow;
            var on = _settings.PhotocathodeOn;
            // Counts per telemetry tick of 1 ms over the interval, spread evenly.
            var ticks = Math.Max(1, (int)(now - _since).TotalMilliseconds);
            var counts = new uint[ticks];
            for (var i = 0; i < ticks; i++)
                counts[i] = (uint)(_sent * (i + 1) / ticks - _sent * i / ticks);
            var telemetry = new Telemetry
            {
                Uptime = (uint)(now - _started).TotalSeconds,
                TelemetryTickPs = 1_000_000_000,
                CountMcp = { counts }, CountTdcDetector = { counts }, CountTdcRef = { counts },
                DetectorTemperature = { -20f }, FpgaTemperature = { 45f },
                PhotocathodeIsOn = on, ActualHv = on ? 2500u : 0u,
            };
            if (newInterval)
            {
                _sent = 0;
                _since = now;
            }
            return new State
            {
                Telemetry = telemetry, Settings = _settings.Clone(),
                Profile = new Profile { SerialNumber = "LC4-STANDIN", SystemGuid = "5d7c1a2e-3f4b-4c6d-9e8f-0a1b2c3d4e5f" },
            }.ToByteArray();
        }
    }

    public override byte[] Apply(byte[] body)
    {
        var s = Settings.Parser.ParseFrom(body);
        var transform = s.PositionTransform.Count == 6 ? s.PositionTransform.Clone() : null;
        s.PositionTransform.Clear();
        lock (Gate)
        {
            _settings.MergeFrom(s); // only the fields that are set
            if (transform is not null)
            {
                _settings.PositionTransform.Clear();
                _settings.PositionTransform.Add(transform);
            }
        }
        return GetState(false);
    }

    public override byte[]? NextFrame()
    {
        lock (Gate)
        {
            if (_cursor >= _photons.Count)
                return null;
            if (!_settings.PhotocathodeOn)
                return [];
            var n = Math.Min(1000, _photons.Count - _cursor);
            double[] t = _settings.PositionTransform.Count == 6 ? [.. _settings.PositionTransform] : [1, 0, 0, 0, 1, 0];
            var (x, y, a, start, stop) = (new ushort[n], new ushort[n], new ushort[n], new ulong[n], new ulong[n]);
            for (var i = 0; i < n; i++)
            {
                var p = _photons[_cursor + i];
                x[i] = Position(t[0] * p.X + t[1] * p.Y + t[2]);
                y[i] = Position(t[3] * p.X + t[4] * p.Y + t[5]);
                (a[i], start[i], stop[i]) = (p.A, p.Start, p.Stop);
            }
            _cursor += n;
            _sent += n;

            var header = new DataHeader();
            var payload = new MemoryStream();
            void Add<T>(string name, T[] items, TypeCode type) where T : unmanaged
            {
                header.DataMap[name] = new DataHeader.Types.Slice { OffsetBytes = (int)payload.Length, Items = items.Length, TypeCode = type };
                payload.Write(MemoryMarshal.AsBytes(items.AsSpan()));
            }
            Add("x", x, TypeCode.Uint16);
            Add("y", y, TypeCode.Uint16);
            Add("a", a, TypeCode.Uint16);
            Add("start", start, TypeCode.Uint64);
            Add("stop", stop, TypeCode.Uint64);
            Add("mark", new uint[n], TypeCode.Uint32);
            Add("ref_diff_hist", new uint[500], TypeCode.Uint32);
            header.TotalBytes = (int)payload.Length;

            var h = header.ToByteArray();
            var frame = new byte[4 + h.Length + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, h.Length);
            h.CopyTo(frame, 4);
            payload.ToArray().CopyTo(frame, 4 + h.Length);
            return frame;
        }
    }

    private static ushort Position(double v) => (ushort)Math.Clamp(Math.Round(v), 0, 4095);
}
