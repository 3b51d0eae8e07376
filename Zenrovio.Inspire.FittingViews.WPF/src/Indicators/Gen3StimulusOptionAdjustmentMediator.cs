/*
 * Specializes the stimulus option mediator in two ways: how choices are named and whether they are
 * visible. For naming, it checks the side's indicator first. A quoted performance string on a
 * chimes indicator gets the chimes label. A disabled memory indicator whose
 * IsTrulinkOrStreamBoostMemory is not true gets the informative-memory-off label. Anything else
 * falls back to the base name. Visibility is always true in cloud fitting; otherwise it comes from
 * the taper's enabled-state flags.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class Gen3StimulusOptionAdjustmentMediator : StimulusOptionAdjustmentMediatorBase
    {
        private readonly bool _isCloudFitting;

        public Gen3StimulusOptionAdjustmentMediator(Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments,
            IBinauralTransactionManager binauralTxManager,
            GenericPair<IIndicator> indicators,
            bool isCloudFitting) : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, indicators)
        {
            _isCloudFitting = isCloudFitting;
        }

        internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            if (_indicators != null)
            {
                var indicator = _indicators.GetValue(side);
                // The chimes test runs first, so a disabled chimes memory indicator with a quoted
                // string still gets the chimes label.
                if (OptionAdjustments.GetValue(side).PerformanceStringList[i].Contains("\"") && indicator != null && indicator.IsChimes)
                {
                    return UITranslator.GetString(InspireStringKeys.InformativeMemory_AdjustmentName_Chimes);
                }

                if (indicator != null && (indicator.ID.IsMemoryIndicator())
                    && !indicator.IsEnabled())
                {
                    // An indicator that is not an InformativeMemoryIndicatorBase yields null here,
                    // which is not true, so it also gets the off label.
                    if ((indicator as InformativeMemoryIndicatorBase)?.IsTrulinkOrStreamBoostMemory != true)
                    {
                        return UITranslator.GetString(InspireStringKeys.DefaultClassificationStringBinding_InformativeMemoryOff);
                    }
                }
            }

            return base.GetMediatedNameFromOptionAdjustment(side, i);
        }

        public override bool IsChoiceVisible(Side side, int position)
        {
            if (_isCloudFitting)
            {
                return true;
            }

            // Any exception while reading the flags, such as a position past the end of
            // EnabledStates, shows the choice rather than hiding it.
            try
            {
                return AdjustmentViewModels.GetValue(side).OptionAdjustment.Taper.EnabledStates[position];
            }
            catch
            {
                return true;
            }
        }
    }
}
