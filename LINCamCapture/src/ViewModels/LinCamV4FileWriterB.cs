/*
 * Records LINCam V4 acquisition data into a D7 file. The constructor opens the file, writes header
 * attributes and creates one empty dataset per entry of streams_. listenForMessages then starts
 * two background readers, one per channel. Each data pack is turned, under a semaphore, into
 * per-photon position, start/stop time, arrival bin and millisecond arrays, which are appended to
 * the file. State messages only set a version attribute once. Dispose waits for both readers, then
 * closes the file. The readers end only when their channels are completed.
 */
using Avalonia.Media.Imaging;
using Enumerable = System.Linq.Enumerable;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Dravario.Base;
using Dravario.Base.D7;
using Dravario.Base.Types;
using Dravario.DAQ;
using Dravario.DAQ.PhotonsFileWriter;
using Dravario.UI;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.JavaScript;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using System.Timers;



using Dravario.Proto.DAQ;
using Dravario.DAQ.LINCamV4;


namespace LINCam_Capture.ViewModels;

public class LinCamV4FileWriterB : IDisposable
{
    private MainViewModel _mainVM;
    private D7FileWriter photonsFile_;
    private ClockIndexer msIndexer;
    private Channel<Dravario.Proto.DAQ.LINCamV4.State> _stateChannel;
    private Channel<DataPack> _dataChannel;
    /// <summary>
    /// The constructor creates one dataset per entry with the listed element type. The appends
    /// below use matching types: ushort for x, y and dt, and the start/stop time arrays for the
    /// time streams.
    /// </summary>
    private NameType[] streams_ = new NameType[]
        {
            new("/photons/q", typeof(ushort)),
            // position
            new("/photons/x", typeof(ushort)),
            new("/photons/y", typeof(ushort)),
            // arrival
            new("/photons/a", typeof(ushort)),
            new("/photons/dt", typeof(ushort)),
            new("/photons/dt_float", typeof(double)),
            new("/photons/ms", typeof(ulong)),
            // flags
            new("/photons/clbr", typeof(uint)),
            new("/photons/gpio", typeof(uint)),

            // time
            new("/start/time", typeof(ulong)),
            new("/start/timeraw", typeof(ulong)),
            new("/stop/time", typeof(ulong)),
            new("/gpio/time", typeof(ulong)),
            new("/gpio/value", typeof(ushort)),
            new("/ref/time", typeof(ulong)),

            new("/status/daq_counts", typeof(double)),
            new("/status/mcp_counts", typeof(double)),
            new("/status/strobe_counts", typeof(double)),
            new("/status/veto_counts", typeof(double)),
            new("/status/cfd_thrsh_counts", typeof(double)),
            new("/status/cfd_zero_counts", typeof(double)),
            new("/status/tdc_start_counts", typeof(double)),
            new("/status/tdc_stop_counts", typeof(double)),
            new("/status/temperaturefpga", typeof(float)),
            new("/status/temperaturedetector", typeof(float)),
            new("/status/voltage", typeof(uint)),
        };

    /// <summary>
    /// Read and cleared only by PushStatsIncrement, which runs on the stats reader alone.
    /// </summary>
    private bool firstStatisticsPackage = true;
    private bool firstPhotonPackage = true;
    /// <summary>
    /// Initial count 1 makes this a mutex, so the two reader tasks never write to the file at the
    /// same time.
    /// </summary>
    private readonly SemaphoreSlim _pushGuard = new SemaphoreSlim(1);



    public LinCamV4FileWriterB(string absPath, Channel<Dravario.Proto.DAQ.LINCamV4.State> statChan,
      Channel<DataPack> dataChan)
    {
      // GetRequiredService throws if MainViewModel is not registered. The binning and gate
      // settings are read again for every pack, so changes during a recording affect later packs.
      // The TacChannel attribute keeps the value from construction.
      _mainVM = Ioc.Default.GetRequiredService<MainViewModel>();
      _stateChannel = statChan;
      _dataChannel = dataChan;

      photonsFile_ = new D7FileWriter(absPath);
      photonsFile_.SetAttribute("FileCreator", "LnTCapture 3 Version alpha-2023.1.0.0");
      photonsFile_.SetAttribute("/photons/TacChannel", $"{_mainVM.TimeBinningPs}");
      // Converts the offset from seconds to picoseconds, e.g. 2.5e-9 s is written as "2500".
      photonsFile_.SetAttribute("/photons/TacOffsetPs", $"{(long)(_mainVM.TimeOffsetS * 1E+12)}");
      photonsFile_.SetAttribute("/photons/TimerFrequency", "10000000");
      photonsFile_.SetAttribute("/photons/PositionBits", "12");

      photonsFile_.SetAttribute("FileRecorderVersion", "2023.0.1");
      photonsFile_.SetAttribute("Created", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));

      // Missing serial number or GUID is written as an empty string rather than omitted.
      photonsFile_.SetAttribute("SystemSerialNumber", _mainVM.SystemSerialNumber ?? "");
      photonsFile_.SetAttribute("SystemGuid", _mainVM.SystemGuid ?? "");

      foreach (var n in streams_)
      {
        photonsFile_.Create(n.Name, n.Type, 0, 0);
      }

      msIndexer = ClockIndexer.FromPsClock(1);
    }


    public void PushStatsIncrement(Dravario.Proto.DAQ.LINCamV4.State data)
    {
      // The file is null once Dispose has run, so late messages are ignored.
      if (photonsFile_ == null) return;

      // The system version attribute is written once, when the first statistics message arrives;
      // later messages change nothing in the file. It takes the same guard as the photon appends.
      if (firstStatisticsPackage)
      {
        _pushGuard.Wait();
        try { photonsFile_.SetAttribute("SystemVersion", "LINCam V4"); }
        finally { _pushGuard.Release(); }
        firstStatisticsPackage = false;
      }
    }

    public void PushPhotonsIncrement(DataPack e)
    {
      try
      {
        _pushGuard.Wait();
        PushPhotonsIncrementImpl(e);
      }
      catch (Exception)
      {
        // IGNORE
      }
      finally
      {
        _pushGuard.Release();
      }
    }

    private void PushPhotonsIncrementImpl(DataPack e)
    {
      if (photonsFile_ == null) return;
      if (firstPhotonPackage)
      {
        firstPhotonPackage = false;
      }


      int n = e.Length;
      // Rented arrays may be longer than n, so only the first actualN entries are used, through
      // AsSpan(0, actualN).
      var q = Rent<ushort>(n); var x = Rent<ushort>(n); var y = Rent<ushort>(n);
      var start = Rent<ulong>(n); var stop = Rent<ulong>(n);
      var ptrX = e.X; var ptrY = e.Y; var ptrStart = e.Start; var ptrStop = e.Stop;

      // Bin width in picoseconds; the bin index is (start - stop) / dt, e.g. start 10000, stop
      // 4000, dt 8 gives bin 750.
      var dt = _mainVM.TimeBinningPs;
      int actualN;
      if (_mainVM.TimeGateEnabled)
      {
        // Gate bounds are given in bins and converted to picoseconds, with both ends inclusive.
        // For example, A=100, B=200 and dt=8 keep differences 800..1600, so a 6000 difference is
        // dropped.
        var gateMin = (uint)_mainVM.TimeGateA * dt;
        var gateMax = (uint)_mainVM.TimeGateB * dt;
        int validX = 0;
        // Kept photons are packed to the front in arrival order, and validX counts them.
        for (int i = 0; i < n; ++i)
        {
          var localDt = (uint)(ptrStart[i] - ptrStop[i]);
          if (gateMin <= localDt && localDt <= gateMax)
          {
            q[validX] = (ushort)(localDt / dt);
            x[validX] = ptrX[i]; y[validX] = ptrY[i];
            start[validX] = ptrStart[i]; stop[validX] = ptrStop[i];
            ++validX;
          }
        }
        actualN = validX;
      }
      else
      {

        // With no gate, every photon is kept in place.
        for (int i = 0; i < n; ++i)
        {
          q[i] = (ushort)((ptrStart[i] - ptrStop[i]) / dt);
          x[i] = ptrX[i]; y[i] = ptrY[i];
          start[i] = ptrStart[i]; stop[i] = ptrStop[i];
        }
        actualN = n;
      }

      // GPIO and reference events are appended as received, without gating, and only when the pack
      // has any.
      if (e.GpinTime.Length > 0)
      {
        photonsFile_.Append("/gpio/time", e.GpinTime);
        photonsFile_.Append("/gpio/value", e.GpinValue);
      }

      if (e.RefTime.Length > 0)
      {
        photonsFile_.Append("/ref/time", e.RefTime);
      }

      // All per-photon streams get the same count, so index i in x, y, start, stop and dt refers
      // to one photon.
      photonsFile_.Append("/photons/x", x.AsSpan(0, actualN));
      photonsFile_.Append("/photons/y", y.AsSpan(0, actualN));

      photonsFile_.Append("/start/time", start.AsSpan(0, actualN));
      photonsFile_.Append("/stop/time", stop.AsSpan(0, actualN));

      photonsFile_.Append("/photons/dt", q.AsSpan(0, actualN));
      // Only the kept start times are fed to the indexer, so /photons/ms comes from the same
      // photons as the other arrays.
      msIndexer.Push(start.AsSpan(0, actualN));
      var msArr = msIndexer.Pop().ToArray();
      photonsFile_.Append("/photons/ms", msArr);
      // Arrays go back to the pool uncleared, and only after every append that reads them.
      Return(q); Return(x); Return(y);
      Return(start); Return(stop);
      return;

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      static T[] Rent<T>(int c) => ArrayPool<T>.Shared.Rent(c);

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      static void Return<T>(T[] arr) => ArrayPool<T>.Shared.Return(arr, false);
    }



    /// <summary>
    /// Both readers run in the background until their channel is completed; Dispose waits for the
    /// returned tasks, so what the channels still hold is written before the file closes.
    /// </summary>
    public void listenForMessages()
    {
      // StartNew on an async method yields Task<Task>. Unwrap gives a task that completes when the
      // read loop ends, which is what Dispose waits on.
      var f = new TaskFactory();
      _readers = [f.StartNew(listenForData, TaskCreationOptions.LongRunning).Unwrap(),
        f.StartNew(listenForStats, TaskCreationOptions.LongRunning).Unwrap()];
    }

    private Task[] _readers = [];

    private async Task listenForStats()
    {
      // ReadAllAsync ends once the channel is completed and drained.
      await foreach (var e in _stateChannel.Reader.ReadAllAsync())
      {
        PushStatsIncrement(e);
      }
    }

    private async Task listenForData()
    {
      await foreach (var e in _dataChannel.Reader.ReadAllAsync())
      {
        PushPhotonsIncrement(e);
      }
    }




    public void Dispose()
    {
      // Waits at most 5000 ms, then closes the file regardless. If listenForMessages was never
      // called, _readers is empty and this returns at once.
      Task.WaitAll(_readers, 5000);
      photonsFile_?.Dispose();
      photonsFile_ = null;
    }
}
