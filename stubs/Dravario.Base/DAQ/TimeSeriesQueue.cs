// Stand-in for the maker's base library, written for this project: a queue of (time, value)
// entries, oldest first, holding at most `capacity` entries (storage grows as entries come).
// Pushing into a full queue adds nothing and marks it invalid until Clear().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

namespace Dravario.Base.DAQ;

public class TimeSeriesQueue<TTime, TValue> : IEnumerable<(TTime Time, TValue Value)> where TTime : struct, INumber<TTime>
{
    private readonly Queue<(TTime Time, TValue Value)> _queue = new();
    private readonly int _capacity;
    private TTime _stop;

    public int Count => _queue.Count;
    public bool IsValid { get; private set; } = true;

    public TimeSeriesQueue(int capacity) => _capacity = capacity;

    public TTime Start => Count == 0 ? TTime.Zero : _queue.Peek().Time;
    public TTime Stop => Count == 0 ? TTime.Zero : _stop;
    public TTime Duration => Stop - Start;

    public void Push(TTime t, TValue v)
    {
        if (Count == _capacity) { IsValid = false; return; }
        _queue.Enqueue((t, v));
        _stop = t;
    }

    public (TTime, TValue) Pop() => _queue.Dequeue();

    public void Clear()
    {
        _queue.Clear();
        _queue.TrimExcess();
        IsValid = true;
    }

    public IEnumerator<(TTime Time, TValue Value)> GetEnumerator() => _queue.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
