using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.Quail;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.QuailLite
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuailLiteEntryLevelInstrumentBuilder : QuailEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Gets the taper lookup.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            // A new instance is returned on every call. The lookup type adds no members to
            // QuailEntryLevelTaperLookup, so its taper values are those of the parent model.
            return new QuailLiteEntryLevelTaperLookup();
        }

        /// <summary>
        /// Creates the noise control indicator enabled adjustment.
        /// Quail-Lite does not support noise control indicator, so return null.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        protected override HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Null means this model gets no indicator-enabled adjustment. The enabled, frequency
            // and level factories all return null together, so the model never gets only part of
            // the noise-control indicator settings.
            return null;
        }

        /// <summary>
        /// Creates the noise control indicator frequency adjustment.
        /// Quail-Lite does not support noise control indicator, so return null.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        protected override HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Null here keeps the indicator frequency in step with the disabled indicator.
            return null;
        }

        /// <summary>
        /// Creates the noise control indicator level adjustment.
        /// Quail-Lite does not support noise control indicator, so return null.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        protected override HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            // Null here keeps the indicator level in step with the disabled indicator.
            return null;
        }

        /// <summary>
        /// Creates the include custom memory in rotation adjustment.
        /// Quail-Lite does not support custom memory in rotation, so return null.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            // Null leaves the custom-memory rotation adjustment out for this model. Everything
            // else comes from the inherited Quail entry-level setup.
            return null;
        }
    }
}
