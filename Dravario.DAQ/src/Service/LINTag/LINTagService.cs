/*
 * Implements the gRPC handlers for the device. State and settings calls go straight to the shared
 * Client, the address call repoints both its control and data connections, and the correlator
 * calls translate between the wire message and the online correlator's own parameters. On the
 * correlator side, channel and edge slope are packed into one number: 0–7 are rising edges and
 * 8–15 are falling edges. On the wire they are split into a channel plus a slope, and bin sizes
 * and correlator types map through fixed tables in both directions. Every handler finishes
 * synchronously and returns an already completed task.
 */
using System;
using System.IO;
using System.Threading.Channels;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using Grpc.Core;
using Dravario.Base.Correlator;
using Dravario.DAQ.LINTagV1;
using Dravario.DAQ.OnlineHistogramming;
using Dravario.DAQ.PhotonsFileWriter;
using Dravario.Proto.Base;
using Dravario.Proto.DAQ.LINTagV1;
using Dravario.Proto.DAQ.LINTagV1Service;
using LinkerServiceGrpc = Dravario.Proto.DAQ.LINTagV1Service.LinkerService;

namespace Dravario.DAQ.Service.LINTag
{
    public class LINTagService : LinkerServiceGrpc.LinkerServiceBase
    {
        /// <summary>
        /// Held as the concrete Client because the handlers need ControlClient and DataClient; the
        /// cast in the constructor throws InvalidCastException if a different IClient
        /// implementation is passed.
        /// </summary>
        private Client _client;
        private LINTagV1OnlineCorrelator? _correlator;

        // The recording: one LINTagV1FileWriter per chunk, fed through its two channels.
        private readonly object _writerLock = new();
        private FileWriterState _writerState = FileWriterState.NoPathSet;
        private string _savingPath = "";
        private uint _chunkNumber;
        private LINTagV1FileWriter? _writer;
        private Channel<State>? _stateChannel;
        private Channel<DataPack>? _dataChannel;

        public LINTagService(IClient client, LINTagV1OnlineCorrelator? correlator)
        {
            _client = (Client) client;
            _correlator = correlator;
            _client.StateReceived += (_, state) => _stateChannel?.Writer.TryWrite(state);
            _client.DataReceived += (_, data) => _dataChannel?.Writer.TryWrite(data);
        }

        public override Task<State> GetState(StateRequest request, ServerCallContext context)
        {
            return Task.FromResult(_client.State);
        }

        public override Task<Settings> SetSettings(Settings request, ServerCallContext context)
        {
            // Settings are applied first and then read back from State, so the reply reflects what
            // the client holds after Update rather than echoing the request.
            _client.Update(request);
            return Task.FromResult(_client.State.Settings);
        }

        public override Task<Nothing> SetLintagIpAddress(SetIpRequest request, ServerCallContext context)
        {
            // Both connections take the same address string; new Uri throws UriFormatException for
            // a string that is not an absolute URI, and since the first line throws, neither
            // client changes in that case.
            _client.ControlClient.Uri = new Uri(request.IpAddress);
            _client.DataClient.Uri = new Uri(request.IpAddress);
            return Task.FromResult(new Nothing());
        }

        public override Task<CorrelatorSettings> GetCorrelatorSettings(CorrelatorSettingsRequest request, ServerCallContext context)
        {
            //all values are converted from old to new parameters encoding and sent back to V...View
            //StartChannel 0-15 with slope 1 and start channel 8-15 with slope 2 -> new parameters set
            int startChan = _correlator.StartChannel;
            Slope startSlope = Slope.Rising;
            // Packed values 8–15 mean the falling edge of channels 0–7; for example 11 becomes
            // channel 3 with Slope.Falling, while 0–7 are reported unchanged as rising.
            if (startChan > 7)
            {
                startChan = startChan - 8;
                startSlope = Slope.Falling;
            }

            int stopChan = _correlator.StopChannel;
            Slope stopSlope = Slope.Rising;
            if (stopChan > 7)
            {
                stopChan = stopChan - 8;
                stopSlope = Slope.Falling;
            }
            
            //CorrelatorType from OnlineCorrelator.CorrelatorTypes to v view model values
            CorrelatorType corrType = CorrelatorType.StartStopMerge;
            // Any correlator type other than MultiStartMultiStopMergeCorrelator is reported as
            // StartStopMerge.
            if (_correlator.CorrelatorType == typeof(MultiStartMultiStopMergeCorrelator))
            {
                corrType = CorrelatorType.MultiStartMultiStopMerge;
            }
            
            //binsize conversion
            BinSize bs = BinSize.Ps1;
            // A bin size outside the table of 5, 10, 25, 50 and 100 falls back to Ps1, so the
            // reply can differ from the correlator's actual bin size.
            if (_correlator.BinSize == 5)
            {
                bs = BinSize.Ps5;
            }
            if (_correlator.BinSize == 10)
            {
                bs = BinSize.Ps10;
            }
            if (_correlator.BinSize == 25)
            {
                bs = BinSize.Ps25;
            }
            if (_correlator.BinSize == 50)
            {
                bs = BinSize.Ps50;
            }
            if (_correlator.BinSize == 100)
            {
                bs = BinSize.Ps100;
            }
            
            //set all the correct values and return the datapack
            var correlatorSettings = new CorrelatorSettings
            {
                IsCorrelating = _correlator.IsOnline,
                CorrelatorType = corrType,
                WindowPs = _correlator.HistogramLength,
                BinSize = bs,
                StartChannel = startChan,
                StartSlope = startSlope,
                StopChannel = stopChan,
                StopSlope = stopSlope
            };

            return Task.FromResult(correlatorSettings);
        }

        public override Task<Nothing> SetCorrelatorSettings(CorrelatorSettings request, ServerCallContext context)
        {
            //convert from slopes and new channel settings to old style parameters
            int startChannel = request.StartChannel;
            // Inverse of the packing in GetCorrelatorSettings: channel 3 with Slope.Falling
            // becomes 11, and rising channels pass through as given.
            if (request.StartSlope == Slope.Falling)
            {
                startChannel = startChannel + 8;
            }
            
            int stopChannel = request.StopChannel;
            if (request.StopSlope == Slope.Falling)
            {
                stopChannel = stopChannel + 8;
            }
            
            //binsize from V...View ints to normal values
            BinSize bs = request.BinSize;
            uint binsize = 1;
            // Enum values not matched below leave binsize at 1 ps.
            if (bs == BinSize.Ps5)
            {
                binsize = 5;
            }
            if (bs == BinSize.Ps10)
            {
                binsize = 10;
            }
            if (bs == BinSize.Ps25)
            {
                binsize = 25;
            }
            if (bs == BinSize.Ps50)
            {
                binsize = 50;
            }
            if (bs == BinSize.Ps100)
            {
                binsize = 100;
            }
            
            //windowsize check
            if (request.WindowPs > 1000000)
            {
                // 1,000,000 ps is 1000 ns; the check runs before any setter is called, so a
                // rejected request leaves the correlator unchanged.
                throw new Exception("Valid correlation window sizes are from 1ps to 1000ns!");
            }
            
            //correlator type conversion
            Type correlatorType = typeof(StartStopMergeCorrelator);
            // Only MultiStartMultiStopMerge selects the multi-start type; every other request
            // value selects StartStopMerge.
            if (request.CorrelatorType == CorrelatorType.MultiStartMultiStopMerge)
            {
                correlatorType = typeof(MultiStartMultiStopMergeCorrelator);
            }
            
            //set all the correct values

            _correlator.SetIsOnline(request.IsCorrelating);
            // Takes the packed 0–15 channel form built above, not the wire channel numbers.
            _correlator.SetChannelParameters(startChannel,stopChannel);
            _correlator.SetBinsize(binsize);
            _correlator.SetHistogramLengthPs(request.WindowPs);
            _correlator.SetCorrelatorType(correlatorType);
            
            return Task.FromResult(new Nothing());
        }

        public override Task<CorrelatorHistogram> GetCorrelatorHistogram(CorrelatorHistogramRequest request, ServerCallContext context)
        {
            // The collection initializers add every element of the histogram values and of XAxis
            // to the repeated fields; the two are read from separate correlator properties.
            var histogram = new CorrelatorHistogram
            {
                Bins = { _correlator.Histogram1D.Value},
                TimeBins = { _correlator.XAxis}
            };

            return Task.FromResult(histogram);
        }

        public override Task<Nothing> SendCorrelatorClear(CorrelatorClearRequest request, ServerCallContext context)
        {
            _correlator.Clear();
            return Task.FromResult(new Nothing());
        }

        public override Task<FileWriterStatus> GetFileWriterStatus(FileWriterStatusRequest request, ServerCallContext context)
        {
            lock (_writerLock)
                return Task.FromResult(new FileWriterStatus { FileWriterState = _writerState, SavingPath = _savingPath, ChunkNumber = _chunkNumber });
        }

        public override Task<Nothing> SetFileWriterRecordingpath(FileWriterSavingPath request, ServerCallContext context)
        {
            lock (_writerLock)
            {
                if (_writerState == FileWriterState.Recording)
                    throw new RpcException(new Status(StatusCode.FailedPrecondition, "Recording is running."));
                // A new path starts the numbering of its chunks at 0.
                _savingPath = request.SavingPath;
                _chunkNumber = 0;
                _writerState = FileWriterState.Ready;
            }
            return Task.FromResult(new Nothing());
        }

        public override Task<Nothing> SetFileWriterRecordingStart(FileWriterRecordingStartRequest request, ServerCallContext context)
        {
            lock (_writerLock)
            {
                if (_writerState == FileWriterState.NoPathSet)
                    throw new RpcException(new Status(StatusCode.FailedPrecondition, "No recording path set."));
                if (_writerState == FileWriterState.Ready)
                {
                    // The writer drops ".temp" when it closes the file.
                    var path = Path.ChangeExtension(_savingPath, null) + $"_{_chunkNumber}.photons.temp";
                    var stateChannel = Channel.CreateUnbounded<State>();
                    var dataChannel = Channel.CreateUnbounded<DataPack>();
                    _writer = new LINTagV1FileWriter(path, stateChannel, dataChannel);
                    (_stateChannel, _dataChannel) = (stateChannel, dataChannel);
                    _writer.ListenForMessages();
                    _writerState = FileWriterState.Recording;
                }
            }
            return Task.FromResult(new Nothing());
        }

        public override Task<Nothing> SetFileWriterRecordingStop(FileWriterRecordingStopRequest request, ServerCallContext context)
        {
            LINTagV1FileWriter? writer;
            Channel<State>? stateChannel;
            Channel<DataPack>? dataChannel;
            lock (_writerLock)
            {
                if (_writerState != FileWriterState.Recording)
                    return Task.FromResult(new Nothing());
                (writer, stateChannel, dataChannel) = (_writer, _stateChannel, _dataChannel);
                (_writer, _stateChannel, _dataChannel) = (null, null, null);
                _chunkNumber++;
                _writerState = FileWriterState.Ready;
            }
            // What was received before the stop is written before the file closes.
            stateChannel!.Writer.Complete();
            dataChannel!.Writer.Complete();
            Task.WhenAll(stateChannel.Reader.Completion, dataChannel.Reader.Completion).Wait(5000);
            writer!.Dispose();
            return Task.FromResult(new Nothing());
        }
    }
}
