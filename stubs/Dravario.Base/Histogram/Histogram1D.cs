// Stand-in for the maker's base library, written for this project: a 1D histogram of equal
// bins over [min, max); values outside are dropped.
using System;
using System.Numerics;

namespace Dravario.Base.Histogram;

public class Histogram1D<T> where T : struct, INumber<T>
{
    private readonly double _min, _max;

    public int Bins { get; }
    public T[] Value { get; }

    public Histogram1D(double min, double max, int bins)
    {
        _min = min; _max = max; Bins = bins;
        Value = new T[bins];
    }

    public void Fill(double value, T weight)
    {
        if (value < _min || value >= _max) return;
        var i = Math.Min((int)((value - _min) / (_max - _min) * Bins), Bins - 1);
        Value[i] += weight;
    }

    public void Clear() => Array.Clear(Value);
}
