/*
 * Shared base for stimulus mediators. It keeps the per-side indicator pair for subclasses and maps
 * a choice index to its presentation type from the informative memory adjustment.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public abstract class StimulusOptionAdjustmentMediatorBase : OptionAdjustmentMediator
    {
        protected readonly GenericPair<IIndicator> _indicators;

        public StimulusOptionAdjustmentMediatorBase(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, IBinauralTransactionManager binauralTxManager, GenericPair<IIndicator> indicators)
            : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager)
        {
            _indicators = indicators;
        }

        /// <summary>
        /// Indexes at or past the taper count are treated as Signal_R; with a taper of 3, index 3
        /// returns Signal_R. The side's adjustment must be a MultiIndicatorStimulusAdjustmentProxy
        /// with an informative memory adjustment.
        /// </summary>
        internal IndicatorPresentationType GetIndicatorPresentationTypeFromInformativeMemoryAdjustment(Side side, int i)
        {
            var multiIndicatorProxy = OptionAdjustments.GetValue(side) as MultiIndicatorStimulusAdjustmentProxy;


            if (i >= multiIndicatorProxy.InformativeMemoryAdjustment.Taper.Count)
            {
                return IndicatorPresentationType.Signal_R;
            }

            return multiIndicatorProxy.InformativeMemoryAdjustment.GetIndicatorPresentationType()[i];
        }
    }
}
