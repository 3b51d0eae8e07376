/*
 * Fills the inherited _paramValues list with the expected values of the impact-warning
 * gain-attenuation parameter. It covers Memory1, channels 0, 1 and 2, and only for instruments
 * with the FallManagement feature. The product family decides which of two value sets is used.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    internal class FeatureFixForFallManagement : FeatureFixServiceBase
    {
        public FeatureFixForFallManagement(IAudiologyInstrument instrument) : base(instrument)
        {
        }

        protected override void PopulateExpectedParamValues()
        {
            // Without FallManagement the method returns early, so no expected values are added.
            if (!_instrument.Has(AudiologyFeature.FallManagement)) { return; }

            // Families for which IsUticaOrNewer2_4GHz is true expect -0.062, -0.06 and -0.055 for
            // channels 0 to 2. Every other family takes the else branch.
            if (_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsUticaOrNewer2_4GHz())
            {
                _paramValues.Add(new ExpectedParam { Mem = MemoryTypeID.Memory1, ID = Engineering.Firmware.ParamIdentifier.ProgramControl__ImpactWarningAdaptation_GainAttenDb, ChannelIndex = 0, Value = -0.062 }); // 5488095
                _paramValues.Add(new ExpectedParam { Mem = MemoryTypeID.Memory1, ID = Engineering.Firmware.ParamIdentifier.ProgramControl__ImpactWarningAdaptation_GainAttenDb, ChannelIndex = 1, Value = -0.06 }); // 4896429
                _paramValues.Add(new ExpectedParam { Mem = MemoryTypeID.Memory1, ID = Engineering.Firmware.ParamIdentifier.ProgramControl__ImpactWarningAdaptation_GainAttenDb, ChannelIndex = 2, Value = -0.055 });// 4304762
            }
            else
            {
                // The else branch expects -0.06, -0.06 and -0.05 for channels 0 to 2.
                _paramValues.Add(new ExpectedParam { Mem = MemoryTypeID.Memory1, ID = Engineering.Firmware.ParamIdentifier.ProgramControl__ImpactWarningAdaptation_GainAttenDb, ChannelIndex = 0, Value = -0.06 });
                _paramValues.Add(new ExpectedParam { Mem = MemoryTypeID.Memory1, ID = Engineering.Firmware.ParamIdentifier.ProgramControl__ImpactWarningAdaptation_GainAttenDb, ChannelIndex = 1, Value = -0.06 });
                _paramValues.Add(new ExpectedParam { Mem = MemoryTypeID.Memory1, ID = Engineering.Firmware.ParamIdentifier.ProgramControl__ImpactWarningAdaptation_GainAttenDb, ChannelIndex = 2, Value = -0.05 });
            }
        }
    }
}
