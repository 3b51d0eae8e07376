/*
 * Factory for the phone-support environment selector. Besides the view model and mediator, it
 * attaches child view models to choices whose adjustment can create child adjustments.
 * CreateOptionAdjustmentViewModel doesn't build the children itself. It stores a per-side
 * RecalculateChildren callback that callers invoke, or they call ReCalculateChildren, to build or
 * rebuild them. GetMergedChildAdjustment combines the two sides' children for a binaural display.
 * CreateSubOptionMediator picks the sub-mediator class from the runtime type of the child
 * adjustment.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
	internal class PhoneSupportMemoryEnvironmentOptionAdjustmentViewModelFactory : MemoryEnvironmentOptionAdjustmentViewModelFactory
	{
		// Fields

		private readonly Side _CurrentSide;
		/// <summary>
		/// Both sides' memories, read by IsSetToPhoneStreaming and passed to the mediators.
		/// </summary>
		private readonly GenericPair<IMemory> _ParentMemories;

		public delegate void PostAdjustmentCreation();
		/// <summary>
		/// One rebuild callback per side. Each stays null until CreateOptionAdjustmentViewModel has
		/// run for that side.
		/// </summary>
		public GenericPair<PostAdjustmentCreation> RecalculateChildren = new GenericPair<PostAdjustmentCreation>(null, null);

		// Properties

		internal bool ArePhoneOffsetsFilteredOut { get; set; }

		/// <summary>
		/// When set to a single side, the choice merge offers only that side's choices.
		/// </summary>
		internal Side CrosTransmitterSide { get; set; }

		// Methods

		public PhoneSupportMemoryEnvironmentOptionAdjustmentViewModelFactory(Side currentSide, GenericPair<IMemory> parentMemories, IServiceProvider serviceProvider) : base(serviceProvider)
		{
			_CurrentSide = currentSide;
			_ParentMemories = parentMemories;
		}

		/// <summary>
		/// For example, CrosTransmitterSide Left returns the left choices unchanged. Both, None or
		/// any other value falls back to the base merge.
		/// </summary>
		protected override IEnumerable<IOptionAdjustmentChoice> MergeChoices(IEnumerable<IOptionAdjustmentChoice> rightChoices, IEnumerable<IOptionAdjustmentChoice> leftChoices)
		{
			if (CrosTransmitterSide == Side.Left)
			{
				return leftChoices;
			}
			if (CrosTransmitterSide == Side.Right)
			{
				return rightChoices;
			}
			return base.MergeChoices(rightChoices, leftChoices);
		}

		private bool IsSetToPhoneStreaming
		{
			get
			{
				// True when either memory has "E2EPhoneStreamingMode" at position 1. Callers pass
				// the value as a bool, so it is fixed when a sub-mediator is built.
				return _ParentMemories.Either((mem, side) => mem != null && mem.Adjustments.ContainsKey("E2EPhoneStreamingMode") && mem.Adjustments["E2EPhoneStreamingMode"].Position == 1);
			}
		}

		private void AddSubAdjustmentsIfApplicable(IMemory mem, OptionAdjustmentMediator mediator, Side side, IAdjustment adjustment, MemoryEnvironmentOptionAdjustmentViewModel adjustmentVM)
		{
			//Add Subadjustments for Crossbi, Phone support and Phone offset
			var parentAdjustmentProvider = adjustment as IChildFittingAdjustmentProvider;
			if (parentAdjustmentProvider != null)
			{
				foreach (OptionAdjustmentChoice choice in adjustmentVM.AvailableChoices)
				{
					// Tells the child factory whether the other side offers the same choice.
					bool containsThatChoice = mediator.DoesOtherSideContainThisChoice(choice);

					IAdjustment childAdjustment = parentAdjustmentProvider.CreateChildAdjustment(choice.Name, _CurrentSide, containsThatChoice);
					if (childAdjustment != null)
					{
						// Only this side's slot is filled, so the sub-mediator sees a single-sided
						// pair.
						var innerAdjustments = new GenericPair<IAdjustment>(null, null);

						innerAdjustments.SetValue(side, childAdjustment);
						PhoneSubOptionAdjustmentMediator subAdjustmentMediator = CreateSubOptionMediator(mediator, innerAdjustments, choice.ID);

						// The child view model has no name, uses default tooltips and keeps its
						// choices unsorted.
						choice.ChildAdjustment = new MemoryEnvironmentOptionAdjustmentViewModel(mem, subAdjustmentMediator, side, childAdjustment, string.Empty, ToolTipSource.Default, subChoices => subChoices);
					}
				}
			}
		}

		public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
		{
			var adjustmentVM = new MemoryEnvironmentOptionAdjustmentViewModel(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ToolTipSource.Default, SortChoices);

            // The callback captures fi, mediator, adjustment and the new view model, and reads the
            // memory at MemoryIndex again each time it runs.
            RecalculateChildren.SetValue(fi.Side, () => AddSubAdjustmentsIfApplicable(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, adjustmentVM));

            return adjustmentVM;
		}

		public void ReCalculateChildren(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment, MemoryEnvironmentOptionAdjustmentViewModel adjustmentVM)
		{
			AddSubAdjustmentsIfApplicable(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, adjustmentVM);
		}

		public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
		{
			// The full mediator is used only when phone offsets are shown and the factory serves
			// both sides. Every other case gets the filtered mediator.
			if (!ArePhoneOffsetsFilteredOut && _CurrentSide == Side.Both)
			{
				return new PhoneSupportMemoryOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, _ParentMemories, binauralTxManager, ServiceProvider)
				{
					IsNameMediated = this.IsNameMediated
				};
			}
			return new PhoneSupportFilteredMemoryOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, _ParentMemories, binauralTxManager, ServiceProvider)
			{
				IsNameMediated = this.IsNameMediated
			};
		}

		protected override IOptionAdjustmentViewModel GetMergedChildAdjustment(GenericPair<OptionAdjustmentViewModel> optionContexts, OptionAdjustmentMediator parentMediator, object id)
		{
			// Here’s a list of all cases we expect to encounter:
			// Adjustment			Merged choice								Invariant (= parent.NonDefaultSide)
			// ------------------------------------------------------------------------------------------
			// PhoneStreaming		PhoneStreaming								Both
			// PhoneStreaming		PhoneStreaming with PhoneOffset for side X	Both
			// SimpleAdjustment		SimpleAdjustment							Either <- subject to coercion!
			// PhoneStreaming		SimpleAdjustment							Either <- subject to coercion!
			// PhoneStreaming		PhoneStreaming with PhoneOffset for side X	Either <- subject to coercion!
			// PhoneSupport			Phone Support with Side X					Either
			// PhoneSupport			PhoneStreaming								Both??? (not handled here)
			// Crossbi			T/R for side X (always to ALD)					Either
			// Crossbi			T/R for side X to phone							N/A (not handled here)

			IOptionAdjustmentViewModel result = null;

			GenericPair<OptionAdjustmentViewModel> childAdjustmentContexts = new GenericPair<OptionAdjustmentViewModel>(null, null);
			GenericPair<IAdjustment> stackableChildAdjustments = new GenericPair<IAdjustment>(null, null);

			// Both sides' parent view models must be present, because AvailableChoices is read on
			// each without a null check.
			foreach (Side side in SideHelper.BinauralSingleSideIterator)
			{
				var optionChoice = optionContexts.GetValue(side).AvailableChoices.FirstOrDefault(o => object.Equals(o.ID, id));

				if (optionChoice != null)
				{
					// Children that are not OptionAdjustmentViewModel instances are ignored.
					if (optionChoice.ChildAdjustment is OptionAdjustmentViewModel)
					{
						childAdjustmentContexts.SetValue(side, (OptionAdjustmentViewModel)optionChoice.ChildAdjustment);
						stackableChildAdjustments.SetValue(side, ((OptionAdjustmentViewModel)optionChoice.ChildAdjustment).OptionAdjustment);
					}
				}
			}

			// When both sides have a child, a combined sub-mediator drives a binaural view model
			// whose choices are ordered by ID.
			if (childAdjustmentContexts.NonDefaultSide == Side.Both)
			{
				PhoneSubOptionAdjustmentMediator combinedAdjustmentMediator = CreateSubOptionMediator(parentMediator, stackableChildAdjustments, id);

				// Registers both per-side view models with the combined mediator so that it can
				// reach each side.
				combinedAdjustmentMediator.AdjustmentViewModels.SetValue(Side.Left, childAdjustmentContexts.GetValue(Side.Left));
				combinedAdjustmentMediator.AdjustmentViewModels.SetValue(Side.Right, childAdjustmentContexts.GetValue(Side.Right));

				result = new BinauralOptionAdjustmentViewModel(combinedAdjustmentMediator, childAdjustmentContexts.GetValue(Side.Left), childAdjustmentContexts.GetValue(Side.Right),
															   MergeChoices,
															   choices => choices.OrderBy(choice => choice.ID), null);
			}
			else if (stackableChildAdjustments.NonDefaultSide.IsSingleSide())
			{
				// With a child on only one side, that side's view model is returned as is. With
				// none, the result stays null.
				result = childAdjustmentContexts.GetValue(stackableChildAdjustments.NonDefaultSide);
			}

			return result;
		}

		private PhoneSubOptionAdjustmentMediator CreateSubOptionMediator(OptionAdjustmentMediator mediator, GenericPair<IAdjustment> childAdjustments, object id)
		{
			// The left child takes precedence and decides the mediator class for the whole pair.
			// If both are null, the final GetType call throws NullReferenceException.
			IAdjustment firstNonNullChildAdjustment = childAdjustments.GetValue(Side.Left) ?? childAdjustments.GetValue(Side.Right);

			if (firstNonNullChildAdjustment is PhoneOffsetAdjustmentProxy)
			{
				// The transaction manager comes from the service provider, not from the caller.
				// IsSetToPhoneStreaming is evaluated at this moment.
				return new PhoneSubOptionAdjustmentMediator(mediator, childAdjustments, (IBinauralTransactionManager)ServiceProvider.GetService(typeof(IBinauralTransactionManager)), id, IsSetToPhoneStreaming);
			}

			if (firstNonNullChildAdjustment is PhoneSupportAdjustment)
			{
				return new PhoneSideAndStreamingSubAdjustmentProxyMediator(mediator, childAdjustments, (IBinauralTransactionManager)ServiceProvider.GetService(typeof(IBinauralTransactionManager)), id, IsSetToPhoneStreaming);
			}

			// This name check must come before the general FittingAdjustmentProxy check, which
			// throws.
			if (firstNonNullChildAdjustment is FittingAdjustmentProxy && ((FittingAdjustmentProxy)firstNonNullChildAdjustment).Name == "CrosBiCrosMode")
			{
				return new CrosSubAdjustmentProxyMediator(mediator, childAdjustments, (IBinauralTransactionManager)ServiceProvider.GetService(typeof(IBinauralTransactionManager)), id, IsSetToPhoneStreaming);
			}

			// Any other proxy name, or any unhandled adjustment type below, raises an exception.
			if (firstNonNullChildAdjustment is FittingAdjustmentProxy)
			{
				string name = ((FittingAdjustmentProxy)firstNonNullChildAdjustment).Name;
				throw new Exception("New FittingAdjustmentProxy child adjustment. Add an else clause in CreateSubOptionMediator! Name is " + name + "." );
			}

			string type = firstNonNullChildAdjustment.GetType().FullName;
			throw new Exception("New child adjustment type. Add an else clause in CreateSubOptionMediator! Type is " + type + "." );
		}
	}
}
