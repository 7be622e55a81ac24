/*
 * Records a measurement file from two channels. Device State messages become rows in the
 * count-rate and temperature streams. DataPack events are sorted by channel into sixteen buffers
 * of 50,000 events, and each buffer is appended to its raw tag stream whenever it fills.
 * ListenForMessages starts one long-running reader per channel, and both stop when the shared
 * token is cancelled or their channel completes. Dispose cancels the readers and waits for them to
 * end, writes out partly filled buffers under the same lock used while buffering, closes the file
 * and strips ".temp" from its name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Dravario.Base.D7;
using Dravario.Base.Types;
using Dravario.DAQ.LINTagV1;
using Dravario.Proto.DAQ.LINTagV1;
using Google.Protobuf;

namespace Dravario.DAQ.PhotonsFileWriter;

public class LINTagV1FileWriter : IDisposable
{
    /// <summary>
    /// Serializes buffering in PushPhotonsIncrement against flushing in ForceFlushBuffers, since
    /// the data reader runs on its own long-running task while Dispose can be called from
    /// elsewhere.
    /// </summary>
    private readonly object _lock;
    
    private D7FileWriter? photonsFile_ = null;
    
    private ClockIndexer[] msIndexers;
    
    private Channel<State>? _stateChannel;
    private Channel<DataPack>? _dataChannel;
    /// <summary>
    /// Token of _cts, observed by both channel readers.
    /// </summary>
    private CancellationToken _ct;
    private Task? _dataTask = null;
    private Task? _statsTask = null;
    
    /// <summary>
    /// Every stream is created from this table at construction, with name, type and width passed to
    /// Create, so later appends only target names that already exist.
    /// </summary>
    private NameType[] streams_ =
    {
        // raw tags
        new ("/tdc/rawtags/ch1", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch2", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch3", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch4", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch5", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch6", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch7", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch8", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch9", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch10", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch11", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch12", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch13", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch14", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch15", typeof(byte), 32, 0),
        new ("/tdc/rawtags/ch16", typeof(byte), 32, 0),
        // ClockIndexer
        new ("/tdc/ms/ch1", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch2", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch3", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch4", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch5", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch6", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch7", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch8", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch9", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch10", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch11", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch12", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch13", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch14", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch15", typeof(ulong), 0, 0),
        new ("/tdc/ms/ch16", typeof(ulong), 0, 0),
        // CPS
        new ("/status/cps/ch1", typeof(double), 0, 0),
        new ("/status/cps/ch2", typeof(double), 0, 0),
        new ("/status/cps/ch3", typeof(double), 0, 0),
        new ("/status/cps/ch4", typeof(double), 0, 0),
        new ("/status/cps/ch5", typeof(double), 0, 0),
        new ("/status/cps/ch6", typeof(double), 0, 0),
        new ("/status/cps/ch7", typeof(double), 0, 0),
        new ("/status/cps/ch8", typeof(double), 0, 0),

        new ("/status/temperature/fpga", typeof(double), 0, 0),
    };
    
    // States
    private bool firstStatisticsPackage = true;
    private bool firstPhotonPackage = true;
    private CancellationTokenSource _cts = new ();

    // Buffers
    private int tagBufferSize = 50_000; // number of tags in the buffer before sending
    /// <summary>
    /// One array of tagBufferSize events per device channel, indexed 0–15; tagCounters holds how
    /// many slots of each are filled, and slots past the counter still hold events from before the
    /// last flush.
    /// </summary>
    private List<RawEvent[]> tagBuffer = new();
    private int[] tagCounters = new int[16]; // number of events in the current buffers
    
    public LINTagV1FileWriter(string absPath, Channel<State> statChan, Channel<DataPack> dataChan)
    {
        _stateChannel = statChan;
        _dataChannel = dataChan;
        
        photonsFile_ = new D7FileWriter(absPath);
        photonsFile_.SetAttribute("FileCreator", "LINTag Capture 1 Version alpha-2024.1.0.0");
        photonsFile_.SetAttribute("FileRecorderVersion", "2024.0.1");
        // Local time with millisecond precision.
        photonsFile_.SetAttribute("Created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
        
        _ct = _cts.Token;
        
        foreach (var stream in streams_)
            photonsFile_.Create(stream.Name, stream.Type, stream.Width, 0);

        // One ms indexer per channel
        msIndexers = new ClockIndexer[16];
        for (int i = 0; i < 16; i++)
            msIndexers[i] = ClockIndexer.FromPsClock(1);
        
        // Initialize buffers
        _lock = new object();
        // Buffers are allocated once here and reused after every flush.
        for (int i = 0; i < 16; i++)
        {
            tagBuffer.Add(new RawEvent[tagBufferSize]);
            tagCounters[i] = 0;
        }
    }
    
    public void PushStatsIncrement(State data)
    {
        if (photonsFile_ == null)
            return;

        // System attributes come from the first State only; later messages never update them.
        if (firstStatisticsPackage) // Be sure we write the system details to first statistical slice
        {
            photonsFile_.SetAttribute("SystemSerial", data.Profile.SerialNumber);
            photonsFile_.SetAttribute("SystemVersion", "LINTag V1");
            photonsFile_.SetAttribute("FpgaBuildTime", data.Telemetry.FpgaBuildTime.ToString());
            firstStatisticsPackage = false;
        }
        
        // Each State adds exactly one row to each of the nine status streams; Cps must hold at
        // least eight values or the indexing throws.
        photonsFile_.Append("/status/cps/ch1", new double[] { data.Telemetry.Cps[0] });
        photonsFile_.Append("/status/cps/ch2", new double[] { data.Telemetry.Cps[1] });
        photonsFile_.Append("/status/cps/ch3", new double[] { data.Telemetry.Cps[2] });
        photonsFile_.Append("/status/cps/ch4", new double[] { data.Telemetry.Cps[3] });
        photonsFile_.Append("/status/cps/ch5", new double[] { data.Telemetry.Cps[4] });
        photonsFile_.Append("/status/cps/ch6", new double[] { data.Telemetry.Cps[5] });
        photonsFile_.Append("/status/cps/ch7", new double[] { data.Telemetry.Cps[6] });
        photonsFile_.Append("/status/cps/ch8", new double[] { data.Telemetry.Cps[7]  });

        photonsFile_.Append("/status/temperature/fpga", new double[] { data.Telemetry.FpgaTemperature });
    }
    
    public void PushPhotonsIncrement(DataPack e)
    {
        if (photonsFile_ == null)
            return;

        if (firstPhotonPackage)
        {
            firstPhotonPackage = false;
        }

        // Take the lock for buffering
        lock (_lock)
        {
            for (int i = 0; i < e.Length; i++)
            {
                // Channel is used zero-based to select the buffer, so it must be 0–15; flushBuffer
                // adds one for the stream name.
                var ch = e.Data[i].Channel;
                
                // filling up the buffers
                tagBuffer[ch][tagCounters[ch]] = e.Data[i];
                tagCounters[ch]++;
                
                // Flush a full buffer to not cause any overflows
                if (tagCounters[ch] == tagBufferSize)
                {
                    // Flushing as soon as a buffer reaches tagBufferSize resets its counter, so
                    // the next write starts at slot 0 and never runs past the end of the array.
                    flushBuffer(ch);
                }
            }
        }
    }
    
    /// <summary>
    /// Writes the filled part of the buffer to disk
    /// </summary>
    /// <param name="chanNum"></param>
    private void flushBuffer(int chanNum)
    {
        // Stream names are one-based: device channel 0 writes to /tdc/rawtags/ch1. Callers must
        // hold _lock, because this reads and resets the shared counters.
        var ch = chanNum + 1;
        if (photonsFile_ == null)
        {
            return;
        }
        
        var n = $"/tdc/rawtags/ch{ch}";
        
        // If the buffer is full write it however it is
        if (tagCounters[chanNum] == tagBufferSize)
        {
            // A full buffer is appended directly, without a copy.
            photonsFile_.AppendT(n, tagBuffer[chanNum]);
        }
        // if it isn't then write only the filled part
        else 
        {
            // nothing to write
            if (tagCounters[chanNum] == 0)
            {
                return;
            }
            else
            {
                // A partial buffer is copied into an array sized to the fill count, for example
                // 1,200 events for a counter of 1,200, so stale slots beyond it are never written.
                var filled = new RawEvent[tagCounters[chanNum]];
                for (int i = 0; i < tagCounters[chanNum]; i++)
                {
                    filled[i] = tagBuffer[chanNum][i];
                }

                // Resetting the counter afterwards marks the whole buffer free for the next
                // events.
                photonsFile_.AppendT(n, filled);
            }
        }
        
        // reset
        tagCounters[chanNum] = 0;
    }
    
    public void ForceFlushBuffers()
    {
        lock (_lock)
        {
            // Channels with nothing buffered return early in flushBuffer without writing.
            for (int i = 0; i < 16; i++)
                flushBuffer(i);
            
        }
    }
    
    public void ListenForMessages()
    {
        // Unwrap makes _dataTask and _statsTask track the async reader methods themselves rather
        // than the outer task that only starts them; calling this twice starts a second pair of
        // readers on the same channels.
        _dataTask = Task.Factory.StartNew(listenForData, TaskCreationOptions.LongRunning).Unwrap();
        _statsTask = Task.Factory.StartNew(listenForStats,
            TaskCreationOptions.LongRunning).Unwrap();
    }
    
    private async Task listenForStats()
    {
        if (_ct.IsCancellationRequested)
            return;
         
        // ReadAllAsync ends the loop when the channel is completed and throws
        // OperationCanceledException once _ct is cancelled, which ends this task as cancelled.
        await foreach (var data in _stateChannel.Reader.ReadAllAsync(_ct))
        {
            PushStatsIncrement(data);
            if (_ct.IsCancellationRequested)
                return;
        }
    }
    
    private async Task listenForData()
    {
        if (_ct.IsCancellationRequested)
            return;
        
        await foreach (var data in _dataChannel.Reader.ReadAllAsync(_ct))
        {
            PushPhotonsIncrement(data);
            if (_ct.IsCancellationRequested)
                return;
        }
    }
    
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing) return;
        
        // Only the first call gets 1 from the increment, so the shutdown below runs once even when
        // Dispose is called repeatedly or concurrently.
        var a = Interlocked.Increment(ref disposed_);
        if (a != 1)
            return;
        
        // Stop the channel readers
        _cts.Cancel();
        // and wait until they have ended; the task of a cancelled reader throws here.
        try { Task.WaitAll(new[] { _dataTask, _statsTask }.OfType<Task>().ToArray()); }
        catch (AggregateException) { }
        
        // Flush the buffers first. This writes the last bits in the file
        ForceFlushBuffers();
        
        // By here the readers have ended and every buffer has been flushed under _lock, so a push
        // that was in progress has its events written and no push can follow.
        if (photonsFile_ != null)
        {
            photonsFile_.Flush();
            // The name is read before Dispose because the rename has to happen after the writer
            // has closed the file.
            string filename = photonsFile_.Filename;
            
            photonsFile_.Dispose();
            
            // Replace removes every ".temp" in the full path, not only at the end, so "run.temp"
            // becomes "run"; File.Move throws IOException if the target already exists.
            if (filename.Contains(".temp"))
            {
                // Create the corrected name by replacing ".temp" with an empty string
                string correctedName = filename.Replace(".temp", "");
                // Rename the file from the current name to the corrected name
                File.Move(filename, correctedName);
            }
        }
        
        _cts.Dispose();
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    
    private int disposed_ = 0;
}

/// <summary>
/// Thrown by ClockIndexer.Push when a tick is older than the last one pushed.
/// </summary>
public class PhotonAATInconsistencyException : Exception
{
    public PhotonAATInconsistencyException() {}
    public PhotonAATInconsistencyException (string message) : base(message) {}        
    public PhotonAATInconsistencyException (string message, Exception inner) : base(message, inner) {}
}
