using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using System;


namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
	public class PhoneSupportMemoryOptionAdjustmentMediator : MemoryEnvironmentOptionAdjustmentMediatorBase
	{
		// Fields

		protected readonly GenericPair<IMemory> _ParentMemories;

		// Properties

		internal bool QueueStreaming { get; set; }

		// Methods

		public PhoneSupportMemoryOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IMemory> parentMemories, IBinauralTransactionManager binauralTxManager, IServiceProvider serviceProvider) : base(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, serviceProvider)
		{
			_ParentMemories = parentMemories;
			QueueStreaming = false;
		}

		protected override void SetSelectedEnvironment(Side initiatedSide, Side changingSide, object id)
		{
			// The streaming-aware path runs only when both parent memories exist. With a single
			// memory, the plain selection path is used.
			if (_ParentMemories.NonDefaultSide == Side.Both)
			{
				using (CreateDefaultBinauralUndoTransaction(id))
				{
					// When the change was initiated for both sides, the left side's choice and
					// adjustment stand for both.
					Side initiatingSide = initiatedSide.IsSingleSide() ? initiatedSide : Side.Left; //not necessarily the side that initiated the memory change

					IOptionAdjustmentChoice newlyChosenEnv = GetChoiceFromId(initiatingSide, id);
					// Assumes the adjustment is a MemoryEnvironmentAdjustment. Any other type
					// yields null, and the call below then fails.
					var adjustment = OptionAdjustments.GetValue(initiatingSide) as MemoryEnvironmentAdjustment;

					//these boolean constructions can result in the three sets of bools that can be meaningfully passed to SetPositionWithStreaming() as just either
					//1. changingSide == Side.Both
					//2. all false
					//3. applyChangesBinaurally == false && changingSide.IsSingleSide() && ICurrentSideProvider.CurrentSide == Side.Both

					//that is, of the nine unique ways to define any coordinate in a 2D grid, you cannot specify 9 unique sets of arguments for binauaral in / out and single side
					bool bothChanging = this.ApplyChangesBinaurally() || changingSide == Side.Both;
					// Both ears stream when a single side is changed while the current side
					// provider reports Both.
					bool bothStreaming = (changingSide.IsSingleSide() && GetService<ICurrentSideProvider>().CurrentSide == Side.Both);

					adjustment.SetPositionWithStreaming(newlyChosenEnv.Index, QueueStreaming, bothChanging, bothStreaming);
				}
			}
			else
			{
				LowestLevelSetSelected(initiatedSide, id);
			}
		}
	}
}
