using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    /// <summary>
    /// Quiet gain reduction for the Faraday families (Pig): the expansion ratios (normal and
    /// telecoil, per position and channel) and LTASS offsets come from the family's taper lookup,
    /// which lists them as "ExpansionRatio", "TelecoilExpansionRatio" and "LTASSOffsets".
    /// </summary>
    public class FaradayQuietGainReductionAdjustment : TeslaQuietGainReductionAdjustmentBase
    {
        private HIATaperLookup FamilyTaperLookup
        {
            get { return ((HIAInstrument)ParentMemory.ParentInstrument).TaperLookup; }
        }

        protected override double[] LTASSOffsets
        {
            get { return FamilyTaperLookup.GetAdjustmentTaper("LTASSOffsets").ToArray(); }
        }

        protected override double[][] ExpansionRatioByPosition
        {
            get { return FamilyTaperLookup.GetAdjustmentIndexedValueTaper("ExpansionRatio").ToArray(); }
        }

        protected override double[][] TelecoilExpansionRatioByPosition
        {
            get { return FamilyTaperLookup.GetAdjustmentIndexedValueTaper("TelecoilExpansionRatio").ToArray(); }
        }
    }
}
