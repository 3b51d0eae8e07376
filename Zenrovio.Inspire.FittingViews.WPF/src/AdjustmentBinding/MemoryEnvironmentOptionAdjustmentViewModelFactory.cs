/*
 * Builds the memory-environment view model and mediator for one memory of an instrument and sorts
 * the environment choices into a fixed display order. MemoryIndex chooses which memory each view
 * model reads. The IsNameMediated and ServiceProvider settings are copied into each mediator it
 * creates.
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
	internal class
		MemoryEnvironmentOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
	{
		public MemoryEnvironmentOptionAdjustmentViewModelFactory(IServiceProvider serviceProvider) 
		{
			// Allows the left and right sides to show different environments.
			AreBinauralDifferencesSupported = true;
			ServiceProvider = serviceProvider;
			IsNameMediated = true;
		}

		protected IServiceProvider ServiceProvider { get; private set; }

		//Whether the viewmodels hosting this combobox mediate their names
		internal bool IsNameMediated { get; set; }

		/// <summary>
		/// Must be set before view models are created. It defaults to 0.
		/// </summary>
		public int MemoryIndex { get; set; }

		/// <summary>
		/// Orders choices by their position in AllMemoryEnvironmentsInDisplayOrder. Every choice ID
		/// must be a MemoryEnvironment or the cast throws. An ID missing from the array gets index
		/// -1 and sorts first, and OrderBy keeps input order for ties.
		/// </summary>
		protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
		{
			//HACK: HARD-CODING ENVIRONMENT SORT ORDER HERE. 
			return choices.OrderBy(choice => Array.IndexOf(MemoryEnvironmentAdjustment.AllMemoryEnvironmentsInDisplayOrder, (MemoryEnvironment)choice.ID));
		}

		public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
		{
			return new MemoryEnvironmentOptionAdjustmentViewModel(fi.Instrument.GetMemory(MemoryIndex), mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
		}

		public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
		{
			// The e2eAdjustments and e2eBehavior arguments are not passed on to the mediator.
			return new MemoryEnvironmentOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, ServiceProvider)
			{
				IsNameMediated = this.IsNameMediated
			};
		}

	}
}
