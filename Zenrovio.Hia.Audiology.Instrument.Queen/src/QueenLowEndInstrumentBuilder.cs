using Zenrovio.Hia.Audiology.Instrument.Pig;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <summary>
    /// This class is responsible for creating a ear level (instance of <see cref="AudiologyHearingAid"/>) for a Low End Queen PA instrument
    /// based on the given instrument.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class QueenLowEndInstrumentBuilder : PigLowEndInstrumentBuilder
    {
        /// <summary>
        /// Gets the queen lowend taper lookup.
        /// </summary>
        /// <returns>The queen lowend taper lookup.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // The low end tier has no gesture overrides, so it keeps whatever the Pig low end
            // builder supplies.
            return new QueenLowEndTaperLookup();
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeep ToneFrequency. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep frequency on the low end tier.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepToneLevel. 
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep level on the low end tier.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for DTMF UnlockBeepTone Enabled.
        /// </summary>
        /// <param name="ai">The audiology instrument to which the adjustment corresponds.</param>
        /// <returns>The null</returns>
        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            // Null removes the unlock beep enabled switch on the low end tier.
            return null;
        }
    }
}
