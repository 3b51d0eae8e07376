/*
 * Specializes the entry-level Quokka instrument builder by supplying its own taper lookup type and
 * overriding four adjustment factories to return null. Each of those factories ignores the
 * instrument passed in, so no objects of those adjustment types are created here.
 */
namespace Zenrovio.Hia.Audiology.Instrument.QuokkaLite
{
    using System.Reflection;
    using Quokka;

    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QuokkaLiteEntryLevelInstrumentBuilder : QuokkaEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Creates a new lookup on each call; no instance is cached or shared between callers.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new QuokkaLiteEntryLevelTaperLookup();
        }

        protected override HIANoiseControlLockBeepToneEnabled CreateNoiseControlIndicatorEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIANoiseControlLockBeepToneFrequency CreateNoiseControlIndicatorFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIABeepTonesLevelAdjustmentBase CreateNoiseControlIndicatorLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The custom-memory rotation adjustment factory returns null in the same way.
        /// </summary>
        protected override HIAIncludeCustomMemoryInRotationAdjustment CreateIncludeCustomMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
    }
}
