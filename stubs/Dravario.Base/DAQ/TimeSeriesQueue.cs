// Stand-in for the maker's base library, written for this project: a fixed-size ring buffer of
// (time, value) entries, oldest first. Pushing into a full queue adds nothing and marks it
// invalid until Clear().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace Dravario.Base.DAQ;

public class TimeSeriesQueue<TTime, TValue> : IEnumerable<(TTime Time, TValue Value)> where TTime : struct, INumber<TTime>
{
    private readonly (TTime Time, TValue Value)[] _buf;
    private int _head; // index of the oldest entry

    public int Count { get; private set; }
    public bool IsValid { get; private set; } = true;

    public TimeSeriesQueue(int capacity) => _buf = new (TTime, TValue)[capacity];

    private ref (TTime Time, TValue Value) At(int k) => ref _buf[(_head + k) % _buf.Length];

    public TTime Start => Count == 0 ? TTime.Zero : At(0).Time;
    public TTime Stop => Count == 0 ? TTime.Zero : At(Count - 1).Time;
    public TTime Duration => Stop - Start;

    public void Push(TTime t, TValue v)
    {
        if (Count == _buf.Length) { IsValid = false; return; }
        Count++;
        At(Count - 1) = (t, v);
    }

    public (TTime, TValue) Pop()
    {
        if (Count == 0) throw new InvalidOperationException("Queue is empty.");
        var e = At(0);
        At(0) = default;
        _head = (_head + 1) % _buf.Length;
        Count--;
        return e;
    }

    public void Clear()
    {
        Array.Clear(_buf);
        _head = 0; Count = 0; IsValid = true;
    }

    public IEnumerator<(TTime Time, TValue Value)> GetEnumerator()
    {
        for (int k = 0; k < Count; k++) yield return At(k);
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
