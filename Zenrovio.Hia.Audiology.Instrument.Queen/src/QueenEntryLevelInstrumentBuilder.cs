using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <summary>
    /// This class is responsible for creating a ear level (instance of <see cref="AudiologyHearingAid"/>) for an Entry Level Queen PA instrument
    /// based on the given instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QueenEntryLevelInstrumentBuilder : PigEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Gets the queen Entry Level taper lookup.
        /// </summary>
        /// <returns>The queen Entry Level taper lookup.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // Each builder returns its own lookup so the Queen tapers override the Pig ones only
            // for the names listed there; every other name falls through to the Pig base.
            return new QueenEntryLevelTaperLookup();
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeep ToneFrequency. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Returning null opts this tier out of the tone frequency adjustment instead of
            // inheriting the Pig one; the same holds for the level and enabled overrides below.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepToneLevel. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // Null here keeps the unlock beep level off this instrument, matching the frequency
            // override above.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepTone Enabled.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Null also drops the enabled switch, so none of the three unlock beep settings are
            // offered on this tier.
            return null;
        }
    }
}
