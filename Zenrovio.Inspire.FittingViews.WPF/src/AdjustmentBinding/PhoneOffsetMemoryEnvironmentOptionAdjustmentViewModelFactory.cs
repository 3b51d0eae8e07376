/*
 * Variant of the memory-environment factory for phone-offset choices. It builds the same view
 * model but makes the mediator treat every change as single-sided and leaves the choices in their
 * incoming order.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
	class PhoneOffsetMemoryEnvironmentOptionAdjustmentViewModelFactory : MemoryEnvironmentOptionAdjustmentViewModelFactory
	{
		public PhoneOffsetMemoryEnvironmentOptionAdjustmentViewModelFactory(IServiceProvider serviceProvider) : base(serviceProvider)
		{
		}

		public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
		{
			return new MemoryEnvironmentOptionAdjustmentViewModel(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
		}

		public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
		{
			// Replaces the caller's binaural flag with a constant false. The base mediator's
			// SetSelected therefore never widens a change to Side.Both unless the side passed in
			// is already Both.
			applyChangesBinaurally = () => false;

			return new MemoryEnvironmentOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, ServiceProvider)
			{
				IsNameMediated = this.IsNameMediated
			};
		}

		/// <summary>
		/// Skips the base sort, which would cast every choice ID to MemoryEnvironment.
		/// </summary>
		protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
		{
			return choices;
		}
	}
}
