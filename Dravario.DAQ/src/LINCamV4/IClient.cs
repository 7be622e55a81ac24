/*
 * The LINCam V4 camera as LINCam Capture sees it.
 */
using System;
using Dravario.Proto.DAQ.LINCamV4;

namespace Dravario.DAQ.LINCamV4;

public interface IClient
{
    /// <summary>The device's settings as last reported.</summary>
    Settings Settings { get; }
    event EventHandler<State>? StateReceived;
    event EventHandler<DataPack>? DataReceived;
    event EventHandler<Uri?>? ClientConnected;
    /// <summary>Points the client at the device (null: none); it retries while the device is gone.</summary>
    void Connect(Uri? uri);
    /// <summary>Sends the fields that are set.</summary>
    void Update(Settings settings);
    void SetPhotocathodeOn(bool on);
}
