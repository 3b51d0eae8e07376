/*
 * Supplies the two Tesla firmware parameters that the inherited streaming logic uses: the stream
 * mode of streaming control 0 for the enabled state, and the comm-control streaming mode for the
 * mode. It applies to hearing-aid-only and receiver devices.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless
{
    public class TeslaAudioStreamingEnabled : HIAAudioStreamingEnabled, ICrosBiCrosAdjustment
    {
        protected override ParamIdentifier StreamingEnabledParameter
        {
            get
            {
                // The base class reads this property to find which parameter holds the enabled
                // state.
                return Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.Tesla_StreamingControl_0_StreamMode;
            }
        }

        protected override ParamIdentifier StreamingModeParameter
        {
            get
            {
                // The streaming mode is kept in a separate parameter from the enabled state above.
                return Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.Tesla_CommControl_StreamingMode;
            }
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new List<CrosBiCrosDeviceType>() {
                        CrosBiCrosDeviceType.HearingAidOnly,
                        CrosBiCrosDeviceType.Receiver        
                    };
            }
        }
    }
}
