using System;
using System.Collections.Generic;

namespace BLEInterfaces
{
    /// <summary>
    /// Discovery info from a Bluegiga device.
    /// </summary>
    public class BluegigaBleDiscoveryInfo : IBleDiscoveryInfo
    {
        public List<string> ScanResponseData { get; set; } = new List<string>();

        private const int AD_DATA_OFFSET = 14;

        private List<ISingleAdvertisementData> _advertisements = new List<ISingleAdvertisementData>();
                
        public BluegigaBleDiscoveryInfo(BLEAddress bleAddress, IntPtr header_pointer, ScanResponseWaitItem.Payload payload)
        {
            Address = bleAddress;
            // SignalStrength is set again in UpdateAdvertismentData, so every later report
            // overwrites it.
            SignalStrength = payload.Rssi;
            UpdateAdvertismentData(header_pointer, payload);
        }

        #region IBLEDiscoveryInfo 

        public BLEAddress Address { get; private set; }
        public double SignalStrength { get; private set; }

        public System.Collections.ObjectModel.ReadOnlyCollection<ISingleAdvertisementData> Advertisements
        {
            get { return _advertisements.AsReadOnly(); }
        }

        #endregion

        /// <summary>
        /// Update the advertisement data that's in this discovery info.
        /// </summary>
        /// <param name="header_pointer"></param>
        /// <param name="payload"></param>
        public void UpdateAdvertismentData(IntPtr header_pointer, ScanResponseWaitItem.Payload payload)
        {
            SignalStrength = payload.Rssi;
            // Each update replaces the parsed structures, so they always reflect only the latest
            // report. An empty advertising block leaves the list empty.
            _advertisements.Clear();
            // The advertising bytes begin AD_DATA_OFFSET bytes past the event header.
            byte[] adData = BluegigaHelper.GetData(header_pointer + AD_DATA_OFFSET);
            if (adData.Length > 0)
            {
                _advertisements.AddRange(ParseAds(adData));
                string scanResponseData = payload.PacketType.ToString() + ":" + BluegigaHelper.ByteArrayToHexString(adData);
                // Identical scan responses are recorded only once, while each distinct packet type
                // and data pair is added. The list grows across updates and is never cleared here.
                if (!ScanResponseData.Contains(scanResponseData))
                    ScanResponseData.Add(scanResponseData);
            }
        }


        /// <summary>
        /// Split a Bluegiga advertisement into a list of advertising components (ad structure).
        /// </summary>
        /// <param name="advertisingDataBlock">The advertising data payload block.</param>
        /// <returns>An list of advertising data structures (an "ad structure")</returns>
        /// <remarks>
        /// The Bluegiga advertising payload consists of 1 or more ad structures (components), in the following format:
        ///		byte[0]: The length of ad structure payload *Excluding* the length field and *Including* the AD Type field. So, this value is ["Payload" + 1 (for the ad type)].
        ///		byte[1]: The AD Type 
        ///		byte[2-n]: The ad structure data, to be interpreted based on the AD Type.
        ///		byte[n + 1]: The next AD structure length field, IFF there are multiple ad structures.
        /// </remarks>

        private static List<ISingleAdvertisementData> ParseAds(byte[] advertisingDataBlock)
        {
            List<ISingleAdvertisementData> newAds = new List<ISingleAdvertisementData>();
            try
            {
                int maxLength = advertisingDataBlock.Length;
                if (advertisingDataBlock == null || maxLength < 3) // Must be at least the length byte[0], type byte [1], and 1 data byte [2].
                    return newAds;

                int i = 0;
                while (i < maxLength)
                {
                    byte adLength = advertisingDataBlock[i];
                    // The check needs the structure's last byte, at index i + adLength, to lie
                    // inside the block. A length below 2 would leave no data byte and cannot
                    // advance the cursor safely, so parsing stops there.
                    if (adLength >= 2 && maxLength > (i + adLength)) // Make sure there are bytes left to parse, and that they are at least the minimum length.
                    {
                        byte adType = advertisingDataBlock[i + 1];
                        byte[] adData = new byte[adLength - 1];

                        // The data starts after the length and type bytes and runs for adLength -
                        // 1 bytes, so the type byte is not counted in the copy.
                        Array.ConstrainedCopy(advertisingDataBlock, (i + 2), adData, 0, (adLength - 1));
                        BluegigaSingleAdvertisementData ad = new BluegigaSingleAdvertisementData(adType, adData);
                        newAds.Add(ad);

                        // Example: the bytes 02 01 06 at i = 0 give type 0x01 and the single data
                        // byte 0x06, and the next structure starts at i = 3.
                        i = (i + adLength + 1); // Move to position right after ad structure.
                    }
                    else // Error
                    {
                        // A malformed or truncated structure ends parsing, and the earlier
                        // structures are kept.
                        BLELogging.LogString("Error parsing advertisement. AdvertisingDataBlock is {0} bytes, adlength is {1} bytes, startIndex is {2}", maxLength, adLength, i);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // A parsing fault is logged rather than thrown, and any structures already parsed
                // are still returned.
                BLELogging.LogString("Exception in {0}.{1}(): {2} - {3}", nameof(BluegigaBleDiscoveryInfo), nameof(ParseAds), e.Message, e.StackTrace);
            }

            return newAds;
        }

        #region Operators

        public static explicit operator BLEDiscoveryInfo(BluegigaBleDiscoveryInfo bluegigaBleDiscoveryInfo)
        {
            BLEDiscoveryInfo info = new BLEDiscoveryInfo(bluegigaBleDiscoveryInfo.Address, bluegigaBleDiscoveryInfo.SignalStrength);
            // Only the address, signal strength and scan response strings are carried over. The
            // parsed advertisement structures are not copied.
            if (bluegigaBleDiscoveryInfo.ScanResponseData.Count > 0)
                info.ScanResponseData.AddRange(bluegigaBleDiscoveryInfo.ScanResponseData);
            return info;
        }
        #endregion
    }
}
