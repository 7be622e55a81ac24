/*
 * Correlates the tagger's tags online: while online, the tags of the start and stop channels
 * (packed 0–15: 0–7 rising, 8–15 falling edges of inputs 0–7) of every DataPack go through the
 * chosen correlator, and the stop-minus-start differences fill a histogram that spans
 * ±(window + half a bin) in bins of the chosen size. Each setter rebuilds correlator and histogram.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravario.Base.Correlator;
using Dravario.Base.Histogram;
using Dravario.DAQ.LINTagV1;

namespace Dravario.DAQ.OnlineHistogramming;

/// <summary>
/// Turns each tag pack from the tagger into histogram counts while online, with one correlator and
/// one histogram that every setter replaces together. The constructor builds both before it
/// subscribes to DataReceived, so the first pack already finds them. Setters and OnData share
/// _lock, so each pack is correlated wholly under either the old or the new configuration. Any
/// change discards the counts gathered so far, while Clear empties the histogram but keeps the
/// correlator.
/// </summary>
public class LINTagV1OnlineCorrelator
{
    private readonly object _lock = new();
    private MergeCorrelator _correlator;

    public LINTagV1OnlineCorrelator(IClient client)
    {
        Rebuild();
        client.DataReceived += OnData;
    }

    public bool IsOnline { get; private set; }
    public int StartChannel { get; private set; }
    public int StopChannel { get; private set; } = 1;
    public uint BinSize { get; private set; } = 10;
    public uint HistogramLength { get; private set; } = 1000;
    public Type CorrelatorType { get; private set; } = typeof(StartStopMergeCorrelator);
    public Histogram1D<uint> Histogram1D { get; private set; }

    /// <summary>Bin centres in ps.</summary>
    public IEnumerable<double> XAxis
    {
        get
        {
            double start = LINTagHistogramHelper.GetHistogramStart(HistogramLength, BinSize);
            double width = (LINTagHistogramHelper.GetHistogramEnd(HistogramLength, BinSize) - start) / Histogram1D.Bins;
            // Each centre sits half a bin width above its bin's lower edge, so bin 0 is centred at
            // start + width / 2.
            return Enumerable.Range(0, Histogram1D.Bins).Select(i => start + (i + 0.5) * width).ToArray();
        }
    }

    public void SetIsOnline(bool online) => Set(() => IsOnline = online);
    public void SetChannelParameters(int start, int stop) => Set(() => (StartChannel, StopChannel) = (start, stop));
    public void SetBinsize(uint binSize) => Set(() => BinSize = binSize);
    public void SetHistogramLengthPs(uint length) => Set(() => HistogramLength = length);
    public void SetCorrelatorType(Type type) => Set(() => CorrelatorType = type);

    public void Clear()
    {
        lock (_lock)
            Histogram1D.Clear();
    }

    private void Set(Action set)
    {
        lock (_lock)
        {
            set();
            Rebuild();
        }
    }

    private void Rebuild()
    {
        // CorrelatorType must derive from MergeCorrelator and have a constructor taking one long,
        // here HistogramLength; otherwise this throws inside Set after the property has already
        // changed.
        _correlator = (MergeCorrelator)Activator.CreateInstance(CorrelatorType, (long)HistogramLength)!;
        Histogram1D = new Histogram1D<uint>(LINTagHistogramHelper.GetHistogramStart(HistogramLength, BinSize),
            LINTagHistogramHelper.GetHistogramEnd(HistogramLength, BinSize),
            LINTagHistogramHelper.getBinNumber(HistogramLength, BinSize));
    }

    private void OnData(object? sender, DataPack pack)
    {
        lock (_lock)
        {
            // Packs that arrive while offline are dropped, not kept for later.
            if (!IsOnline)
                return;
            // Only exact channel matches count, so each array keeps the pack's order and tags on
            // every other channel are ignored.
            var starts = pack.Data.Where(e => e.Channel == StartChannel).Select(e => e.T0).ToArray();
            var stops = pack.Data.Where(e => e.Channel == StopChannel).Select(e => e.T0).ToArray();
            var histogram = Histogram1D;
            _correlator.Correlate(starts, stops, d => histogram.Fill(d, 1u));
        }
    }
}
