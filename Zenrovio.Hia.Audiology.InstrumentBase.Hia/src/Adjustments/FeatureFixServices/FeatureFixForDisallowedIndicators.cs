/*
 * Finds voice-phrase memory adjustments whose current position is marked disabled in their taper's
 * EnabledStates, and resets them. ErrorExists only looks when the instrument has the VoicePhrases
 * feature, and it stops at the first such adjustment. FixProblem does not check the feature
 * itself. It walks every voice-phrase adjustment and resets each offending one to the default
 * indicator for its memory's current environment.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    public class FeatureFixForDisallowedIndicators : IFeatureFixService
    {
        private readonly IAudiologyInstrument _instrument;

        public FeatureFixForDisallowedIndicators(IAudiologyInstrument instrument)
        {
            _instrument = instrument;
        }

        public bool ErrorExists
        {
            get
            {
                if (_instrument.Has(AudiologyFeature.VoicePhrases))
                {
                    
                    var voiceAdjs = _instrument.Adjustments.Values.Where(
                        adj => adj is IMemoryVoicePhraseAdjustment);

                    foreach (var adj in voiceAdjs)
                    {
                        var adjustment = adj;
                        var pos = adjustment.Position;

                        // EnabledStates is indexed by position, so this expects an entry for the
                        // current position; false means that position is not allowed.
                        if (!adjustment.Taper.EnabledStates[pos])
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public void FixProblem()
        {
            var voiceAdjs = _instrument.Adjustments.Values.Where(
                        adj => adj is IMemoryVoicePhraseAdjustment);

            foreach (var adj in voiceAdjs)
            {
                var adjustment = adj;
                var pos = adjustment.Position;

                // Only adjustments sitting on a disabled position are reset; all others keep their
                // position.
                if (!adjustment.Taper.EnabledStates[pos])
                {
                    (adjustment as IMemoryVoicePhraseAdjustment).SetDefaultIndicatorForMemoryCurrentEnvironment();
                }
            }
        }
    }
}
