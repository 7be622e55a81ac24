/*
 * Unit tests for three parts of the DAQ library, each built directly with no service or device:
 * the clock indexer, which records the tick position where each millisecond begins; the histogram
 * helper, which sizes the correlator range; and the LINTag file writer, whose output is read back
 * with D7Reader.
 */
using System.Threading.Channels;
using Dravario.DAQ.LINTagV1;
using Dravario.DAQ.OnlineHistogramming;
using Dravario.DAQ.PhotonsFileWriter;
using Dravario.Proto.DAQ.LINTagV1;
using Xunit;

namespace Dravario.Tests;

public class DaqLibraryTests
{
    [Fact]
    public void ClockIndexerMarksEachMillisecondBoundaryAndRefusesOlderTicks()
    {
        // Ticks are 20 ns, so 50,000 ticks make 1 ms. Time is counted from the first tick (100),
        // which opens ms 0 at position 0.
        var indexer = ClockIndexer.FromNsClock(20);
        indexer.Push(100);
        indexer.Push(50_099); // 999,980 ns after the first tick: still in ms 0
        indexer.Push(50_100); // exactly 1 ms: the boundary is at this tick, position 2
        indexer.Push(50_100); // equal ticks are accepted
        indexer.Push(200_100); // 4 ms: three boundaries at once, all at position 4
        Assert.Equal(new ulong[] { 0, 2, 4, 4, 4 }, indexer.msIndex);

        // A tick older than the previous one is refused, and the test expects it not to be
        // counted, so TotalTicks stays 5.
        Assert.Throws<PhotonAATInconsistencyException>(() => indexer.Push(200_099));
        Assert.Equal(5ul, indexer.TotalTicks);

        // Pop is expected to return every boundary gathered so far and leave the index empty.
        Assert.Equal(5, indexer.Pop().Count);
        Assert.Empty(indexer.msIndex);
        indexer.Push(250_100); // positions keep counting from the very first tick
        // (250,100 - 100) x 20 ns = 5 ms, so the one new boundary is at position 5, the sixth tick
        // overall.
        Assert.Equal(new ulong[] { 5 }, indexer.Pop());
    }

    [Fact]
    public void HistogramHelperSpansTheWindowWidenedByHalfABin()
    {
        // With a window of 1000 and bins of 10, the range runs from -(1000 + 5) to +(1000 + 5),
        // half a bin past the window on each side. The 2000/25 case gives the 160 bins the service
        // test expects.
        Assert.Equal(-1005, LINTagHistogramHelper.GetHistogramStart(1000, 10));
        Assert.Equal(1005, LINTagHistogramHelper.GetHistogramEnd(1000, 10));
        Assert.Equal(201, LINTagHistogramHelper.getBinNumber(1000, 10));
        Assert.Equal(160, LINTagHistogramHelper.getBinNumber(2000, 25));
    }

    [Fact]
    public void FileWriterFlushesFullAndPartialBuffersAndDropsTemp()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var temp = Path.Combine(dir, "run_0.photons.temp");
        var writer = new LINTagV1FileWriter(temp, Channel.CreateUnbounded<State>(), Channel.CreateUnbounded<DataPack>());
        var tags = Enumerable.Range(0, 51_200).Select(i => new RawEvent { Channel = 3, T0 = (ulong)i }).ToArray();
        writer.PushPhotonsIncrement(new DataPack(tags)); // one full buffer of 50,000, then 1,200 left
        writer.PushPhotonsIncrement(new DataPack([new RawEvent { Channel = 12, T0 = 7 }]));
        writer.PushStatsIncrement(new State
        {
            Profile = new Profile { SerialNumber = "LT-9" },
            Telemetry = new Telemetry { Cps = { 1, 2, 3, 4, 5, 6, 7, 8 }, FpgaTemperature = 41.5, FpgaBuildTime = new() },
        });
        // Dispose must write out what is still buffered. The test expects the finished file to
        // lose the .temp suffix.
        writer.Dispose();

        Assert.False(File.Exists(temp));
        var file = D7Reader.Read(Path.Combine(dir, "run_0.photons"));
        // Channel 3 goes to the one-based stream ch4 and channel 12 to ch13. The T0 sequence must
        // match in full and in order, which proves both the full buffer and the 1,200 left over
        // were written.
        Assert.Equal(tags.Select(t => t.T0), file.Get<RawEvent>("/tdc/rawtags/ch4").Select(t => t.T0));
        Assert.Equal(12, Assert.Single(file.Get<RawEvent>("/tdc/rawtags/ch13")).Channel);
        // A channel that received no tags still reads back as an empty stream.
        Assert.Empty(file.Get<RawEvent>("/tdc/rawtags/ch1"));
        // Each Cps entry goes to its own stream, so the eighth value (8) lands in ch8, with one
        // sample from the single stats push.
        Assert.Equal(new[] { 8.0 }, file.Get<double>("/status/cps/ch8"));
        Assert.Equal(new[] { 41.5 }, file.Get<double>("/status/temperature/fpga"));
        Assert.Equal("LT-9", file.Attributes["SystemSerial"]);
    }
}
