/*
 * Option-adjustment mediator that checks each ear before a chosen option is applied. It asks
 * whether that ear's end-to-end reserve-gain value at the chosen taper index would reshape any
 * memory's response curve. Flagged sides and their memories go to PromptToFlattenResponse, and the
 * base selection runs only when nothing is flagged or the prompt returns true.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
	public class E2EReserveGainAdjustmentMediator : OptionAdjustmentMediator
	{
		private GenericPair<IAdjustment> _e2eAdjustments;
		public IPromptToFlattenResponse PromptToFlattenResponse { get; set; }

		public E2EReserveGainAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> optionAdjustments,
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
			var sidesToModify = new SideHelper();
			var sidesToMemNdxsOfWarningMemsAsList = new Dictionary<Side, IEnumerable<IMemory>>();
			IOptionAdjustmentChoice selectedChoice = GetChoiceFromId(side, id);

			// Both ears are checked whatever side was passed in, each using the taper index of the
			// choice resolved for that side.
			foreach (Side singleSide in new SideHelper(Side.Binaural).SingleSideIterator)
			{
				if (CanE2EChoiceBeSelected(selectedChoice, singleSide))
				{
					int taperIndex = selectedChoice.Index;
					IAdjustment e2eAdj = GetAdjustmentFromE2EPackage(singleSide);
					double taperValueAtIndex = e2eAdj.Taper[taperIndex];

					IEnumerable<IMemory> warningMemories;
					// Adjustments that are not IReserveGain give null here, which fails the ==
					// true test, so they never trigger a prompt.
					if ((e2eAdj as IReserveGain)?.WillDesiredReserveAffectResponseCurveShape(taperValueAtIndex, out warningMemories) == true)
					{
						sidesToModify.Add(singleSide);
						sidesToMemNdxsOfWarningMemsAsList.Add(singleSide, warningMemories);
					}
				}
			}

			// PromptToFlattenResponse is read only when some side was flagged, so it must be
			// assigned before such a selection; a false answer drops the selection.
			if (sidesToModify.Side == Side.None || 
				PromptToFlattenResponse.PromptUserToFlattenResponseForVolumeControl(sidesToModify.Side, sidesToMemNdxsOfWarningMemsAsList))
			{
				base.SetSelected(side, id);
			}
		}

		/// <summary>
		/// A side accepts the choice only if that taper position is enabled and the adjustment is
		/// enabled or disabled-position changes are allowed.
		/// </summary>
		private bool CanE2EChoiceBeSelected(IOptionAdjustmentChoice selectedChoice, Side singleSide)
		{
			IAdjustment e2eAdj = GetAdjustmentFromE2EPackage(singleSide);

			return e2eAdj.Taper.EnabledStates[selectedChoice.Index] && 
			       (IsPositionChangeAllowedWhenAdjustmentDisabled || e2eAdj.Enabled);
		}

		public override bool IgnoreTemporaryNonMatchingChoiceCount()
		{
			return true;
		}
	}
}
