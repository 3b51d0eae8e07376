/*
 * Describes one discovered device: its address, signal strength and read-only advertisement list.
 */
using System.Collections.ObjectModel;

namespace BLEInterfaces
{
    public interface IBleDiscoveryInfo
    {
        BLEAddress Address { get; }
        double SignalStrength { get; }
        ReadOnlyCollection<ISingleAdvertisementData> Advertisements { get; }
    }
}
