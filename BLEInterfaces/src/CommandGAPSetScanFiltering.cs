/*
 * Sends three bytes as gap_set_scan_filtering: scan policy, advertising policy and the duplicate
 * flag; the reply holds only a result code, which the response table finds at 4.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Sets which advertisers the scan reports and answers, and whether repeated reports of one
    /// device are dropped.
    /// </summary>
    public class CommandGAPSetScanFiltering : CommandWithResponse<CommandGAPSetScanFiltering.Response>
    {
        #region NET

        public CommandGAPSetScanFiltering(GapScanPolicyEnum scanPolicy, GapAdvertisingPolicyEnum advertisingPolicy, bool filterDuplicates)
            : base(ClassEnum.GAP, 0x06, new Payload((byte)scanPolicy, (byte)advertisingPolicy, filterDuplicates))
        {
        }

        /// <summary>
        /// Pack = 1 keeps the three bytes next to each other with no padding, so the struct is
        /// exactly 3 bytes in the order the dongle reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte ScanPolicy;
            byte AdvertisingPolicy;
            byte FilterDuplicates;

            public Payload(byte scanPolicy, byte advertisingPolicy, bool filterDuplicates)
            {
                ScanPolicy = scanPolicy;
                AdvertisingPolicy = advertisingPolicy;
                // The flag goes out as 1 or 0 in a single byte, not as the multi-byte form a bool
                // could take when marshalled.
                FilterDuplicates = (byte)(filterDuplicates ? 1 : 0);
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
        }

        #endregion
    }
}
