/*
 * Composite indicator model that also records the ID of the indicator acting as the enable switch
 * and a separate label for the volume part. Both are set once in the constructor; everything else
 * comes from the base model.
 */
using Zenrovio.Hia.Audiology.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class EnablePlusVolumeIndicatorModel : CompositeIndicatorModel
    {
        public IndicatorID EnableIndicatorID { get; }
        public string VolumeLabel { get; }

        public EnablePlusVolumeIndicatorModel(
            IndicatorID enableIndicatorID,
            string label, IndicatorGroup indicatorGroup,
            string volumeLabel,
            IEnumerable<IndicatorAttributes> indicatorAttributes) 
                : base(label, indicatorGroup, indicatorAttributes)
        {
            EnableIndicatorID = enableIndicatorID;
            VolumeLabel = volumeLabel;
        }
    }
}
