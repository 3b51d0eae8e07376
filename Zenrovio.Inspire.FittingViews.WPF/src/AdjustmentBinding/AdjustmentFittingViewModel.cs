/*
 * Builds and rebuilds the left, right and combined adjustment view models that a binaural fitting
 * view shows, for option, boolean, nullable boolean and up/down adjustments. Each Refresh overload
 * first disposes the view model it is handed and returns null while the view model is inactive.
 * Otherwise it calls a Create overload that reads one adjustment per single side of the chosen
 * side, builds per-side view models and, when both sides yield one, a combined view model. Option
 * and boolean kinds share a factory-made mediator wired to the binaural transaction manager and to
 * ShouldApplyChangesBinaurally, while up/down pairs are joined by a combined view model that takes
 * the transaction manager directly. Activation subscribes to both fitting instruments'
 * data-changed events; those events, a CurrentSide change, activation and deactivation all call
 * the RefreshAdjustmentViewModels hook, which derived classes override to rebuild their own view
 * models.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// A fitting view model that provides access to binaurally synced
    /// fitting data.
    /// </summary>
    public class AdjustmentFittingViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Constructor for a fitting view model
        /// </summary>
        /// <param name="context"></param>
        public AdjustmentFittingViewModel(IFittingViewModelContext context) : base(context) { }

        /// <summary>
        /// All changes are binaural with or without E2E, and so we always modify the binaural transaction manager.
        /// The BinauralTransactionManager handles applying the changes to E2E instruments if needed and controlling
        /// when to apply changes to the fitting. Do not shortcut applying changes to the instrument directly
        /// when modifying a feature.
        /// </summary>
        public IBinauralTransactionManager BinauralTransactionManager { get { return ViewModelContext.BinauralTransactionManager; } }

        /// <summary>
        /// The E2E behavior object determines which side will be used for setting data when in an E2E session.
        /// </summary>
        public IE2EBehavior E2EBehavior { get { return ViewModelContext.E2EBehavior; } }

        /// <summary>
        /// A method to create an instrument function for specifying which instrument
        /// gets an adjustment's binding.  Supports sides
        /// </summary>
        /// <param name="getMemoryAdjustment">A function to get a fitting adjustment value for the currently active memory</param>
        /// <returns></returns>
        private GetFittingAdjustment CreateGetAdjustmentCallback(GetMemoryAdjustment getMemoryAdjustment)
        {
            // The returned callback looks up the side's current memory each time it is invoked,
            // not when it is created, so a memory switch between creation and use is picked up.
            return (Side side) =>
            {
                IMemory currentMemory = GetInstrument(side).CurrentMemory;
                return getMemoryAdjustment(currentMemory);
            };
        }

        /// <summary>
        /// A method to create an instrument function for specifying which instrument
        /// gets an adjustment's binding.  Supports sides and indexed memories
        /// </summary>
        /// <param name="getMemoryAdjustment">A function to get a fitting adjustment value on a specific index from the instrument</param>
        /// <returns></returns>
        private GetFittingAdjustment CreateGetAdjustmentCallback(GetMemoryAdjustment getMemoryAdjustment, int memoryIndex)
        {
            // Unlike the current-memory variant, this callback always reads the memory at
            // memoryIndex from the side's instrument, whichever memory is active; memoryIndex is
            // captured once, so every call of this callback addresses the same slot.
            return (Side side) =>
            {
                return getMemoryAdjustment(GetInstrument(side).Instrument.GetMemory(memoryIndex));
            };
        }

        /// <summary>
        /// Releases the three view models held by an option composite, and ignores a null
        /// composite. ActiveAdjustment is disposed along with both sides because in the binaural
        /// case it is a separate combined view model rather than one of the side view models.
        /// </summary>
        protected void DisposeAdjustmentViewModel(BinauralOptionAdjustmentCompositeViewModel viewModel)
        {
            if (null != viewModel)
            {
                viewModel.ActiveAdjustment.AttemptDispose();
                viewModel.LeftAdjustment.AttemptDispose();
                viewModel.RightAdjustment.AttemptDispose();
            }
        }

        /// <summary>
        /// Wraps the current-memory callback, so the adjustment is read from whichever memory is
        /// active on each side at the time the view model is rebuilt.
        /// </summary>
        protected internal BinauralOptionAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralOptionAdjustmentCompositeViewModel viewModel, IOptionAdjustmentViewModelFactory viewModelFactory,
            GetMemoryAdjustment getMemoryAdjustment)
        {
            return RefreshAdjustmentViewModel(viewModel, viewModelFactory, CreateGetAdjustmentCallback(getMemoryAdjustment));
        }

        protected internal BinauralOptionAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralOptionAdjustmentCompositeViewModel viewModel, IOptionAdjustmentViewModelFactory viewModelFactory,
            GetFittingAdjustment getFittingAdjustment)
        {
            // Disposal happens before the IsActive check, so a call made while inactive still
            // releases the old view model; callers should replace their stored reference with the
            // returned value, which is null in that case.
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment);
        }

        /// <summary>
        /// Routes an indexed-memory factory through the general option path, so the adjustment is
        /// read from the memory at memoryIndex on each side instead of from the current memory.
        /// </summary>
        protected BinauralOptionAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralOptionAdjustmentCompositeViewModel viewModel, IndexedMemoryOptionAdjustmentViewModelFactory viewModelFactory,
            GetMemoryAdjustment getMemoryAdjustment, int memoryIndex)
        {
            return RefreshAdjustmentViewModel(viewModel, viewModelFactory, CreateGetAdjustmentCallback(getMemoryAdjustment, memoryIndex));
        }

        /// <summary>
        /// Virtual entry point that builds for CurrentSide; overriding it changes which sides every
        /// option Refresh overload covers.
        /// </summary>
        protected virtual BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment)
        {
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getFittingAdjustment, CurrentSide);
        }

        protected BinauralOptionAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            IOptionAdjustmentViewModelFactory viewModelFactory, GetFittingAdjustment getFittingAdjustment, Side side)
        {
            // The adjustments pair holds only the sides covered by side, and the E2E pair stays
            // empty unless E2E sync is on. Both start with null on each side, so a side for which
            // the callback returns null stays unset.
            GenericPair<IAdjustment> adjustments = new GenericPair<IAdjustment>(null, null);
            GenericPair<IAdjustment> lrAdjustmentsWhenInE2E = new GenericPair<IAdjustment>(null, null);
            // While E2E is being kept in sync, both left and right adjustments are fetched
            // whatever side was asked for, and they go to the mediator as a separate pair. For
            // example, with side Right the adjustments pair gets only the right value but the E2E
            // pair gets both.
            if (null != E2EBehavior && E2EBehavior.IsKeepingE2EInSync)
            {
                foreach (Side iterSide in new SideHelper(Side.Binaural).SingleSideIterator)
                {
                    lrAdjustmentsWhenInE2E.SetValue(iterSide, getFittingAdjustment(iterSide));
                }
            }
            foreach (Side iterSide in side.GetSingleSideIterator())
            {
                adjustments.SetValue(iterSide, getFittingAdjustment(iterSide));
            }
            // When neither covered side produced an adjustment the method returns null rather than
            // an empty composite, unlike the boolean and up/down builders.
            if (adjustments.NonDefaultSide == Side.Undefined)
            {
                return null;
            }
            // ShouldApplyChangesBinaurally is passed as a delegate, not as its current result, so
            // the mediator can ask it later; overriding that method changes how later edits are
            // applied.
            OptionAdjustmentMediator mediator = viewModelFactory.CreateOptionAdjustmentMediator(ShouldApplyChangesBinaurally, adjustments, lrAdjustmentsWhenInE2E, BinauralTransactionManager, E2EBehavior);
            BinauralOptionAdjustmentCompositeViewModel binauralViewModel = new BinauralOptionAdjustmentCompositeViewModel();
            GenericPair<OptionAdjustmentViewModel> perSideViewModel = new GenericPair<OptionAdjustmentViewModel>(null, null);
            // A side view model is made only for sides whose adjustment is not null, each bound to
            // that side's instrument and to the one shared mediator, so edits on either side go
            // through the same mediator.
            foreach (Side iterSide in side.GetSingleSideIterator())
            {
                if (null != adjustments.GetValue(iterSide))
                {
                    perSideViewModel.SetValue(iterSide, viewModelFactory.CreateOptionAdjustmentViewModel(GetInstrument(iterSide), mediator, adjustments.GetValue(iterSide)));
                }
            }

            //Multi memory view Model factory should aggregate changed properties of children and not have its own mediator set.
            if (viewModelFactory is PhoneSupportMemoryEnvironmentOptionAdjustmentViewModelFactory)
            {
                // This runs after the per-side view models exist and calls the factory's
                // RecalculateChildren delegate once for each single side covered by side.
                foreach (Side iterSide in side.GetSingleSideIterator())
                {
                    (viewModelFactory as PhoneSupportMemoryEnvironmentOptionAdjustmentViewModelFactory).RecalculateChildren.GetValue(iterSide)();
                }
            }

            // With view models on both sides, a combined view model over the pair becomes the
            // active one and both side view models are kept; if the factory returns no combined
            // view model, the whole result is null. Otherwise the right side is preferred, then
            // the left, as the single active adjustment.
            if (perSideViewModel.NonDefaultSide == Side.Binaural)
            {
                BinauralOptionAdjustmentViewModel binauralViewModelModel =
                    viewModelFactory.CreateBinauralOptionAdjustmentViewModel(perSideViewModel,
                        mediator);
                if (null == binauralViewModelModel)
                {
                    return null;
                }
                binauralViewModel.CurrentSide = Side.Binaural;
                binauralViewModel.ActiveAdjustment = binauralViewModelModel;
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
            }
            else if (null != perSideViewModel.GetValue(Side.Right))
            {
                binauralViewModel.CurrentSide = Side.Right;
                binauralViewModel.ActiveAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
            }
            else if (null != perSideViewModel.GetValue(Side.Left))
            {
                binauralViewModel.CurrentSide = Side.Left;
                binauralViewModel.ActiveAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
            }
            // CurrentSide on the composite records which of the three branches was taken; the side
            // argument itself is not stored.
            return binauralViewModel;
        }

        /// <summary>
        /// Boolean composites are disposed side views first, then the active one; a null composite
        /// is ignored.
        /// </summary>
        protected void DisposeAdjustmentViewModel(BinauralBooleanAdjustmentCompositeViewModel viewModel)
        {
            if (null != viewModel)
            {
                viewModel.LeftAdjustment.AttemptDispose();
                viewModel.RightAdjustment.AttemptDispose();
                viewModel.ActiveAdjustment.AttemptDispose();
            }
        }

        /// <summary>
        /// The factory's Name is shared state, so it is swapped for nameOverride only around the
        /// nested refresh and put back afterwards. View models built in that call see the override,
        /// and later ones see the original name.
        /// </summary>
        protected internal BinauralBooleanAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralBooleanAdjustmentCompositeViewModel viewModel, IBooleanAdjustmentViewModelFactory viewModelFactory,
            GetAdjustment getAdjustment, string nameOverride)
        {
            string originalName = viewModelFactory.Name;
            viewModelFactory.Name = nameOverride;
            BinauralBooleanAdjustmentCompositeViewModel refreshedViewModel = RefreshAdjustmentViewModel(viewModel, viewModelFactory, getAdjustment);
            viewModelFactory.Name = originalName;
            return refreshedViewModel;
        }

        protected internal BinauralBooleanAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralBooleanAdjustmentCompositeViewModel viewModel, IBooleanAdjustmentViewModelFactory viewModelFactory,
            GetAdjustment getAdjustment)
        {
            // As in the option path, the old composite is disposed before the IsActive check, and
            // null is returned while inactive.
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment);
        }

        /// <summary>
        /// A useSupportedSide value of true builds for SupportedSide; false builds for CurrentSide,
        /// the same as the overload without the flag.
        /// </summary>
        protected internal BinauralBooleanAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralBooleanAdjustmentCompositeViewModel viewModel, IBooleanAdjustmentViewModelFactory viewModelFactory,
            GetAdjustment getAdjustment, bool useSupportedSide)
        {
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, useSupportedSide);
        }

        /// <summary>
        /// Virtual entry point that defaults to CurrentSide; override it to change the sides for
        /// every boolean refresh that does not pass useSupportedSide.
        /// </summary>
        protected virtual BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment)
        {
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, CurrentSide);
        }

        protected BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment, Side side)
        {
            // Here getAdjustment receives the side's fitting instrument rather than a memory, so
            // the callback decides which memory to read. A null result leaves that side unset.
            GenericPair<IAdjustment> adjustments = new GenericPair<IAdjustment>(null, null);
            foreach (Side iterSide in side.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(iterSide);
                IAdjustment adj = getAdjustment(fi);
                adjustments.SetValue(iterSide, adj);
            }

            // Unlike the option mediator, this one gets no E2E pair or E2E behavior, only the
            // covered sides' adjustments and the transaction manager.
            BooleanAdjustmentMediator mediator = viewModelFactory.CreateBooleanAdjustmentMediator(ShouldApplyChangesBinaurally, adjustments, BinauralTransactionManager);

            BinauralBooleanAdjustmentCompositeViewModel binauralViewModel = new BinauralBooleanAdjustmentCompositeViewModel();
            GenericPair<BooleanAdjustmentViewModel> perSideViewModel = new GenericPair<BooleanAdjustmentViewModel>(null, null);
            foreach (Side iterSide in side.GetSingleSideIterator())
            {
                if (null != adjustments.GetValue(iterSide))
                {
                    // The view model is tied to the memory the adjustment belongs to when the
                    // adjustment exposes a parent memory, and otherwise to the side's current
                    // memory, so an adjustment taken from a non-active memory stays tied to that
                    // memory.
                    IMemory memory = adjustments.GetValue(iterSide) is IMemoryAdjustment ?
                        (adjustments.GetValue(iterSide) as IMemoryAdjustment).ParentMemory :
                        GetInstrument(iterSide).CurrentMemory;
                    perSideViewModel.SetValue(iterSide, viewModelFactory.CreateBooleanAdjustmentViewModel(memory, mediator, iterSide, adjustments.GetValue(iterSide)));
                }
            }

            // Both sides present: the factory builds a combined active view model from the right
            // and left ones, in that order. One side present: it becomes active and is also stored
            // as that side. No side: an empty composite with nothing set is returned, not null.
            if (perSideViewModel.NonDefaultSide == Side.Binaural)
            {
                binauralViewModel.CurrentSide = Side.Binaural;
                binauralViewModel.ActiveAdjustment = viewModelFactory.CreateBinauralBooleanAdjustmentViewModel(mediator,
                    perSideViewModel.GetValue(Side.Right), perSideViewModel.GetValue(Side.Left));
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
            }
            else if (null != perSideViewModel.GetValue(Side.Right))
            {
                binauralViewModel.CurrentSide = Side.Right;
                binauralViewModel.ActiveAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
            }
            else if (null != perSideViewModel.GetValue(Side.Left))
            {
                binauralViewModel.CurrentSide = Side.Left;
                binauralViewModel.ActiveAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
            }
            return binauralViewModel;
        }

        /// <summary>
        /// Chooses SupportedSide when useSupportedSide is true and CurrentSide otherwise, then
        /// delegates to the side-specific builder.
        /// </summary>
        protected virtual BinauralBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            IBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment, bool useSupportedSide)
        {
            if (useSupportedSide)
            {
                return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, SupportedSide);
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, CurrentSide);
        }
        /// <summary>
        /// Same disposal order as the boolean composite: left, right, then active; a null composite
        /// is ignored.
        /// </summary>
        protected void DisposeAdjustmentViewModel(BinauralNullableBooleanAdjustmentCompositeViewModel viewModel)
        {
            if (null != viewModel)
            {
                viewModel.LeftAdjustment.AttemptDispose();
                viewModel.RightAdjustment.AttemptDispose();
                viewModel.ActiveAdjustment.AttemptDispose();
            }
        }

        /// <summary>
        /// Temporarily replaces the factory Name with nameOverride for the nested refresh, then
        /// restores the original value.
        /// </summary>
        protected internal BinauralNullableBooleanAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralNullableBooleanAdjustmentCompositeViewModel viewModel, INullableBooleanAdjustmentViewModelFactory viewModelFactory,
            GetAdjustment getAdjustment, string nameOverride)
        {
            string originalName = viewModelFactory.Name;
            viewModelFactory.Name = nameOverride;
            BinauralNullableBooleanAdjustmentCompositeViewModel refreshedViewModel = RefreshAdjustmentViewModel(viewModel, viewModelFactory, getAdjustment);
            viewModelFactory.Name = originalName;
            return refreshedViewModel;
        }

        /// <summary>
        /// Disposes the old composite first and returns null while inactive; otherwise it builds
        /// for CurrentSide through the virtual builder.
        /// </summary>
        protected internal BinauralNullableBooleanAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralNullableBooleanAdjustmentCompositeViewModel viewModel, INullableBooleanAdjustmentViewModelFactory viewModelFactory,
            GetAdjustment getAdjustment)
        {
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment);
        }

        /// <summary>
        /// Same as the previous overload, but lets the caller choose SupportedSide over
        /// CurrentSide.
        /// </summary>
        protected internal BinauralNullableBooleanAdjustmentCompositeViewModel RefreshAdjustmentViewModel(
            BinauralNullableBooleanAdjustmentCompositeViewModel viewModel, INullableBooleanAdjustmentViewModelFactory viewModelFactory,
            GetAdjustment getAdjustment, bool useSupportedSide)
        {
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, useSupportedSide);
        }

        protected virtual BinauralNullableBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            INullableBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment)
        {
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, CurrentSide);
        }

        /// <summary>
        /// Mirrors the boolean builder step for step, with nullable boolean view model types and
        /// the nullable mediator returned by the factory.
        /// </summary>
        protected BinauralNullableBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            INullableBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment, Side side)
        {
            GenericPair<IAdjustment> adjustments = new GenericPair<IAdjustment>(null, null);
            foreach (Side iterSide in side.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(iterSide);
                IAdjustment adj = getAdjustment(fi);
                adjustments.SetValue(iterSide, adj);
            }

            NullableBooleanAdjustmentMediator mediator = viewModelFactory.CreateBooleanAdjustmentMediator(ShouldApplyChangesBinaurally, adjustments, BinauralTransactionManager);

            BinauralNullableBooleanAdjustmentCompositeViewModel binauralViewModel = new BinauralNullableBooleanAdjustmentCompositeViewModel();
            GenericPair<NullableBooleanAdjustmentViewModel> perSideViewModel = new GenericPair<NullableBooleanAdjustmentViewModel>(null, null);
            foreach (Side iterSide in side.GetSingleSideIterator())
            {
                if (null != adjustments.GetValue(iterSide))
                {
                    // Memory choice follows the same rule as the boolean builder: the adjustment's
                    // parent memory if it has one, otherwise the side's current memory.
                    IMemory memory = adjustments.GetValue(iterSide) is IMemoryAdjustment ?
                        (adjustments.GetValue(iterSide) as IMemoryAdjustment).ParentMemory :
                        GetInstrument(iterSide).CurrentMemory;
                    perSideViewModel.SetValue(iterSide, viewModelFactory.CreateBooleanAdjustmentViewModel(memory, mediator, iterSide, adjustments.GetValue(iterSide)));
                }
            }

            // A combined view model is used when both sides have one, otherwise the right side,
            // then the left; with neither, the composite comes back empty rather than null.
            if (perSideViewModel.NonDefaultSide == Side.Binaural)
            {
                binauralViewModel.CurrentSide = Side.Binaural;
                binauralViewModel.ActiveAdjustment = viewModelFactory.CreateBinauralBooleanAdjustmentViewModel(mediator,
                    perSideViewModel.GetValue(Side.Right), perSideViewModel.GetValue(Side.Left));
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
            }
            else if (null != perSideViewModel.GetValue(Side.Right))
            {
                binauralViewModel.CurrentSide = Side.Right;
                binauralViewModel.ActiveAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
            }
            else if (null != perSideViewModel.GetValue(Side.Left))
            {
                binauralViewModel.CurrentSide = Side.Left;
                binauralViewModel.ActiveAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
            }
            return binauralViewModel;
        }

        /// <summary>
        /// Selects SupportedSide or CurrentSide from the flag before delegating.
        /// </summary>
        protected virtual BinauralNullableBooleanAdjustmentCompositeViewModel CreateBinauralAdjustmentViewModel(
            INullableBooleanAdjustmentViewModelFactory viewModelFactory, GetAdjustment getAdjustment, bool useSupportedSide)
        {
            if (useSupportedSide)
            {
                return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, SupportedSide);
            }
            return CreateBinauralAdjustmentViewModel(viewModelFactory, getAdjustment, CurrentSide);
        }

        /// <summary>
        /// Up/down composites keep a separate BinauralAdjustment, which is disposed here along with
        /// both sides; the method is static because it touches only the composite passed in.
        /// </summary>
        private static void DisposeAdjustmentViewModel(UpDownBinauralAdjustmentViewModel viewModel)
        {
            if (null != viewModel)
            {
                viewModel.LeftAdjustment.AttemptDispose();
                viewModel.RightAdjustment.AttemptDispose();
                viewModel.BinauralAdjustment.AttemptDispose();
            }
        }

        /// <summary>
        /// Builds up/down view models from each side's current memory with a fixed tooltip base.
        /// The old composite is disposed first, and null is returned while inactive.
        /// </summary>
        protected UpDownBinauralAdjustmentViewModel RefreshAdjustmentViewModel(
            UpDownBinauralAdjustmentViewModel viewModel, GetUpDownAdjustment getAdjustment, string tooltipBase,
            bool useThreads = false)
        {
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(getAdjustment, tooltipBase, null, useThreads);
        }

        /// <summary>
        /// Reads the up/down adjustment from the memory at memoryIndex on each side, and takes the
        /// tooltip base from a provider function rather than a fixed string.
        /// </summary>
        protected UpDownBinauralAdjustmentViewModel RefreshAdjustmentViewModel(
            UpDownBinauralAdjustmentViewModel viewModel, GetUpDownAdjustment getAdjustment, int memoryIndex,
            Func<string> tooltipBaseProvider)
        {
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(getAdjustment, memoryIndex, null, tooltipBaseProvider);
        }

        private UpDownBinauralAdjustmentViewModel CreateBinauralAdjustmentViewModel(
            GetUpDownAdjustment getAdjustment, int memoryIndex, string tooltipBase, Func<string> tooltipBaseProvider)
        {
            UpDownBinauralAdjustmentViewModel binauralViewModel = new UpDownBinauralAdjustmentViewModel();
            GenericPair<UpDownAdjustmentViewModel> perSideViewModel = new GenericPair<UpDownAdjustmentViewModel>(null, null);
            // Only sides covered by CurrentSide are visited. A side is skipped when its instrument
            // has no memory at memoryIndex, the memory is disabled, or the callback returns null,
            // so a disabled memory on one ear yields a single-sided composite.
            foreach (Side iterSide in CurrentSide.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(iterSide);
                IMemory memory = fi.Instrument.GetMemory(memoryIndex);
                if (null != memory && memory.Enabled)
                {
                    IUpDownAdjustment adj = getAdjustment(memory);
                    if (null != adj)
                    {
                        // This goes through the virtual CreateUpDownAdjustmentViewModel, so
                        // subclass overrides apply on this indexed path; the memory passed is the
                        // indexed one, not the current memory.
                        perSideViewModel.SetValue(iterSide,
                            CreateUpDownAdjustmentViewModel(fi, tooltipBase, tooltipBaseProvider, memory, new[] { adj }));
                    }
                }
            }

            // Both sides: a LeftRightCombinedUpDownAdjustmentViewModel joins right and left
            // through the transaction manager and becomes active. One side: that side is active.
            // No side: ActiveAdjustment is set to null, and the empty composite is still returned.
            if (perSideViewModel.NonDefaultSide == Side.Binaural)
            {
                binauralViewModel.BinauralAdjustment = new LeftRightCombinedUpDownAdjustmentViewModel(BinauralTransactionManager, perSideViewModel.GetValue(Side.Right), perSideViewModel.GetValue(Side.Left));
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.ActiveAdjustment = binauralViewModel.BinauralAdjustment;
            }
            else if (null != perSideViewModel.GetValue(Side.Right))
            {
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.ActiveAdjustment = binauralViewModel.RightAdjustment;
            }
            else if (null != perSideViewModel.GetValue(Side.Left))
            {
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.ActiveAdjustment = binauralViewModel.LeftAdjustment;
            }
            else
            {
                binauralViewModel.ActiveAdjustment = null;
            }
            return binauralViewModel;
        }

        /// <summary>
        /// Default per-side factory for the indexed path. It enables
        /// FlipIncreaseDecreaseToolTipText before calling UpdateTooltips, so the tooltips are
        /// computed with the flag already set.
        /// </summary>
        protected virtual UpDownAdjustmentViewModel CreateUpDownAdjustmentViewModel(
            FittingInstrument fi, string tooltipBase, Func<string> tooltipBaseProvider, IMemory parentMemory,
            IEnumerable<IUpDownAdjustment> selectedAdjustments, IPositionMediator positionMediator = null)
        {
            UpDownAdjustmentViewModel viewModel = new UpDownAdjustmentViewModel(
                fi, tooltipBase, tooltipBaseProvider, parentMemory, selectedAdjustments, positionMediator)
            {
                FlipIncreaseDecreaseToolTipText = true
            };
            viewModel.UpdateTooltips();
            return viewModel;
        }

        /// <summary>
        /// Same as the fixed-tooltip overload, but passes a tooltip provider and a null
        /// tooltipBase.
        /// </summary>
        protected UpDownBinauralAdjustmentViewModel RefreshAdjustmentViewModel(
            UpDownBinauralAdjustmentViewModel viewModel, GetUpDownAdjustment getAdjustment,
            Func<string> tooltipBaseProvider, bool useThreads = false)
        {
            DisposeAdjustmentViewModel(viewModel);
            if (false == IsActive)
            {
                return null;
            }
            return CreateBinauralAdjustmentViewModel(getAdjustment, null, tooltipBaseProvider, useThreads);
        }

        /// <summary>
        /// Non-indexed builder: each covered side's adjustment comes from its current memory, and
        /// the view model is constructed directly, so CreateUpDownAdjustmentViewModel overrides do
        /// not affect it.
        /// </summary>
        private UpDownBinauralAdjustmentViewModel CreateBinauralAdjustmentViewModel(
            GetUpDownAdjustment getAdjustment, string tooltipBase, Func<string> tooltipBaseProvider,
            bool useThreads = false)
        {
            UpDownBinauralAdjustmentViewModel binauralViewModel = new UpDownBinauralAdjustmentViewModel();
            GenericPair<UpDownAdjustmentViewModel> perSideViewModel = new GenericPair<UpDownAdjustmentViewModel>(null, null);
            foreach (Side iterSide in CurrentSide.GetSingleSideIterator())
            {
                FittingInstrument fi = GetInstrument(iterSide);
                IUpDownAdjustment adj = null;

                useThreads = false;

                if (useThreads)
                {
                    adj = fi.GetThreadedUpDownAdjustment(getAdjustment);
                }
                else
                {
                    adj = getAdjustment(fi.CurrentMemory);
                }

                // A side whose adjustment is null gets no view model; the current memory read here
                // is passed as the view model's parent memory.
                if (null != adj)
                {
                    perSideViewModel.SetValue(iterSide,
                        new UpDownAdjustmentViewModel(fi, tooltipBase, tooltipBaseProvider, fi.CurrentMemory, new[] {adj})
                    );
                }
            }

            // Same selection as the indexed builder: a combined view model when both sides exist,
            // otherwise the single side, otherwise a composite with a null active adjustment.
            if (perSideViewModel.NonDefaultSide == Side.Binaural)
            {
                binauralViewModel.BinauralAdjustment = new LeftRightCombinedUpDownAdjustmentViewModel(BinauralTransactionManager, perSideViewModel.GetValue(Side.Right), perSideViewModel.GetValue(Side.Left));
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.ActiveAdjustment = binauralViewModel.BinauralAdjustment;
            }
            else if (null != perSideViewModel.GetValue(Side.Right))
            {
                binauralViewModel.RightAdjustment = perSideViewModel.GetValue(Side.Right);
                binauralViewModel.ActiveAdjustment = binauralViewModel.RightAdjustment;
            }
            else if (null != perSideViewModel.GetValue(Side.Left))
            {
                binauralViewModel.LeftAdjustment = perSideViewModel.GetValue(Side.Left);
                binauralViewModel.ActiveAdjustment = binauralViewModel.LeftAdjustment;
            }
            else
            {
                binauralViewModel.ActiveAdjustment = null;
            }
            return binauralViewModel;
        }

        /// <summary>
        /// This hook is called on activation, deactivation, current-memory changes and CurrentSide
        /// changes. The base does nothing, so derived view models override it to call the Refresh
        /// helpers and store the results.
        /// </summary>
        protected virtual void RefreshAdjustmentViewModels()
        {
            return;
        }

        /// <summary>
        /// By default, view models in the fitting view use binaural transactions when modifying data and never use side 
        /// specific transactions. Some exceptions exist and these view models should override this method to handle those
        /// cases.
        /// </summary>
        /// <returns>
        /// Returns true if changes should be applied binaurally.
        /// </returns>
        protected virtual bool ShouldApplyChangesBinaurally()
        {
            // Example: with CurrentSide Binaural, edits are applied binaurally; with Left or Right
            // alone, they are not.
            return (CurrentSide == Side.Binaural);
        }

        protected override void SetActive()
        {
            // Base activation runs first; then both fitting instruments' data-changed events are
            // hooked, and the view models are built once.
            base.SetActive();
            _LeftFI.FittingDataChanged += leftFI_FittingDataChanged;
            _RightFI.FittingDataChanged += rightFI_FittingDataChanged;
            RefreshAdjustmentViewModels();
        }

        protected override void SetInactive()
        {
            // Handlers are removed before the final refresh, so these handlers cannot trigger a
            // rebuild during teardown. The Refresh helpers dispose the previous view models before
            // checking IsActive, and base.SetInactive runs last.
            _LeftFI.FittingDataChanged -= leftFI_FittingDataChanged;
            _RightFI.FittingDataChanged -= rightFI_FittingDataChanged;
            RefreshAdjustmentViewModels();
            base.SetInactive();
        }

        protected virtual void leftFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only a switch of the current memory triggers a rebuild, because the current-memory
            // callbacks read the active memory when view models are built; other data changes
            // cause no rebuild here.
            if (e.currentMemoryChanged)
            {
                RefreshAdjustmentViewModels();
            }
        }

        protected virtual void rightFI_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Same rule for the right instrument: rebuild only on a current-memory change.
            if (e.currentMemoryChanged)
            {
                RefreshAdjustmentViewModels();
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            // The CurrentSide name is taken from the expression rather than from a literal and is
            // compared with invariant culture. A change rebuilds the view models, because the
            // Create overloads choose their sides from CurrentSide, before the base raises the
            // notification.
            if (string.Equals(this.ExtractPropertyName(() => CurrentSide), propertyName, StringComparison.InvariantCulture))
            {
                RefreshAdjustmentViewModels();
            }
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Describes whether a supported side tracked fi has been flagged as Live.
        /// </summary>
        public bool IsAnySideLiveFitting
        {
            get
            {
                // True when any single side of SupportedSide has an instrument whose Source is
                // FittingInstrumentSource.Instrument; for a one-sided SupportedSide, only that
                // side is checked.
                return SupportedSide.GetSingleSideIterator().Any(s => GetInstrument(s).Source == FittingInstrumentSource.Instrument);
            }
        }

        /// <summary>
        /// Indicates whether any current side tracked fitting can communicate with a connected live instrument.
        /// </summary>
        public bool IsCurrentSideConnectedWithLiveInstrument
        {
            get
            {
                // Checks the sides of CurrentSide, not SupportedSide, for one that reports it can
                // communicate with a live instrument.
                return CurrentSide.GetSingleSideIterator().Any(s => GetInstrument(s).CanCommunicateWithLiveInstrument);
            }
        }


        /// <summary>
        /// Indicates whether a supported side tracked fi supports any form of wireless.
        /// </summary>
        public bool IsWireless
        {
            get
            {
                // True if any single side of SupportedSide passes DoesSideSupportWireless.
                return SupportedSide.GetSingleSideIterator().Any(s => DoesSideSupportWireless(s));
            }
        }

        /// <summary>
        /// Indicates whether a given side tracked fi supports any form of wireless.
        /// </summary>
        protected bool DoesSideSupportWireless(Side side)
        {
            // Any one of the three wireless features is enough. The null-conditional chain yields
            // null when the fitting instrument or its instrument is missing, and the comparison
            // with true turns that into false.
            FittingInstrument fi = this.GetInstrument(side);
            return fi?.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless) == true ||
                   fi?.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessPats) == true ||
                   fi?.Instrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessPrograms) == true;
        }

    }
}
