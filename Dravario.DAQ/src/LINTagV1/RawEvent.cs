/*
 * One tag of the LINTag V1 tagger as it travels and as the file writer stores it: 32 bytes.
 */
using System.Runtime.InteropServices;

namespace Dravario.DAQ.LINTagV1;

[StructLayout(LayoutKind.Explicit, Size = 32)]
public struct RawEvent
{
    /// <summary>Tag time in ps.</summary>
    [FieldOffset(0)] public ulong T0;

    /// <summary>0–7: rising edges of inputs 0–7, 8–15: their falling edges.</summary>
    [FieldOffset(8)] public int Channel;
}
