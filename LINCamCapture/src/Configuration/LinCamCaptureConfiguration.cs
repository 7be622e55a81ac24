// LINCam Capture's kept settings: what MainViewModel keeps across runs
// (saved as state.json on exit) plus the service switches a config JSON may set.
using Dravario.Base.Utils;

namespace LINCam_Capture.Configuration;

public class LinCamCaptureConfiguration
{
    public string DeviceUri = "http://127.0.0.1:5005/";
    public uint TimeBinningPs = 16;
    public bool TimeGateEnabled;
    public int TimeGateA;
    public int TimeGateB = 4095;
    public float[] PositionTransform = [1, 0, 0, 0, 1, 0];
    public int SpatialBinning = 1;
    public bool IntensityLog;
    public double IntensityMax = 1;
    public int SelectedOneDPlotIndex;
    public bool LogY;
    public uint RollingMs;

    public bool serviceMode;
    public bool switchOffPhotocathodeAfterRecordingFinished;

    /// <summary>Overlays the values of a config JSON (null: config.json in the program's
    /// application-data folder) over the current ones; a missing file changes nothing.</summary>
    public void InterpolateFromConfigJSON(string? path) =>
        JsonSettingsStore.OverlayFromFile(path ?? AppDataPaths.ForApp("LINCam_Capture", "config.json"), this);
}
