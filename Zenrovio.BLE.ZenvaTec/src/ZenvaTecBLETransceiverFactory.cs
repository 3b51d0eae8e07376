/*
 * Reports one fixed ZenvaTec transceiver entry with no address, and creates transceivers whose
 * info is marked valid only when HasRequiredCapabilities holds for the new instance.
 */
using System.Collections.Generic;
using BLEInterfaces;

namespace BLE.ZenvaTec
{
    public class ZenvaTecBLETransceiverFactory : BLETransceiverFactory
    {
        public override List<BLETransceiverInfo> GetConnectedTransceivers()
        {
            return new List<BLETransceiverInfo>
            {
                new BLETransceiverInfo(null, "ZenvaTec", null, BLETransceiverType.ZenvaTec)
            };
        }

        public override BLETransceiver Create(BLETransceiverInfo info)
        {
            var retVal = new ZenvaTecBLETransceiver(info);

            retVal.BLETransceiverInfo.Valid = retVal.HasRequiredCapabilities;

            return retVal;
        }
    }
}
