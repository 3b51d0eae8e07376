/*
 * Builds Opal Two 16 instruments on top of the Opal 16 builder. Every self-diagnostic adjustment
 * factory returns null, and the wireless common adjustments come from the Opal Two set. Its taper
 * lookup changes a single entry: AHLPerLevel gets its own five-point taper, and every other
 * adjustment name falls through to the Opal 16 lookup.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    /// <summary>
    /// OpalTwo16InstrumentBuilder
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.Opal.Opal16InstrumentBuilder" />
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class OpalTwo16InstrumentBuilder : Opal16InstrumentBuilder
    {
        /// <summary>
        /// This martel has no self diag output currently.
        /// </summary>
        /// <returns>HIASelfDiagEnable.</returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        /// <summary>
        /// None of these self-diagnostic factories takes the instrument as input, so the null
        /// result holds for every Opal Two 16 definition.
        /// </summary>
        protected override HIASelfDiagFailBeepToneFrequency CreateSelfDiagFailBeepToneFrequencyAdjustment()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneEnabled CreateSelfDiagFailBeepToneEnabled()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneEnabled CreateSelfDiagPassBeepToneEnabled()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneAlert CreateSelfDiagFailBeepToneAlert()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneAlert CreateSelfDiagPassBeepToneAlert()
        {
            return null;
        }

        protected override IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {

            // Uses the same Opal Two common set as the Opal Two 12 builder, in place of the
            // GetOpalCommonAdjustments list that the Opal8 builder returns from this hook.
            return OpalCommonAdjustments.GetOpalTwoCommonAdjustments(ai);
        }

        public override HIATaperLookup GetTaperLookup()
        {
            return new OpalTwo16TaperLookup();
        }

    }
    /// <summary>
    /// OpalTwo16TaperLookup
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.Opal.Opal16TaperLookup" />
    public class OpalTwo16TaperLookup : Opal16TaperLookup
    {
        /// <summary>
        /// Gets the adjustment taper.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <returns>Taper.</returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // This is an exact, case-sensitive string match. A null or differently cased name is
            // not equal and goes to the base lookup.
            if (adjustmentName == "AHLPerLevel")
            {
                // A new Taper and array are created on every call, so a caller that changes one
                // does not affect later lookups.
                return new Taper(new[] { -1.00, -0.17, -0.22, -0.28, -0.8 });
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
