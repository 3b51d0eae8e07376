/*
 * Names option choices for stimulus adjustments. A performance string containing a double quote is
 * labelled as informative memory, or as chimes when the side's indicator is chimes. Any other
 * string uses the base name.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class StimulusOptionAdjustmentMediator : StimulusOptionAdjustmentMediatorBase
    {
        public StimulusOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager,
            GenericPair<IIndicator> indicators) :
        base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, indicators)
        { }

        internal override string GetMediatedNameFromOptionAdjustment(Side side, int i)
        {
            if (OptionAdjustments.GetValue(side).PerformanceStringList[i].Contains('"'))
            {
                // With no indicator pair, a quoted string falls through to the base name. A pair
                // with a null indicator on this side still gets the plain informative-memory
                // label.
                if (_indicators != null)
                {
                    var indicator = _indicators.GetValue(side);
                    if (indicator != null && indicator.IsChimes)
                        return UITranslator.GetString(InspireStringKeys.InformativeMemory_AdjustmentName_Chimes);
                    else
                        return UITranslator.GetString(InspireStringKeys.InformativeMemory_AdjustmentName);
                }
            }
            return base.GetMediatedNameFromOptionAdjustment(side, i);
        }
    }
}
