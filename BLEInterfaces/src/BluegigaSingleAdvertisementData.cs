using System;

namespace BLEInterfaces
{
    /// <summary>
    /// One advertising structure of a scan response. A type byte that names no known data type
    /// gives AdvertismentDataType.Invalid.
    /// </summary>
    public class BluegigaSingleAdvertisementData : SingleAdvertismentData
    {
        public BluegigaSingleAdvertisementData(byte adType, byte[] adData)
        {
            AdvertismentDataType = Enum.IsDefined(typeof(AdvertismentDataType), (int)adType) ? (AdvertismentDataType)adType : AdvertismentDataType.Invalid;
            _rawData.AddRange(adData);
        }
    }
}
