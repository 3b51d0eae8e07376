using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// This mediator is used in the Regular program.
    /// </summary>
    public class RegularAttenuationLimitAdjustmentMediator : OptionAdjustmentMediator
    {
        /// <summary>
        /// Adds no flatten prompt. Selections go straight through the base mediator.
        /// </summary>
        public RegularAttenuationLimitAdjustmentMediator(
            System.Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> optionAdjustments,
            IBinauralTransactionManager binauralTxManager)
            : base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
        {
        }

        /// <summary>
        /// Returns <c>true</c> if non-matching choice counts should be ignored, <c>false</c> otherwise.
        /// <para>
        /// For <see cref="RegularAttenuationLimitAdjustmentMediator"/>, the matching
        /// choice count should always be ignored because the reserve point does
        /// not change the actual values behind the reserve gain settings, but
        /// it can affect its behaviors.
        /// </para>
        /// </summary>
        /// <returns>Returns <c>true</c> always from <see cref="RegularAttenuationLimitAdjustmentMediator"/>.</returns>
        public override bool IgnoreTemporaryNonMatchingChoiceCount() => true;
    }
}
