/*
 * Connection states with fixed values; Disconnected, zero, is the default.
 */
namespace BLEInterfaces
{
    public enum ConnectionState
    {
        Disconnected = 0,
        PartiallyConnected = 1,
        Connected = 2,
        Reconnecting = 3,
        Connecting = 4
    }
}
