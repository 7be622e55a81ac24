// Test helper for the stand-in of the maker's base library: reads a
// D7 file as laid out in stubs/Dravario.Base/D7/D7FileWriter.cs into attributes and streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Dravario.Tests;

/// <summary>
/// Reads a D7 file into string attributes and byte streams so tests can check what was recorded.
/// After the four ASCII bytes "D7F1", records follow until end of file, each a kind byte and a name
/// given as an Int32 length plus UTF-8 bytes. Kind 1 carries a string value, kind 2 declares a
/// stream with an element-type code and an Int32 width, and kind 3 appends an Int64-length block of
/// bytes to a stream already declared. Get&lt;T&gt; then reinterprets the collected bytes of one
/// stream as T values.
/// </summary>
public sealed class D7Stream
{
    public Type? ElementType; // null for type code 0 (raw records)
    public int Width;
    public MemoryStream Bytes = new();
}

public sealed class D7Reader
{
    /// <summary>
    /// Type code n maps to Codes[n - 1], so codes 1 to 10 are valid and a larger code throws on the
    /// index.
    /// </summary>
    private static readonly Type[] Codes =
    {
        typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int),
        typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double),
    };

    public Dictionary<string, string> Attributes { get; } = new();
    public Dictionary<string, D7Stream> Streams { get; } = new();

    /// <summary>
    /// MemoryMarshal.Cast counts length / sizeof(T) elements, so trailing bytes short of one
    /// element are dropped.
    /// </summary>
    public T[] Get<T>(string stream) where T : unmanaged =>
        MemoryMarshal.Cast<byte, T>(Streams[stream].Bytes.ToArray()).ToArray();

    public static D7Reader Read(string path)
    {
        var r = new D7Reader();
        // FileShare.ReadWrite lets the file open even while a writer still holds it open.
        using var br = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        if (Encoding.ASCII.GetString(br.ReadBytes(4)) != "D7F1") throw new InvalidDataException("not a D7 file");
        string Str() => Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32()));
        while (br.BaseStream.Position < br.BaseStream.Length)
        {
            var kind = br.ReadByte();
            var name = Str();
            if (kind == 1) r.Attributes[name] = Str();
            else if (kind == 2)
            {
                var code = br.ReadByte();
                r.Streams[name] = new D7Stream { ElementType = code == 0 ? null : Codes[code - 1], Width = br.ReadInt32() };
            }
            else if (kind == 3) r.Streams[name].Bytes.Write(br.ReadBytes(checked((int)br.ReadInt64())));
            else throw new InvalidDataException($"unknown record kind {kind}");
        }
        return r;
    }
}
