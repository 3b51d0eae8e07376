/*
 * Splits a composite indicator's child indicators into one enable indicator and the remaining
 * volume indicators, and exposes a label for the volume group taken from the model. The model
 * supplies the enable indicator's ID at construction. Each time either property is read, it
 * filters the base class's IndividualIndicators by that ID, so both always reflect the current
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class EnablePlusVolumeIndicatorViewModel : CompositeIndicatorViewModel
    {
        private readonly IndicatorID mEnableIndicatorID;

        public EnablePlusVolumeIndicatorViewModel(EnablePlusVolumeIndicatorModel model, IGenerateToneSequenceProvider generateToneSequenceProvider,
            IFittingViewModelContext context)
            : base(model, generateToneSequenceProvider, context)
        {
            this.mEnableIndicatorID = model.EnableIndicatorID;
            this.VolumeIndicatorsLabel = model.VolumeLabel;
        }

        public CompositeIndividualIndicatorViewModel EnableIndicator
        {
            // Single throws if no child, or more than one child, carries the enable ID.
            get { return this.IndividualIndicators.Single(indicator => indicator.ID == this.mEnableIndicatorID); }
        }

        public IEnumerable<CompositeIndividualIndicatorViewModel> VolumeIndicators
        {
            get { return this.IndividualIndicators.Where(indicator => indicator.ID != this.mEnableIndicatorID); }
        }

        public String VolumeIndicatorsLabel { get; }
    }
}
