/*
 * Exposes the capture application over gRPC. Each call is marshalled onto the Avalonia UI thread
 * and works on the MainViewModel reached through the running desktop main window, plus the
 * recorder view model taken from the Ioc container. Sync returns a snapshot of the current
 * settings and status, then applies only the fields the request explicitly sets. Some of those
 * fields go straight to view models, and device-level ones are batched into one Settings update
 * sent through the client. GetHistograms copies a chosen 2D image histogram and the delta-T
 * histogram into the reply, optionally clearing them afterwards.
 */
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.DependencyInjection;
using Grpc.Core;
using LINCam_Capture.Models;
using LINCam_Capture.ViewModels;
using Microsoft.Extensions.Logging;
using Dravario.Proto.DAQ.LINCamV4;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LINCam_Capture;

public class LINCamRemoteService : LINCamRemote.LINCamRemoteBase
{
    public LINCamRemoteService()
    {
    }

    /// <summary>
    /// Walks Application.Current, then the desktop lifetime, then the main window, then its
    /// DataContext; if any link is missing it throws a plain Exception, which the gRPC call reports
    /// to the client as a failure.
    /// </summary>
    private MainViewModel MainViewModel
    {
        get
        {
            if (Avalonia.Application.Current is not App app)
                throw new Exception("App not running");
            if (app.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifecycle)
                throw new Exception("Unsupported application lifetime");
            if (lifecycle.MainWindow is not Views.MainWindow mainWindow)
                throw new Exception("Main window not found");
            if (mainWindow.DataContext is not MainViewModel mainViewModel)
                throw new Exception("Main view model not found");
            return mainViewModel;
        }
    }

    public override async Task<LINCamRemoteSettings> Sync(LINCamRemoteSettings request, ServerCallContext context)
    {
        // View-model state is bound to the UI, so the whole read-and-apply runs on the UI thread
        // while this gRPC task awaits its result.
        return await Dispatcher.UIThread.InvokeAsync(() => SyncImpl(request));
    }

    public override async Task<HistorgamsResponse> GetHistograms(HistorgamsRequest request, ServerCallContext context)
    {
        return await Dispatcher.UIThread.InvokeAsync(() => GetHistogramsImpl(request));
    }

    private HistorgamsResponse GetHistogramsImpl(HistorgamsRequest request)
    {
        var response = new HistorgamsResponse();
        var histograms = MainViewModel.HistogramsModel;

        // A request value that matches no case leaves ImageSize at 0 and Image empty, yet the
        // delta-T histogram below is still returned.
        switch (request.ImageBins)
        {
            case HistorgamsRequest.Types.ImageBins.Image4096:
                response.ImageSize = 4096;
                // Capacity is preset to the side squared, e.g. 1024 gives 1,048,576 entries, so
                // the repeated field does not have to grow repeatedly while Get2D fills it.
                response.Image.Capacity = 4096 * 4096;
                histograms.Get2D(Histograms.Name2D.Image4096, response.Image);
                break;
            case HistorgamsRequest.Types.ImageBins.Image2048:
                response.ImageSize = 2048;
                response.Image.Capacity = 2048 * 2048;
                histograms.Get2D(Histograms.Name2D.Image2048, response.Image);
                break;
            case HistorgamsRequest.Types.ImageBins.Image1024:
                response.ImageSize = 1024;
                response.Image.Capacity = 1024 * 1024;
                histograms.Get2D(Histograms.Name2D.Image1024, response.Image);
                break;
            case HistorgamsRequest.Types.ImageBins.Image512:
                response.ImageSize = 512;
                response.Image.Capacity = 512 * 512;
                histograms.Get2D(Histograms.Name2D.Image512, response.Image);
                break;
            case HistorgamsRequest.Types.ImageBins.Image256:
                response.ImageSize = 256;
                response.Image.Capacity = 256 * 256;
                histograms.Get2D(Histograms.Name2D.Image256, response.Image);
                break;
        }

        response.DeltaT.Capacity = 4096;
        histograms.GetDeltaT(response.DeltaT);

        // Clearing happens only after both histograms have been copied, so this reply still
        // contains the counts gathered up to now.
        if (request.ClearAfter)
        {
            MainViewModel.ClearCommand.Execute(null);
        }

        return response;
    }

    private LINCamRemoteSettings SyncImpl(LINCamRemoteSettings request)
    {
        var recorderVM = Ioc.Default.GetRequiredService<DotPhotonsRecorderViewModel>();

        var mainViewModel = MainViewModel;
        // The snapshot is taken before any requested change is applied, so the reply holds the
        // values as they were before this call. TimeOffsetS is scaled from seconds to nanoseconds
        // (2.5e-9 s becomes 2.5), a null FileNumber is sent as -1, and the view-model transform is
        // widened from float to double.
        var response = new LINCamRemoteSettings
        {
            DeviceUrl = mainViewModel.DeviceUri,
            TdcStartRise = mainViewModel.TdcStartRisingSlope,
            TdcStopRise = mainViewModel.TdcStopRisingSlope,
            PhotocathodeOn = mainViewModel.Pc,
            TestGenerator = (uint)mainViewModel.FGenSel,
            StopThreshold = (uint)mainViewModel.CfdThresholdVal,
            StopZeroCross = (uint)mainViewModel.CfdZeroVal,
            TimeOffset = (float)(1_000_000_000.0 * mainViewModel.TimeOffsetS),
            TimeBinnig = mainViewModel.TimeBinningPs,
            TimeGateEnable = mainViewModel.TimeGateEnabled,
            TimeGateA = mainViewModel.TimeGateA,
            TimeGateB = mainViewModel.TimeGateB,
            DeviceConnected = mainViewModel.DeviceState == Dravario.DAQ.Enums.LinCamDeviceState.Online,
            DeviceSn = mainViewModel.SystemSerialNumber,
            DeviceUptime = mainViewModel.UpTime.ToString(),
            McpCps = (float)mainViewModel.McpCps,
            StopCps = (float)mainViewModel.TdcStopCps,
            AcquiredCps = (float)mainViewModel.CapturedCpsValue,
            FpgaTemperature = (float)mainViewModel.FpgaTmpr,
            DetectorTemperature = (float)mainViewModel.DetectorTmpr,
            PhotocathodeOnStatus = mainViewModel.Pcstatus,
            FilePath = recorderVM.FilePath,
            FileNumber = recorderVM.FileNumber ?? -1,
            RecordChunk = recorderVM.ChunkTime,
            RecordContinious = recorderVM.ChunkRecord,
            IsRecording = recorderVM.IsRecording,
            PositionTransform = {mainViewModel.PositionTransform.Select(v => (double)v)},

            PositionTransformDevice = { mainViewModel.Client.Settings.PositionTransform }
        };

        // Each Has check means a field the client left unset keeps its current value; only
        // explicitly present fields change anything.
        if (request.HasDeviceUrl)
            mainViewModel.DeviceUri = request.DeviceUrl;

        // Device-level settings are collected into this single Settings object and sent in one
        // Client.Update call below.
        var implRequest = new Settings();
        if (request.HasTdcStartRise)
            implRequest.TdcStartRise = request.TdcStartRise;
        if (request.HasTdcStopRise)
            implRequest.TdcStopRise = request.TdcStopRise;
        if (request.HasPhotocathodeOn)
            implRequest.PhotocathodeOn = request.PhotocathodeOn;
        if (request.HasTestGenerator)
            mainViewModel.FGenSel = (int)request.TestGenerator;
        if (request.HasStopThreshold)
            implRequest.CfdThreshold = (uint)request.StopThreshold;
        if (request.HasStopZeroCross)
            implRequest.CfdZero = (uint)request.StopZeroCross;
        // The incoming offset is read as nanoseconds and converted to picoseconds, e.g. 2.5
        // becomes 2500; the int cast truncates any fraction.
        if (request.HasTimeOffset)
            implRequest.VtacStartOffsetPs = (int)(1000.0 * request.TimeOffset);

        if (request.HasTimeBinnig)
            mainViewModel.TimeBinningPs = request.TimeBinnig;
        if (request.HasTimeGateEnable)
            mainViewModel.TimeGateEnabled = request.TimeGateEnable;
        if (request.HasTimeGateA)
            mainViewModel.TimeGateA = request.TimeGateA;
        if (request.HasTimeGateB)
            mainViewModel.TimeGateB = request.TimeGateB;
        // Only a transform of exactly six values is applied; an empty list or any other count
        // leaves the current transform untouched.
        if (request.PositionTransform.Count == 6)
        {
            var floatTransform = new float[6];
            for (int i = 0; i < floatTransform.Length; i++)
                floatTransform[i] = (float)request.PositionTransform[i];
            mainViewModel.PositionTransform = floatTransform;
        }

        // The device transform follows the same six-value rule and is passed on as received,
        // without conversion.
        if (request.PositionTransformDevice.Count == 6)
            implRequest.PositionTransform.AddRange(request.PositionTransformDevice);

        // Update is sent even when no device field was present in the request.
        mainViewModel.Client.Update(implRequest);

        // Recorder settings are applied after the device update, and IsRecording comes last, after
        // the path, number and chunk settings from the same request.
        if (request.HasFilePath)
            recorderVM.FilePath = request.FilePath;
        if (request.HasFileNumber)
            recorderVM.FileNumber = request.FileNumber;
        if (request.HasRecordChunk)
            recorderVM.ChunkTime = request.RecordChunk;
        if (request.HasRecordContinious)
            recorderVM.ChunkRecord = request.RecordContinious;
        if (request.HasIsRecording)
            recorderVM.IsRecording = request.IsRecording;

        return response;
    }
}
