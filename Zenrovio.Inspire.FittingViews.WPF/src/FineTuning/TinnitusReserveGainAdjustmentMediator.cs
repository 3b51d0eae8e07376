/*
 * Reserve gain mediator for the tinnitus sound generator. The base class's SetSelected calls
 * CheckStuff for each side, and this version asks the instrument's tinnitus level controller
 * whether the chosen reserve output requires the curve to be flattened.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// This mediator is used in the Tinnitus Sound Generator.
    /// </summary>
    public class TinnitusReserveGainAdjustmentMediator : ReserveGainAdjustmentMediatorBase
    {
        public TinnitusReserveGainAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> optionAdjustments,
            IBinauralTransactionManager binauralTxManager)
            : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
        }

        protected override bool CheckStuff(IOptionAdjustmentChoice choice, out IEnumerable<IMemory> affectedMemoriesForSingleSide)
        {
            // initialize the out parameter
            affectedMemoriesForSingleSide = new List<IMemory>();

            var adjustment = OptionAdjustments.GetValue(choice.Side);

            int choiceIndex = choice.Index;
            // Taper is cast to a list of doubles and indexed by the choice index, so the index
            // must lie within the taper.
            double attenValue = ((List<double>)adjustment.Taper)[choiceIndex];

            // The memories list stays empty, so the prompt gets no affected memories from this
            // side.
            var adj = adjustment as IInstrumentAdjustment;
            ITinnitusUserControlFeature tin = adj.ParentInstrument.GetFeature<ITinnitusUserControlFeature>();
            // The cast truncates the taper value toward zero before the check; for example, 12.7
            // becomes 12.
            return tin.GetLevelController().DoesReserveOutputSettingRequireCurveFlatten((int)attenValue);
        }
    }
}
