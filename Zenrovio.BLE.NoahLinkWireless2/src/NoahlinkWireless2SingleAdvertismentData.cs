/*
 * Converts a Nibelung advertisement field into the BLEInterfaces type by casting its field type to
 * AdvertismentDataType and copying its raw bytes into a new list.
 */
using BLEInterfaces;
using Nibelung2.Domain.DataTypes;
using System.Collections.Generic;

namespace BLE.NoahLinkWireless2
{
    internal class NoahlinkWireless2SingleAdvertismentData : SingleAdvertismentData
    {
        public NoahlinkWireless2SingleAdvertismentData(BaseDataType nibelungDataType)
        {
            AdvertismentDataType = (AdvertismentDataType)nibelungDataType.DataFieldType;
            _rawData = new List<byte>(nibelungDataType.RawData);
        }
    }
}
