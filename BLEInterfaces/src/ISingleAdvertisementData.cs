/*
 * Exposes one advertisement entry: its data type and its bytes, read-only.
 */
using System.Collections.ObjectModel;

namespace BLEInterfaces
{
    public interface ISingleAdvertisementData
    {
        AdvertismentDataType AdvertismentDataType { get; }
        ReadOnlyCollection<byte> RawValue { get; }
    }
}
