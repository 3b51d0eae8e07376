// Stand-in declaration of the NOAHlink driver type library NOAHlinkDRVLib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace NOAHlinkDRVLib
{
    /// <summary>
    /// Values run 0 to 4 in declaration order; the detector's int casts depend on that order.
    /// </summary>
    public enum ConnectStatusEnum
    {
        csKnown,
        csConnected,
        csAvailable,
        csUnavailable,
        csInRange
    }
}
