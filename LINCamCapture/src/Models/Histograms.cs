/*
 * Holds the capture's histograms: single-value spectra, twelve Q spectra, five X/Y images at
 * different bin counts, calibration histograms and a counts-per-second series. Fill adds one entry
 * with a signed weight, so a weight of -1 undoes an earlier fill. Clear zeroes the histograms but
 * leaves CpsQueue and RefDiff's filler state alone.
 */
using Dravario.Base.DAQ;
using Dravario.Base.Histogram;
using Dravario.DAQ.LINCamV4;
using Google.Protobuf.Collections;
using System.Collections.Generic;

namespace LINCam_Capture.Models;

public class Histograms
{
	public enum Name1D
	{
		DeltaT,
		A,
		RefDiff,
		Q1,
		Q2,
		Q3,
		Q4,
		Q5,
		Q6,
		Q7,
		Q8,
		Q9,
		Q10,
		Q11,
		Q12,
		ClbrDt,
		CPS,
	}

	/// <summary>
	/// Get2D indexes XY by this enum's value, so the order must match the XY list.
	/// </summary>
	public enum Name2D
	{
		Image256,
		Image512,
		Image1024,
		Image2048,
		Image4096,
	}

	public readonly Histogram1D<int> DeltaT;
	public readonly Histogram1D<int> A;
	public readonly Histogram1D<int> RefDiff;
	public readonly List<Histogram1D<int>> Q;
	public TimeSeriesQueue<double, double> CpsQueue;
	public readonly List<Histogram2D<int>> XY;

	public readonly Histogram1D<int> ClbrDt;
	public readonly Histogram2D<int> ClbrCxCy;

	private double _cpsQueueAbsTime = 0;

	public Histograms()
	{
		DeltaT = New1D();
		A = New1D();
		RefDiff = new(-250, 250, 500);
		Q = new(12);
		CpsQueue = new(36000);
		XY = [
			New2D(256),
			New2D(512),
			New2D(1024),
			New2D(2048),
			New2D(4096),
		];
		ClbrDt = New1D();
		ClbrCxCy = new(0, 64, 64);

		// Q was created with capacity 12, so this loop adds twelve Q histograms.
		for (int i = 0; i < Q.Capacity; i++)
			Q.Add(New1D());
	}

	private static Histogram1D<int> New1D() => new(0, 4096, 4096);

	private static Histogram2D<int> New2D(int bins) => new(0, 4096, bins);

	public void Fill(in DataPack.Entry entry, uint dtBinning, int weight)
	{
		// DeltaT is rebinned by integer division, e.g. 1000 / 4 falls in bin 250.
		DeltaT.Fill(entry.DeltaT / dtBinning, weight);
		A.Fill((int)entry.A, weight);
		if (entry.Q.Count > 0)
		{
			// Once any Q values are present, this reads one per Q histogram, twelve in all.
			for (int i = 0; i < Q.Count; i++)
				Q[i].Fill((int)entry.Q[i], weight);
		}

		for (int i = 0; i < XY.Count; i++)
			XY[i].Fill((int)entry.X, (int)entry.Y, weight);

		var entryMark = entry.Mark;
		// Bits 20–25 and 26–31 each give 0..63, matching ClbrCxCy's 64 bins; the low 20 bits go to
		// ClbrDt.
		uint Mmcp = (entryMark >> 20) & 63;
		uint Mswp = (entryMark >> 26) & 63;
		uint Ms = entryMark & 0xFFFFF;
		ClbrCxCy.Fill(Mmcp, Mswp, weight);
		ClbrDt.Fill(Ms, weight);
	}

	public void FillCps(uint counts, uint periodPs)
	{
		// For example, a 1e9 ps tick is 1e-3 s, so 50 counts give 50000 per second.
		var periodSec = 1e-12 * periodPs;
		CpsQueue.Push(_cpsQueueAbsTime * periodSec, counts / periodSec);
		_cpsQueueAbsTime++;

		// discard old stuff
		while (CpsQueue.Duration > 3600)
			CpsQueue.Pop();
	}

	public void Clear()
	{
		DeltaT.Clear();
		A.Clear();
		RefDiff.Clear();
		for (int i = 0; i < Q.Count; i++)
			Q[i].Clear();
		for (int i = 0; i < XY.Count; i++)
			XY[i].Clear();

		ClbrCxCy.Clear();
		ClbrDt.Clear();
	}

	// Copies for the remote-control reply: the counts of the named image, and of DeltaT.
	public void Get2D(Name2D name, RepeatedField<uint> target) => Append(XY[(int)name].Value, target);

	public void GetDeltaT(RepeatedField<uint> target) => Append(DeltaT.Value, target);

	private static void Append(int[] counts, RepeatedField<uint> target)
	{
		foreach (var c in counts)
			target.Add((uint)c);
	}
}
