/*
 * The LINTag V1 tagger as the DAQ service sees it.
 */
using System;
using Dravario.Proto.DAQ.LINTagV1;

namespace Dravario.DAQ.LINTagV1;

public interface IClient
{
    State State { get; }
    event EventHandler<State>? StateReceived;
    event EventHandler<DataPack>? DataReceived;
    void Update(Settings settings);
}
