/*
 * Default factory for option adjustment view models and their mediators. Each side's view model
 * uses the instrument's current memory, the factory's name and tooltip source, and Sorter. Sorter
 * falls back to the virtual SortChoices, which here returns choices unchanged, when none is
 * assigned. The binaural view model is built only for a pair whose non-default side is binaural.
 * When binaural differences are supported, it also receives MergeChoices, Sorter and a
 * child-adjustment callback, which subclasses override to change merging, order or nested
 * adjustments.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    ///     Generates generic option adjustment view model and the associated mediator. To modify
    ///     the default behavior a construction of this class will be needed.
    /// </summary>
    public class OptionAdjustmentViewModelFactory : IOptionAdjustmentViewModelFactory
    {
        private System.Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> _Sorter;

        /// <summary>
        /// Adjustment Name
        /// </summary>
        public string AdjustmentName { get; set; }

        /// <summary>
        /// Is Difference supported
        /// </summary>
        public bool AreBinauralDifferencesSupported { get; set; }

        /// <summary>
        /// Determines the tooltip of <see cref="IOptionAdjustmentChoice"/>.
        /// </summary>
        public ToolTipSource ChoiceToolTipSource { get; set; }
        
        public System.Func<IEnumerable<IOptionAdjustmentChoice>, IEnumerable<IOptionAdjustmentChoice>> Sorter
        {
            // An assigned sorter takes precedence; otherwise the getter returns the virtual
            // SortChoices bound to this instance, so a subclass override applies.
            get { return _Sorter ?? SortChoices; }
            set { _Sorter = value; }
        }

        /// <summary>
        ///     The view model factory constructor.
        /// </summary>
        public OptionAdjustmentViewModelFactory()
        {
            AdjustmentName = string.Empty;
            AreBinauralDifferencesSupported = false;
            ChoiceToolTipSource = ToolTipSource.Default;
        }

        /// <summary>
        ///     Basic factory to create a <see cref="IOptionAdjustmentViewModel" />.
        /// </summary>
        public virtual OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(FittingInstrument fi, OptionAdjustmentMediator mediator, IAdjustment adjustment)
        {
            return new OptionAdjustmentViewModel(fi.CurrentMemory, mediator, fi.Side, adjustment, AdjustmentName, ChoiceToolTipSource, Sorter);
        }

        /// <summary>
        ///     Factory for a generic <see cref="OptionAdjustmentMediator" /> to override.
        /// </summary>
        public virtual OptionAdjustmentMediator CreateOptionAdjustmentMediator(System.Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> mediatedAdjustments, GenericPair<IAdjustment> e2eAdjustments, 
            IBinauralTransactionManager binauralTxManager, IE2EBehavior e2eBehavior)
        {
            // The E2E adjustments and behavior are not used by this default mediator.
            return new OptionAdjustmentMediator(applyChangesBinaurally, mediatedAdjustments, binauralTxManager);
        }

        public BinauralOptionAdjustmentViewModel CreateBinauralOptionAdjustmentViewModel(GenericPair<OptionAdjustmentViewModel> optionContexts, OptionAdjustmentMediator mediator)
        {
            BinauralOptionAdjustmentViewModel binauralOptionAdjustmentViewModel = null;
            // A pair whose non-default side is not binaural gets no binaural view model, and the
            // caller receives null.
            if (optionContexts.NonDefaultSide != Side.Binaural)
            {
                return null;
            }
            if (!AreBinauralDifferencesSupported)
            {

                try
                {

                    // If construction throws NotSupportedException, the handler disposes both side
                    // view models and returns null, so they cannot be used afterwards.
                    binauralOptionAdjustmentViewModel = new BinauralOptionAdjustmentViewModel(
                        mediator,
                        optionContexts.GetValue(Side.Right),
                        optionContexts.GetValue(Side.Left));
                }
                catch (System.NotSupportedException )
                {
                    optionContexts.GetValue(Side.Left).Dispose();
                    optionContexts.GetValue(Side.Right).Dispose();

                    return null;
                }
            }
            else
            {
                // The binaural view model receives delegates to merge the two sides' choices, sort
                // them, and resolve a merged child adjustment by choice ID.
                binauralOptionAdjustmentViewModel = new BinauralOptionAdjustmentViewModel(
                    mediator,
                    optionContexts.GetValue(Side.Right),
                    optionContexts.GetValue(Side.Left),
                    MergeChoices,
                    Sorter,
                    (id) => GetMergedChildAdjustment(optionContexts, mediator, id));
            }

            return binauralOptionAdjustmentViewModel;
        }

        protected virtual IEnumerable<IOptionAdjustmentChoice> MergeChoices(IEnumerable<IOptionAdjustmentChoice> rightChoices, IEnumerable<IOptionAdjustmentChoice> leftChoices)
        {
            // Example: right IDs {1, 2} and left IDs {2, 3} give 1 and 2 from the right, followed
            // by 3 from the left; for a shared ID the right choice is kept. The result is
            // deferred, so it reflects the sequences at the time they are enumerated.
            var rightIDs = rightChoices.Select(o => o.ID);
            var leftChoiceNotInRight = leftChoices.Where(o => !rightIDs.Contains(o.ID));
            return rightChoices.Concat(leftChoiceNotInRight).Cast<IOptionAdjustmentChoice>();
        }

        protected virtual IEnumerable<IOptionAdjustmentChoice> SortChoices(IEnumerable<IOptionAdjustmentChoice> choices)
        {
            return choices;
        }

        protected virtual IOptionAdjustmentViewModel GetMergedChildAdjustment(GenericPair<OptionAdjustmentViewModel> optionContexts, OptionAdjustmentMediator parentMediator, object id)
        {
            // By default there is no merged child adjustment.
            return null;
        }
    }
}
