/*
 * Expects the frame-memory PAIR_AUTO_POWER_OFF_DWO parameter to be 0, but only on instruments
 * whose definition has that parameter.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    class FeatureFixForRechargeableAutoPowerOffParameter : FeatureFixServiceBase
    {
        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="instrument">A reference to an instrument that will be fixed.</param>
        public FeatureFixForRechargeableAutoPowerOffParameter(IAudiologyInstrument instrument) : base(instrument)
        {
        }

        protected override void PopulateExpectedParamValues()
        {
            // A null definition for this parameter at index 0 means the instrument's firmware does
            // not define it, so the expected list stays empty.
            var paramDef = _instrument.GetParamDefinition(Engineering.Firmware.Memory.MemoryTypeID.Frame,
                Engineering.Firmware.ParamIdentifier.PAIR_AUTO_POWER_OFF_DWO, 0);

            if (paramDef != null)
            {
                _paramValues.Add(new ExpectedParam
                {
                    Mem = Engineering.Firmware.Memory.MemoryTypeID.Frame,
                    ID = Engineering.Firmware.ParamIdentifier.PAIR_AUTO_POWER_OFF_DWO,
                    Value = 0
                });
            }
        }
    }
}
