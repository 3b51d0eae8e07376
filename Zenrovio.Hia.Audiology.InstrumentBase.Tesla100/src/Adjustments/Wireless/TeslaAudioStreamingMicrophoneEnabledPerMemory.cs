/*
 * Changes how one taper position becomes a parameter value. Position 0 maps to a fixed small
 * value, and every other position uses the base translation. It applies to hearing-aid-only and
 * receiver devices.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless
{
    public class TeslaAudioStreamingMicrophoneEnabledPerMemory : HIAAudioStreamingMicrophoneEnabledPerMemory, ICrosBiCrosAdjustment
    {
        protected override double TranslatePosition(int taperPosition)
        {
            // For example, position 0 returns 1.03543879458719e-06, while position 1 or 2 returns
            // whatever the base class gives.
            switch (taperPosition)
            {
                case 0:
                    return 1.03543879458719e-06;
                default:
                    return base.TranslatePosition(taperPosition);
            }
        }

        #region ICrosBiCrosAdjustment Members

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

        #endregion
    }
}
