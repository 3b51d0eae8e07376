/*
 * Directionality adjustment whose only difference from its base is the taper name, which is chosen
 * on first use from the instrument definition.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAOldDirectionalityUsingAADParameters : HIADirectionalityAdjustment
    {
        private string _taperName;

        public HIAOldDirectionalityUsingAADParameters()
        {
        }
        
        /// <summary>
        /// Order matters: two-position support wins over the Walnut family check. ParentMemory must
        /// be set before the first read.
        /// </summary>
        private string InitTaperName()
        {
            if (ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TwoPositionDirectionality))
                return "TwoPositionDirectionality";
            if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Walnut)
                return "OlderDirectionalityUsingAADParameters";
            return "OldDirectionalityUsingAADParameters";
        }

        public override string TaperName
        {
            get
            {
                // Cached after the first call, so later changes to the definition are not
                // reflected.
                return _taperName ?? (_taperName = InitTaperName());
            }
        }
    }
}
