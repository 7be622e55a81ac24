using Dravario.Base.DAQ;
using Dravario.DAQ.LINCamV4;
using Dravario.Proto.DAQ.LINCamV4;
using System;
using System.Collections.Generic;
using System.Threading;

namespace LINCam_Capture.Models;

internal class HistogramsFiller
{
	private readonly Histograms _histograms;
	private int _concurent = 0;
	private Queue<uint[]> _refDiffHistos = new();
	private readonly TimeSeriesQueue<uint, RollingEntry> _rollingQueue = new(5_000_000); // 5 ms, 1 MHz assumed
	private Queue<uint[]> _refDiffs = new();

	public HistogramsFiller(Histograms histograms) => _histograms = histograms;

	public void FillStats(State stats)
	{
		var periodPs = stats.Telemetry.TelemetryTickPs;
		foreach (var cnt in stats.Telemetry.CountMcp)
			_histograms.FillCps(cnt, periodPs);
	}

	public void Fill(DataPack data, uint dtBinning, uint rollingMs, bool maskGpioEnable = false, uint GpioMask = 0u)
	{
		if (rollingMs == 0)
			FillInfinite(data, dtBinning, maskGpioEnable, GpioMask);
		else
			FillRolling(data, dtBinning, rollingMs, maskGpioEnable, GpioMask);

		// RefDiff is filled in both modes and ignores rollingMs; it keeps its own window of the
		// last 10 packs.
		FillRefDiffHist(data.ReferenceDiffHist);
	}

	private void FillRefDiffHist(uint[] diff)
	{
		var histo = _histograms.RefDiff.Value;
		// Only the overlapping bins are added, so a longer input never indexes past the 500-bin
		// histogram.
		var len = Math.Min(diff.Length, histo.Length);
		void fill(uint[] diffValue, int w)
		{
			for (var i = 0; i < len; i++)
				histo[i] += w * (int)diffValue[i];
		}

		_refDiffs.Enqueue(diff);
		fill(diff, 1);

		// this should prevent filling canceling
		while (_refDiffs.Count > 10)
			fill(_refDiffs.Dequeue(), -1);
	}

	private void FillRolling(DataPack data, uint dtBinning, uint rollingMs, bool maskGpioEnable = false, uint GpioMask = 0u)
	{
		Interlocked.Increment(ref _concurent);

		// add new stuff if available
		for (int i = 0; i < data.Length; i++)
		{
			// Start is divided by 1e9 before the cast, so the queue is keyed in units of 1e9 of
			// Start; a later Start that is smaller than an earlier one breaks the time order the
			// window depends on.
			var t = (uint)(data.Start[i] / 1_000_000_000L);
			var entry = new RollingEntry { Data = data[i], TimeBinningPs = dtBinning };
			_rollingQueue.Push(t, entry);
			// it might happend that the rolling queue cannot fit all the data (rolling window too low); queue is invalidated and problem signalized
			if (!_rollingQueue.IsValid)
				break;

			// fill in
			_histograms.Fill(entry.Data, dtBinning, 1);
		}

		if (_rollingQueue.IsValid)
		{
			// remove too old stuff
			while (_rollingQueue.Count > 1) // strict count control
			{
				var (t, r) = _rollingQueue.Pop();
				_histograms.Fill(r.Data, r.TimeBinningPs, -1);
				// The entry is popped and subtracted before the check, so the window may drop one
				// entry past rollingMs but never keeps one older than that.
				if (_rollingQueue.Stop - t < rollingMs) // strict time control
					break;
			}
		}
		else
		{
			// clear everything if queue cannot extend
			Clear();
		}

		Interlocked.Decrement(ref _concurent);
	}

	// infinite time window of histogram rendering - straighforward histo filling
	private void FillInfinite(DataPack data, uint dtBinning, bool maskGpioEnable = false, uint GpioMask = 0u)
	{
		// clear rolling histogram buffer
		_rollingQueue.Clear();

		for (int i = 0; i < data.Length; i++)
			_histograms.Fill(data[i], dtBinning, 1);
	}

	public void Clear()
	{
		_rollingQueue.Clear();
		_histograms.Clear();
		_refDiffHistos.Clear();
		_refDiffs.Clear();
	}

	// helper types

	private readonly struct RollingEntry()
	{
		public DataPack.Entry Data { get; init; }
		public uint TimeBinningPs { get; init; }
	}
}
