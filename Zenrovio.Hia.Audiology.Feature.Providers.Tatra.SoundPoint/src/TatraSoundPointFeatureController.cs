/*
 * Lists the extra parameter states that a SoundPoint feature controller reports for a Tatra
 * instrument, produced lazily by an iterator. Adaptive-expansion values for the active memory type
 * come first. They appear only when saved-only output is not requested and adaptive expansion is
 * both supported and applied. A tinnitus notch-centre entry may follow.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    public class TatraSoundPointFeatureController : SoundPointFeatureControllerBase
    {
        protected override IEnumerable<ParameterState> GetFeatureParameterSets(bool savedParametersOnly = false)
        {
            if (!savedParametersOnly && _hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveExpansionThresholds)
                && ((Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1)_hiaInstrument.FittingMDA).AdaptiveExpansionApplied)
            {
                // Adaptive values are filtered to the memory type of this controller's memory
                // index, so entries for other memories are left out.
                var activeMemoryType = _hiaInstrument.GetMemoryType(CommonAdjustmentFunctions.GetFirmwareMemory(_memoryIndex));

                var translator = _hiaInstrument.EngineeringInstrument.ParamValues.AdaptiveParameterTranslator;

                foreach (var value in from c in translator.GetCurrentValues() where c.MemoryType == activeMemoryType select c)
                {
                    yield return new ParameterState(value.ParamIdentifier, value.Channel, value.NominalValue);
                }
            }

            if (_hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus))
            {
                if (!_hiaInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusStimulusNotchFilter))
                {
                    // yield break ends the whole sequence here, but any adaptive-expansion states
                    // already yielded above remain in the output.
                    yield break;
                }

                var stimulusEnabled = _audiologyInstrument.GetFeature<ITinnitusFeature>().GetMemoryController(_memoryIndex).StimulusEnabled;

                var frequencyTranslationEnabled = _audiologyInstrument.GetMemory(_memoryIndex).Adjustments["FrequencyTranslationEnabled"].Position > 0;

                // The notch-centre state (channel 0, value 0) is reported only when, for this
                // memory, the tinnitus stimulus is on and the FrequencyTranslationEnabled position
                // is above 0.
                if (stimulusEnabled && frequencyTranslationEnabled)
                {
                    yield return new ParameterState(ParamIdentifier.TONE_NOTCH_CENTER, 0, 0);
                }
            }
        }
    }
}
