/*
 * Builds the view models and mediators for the experience-level option adjustment, choosing the
 * second-generation or original classes from a flag fixed at construction. The side filter, the
 * level-three flag and the short-name flag given to the constructor are passed unchanged into
 * every mediator it creates. The view models later consult that mediator during refresh.
 * SortChoices supplies the display order handed to each view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.ExperienceManager
{
    public class ExperienceManagerOptionAdjustmentViewModelFactory : OptionAdjustmentViewModelFactory
    {
        /// <summary>
        /// Passed to each mediator, where it decides whether the level-three choice stays enabled
        /// when the side filter disables the rest.
        /// </summary>
        private bool _enableThreeEvenIfAutoAccIsOn;
        private readonly bool _useShortNames;
        private bool _isExperienceManagerGen2;

        public Func<Side, Side> GetAutoAccEnabledSideFilter { get; private set; }


        public ExperienceManagerOptionAdjustmentViewModelFactory(Func<Side, Side> getAutoAccEnabledSideFilterFilter, bool enableThreeEvenIfAutoAccIsOn, bool isExperienceManagerGen2, bool useShortNames = false)
        {
            AreBinauralDifferencesSupported = true;

            GetAutoAccEnabledSideFilter = getAutoAccEnabledSideFilterFilter;
            _enableThreeEvenIfAutoAccIsOn = enableThreeEvenIfAutoAccIsOn;
            _isExperienceManagerGen2 = isExperienceManagerGen2;
            _useShortNames = useShortNames;
        }

        public override OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            // The instrument's current memory and side are passed at creation. A view model made
            // after a memory switch is therefore built with the new memory.
            if (_isExperienceManagerGen2)
            {
                return new ExperienceManagerGen2OptionAdjustmentViewModel(fi.CurrentMemory, mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
            }
            return new ExperienceManagerOptionAdjustmentViewModel(fi.CurrentMemory, mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, SortChoices);
        }

        public override OptionAdjustmentMediator CreateOptionAdjustmentMediator(Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            if (_isExperienceManagerGen2)
            {
                return new ExperienceManagerGen2OptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, GetAutoAccEnabledSideFilter, _enableThreeEvenIfAutoAccIsOn, _useShortNames);
            }

            return new ExperienceManagerOptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager, GetAutoAccEnabledSideFilter, _enableThreeEvenIfAutoAccIsOn, _useShortNames);
        }

        protected override IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            if (_isExperienceManagerGen2)
            {
                // Gen2: index 0 is dropped and the rest are ordered highest index first. The query
                // is lazy, so it is evaluated against the choices sequence each time the result is
                // enumerated.
                IEnumerable<IOptionAdjustmentChoice> sorted = (from c in choices where c.Index != 0 select c).OrderByDescending(c => c.Index);
                // Items with index 5 are removed from the descending list, and the items whose
                // index equals Task are then appended after it.
                sorted = sorted.Where(c => c.Index != 5).Concat(sorted.Where(c => c.Index == (int)ExperienceLevelGeneration2.Task)); //Task is placed last
                return sorted;
            }

            // Original levels: choices are ordered by descending Index with any Taper 3.0 choice
            // held back. Then only the first choice with Taper exactly 3.0 is appended at the end.
            List<IOptionAdjustmentChoice> sortedChoices = choices.OrderByDescending(o => o.Index).Where(c => c.Taper != 3.0).ToList();
            // First throws InvalidOperationException when no choice has Taper 3.0, so the input
            // must contain one.
            sortedChoices.Add(choices.First(c => c.Taper == 3.0));
            return sortedChoices;
        }
    }
}
