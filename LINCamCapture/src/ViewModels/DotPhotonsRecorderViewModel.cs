/*
 * Records photon data from a LINCamV4 client into numbered ".photons" files. Client events push
 * state and data packs into unbounded channels that a LinCamV4FileWriterB drains. The channels
 * exist only while a file is open, and _lock keeps the event handlers, file open and close, and
 * chunk rollover from interleaving. Setting IsRecording drives the flow: raising it opens file
 * FilePath_N, and lowering it closes that file and advances FileNumber. A timed delay can lower
 * and raise it again to split a recording into chunks, and a lost connection can stop a recording
 * and restart it on reconnect.
 */
using System;
using System.Linq;
using System.Threading;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.DependencyInjection;
using System.Threading.Channels;
using System.Threading.Tasks;
using Avalonia.Platform.Storage;
using Avalonia;
using Avalonia.Controls;
using LINCam_Capture.Configuration;
using Dravario.DAQ.LINCamV4;
using Dravario.Proto.DAQ.LINCamV4;
using Dravario.UI.Formatters;
using Dravario.UI.Parsers;


namespace LINCam_Capture.ViewModels;
public partial class DotPhotonsRecorderViewModel : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanStartRecording))]
    private bool _clientConnected;
    /// <summary>
    /// When true, a connection drop during recording marks recovery as pending, so the next connect
    /// resumes recording.
    /// </summary>
    [ObservableProperty] private bool _recoverAfterConnectionLoss = true;

    /// <summary>
    /// "--" is the marker for no chosen path; FileName and CanStartRecording both test for this
    /// exact string.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FileName))]
    [NotifyPropertyChangedFor(nameof(CanStartRecording))]
    private string _filePath = "--";
    /// <summary>
    /// Null until a path is chosen; Browse_Clicked sets it to 0 and each stop adds one, giving each
    /// file its own suffix.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FileNumberFormatted))]
    private int? _fileNumber;
    /// <summary>
    /// Running sum of DataPack lengths for the open file, null while no file is open.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FilePhotonCountFormatted))]
    [NotifyPropertyChangedFor(nameof(AcquisitionTime))]
    private long? _filePhotonCount;
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AcquisitionTime))]
    private DateTime? _fileRecordingStarted;

    [ObservableProperty] private bool _isRecording;

    /// <summary>
    /// Chunk length in seconds, kept within 0 to 86400 by the commands below; 0 turns chunking off.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ChunkTimeString))]
    private long _chunkTime;

    /// <summary>
    /// When true, a chunk timeout opens the next file instead of ending the recording.
    /// </summary>
    [ObservableProperty] private bool _chunkRecord;

    private LinCamCaptureConfiguration _config;
    private Client _client;
    private Channel<DataPack> _d7DataChannel;
    private Channel<Dravario.Proto.DAQ.LINCamV4.State> _d7StatChannel;
    private LinCamV4FileWriterB _writer;

    private Task _delayerTask;
    private CancellationTokenSource _tokenSource = new CancellationTokenSource();
    /// <summary>
    /// Set when the connection drops mid-recording with recovery enabled, and cleared at the next
    /// connect.
    /// </summary>
    private bool recoveryPending = false;

    public DotPhotonsRecorderViewModel()
    {
        _config = Ioc.Default.GetRequiredService<LinCamCaptureConfiguration>();
        _client = (Client)Ioc.Default.GetRequiredService<IClient>();
        _client.DataReceived += OnNewData;
        _client.StateReceived += OnNewState;
        _client.ClientConnected += OnClientConnected;
        ResetValues();
    }
    private void OnNewState(object? sender, Dravario.Proto.DAQ.LINCamV4.State e)
    {
        lock (_lock)
        {
            // As with data, state that arrives while no file is open is dropped.
            if (_d7StatChannel is null) { return; }
            _d7StatChannel.Writer.WriteAsync(e);
        }
    }
    private void OnNewData(object? sender, DataPack e)
    {
        // Data arriving while no file is open is dropped, and the photon count is not touched.
        // Under _lock, a stop or a chunk rollover cannot close the channel between check and write.
        lock (_lock)
        {
            if (_d7DataChannel is null) { return; }
            FilePhotonCount = FilePhotonCount + e.Length;
            _d7DataChannel.Writer.WriteAsync(e);
        }
    }

    object _lock = new object();
    private void ResetValues()
    {
        FilePath = "--";
        FileNumber = null;
        FilePhotonCount = null;
        FileRecordingStarted = null;
        IsRecording = false;
    }

    /// <summary>
    /// A null Uri is handled as a disconnect, and any other Uri as a connect.
    /// </summary>
    private void OnClientConnected(object? sender, Uri e)
    {
        if (e is not null)
        {
            ClientConnected = true;
            if (recoveryPending && RecoverAfterConnectionLoss)
            {
                // Resumes only if a path is still set, but the flag is cleared either way, so only
                // one resume is attempted.
                if (CanStartRecording)
                {
                    IsRecording = true;
                }
                recoveryPending = false;
            }
        }
        else
        {
            ClientConnected = false;
            if (IsRecording && RecoverAfterConnectionLoss)
            {
                recoveryPending = true;
            }
            // Lowering IsRecording closes the file and bumps FileNumber, so a resumed recording
            // writes to the next number.
            IsRecording = false;
        }
    }

    public string FileName => FilePath == "--" ? "--" : System.IO.Path.GetFileName(FilePath);

    public string FileNumberFormatted => FileNumber.HasValue ? Convert.ToString(FileNumber.Value) : "--";

    public string FilePhotonCountFormatted => FilePhotonCount is null ? "--" : ScientificNumberFormatter.FormatScientificNumber(Convert.ToDouble(FilePhotonCount.Value), 1);

    public string AcquisitionTime
    {
        get
        {
            lock (_lock)
            {
                // FileRecordingStarted is changed under _lock, so it is read under the same lock.
                // The text is computed from DateTime.Now on each read, and it refreshes only when
                // one of its source properties notifies.
                if (FileRecordingStarted is null) { return "--"; }
                else
                {
                    return TimeFormatter.FormatTimeSpan(DateTime.Now.Subtract(FileRecordingStarted.Value));
                }
            }
        }
    }

    public bool CanStartRecording => FilePath != "--";

    public async Task<IStorageFile?> GetPath()
    {
        var window = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)!.MainWindow;
        return await window.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions() { DefaultExtension = "photons" });
    }

    [RelayCommand]
    public async Task Browse_Clicked()
    {
        var file = await GetPath();
        if (file is null) { return; }
        var fileName = file.Path.LocalPath;
        // The extension is always forced, so picking C:\data\run.bin sets FilePath to
        // C:\data\run.photons.
        FilePath = System.IO.Path.Join(
            System.IO.Path.GetDirectoryName(fileName),
            System.IO.Path.GetFileNameWithoutExtension(fileName) + ".photons");
        FileNumber = 0;
    }

    void createFile()
    {
        FilePhotonCount = 0;
        FileRecordingStarted = DateTime.Now;

        // Example: FilePath C:\data\run.photons with FileNumber 3 gives C:\data\run_3.photons.
        var path = System.IO.Path.ChangeExtension(FilePath, null);
        path += "_" + Convert.ToString(FileNumber);
        path += ".photons";

        // Each file gets new channels, since closeFile completes the old ones and completed
        // channels take no more writes.
        _d7DataChannel = Channel.CreateUnbounded<DataPack>();
        _d7StatChannel = Channel.CreateUnbounded<Dravario.Proto.DAQ.LINCamV4.State>();
        _writer = new LinCamV4FileWriterB(path, _d7StatChannel, _d7DataChannel);
        _writer.listenForMessages();
    }
    void closeFile()
    {
        // With no writer open this returns at once, so a repeated stop changes nothing.
        if (_writer is null) { return; }
        FilePhotonCount = null;
        FileRecordingStarted = null;
        // Completing and nulling the channels makes the handlers drop later packs while the writer
        // still receives the end of its input.
        _d7StatChannel?.Writer.Complete();
        _d7StatChannel = null;
        _d7DataChannel?.Writer.Complete();
        if (_config.switchOffPhotocathodeAfterRecordingFinished) { _client.SetPhotocathodeOn(false); }
        _d7DataChannel = null;
        _writer.Dispose();
        _writer = null;
    }
    
    public string ChunkTimeString => IntTimeToStringFormatter.FormatIntToTimeString(ChunkTime, true);

    [RelayCommand]
    public void IncrementChunkTime()
    {
        long val = ChunkTime + 5;
        // Steps of 5 seconds, capped at 86400 (24 hours); 86398 + 5 gives 86400.
        val = Math.Min(24 * 60 * 60, val);
        ChunkTime = val;
    }

    [RelayCommand]
    public void DecrementChunkTime()
    {
        long val = ChunkTime - 5;
        val = Math.Max(0, val);
        ChunkTime = val;
    }

    [RelayCommand]
    public void ParseTimeString(object str)
    {
        if (str is null) { return; }
        long val = TimeStringToIntParser.ParseTimeString((string)str, true);
        // A parsed value outside the range is clamped, so -10 becomes 0 and 90000 becomes 86400.
        val = Math.Max(0, Math.Min(24 * 60 * 60, val));
        ChunkTime = val;
    }

    partial void OnIsRecordingChanged(bool oldValue, bool newValue)
    {
        lock (_lock)
        {
            // On the rising edge the file opens before the chunk timer starts.
            if (oldValue == false && newValue == true)
            {
                createFile();
                if (ChunkTime != 0)
                {
                    _tokenSource = new CancellationTokenSource();
                    // ChunkTime is in seconds: 60 becomes 60000 ms, and the largest value, 86400,
                    // becomes 86400000, which still fits in an int. The continuation takes the
                    // same token, so cancelling it keeps timedOut from running.
                    _delayerTask = Task.Delay((int)(ChunkTime * 1000), _tokenSource.Token).ContinueWith(
                        t => timedOut(),
                        _tokenSource.Token);
                }
            }
            if (oldValue == true && newValue == false)
            {
                // The timer is cancelled before the file closes, so an expired chunk cannot fire
                // on a recording that has already stopped.
                if (_delayerTask is not null && !_delayerTask.IsCompleted)
                {
                    _tokenSource.Cancel();
                    _delayerTask = null;

                }
                closeFile();
                // The next start writes to the next suffix instead of overwriting this file.
                FileNumber = FileNumber + 1;
                FilePhotonCount = null;
                FileRecordingStarted = null;
            }
        }
    }
    /// <summary>
    /// Dropping IsRecording and raising it again closes the current chunk, bumps FileNumber and
    /// opens the next file. Without ChunkRecord, the recording simply stops after one chunk.
    /// Both steps run under _lock: the toolkit sets IsRecording before OnIsRecordingChanged opens
    /// the file, so a stop from another thread must wait until the next file is open to close it.
    /// </summary>
    private void timedOut()
    {
        lock (_lock)
        {
            IsRecording = false;
            if (ChunkRecord)
            {
                IsRecording = true;
            }
        }
    }
}
