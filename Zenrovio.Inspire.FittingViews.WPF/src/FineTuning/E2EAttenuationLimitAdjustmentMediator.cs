/*
 * Option-adjustment mediator that stores a left/right pair of end-to-end adjustments alongside the
 * option adjustments given to its base class. Selection goes straight to the base mediator, so the
 * only behaviour it changes is the answer to IgnoreTemporaryNonMatchingChoiceCount.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
	public class E2EAttenuationLimitAdjustmentMediator : OptionAdjustmentMediator
	{
		private GenericPair<IAdjustment> _e2eAdjustments;

		public E2EAttenuationLimitAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> optionAdjustments,
		                                             GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager)
			: base(applyChangesBinaurally, optionAdjustments, binauralTxManager)
		{
			_e2eAdjustments = e2eAdjustments;
		}

		private IAdjustment GetAdjustmentFromE2EPackage(Side side)
		{
			return _e2eAdjustments.GetValue(side);
		}

		internal override void SetSelected(Side side, object id)
		{
			base.SetSelected(side, id);
		}

		/// <summary>
		/// Always answers true for every call.
		/// </summary>
		public override bool IgnoreTemporaryNonMatchingChoiceCount()
		{
			return true;
		}
	}
}
