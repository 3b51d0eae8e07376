/*
 * Supplies the wireless Tatra 5 SSI layout: an 8-byte control length, the same transfer length and
 * target address positions as the wired layout, the general purpose buffer at offset 10, and a
 * 128-byte real-time data buffer length.
 */
using System;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra5
{
    public class Tatra5WirelessSsiConstants : SsiConstants
    {
        public override int SSIControlLength { get { return 8; } }
        public override int TransferLengthMid { get { return 5; } }
        public override int TransferLengthLow { get { return 6; } }
        public override int TargetAddressHigh { get { return 7; } }
        public override int TargetAddressMid { get { return 8; } }
        public override int TargetAddressLow { get { return 9; } }
        /// <summary>
        /// Both SSI buffer address offsets throw when read, so any code that asks these constants
        /// for them fails with NotImplementedException.
        /// </summary>
        public override int SSIBufferAddressHigh { get { throw new NotImplementedException("Tatra 5 wireless SSI has no SSI buffer!"); } }
        public override int SSIBufferAddressLow { get { throw new NotImplementedException("Tatra 5 wireless SSI has no SSI buffer!"); } }
        public override int SSIGeneralPurposeBuffer { get { return 10; } }
        public override int SSIRealTimeDataBufferLength { get { return 128; } }
    }
}
