// Stand-in for the maker's base library, written for this project: a square 2D histogram
// (same range and bins on both axes), stored row-major as Value[y * Bins + x].
using System;
using System.Numerics;

namespace Dravario.Base.Histogram;

public class Histogram2D<T> where T : struct, INumber<T>
{
    private readonly double _min, _max;

    public int Bins { get; }
    public T[] Value { get; }

    public Histogram2D(double min, double max, int bins)
    {
        _min = min; _max = max; Bins = bins;
        Value = new T[bins * bins];
    }

    private int Bin(double v) =>
        v < _min || v >= _max ? -1 : Math.Min((int)((v - _min) / (_max - _min) * Bins), Bins - 1);

    public void Fill(double x, double y, T weight)
    {
        int bx = Bin(x), by = Bin(y);
        if (bx >= 0 && by >= 0) Value[by * Bins + bx] += weight;
    }

    public void Clear() => Array.Clear(Value);
}
