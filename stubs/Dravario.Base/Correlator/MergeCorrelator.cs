// Stand-in for the maker's base library, written for this project: base of the correlators
// that merge time-ordered start and stop tags (ps) and report stop-minus-start differences.
using System;

namespace Dravario.Base.Correlator;

public abstract class MergeCorrelator
{
    public long WindowPs { get; }

    protected MergeCorrelator(long windowPs) => WindowPs = windowPs;

    /// <summary>Both spans in time order; state carries over to the next call.</summary>
    public abstract void Correlate(ReadOnlySpan<ulong> startTags, ReadOnlySpan<ulong> stopTags, Action<long> difference);
}
