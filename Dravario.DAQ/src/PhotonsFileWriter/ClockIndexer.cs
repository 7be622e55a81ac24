/*
 * Builds a millisecond index over a non-decreasing stream of clock ticks: for every millisecond
 * boundary crossed, it records the position of the first tick at or after that boundary. The
 * multiplier converts a tick difference into the divider's unit, so the divider is the length of
 * one millisecond in that unit. Positions count every pushed tick, starting at 0 with the first,
 * and times are measured from the first pushed tick.
 */
using System;
using System.Collections.Generic;

namespace Dravario.DAQ.PhotonsFileWriter;

public class ClockIndexer
{
    public const ulong UsPerMs = 1_000ul;
    public const ulong NsPerMs = 1_000_000ul;
    public const ulong PsPerMs = 1_000_000_000ul;
    
    /// <summary>
    /// Exposes the live list, which Pop replaces with a new one.
    /// </summary>
    public List<ulong> msIndex => index_;

    public int Count => index_.Count;
    public ulong TotalTicks => total_ticks_;
    
    /// <summary>
    /// Constructor of the clock indexer
    /// </summary>
    /// <param name="multiplier"></param>
    /// <param name="divider"></param>
    public ClockIndexer(ulong multiplier, ulong divider)
    {
        multiplier_ = multiplier;
        divider_ = divider;
        
        // Initial element
        index_.Add(0);
    }
    
    /// <summary>
    /// Creates a clock indexer that indexes milliseconds using picoseconds (4000 for 250MHz clock)
    /// </summary>
    /// <param name="period_ps"></param>
    /// <returns></returns>
    public static ClockIndexer FromPsClock(ulong period_ps)
    {
        // A 4000 ps period gives 250,000 ticks per millisecond, since the divider is 1,000,000,000
        // ps.
        return new ClockIndexer(period_ps, PsPerMs);
    }
    
    /// <summary>
    /// Creates a clock indexer that indexes milliseconds using nanoseconds (12 for MCSF16 or 20 for BTTB)
    /// </summary>
    /// <param name="period_ns"></param>
    /// <returns></returns>
    public static ClockIndexer FromNsClock(ulong period_ns)
    {
        return new ClockIndexer(period_ns, NsPerMs);
    }
    
    /// <summary>
    /// Pushes only required index location. 
    /// </summary>
    /// <param name="ticks"></param>
    public void Push(ReadOnlySpan<ulong> ticks)
    {
        int l = ticks.Length;
        for (int i = 0; i < l; i++)
            Push(ticks[i]);
    }

    /// <summary>
    /// Push a series of ticks into the indexer
    /// </summary>
    /// <param name="ticks"></param>
    public void Push(IEnumerable<ulong> ticks)
    {
        foreach (var t in ticks)
            Push(t);
    }
    
    /// <summary>
    /// Pushes the ticks into the clock indexer
    /// </summary>
    /// <param name="tick"></param>
    /// <exception cref="PhotonAATInconsistencyException"></exception>
    public void Push(ulong tick)
    {
        // Equal ticks are accepted; the exception is raised before any state changes.
        if (tick < last_tick_)
            throw new PhotonAATInconsistencyException("Fatal: This photon arrived before the last indexed one!");
        
        last_tick_ = tick;
        total_ticks_++;
        if (total_ticks_ == 1) // if this is the first tick, we need to set the offset and the first tick
        {
            offset_ = 0; 
            first_tick_ = tick;
            return;
        }
        
        // Adjust the tick to make it start from 0
        tick -= first_tick_;

        // Example with FromNsClock(20): first tick 100, then tick 50,100 gives 50,000 × 20 =
        // 1,000,000 ns, one full millisecond, so position 1 is appended and the offset becomes
        // 1,000,000. A gap spanning several milliseconds appends the same position once per
        // boundary.
        var t = tick * multiplier_ - offset_; // Calculate time in clock ticks considering previous adjustments
        while (t >= divider_) // Loop while timestamp is enough to exceed the divider (new slice found)
        {
            t -= divider_; // Reduce by one slice
            // total_ticks_ already includes this tick, so total_ticks_-1 is its zero-based
            // position.
            index_.Add(total_ticks_-1); // Add the signal number to the index
            offset_ += divider_; // Remember the delay that was added by the last addition
        }
    }
    
    public List<ulong> Pop()
    {
        // Hands over the entries gathered so far and starts an empty list without the initial 0;
        // tick count and offset are kept, so later entries keep counting from the very first tick.
        var result = index_;
        index_ = [];
        return result;
    }

    private readonly ulong multiplier_;
    private readonly ulong divider_;
    private List<ulong> index_ = [];
    private ulong total_ticks_ = 0;
    private ulong first_tick_ = 0;
    private ulong last_tick_ = 0;
    private ulong offset_ = 0;
}
