// Stand-in for the maker's base library, written for this project: pairs every start with
// every stop within +-window (negative differences for stops before the start). Tags of the
// last window are kept, so pairs across calls are found too; each pair is reported once.
using System;
using System.Collections.Generic;

namespace Dravario.Base.Correlator;

public class MultiStartMultiStopMergeCorrelator : MergeCorrelator
{
    private readonly Queue<ulong> _starts = new(), _stops = new();

    public MultiStartMultiStopMergeCorrelator(long windowPs) : base(windowPs) { }

    public override void Correlate(ReadOnlySpan<ulong> startTags, ReadOnlySpan<ulong> stopTags, Action<long> difference)
    {
        int i = 0, j = 0;
        var w = (ulong)WindowPs;
        while (i < startTags.Length || j < stopTags.Length)
        {
            // Merge in time order; on equal times the start comes first.
            if (j >= stopTags.Length || (i < startTags.Length && startTags[i] <= stopTags[j]))
            {
                var t = startTags[i++];
                while (_stops.Count > 0 && t - _stops.Peek() > w) _stops.Dequeue();
                foreach (var s in _stops) difference((long)(s - t));
                _starts.Enqueue(t);
            }
            else
            {
                var t = stopTags[j++];
                while (_starts.Count > 0 && t - _starts.Peek() > w) _starts.Dequeue();
                foreach (var s in _starts) difference((long)(t - s));
                _stops.Enqueue(t);
            }
        }
    }
}
