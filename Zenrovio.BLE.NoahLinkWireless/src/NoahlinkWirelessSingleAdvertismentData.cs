/*
 * Turns a Nibelung data item into advertisement data by taking its field type and copying its raw
 * bytes.
 */
using System.Collections.Generic;
using Nibelung.Domain.DataTypes;
using BLEInterfaces;

namespace BLE.NoahLinkWireless
{
    public class NoahlinkWirelessSingleAdvertismentData : SingleAdvertismentData
    {
        public NoahlinkWirelessSingleAdvertismentData(BaseDataType nibelungDataType)
        {
            // An enum cast does no range check, so a field type value with no matching member is
            // kept as is.
            AdvertismentDataType = (AdvertismentDataType)nibelungDataType.DataFieldType;
            _rawData = new List<byte>(nibelungDataType.RawData);
        }
    }
}
