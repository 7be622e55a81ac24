// Stand-in for the maker's base library, written for this project: pairs each stop with the
// latest start at or before it, if within the window. On equal times the start comes first.
using System;

namespace Dravario.Base.Correlator;

public class StartStopMergeCorrelator : MergeCorrelator
{
    private ulong _lastStart;
    private bool _hasStart;

    public StartStopMergeCorrelator(long windowPs) : base(windowPs) { }

    public override void Correlate(ReadOnlySpan<ulong> startTags, ReadOnlySpan<ulong> stopTags, Action<long> difference)
    {
        int i = 0;
        foreach (var stop in stopTags)
        {
            while (i < startTags.Length && startTags[i] <= stop) { _lastStart = startTags[i++]; _hasStart = true; }
            if (_hasStart && stop - _lastStart <= (ulong)WindowPs) difference((long)(stop - _lastStart));
        }
        if (i < startTags.Length) { _lastStart = startTags[^1]; _hasStart = true; }
    }
}
