using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// This mediator is used in the Regular program.
    /// </summary>
    public class RegularReserveGainAdjustmentMediator : ReserveGainAdjustmentMediatorBase
    {
        public RegularReserveGainAdjustmentMediator(
            System.Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> optionAdjustments,
            IBinauralTransactionManager binauralTxManager)
            : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
        }

        /// <summary>
        /// The choice index must be in range for the adjustment's Taper, and Taper must really be a
        /// List of double, or the cast or the indexer throws.
        /// </summary>
        protected override bool CheckStuff(IOptionAdjustmentChoice choice, out IEnumerable<IMemory> affectedMemoriesForSingleSide)
        {
            // initialize the out parameter
            affectedMemoriesForSingleSide = new List<IMemory>();

            var adjustment = OptionAdjustments.GetValue(choice.Side);

            int choiceIndex = choice.Index;
            double attenValue = ((List<double>)adjustment.Taper)[choiceIndex];

            bool allowAttenuationSet = true;

            // An adjustment that is not IReserveGain keeps allowAttenuationSet true and an empty
            // memory list, so the clinician is still prompted for that side with nothing listed.
            if (adjustment is IReserveGain gain)
            {
                allowAttenuationSet = gain.WillDesiredReserveAffectResponseCurveShape(attenValue, out affectedMemoriesForSingleSide);
            }

            return allowAttenuationSet;
        }

        /// <summary>
        /// Returns <c>true</c> if non-matching choice counts should be ignored, <c>false</c> otherwise.
        /// <para>
        /// For <see cref="RegularReserveGainAdjustmentMediator"/>, the matching
        /// choice count should always be ignored because the reserve point does
        /// not change the actual values behind the reserve gain settings, but
        /// it can affect its behaviors.
        /// </para>
        /// </summary>
        /// <returns>Returns <c>true</c> always from <see cref="RegularReserveGainAdjustmentMediator"/>.</returns>
        public override bool IgnoreTemporaryNonMatchingChoiceCount() => true;
    }
}
