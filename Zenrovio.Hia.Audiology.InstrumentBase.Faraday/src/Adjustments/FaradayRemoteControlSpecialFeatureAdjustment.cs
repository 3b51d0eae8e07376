using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Remote control mode for the Faraday families (Pig): the Turing remote control mode parameter,
    /// with taper and performance strings looked up under the "Faraday" names of the family's taper
    /// lookup.
    /// </summary>
    public class FaradayRemoteControlSpecialFeatureAdjustment : TeslaRemoteControlSpecialFeatureAdjustment
    {
        private const string FaradayRemoteControlSuffix = "Faraday";

        /// <summary>
        /// The instrument the builder adds this adjustment to; it becomes the parent when added.
        /// </summary>
        public FaradayRemoteControlSpecialFeatureAdjustment(IAudiologyInstrument audInst)
        {
            this.ParamIdentifier = ParamIdentifier.Remote_Control_Mode;
            this.ParameterIndex = 4;
        }

        protected override string AdjustmentNameForPerformanceString
        {
            get { return base.AdjustmentNameForPerformanceString + FaradayRemoteControlSuffix; }
        }

        protected override string AdjustmentNameForTaper
        {
            get { return base.AdjustmentNameForTaper + FaradayRemoteControlSuffix; }
        }
    }
}
