using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// One entry of the volume control grids: the firmware parameter that a volume control tone
    /// setting uses while the volume control sits at the given position.
    /// </summary>
    public class VCIndexAndFirmwareParameter
    {
        public VCIndexAndFirmwareParameter(VCPositionByReserveGain vcIndex, ParamIdentifier firmwareParameter)
        {
            VCIndex = vcIndex;
            FirmwareParameter = firmwareParameter;
        }

        public VCPositionByReserveGain VCIndex { get; private set; }

        public ParamIdentifier FirmwareParameter { get; private set; }
    }
}
