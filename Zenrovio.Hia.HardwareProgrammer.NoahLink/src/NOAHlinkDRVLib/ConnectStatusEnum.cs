/*
 * Connection states numbered 0–4; channel listing accepts csConnected (1) and csAvailable (2).
 */
using System.Runtime.InteropServices;

namespace NOAHlinkDRVLib
{
    [TypeIdentifier("00753d80-cf4a-11d4-9d21-00d0b76688dd", "NOAHlinkDRVLib.ConnectStatusEnum")]
    public enum ConnectStatusEnum
    {
        csKnown,
        csConnected,
        csAvailable,
        csUnavailable,
        csInRange
    }
}
