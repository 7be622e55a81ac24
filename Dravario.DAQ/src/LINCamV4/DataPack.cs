/*
 * The photons of one /data frame of the camera, one array per quantity, plus the GPIO and reference
 * streams of that frame.
 */
using System;

namespace Dravario.DAQ.LINCamV4;

public class DataPack
{
    public int Length { get; init; }
    public ushort[] X { get; init; } = [];
    public ushort[] Y { get; init; } = [];
    public ushort[] A { get; init; } = [];
    /// <summary>ps; a photon's delay is Start − Stop.</summary>
    public ulong[] Start { get; init; } = [];
    public ulong[] Stop { get; init; } = [];
    /// <summary>Twelve values per photon, or none.</summary>
    public ushort[] Q { get; init; } = [];
    /// <summary>Bits 0-19 ms, 20-25 MCP, 26-31 sweep calibration marks.</summary>
    public uint[] Mark { get; init; } = [];
    public ulong[] GpinTime { get; init; } = [];
    public ushort[] GpinValue { get; init; } = [];
    public ulong[] RefTime { get; init; } = [];
    public uint[] ReferenceDiffHist { get; init; } = [];

    public Entry this[int i] => new()
    {
        X = X[i],
        Y = Y[i],
        A = A.Length > i ? A[i] : (ushort)0,
        DeltaT = Start[i] - Stop[i],
        Q = Q.Length >= 12 * (i + 1) ? new ArraySegment<ushort>(Q, 12 * i, 12) : ArraySegment<ushort>.Empty,
        Mark = Mark.Length > i ? Mark[i] : 0,
    };

    public readonly struct Entry
    {
        public ushort X { get; init; }
        public ushort Y { get; init; }
        public ushort A { get; init; }
        public ulong DeltaT { get; init; }
        public ArraySegment<ushort> Q { get; init; }
        public uint Mark { get; init; }
    }
}
