// Stand-in for the maker's base library, written for this project: writes a D7 file, an
// append-only log of named string attributes and named, typed streams, straight to disk.
//
// Byte layout (all integers little-endian; strings = int32 byte length + UTF-8 bytes):
//   magic: the 4 ASCII bytes "D7F1"
//   then records until end of file, each starting with a kind byte:
//     1 Attribute: name (string), value (string)        - a later value for a name replaces it
//     2 Create:    name (string), type code (byte), width (int32 = bytes per record)
//     3 Data:      name (string), count (int64 = number of bytes), raw bytes
//   Data of one stream is the concatenation of its Data records in file order; elements are
//   in the machine's memory layout (little-endian), records of `width` bytes each.
//   Type codes: 0 other (e.g. raw bytes of a struct), 1 byte, 2 sbyte, 3 short, 4 ushort,
//   5 int, 6 uint, 7 long, 8 ulong, 9 float, 10 double.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Dravario.Base.D7;

public sealed class D7FileWriter : IDisposable
{
    private static readonly Type[] Codes =
    {
        typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int),
        typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double),
    };

    private readonly FileStream _fs;
    private readonly BinaryWriter _w;
    private readonly object _lock = new();

    public string Filename { get; }

    public D7FileWriter(string absPath)
    {
        Filename = absPath;
        _fs = new FileStream(absPath, FileMode.Create, FileAccess.Write, FileShare.Read);
        _w = new BinaryWriter(_fs, Encoding.UTF8);
        _w.Write("D7F1"u8);
    }

    private void Str(string s)
    {
        var b = Encoding.UTF8.GetBytes(s);
        _w.Write(b.Length);
        _w.Write(b);
    }

    public void SetAttribute(string name, string value)
    {
        lock (_lock) { _w.Write((byte)1); Str(name); Str(value); }
    }

    public void Create(string name, Type elementType, int width, int options)
    {
        if (width == 0) width = Marshal.SizeOf(elementType);
        lock (_lock)
        {
            _w.Write((byte)2); Str(name);
            _w.Write((byte)(Array.IndexOf(Codes, elementType) + 1));
            _w.Write(width);
        }
    }

    private void Data(string name, ReadOnlySpan<byte> bytes)
    {
        lock (_lock) { _w.Write((byte)3); Str(name); _w.Write((long)bytes.Length); _w.Write(bytes); }
    }

    public void Append<T>(string name, T[] data) where T : unmanaged => Append(name, (ReadOnlySpan<T>)data);

    public void Append<T>(string name, ReadOnlySpan<T> data) where T : unmanaged => Data(name, MemoryMarshal.AsBytes(data));

    public void AppendT<T>(string name, T[] records) where T : struct => Data(name, MemoryMarshal.AsBytes(records.AsSpan()));

    public void Flush()
    {
        lock (_lock) _w.Flush();
    }

    public void Dispose()
    {
        lock (_lock) _w.Dispose();
    }
}
