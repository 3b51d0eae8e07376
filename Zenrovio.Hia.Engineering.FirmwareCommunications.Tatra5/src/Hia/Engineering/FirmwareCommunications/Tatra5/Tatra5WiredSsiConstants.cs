/*
 * Supplies the wired Tatra 5 byte positions for the transfer length and target address fields in
 * the SSI control image, and a 128-byte real-time data buffer length; other members are inherited
 * from SsiConstants.
 */
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5
{
    public class Tatra5WiredSsiConstants : SsiConstants
    {
        public override int TransferLengthMid { get { return 5; } }
        public override int TransferLengthLow { get { return 6; } }
        public override int TargetAddressHigh { get { return 7; } }
        public override int TargetAddressMid { get { return 8; } }
        public override int TargetAddressLow { get { return 9; } }
        public override int SSIRealTimeDataBufferLength { get { return 128; } }
    }
}
