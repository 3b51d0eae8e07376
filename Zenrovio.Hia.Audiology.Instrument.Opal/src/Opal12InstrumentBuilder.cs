using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    /// <summary>
    /// Builds the Opal 12 adjustment set on the Topaz 12 builder: the wireless common
    /// set, which it adds as the Opal 8 builder does; the rest
    /// comes from the Topaz 12 and HIA base.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Opal12InstrumentBuilder : Topaz12InstrumentBuilder
    {
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // As on Opal 8 and 16, the wireless common set comes only with the wireless configuration.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
            {
                foreach (var adjustment in GetWirelessCommonAdjustments(audInst))
                {
                    HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adjustment, audInst);
                }
            }
        }

        /// <summary>
        /// The Opal wireless common set; derived builders swap in their own.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return OpalCommonAdjustments.GetOpalCommonAdjustments(ai);
        }

        public override HIATaperLookup GetTaperLookup()
        {
            return new Opal12TaperLookup();
        }
    }

    /// <summary>
    /// Taper lookup of the Opal 12 family. It takes the Tatra and HIA base's
    /// tapers.
    /// </summary>
    public class Opal12TaperLookup : Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.TatraTaperLookup
    {
    }
}
