/*
 * Adds one entry to the Tatra feature parameter states for Tesla instruments. The base sequence is
 * passed through unchanged, and a TINNITUS_DRIVER_PPS state is appended when the definition
 * supports ClassDAmp.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
	public class TeslaSoundPointFeatureController : TatraSoundPointFeatureController
	{
        protected override IEnumerable<ParameterState> GetFeatureParameterSets(bool savedParametersOnly = false)
        {
            foreach (var result in base.GetFeatureParameterSets(savedParametersOnly))
            {
                yield return result;
            }

            // This runs even when the base sequence stopped early with yield break, and whatever
            // the value of savedParametersOnly.
            if (_hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ClassDAmp))
            {
                yield return new ParameterState(ParamIdentifier.TINNITUS_DRIVER_PPS, 0, 0);
            }
        }
	}
}
