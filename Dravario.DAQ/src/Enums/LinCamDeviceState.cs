/*
 * The connection state of the LINCam that LINCam Capture shows.
 */
namespace Dravario.DAQ.Enums;

public enum LinCamDeviceState
{
    Disconnected,
    Online,
}
