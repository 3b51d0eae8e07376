/*
 * Presents the advanced memory settings for the fitted instruments: telephone release, rotation
 * and push-and-hold options, per-memory link toggles, and copying or moving one memory to another.
 * SetActive subscribes to linking, memory environment and cloud custom memory events for each
 * supported side and builds the standby long-press proxies. SetInactive removes the same handlers
 * and disposes those proxies. Those events lead to RefreshAdjustmentViewModels, which rebuilds the
 * adjustment view models and, while active, the copy/move source and target lists. The copy and
 * move commands read the two selected indexes, run PerformCopyOrMoveMemory per side, and collect
 * failures raised by the instruments into one error shown afterwards.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Definition = Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    /// <summary>
    /// Exported to MEF as non-shared, so every import receives its own instance, built through the
    /// importing constructor below.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemoryAdvancedViewModel : SupportedSideAdjustmentFittingViewModel
    {
        // Private Variables

        private readonly IDisplayServices _DisplayServices;

        /// <summary>
        /// Taken from the context by an 'as' cast, so it is null when the context does not
        /// implement the navigation interface; ExecuteMoveMemory uses it to block navigation during
        /// a move.
        /// </summary>
        private readonly Zenrovio.Inspire.Controls.General.WPF.INavigationCommands _NavigationCommands;
        /// <summary>
        /// Per-side long-press proxies, filled by SetUpStandBy and disposed by TearDownStandBy. The
        /// getter from CreateLongPressGetAdjustment reads them each time view models are built, not
        /// once.
        /// </summary>
        private readonly GenericPair<FittingAdjustmentProxy> _pushAndHoldMuteProxies;
        /// <summary>
        /// True while a copy or move runs; both CanExecute methods return false while it is set,
        /// which keeps a second click from starting another operation.
        /// </summary>
        private bool _isCopyingOrMovingMemories = false;
        /// <summary>
        /// Error collected during the current PerformCopyOrMoveMemory call: reset to null at its
        /// start, created on the first failure and shown once at its end. A non-null value also
        /// makes a two-sided operation roll back its undo transaction.
        /// </summary>
        private AdjustmentErrorDefinition _CopyMoveErrorMapping;
        
        /// <summary>
        /// Copy and move commands; their CanExecute state is re-queried through
        /// FireCanExecuteChanged whenever the selection, the busy flag or the lists change.
        /// </summary>
        public DelegateCommand _copyMemoryCommand;
        public DelegateCommand _moveMemoryCommand;

        /// <summary>
        /// Selected positions in the source and target lists; -1 until the first refresh while
        /// active sets them to 0 and 1. Both are passed unchanged to the instruments' copy and move
        /// checks and calls.
        /// </summary>
        private int _copyMoveFromSelectedIndex = -1;
        private int _copyMoveToSelectedIndex = -1;

        [ImportingConstructor]
        public MemoryAdvancedViewModel(
            IDisplayServices displayServices,
            IFittingViewModelContext context)
            : base(context)
        {
            _DisplayServices = displayServices;

            // A missing display service stops construction here, before any command or collection
            // is created.
            if (_DisplayServices == null)
            {
                throw new ArgumentNullException("The 'IDisplayServices' service must be implemented by the serviceProvider passed.");
            }

            _copyMemoryCommand = new DelegateCommand(ExecuteCopyMemory, CanExecuteCopyMemory);
            _moveMemoryCommand = new DelegateCommand(ExecuteMoveMemory, CanExecuteMoveMemory);

            // These collections are only assigned here; RefreshAdjustmentViewModels clears and
            // refills them in place, so bindings keep the same instances.
            CopyMoveDataSource = new ObservableCollection<CopyMoveMemorySource>();
            CopyMoveDataTarget = new ObservableCollection<string>();

            MemoryLinkAdjustmentContexts = new ObservableCollection<BinauralBooleanAdjustmentCompositeViewModel>();

            _NavigationCommands = context as Zenrovio.Inspire.Controls.General.WPF.INavigationCommands;
            // Starts with no proxy for either side; SetUpStandBy fills a side only when its
            // instrument has the GestureLongPress adjustment.
            _pushAndHoldMuteProxies = new GenericPair<FittingAdjustmentProxy>(null, null);
        }

        /// <summary>
        /// Sets up the standby proxies and hooks every per-side event before base.SetActive runs,
        /// so the long-press getter finds the proxies whenever view models are built afterwards.
        /// Only sides in FeatureSupportedSide are visited, the same sides SetInactive unhooks.
        /// </summary>
        protected override void SetActive()
        {
            foreach (Side side in FeatureSupportedSide.GetSingleSideIterator())
            {
                FittingInstrument fittingInstrument = GetInstrument(side);

                SetUpStandBy(fittingInstrument);

                fittingInstrument.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyleChanged += LinkedMemories_ActiveMemoryLinkingStyleChanged;
                fittingInstrument.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged += LinkedMemories_LinkedMemoriesChanged;

                // Every memory of the instrument is subscribed individually; an environment change
                // on any of them schedules a refresh.
                foreach (IMemory mem in fittingInstrument.Instrument.Memories)
                {
                    mem.MemoryEnvironmentChanged += Mem_MemoryEnvironmentChanged;
                }
            }

            // Loading a cloud custom memory changes which memories are listed, so it triggers a
            // full refresh.
            InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument += InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;

            // re-raise the property so that the memory-linking editor gets put into the correct state initially
            OnPropertyChanged("MemoryLinkingStyle");

            base.SetActive();
        }

        private void InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Mirrors SetActive over the same side iterator so every handler added there is removed,
        /// and disposes the standby proxies.
        /// </summary>
        protected override void SetInactive()
        {
            foreach (Side side in FeatureSupportedSide.GetSingleSideIterator())
            {
                FittingInstrument fittingInstrument = GetInstrument(side);

                TearDownStandBy(fittingInstrument);

                fittingInstrument.Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyleChanged -= LinkedMemories_ActiveMemoryLinkingStyleChanged;
                fittingInstrument.Instrument.Memories.LinkedMemories.LinkedMemoriesChanged -= LinkedMemories_LinkedMemoriesChanged;

                foreach (IMemory mem in fittingInstrument.Instrument.Memories)
                {
                    mem.MemoryEnvironmentChanged -= Mem_MemoryEnvironmentChanged;
                }
            }

            InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument -= InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;

            base.SetInactive();
        }

        /// <summary>
        /// Instruments that support Evie_Flow get no long-press proxy; otherwise the
        /// GestureLongPress adjustment, when present, is wrapped in a PushButtonLongPressProxy
        /// stored under the instrument's side.
        /// </summary>
        private void SetUpStandBy(FittingInstrument fittingInstrument)
        {
            if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.Evie_Flow))
            {
                return;
            }

            IAdjustment pushAndHold = fittingInstrument.GetAdjustment("GestureLongPress");

            if (pushAndHold != null)
            {
                _pushAndHoldMuteProxies.SetValue(fittingInstrument.Side, new PushButtonLongPressProxy(pushAndHold));
            }
        }

        /// <summary>
        /// Applies the same two conditions as SetUpStandBy, so Dispose is called only for sides
        /// where SetUpStandBy created a proxy.
        /// </summary>
        private void TearDownStandBy(FittingInstrument fittingInstrument)
        {
            if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.Evie_Flow))
            {
                return;
            }

            if (fittingInstrument.GetAdjustment("GestureLongPress") != null)
            {
                _pushAndHoldMuteProxies.GetValue(fittingInstrument.Side).Dispose();
            }
        }

        private GetAdjustment CreateLongPressGetAdjustment()
        {
            return CreateProxyGetAdjustment(_pushAndHoldMuteProxies);
        }

        /// <summary>
        /// Returns a delegate that picks the proxy for the instrument's side at call time, so a
        /// proxy stored later in the pair is seen by later refreshes.
        /// </summary>
        private GetAdjustment CreateProxyGetAdjustment(GenericPair<FittingAdjustmentProxy> proxies)
        {
            return delegate(FittingInstrument fittingInstrument)
            {
                return proxies.GetValue(fittingInstrument.Side);
            };
        }

        /// <summary>
        /// Rebuilds every adjustment view model on this page, passing each old context to the
        /// helper so it can be replaced. Memory link contexts are disposed and recreated from
        /// scratch, and the copy/move lists and default selection are rebuilt only while active.
        /// Afterwards both commands re-query CanExecute and every bound property is re-raised
        /// before the base refresh runs.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            TelephoneReleaseAdjustmentContext = this.RefreshAdjustmentViewModel(TelephoneReleaseAdjustmentContext,
                                                                            new OptionAdjustmentViewModelFactory
                                                                            {
                                                                                ChoiceToolTipSource = ToolTipSource.UseBaseTooltipForAllChoices
                                                                            },
                                                                            GetTelephoneReleaseAdjustment);

            // The per-side flag is set only around these three boolean contexts; finally clears it
            // even if a factory or getter throws, so the telephone release and custom memory
            // contexts are built with it off.
            try
            {
                UseCurrentSideWhenCreatingBinauralAdjustmentViewModel = true;

                IncludeLastMemoryInRotationAdjustmentContext = this.RefreshAdjustmentViewModel(IncludeLastMemoryInRotationAdjustmentContext,
                                                new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR)
                                                {
                                                    Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnableMemoriesLastUsedLabel19)
                                                },
                                                GetIncludeLastMemoryInRotationAdjustment);

                EnableMemoryPushAndHoldAdjustmentContext = this.RefreshAdjustmentViewModel(EnableMemoryPushAndHoldAdjustmentContext,
                                                new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR)
                                                {
                                                    Name = GetACurrentFittingInstrument().Instrument.GetTranslatedSynonym(Hia.Audiology.Synonyms.MySound)
                                                },
                                                GetEnableMemoryPushAndHoldAdjustment);

                // Built without a BinauralIsSelectedMode argument, unlike its neighbours, and its
                // adjustment comes from the proxy pair rather than the instrument's adjustments.
                // Doubled ampersands in the label are collapsed, e.g. 'A && B' becomes 'A & B'.
                EnableStandbyPushAndHoldAdjustmentContext = this.RefreshAdjustmentViewModel(EnableStandbyPushAndHoldAdjustmentContext,
                                new BooleanAdjustmentViewModelFactory
                                {
                                    Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnableStandby30).Replace("&&", "&")
                                },
                                CreateLongPressGetAdjustment());
            }
            finally
            {
                UseCurrentSideWhenCreatingBinauralAdjustmentViewModel = false;
            }

            IncludeCustomMemoryInRotationAdjustmentContext = this.RefreshAdjustmentViewModel(IncludeCustomMemoryInRotationAdjustmentContext,
                                                           new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR)
                                                           {
                                                               Name = UITranslator.GetString(InspireStringEnums.InspireStringKeys.IncludeCloudMemory1005)
                                                           },
                                                           GetIncludeCustomMemoryInRotationAdjustment);
            // The image is suppressed whenever only one side is being viewed.
            if (IncludeCustomMemoryInRotationAdjustmentContext != null)
            {
                IncludeCustomMemoryInRotationAdjustmentContext.NeverShowImage = (CurrentSide != Side.Both);
            }


            // Old link contexts are disposed through the view-model helper before the collection
            // is cleared; one new context per listed memory is created below.
            foreach (var oldVm in MemoryLinkAdjustmentContexts)
            {
                this.DisposeAdjustmentViewModel(oldVm);
            }

            MemoryLinkAdjustmentContexts.Clear();

            // Lists are rebuilt only while active; when inactive the link collection stays empty
            // and the copy/move lists keep their previous contents.
            if (IsActive)
            {
                CopyMoveDataSource.Clear();
                CopyMoveDataTarget.Clear();

                // A side not included in CurrentSide is passed as null, so only the viewed
                // instruments decide which memory indices appear.
                List<int> memoryIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(CurrentSide.IsSideIncluded(Side.Left) ? _LeftFI.Instrument : null,
                    CurrentSide.IsSideIncluded(Side.Right) ? _RightFI.Instrument : null);

                List<int> baseMemoryIndices = MemoriesUtils.GetBaseMemoryIndicesForAllInstruments(CurrentSide.IsSideIncluded(Side.Left) ? _LeftFI.Instrument : null,
                    CurrentSide.IsSideIncluded(Side.Right) ? _RightFI.Instrument : null);

                FittingInstrument fi = GetACurrentFittingInstrument();

                // A null Instrument makes the '== true' test false. When index 4 is appended to
                // both lists, the loop below treats it as a listed base memory.
                if (fi.Instrument?.Has(Definition.AudiologyFeature.Evie_HardwareFlow) == true
                    && fi.CloudInformation.IsCustomMemoryLoaded)
                {
                    //add custom Memory 
                    memoryIndices.Add(4);
                    baseMemoryIndices.Add(4);
                }
                try
                {
                    UseCurrentSideWhenCreatingBinauralAdjustmentViewModel = true;

                    foreach (int i in memoryIndices)
                    {
                        //create the copy/move memory list

                        bool isCustomMemoryAt = fi.Instrument?.GetMemory(i)?.IsCustomMemory == true;

                        // Base memories feed the copy/move lists, but a custom memory only becomes
                        // a source flagged true, with no target entry. Example: indices 0, 1, 2
                        // plus a custom memory at 4 give sources '1', '2', '3' and the cloud
                        // entry, and targets '1', '2', '3'.
                        if (baseMemoryIndices.Contains(i))
                        {
                            if (isCustomMemoryAt)
                            {
                                CopyMoveDataSource.Add(new CopyMoveMemorySource(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MemoryCloudCopyMoveSource1005), true));
                            }
                            else
                            {
                                CopyMoveDataSource.Add(new CopyMoveMemorySource((i + 1).ToString(CultureInfo.InvariantCulture), false));
                                CopyMoveDataTarget.Add(((i + 1).ToString(CultureInfo.InvariantCulture)));
                            }
                        }

                        // Each listed memory gets a link toggle labelled with its one-based
                        // number, e.g. index 2 shows '3', or a cloud symbol for a custom memory.
                        // The callback binds the current i, so each context reads its own memory's
                        // link adjustment.
                        var linkContext = this.RefreshAdjustmentViewModel(null,
                                         new BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode.OR)
                                         {
                                             Name = isCustomMemoryAt ? "☁" : (i + 1).ToString(CultureInfo.InvariantCulture),
                                             GetToolTip = (adj, side) => GetLinkAlertToolTip(adj, side)
                                         },
                                         CreateGetAdjustmentCallback(GetMemoryLinkAdjustment, i));

                        // A null context gives that memory no link toggle. When no linking style
                        // is active the image is hidden even though single-side display would
                        // allow it.
                        if (linkContext != null)
                        {
                            linkContext.ShowImageWhenSingleSide = true;
                            if (GetACurrentFittingInstrument().Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.None)
                            {
                                linkContext.NeverShowImage = true;
                            }

                            MemoryLinkAdjustmentContexts.Add(linkContext);
                        }

                        RaisePropertyChanged(() => HideAlertIcon);
                    }
                }
                finally
                {
                    UseCurrentSideWhenCreatingBinauralAdjustmentViewModel = false;
                }
                //default to selecting the first memory
                CopyMoveFromSelectedIndex = 0;

                //default to selecting the second memory
                CopyMoveToSelectedIndex = 1;

            }

            // Lists and selections may have changed above, so both commands re-evaluate
            // CanExecute; this also runs when inactive.
            _copyMemoryCommand.FireCanExecuteChanged();
            _moveMemoryCommand.FireCanExecuteChanged();

            // These properties are computed from instrument state and have no setters that notify,
            // so each refresh re-raises them.
            RaisePropertyChanged(() => TelephoneReleaseAdjustmentExists);
            RaisePropertyChanged(() => RightTelephoneReleaseAdjustmentExists);
            RaisePropertyChanged(() => LeftTelephoneReleaseAdjustmentExists);
            RaisePropertyChanged(() => TelephoneReleaseAdjustmentContext);
            RaisePropertyChanged(() => IncludeLastMemoryInRotationAdjustmentContext);
            RaisePropertyChanged(() => IncludeCustomMemoryInRotationAdjustmentContext);
            RaisePropertyChanged(() => EnableMemoryPushAndHoldAdjustmentContext);
            RaisePropertyChanged(() => EnableStandbyPushAndHoldAdjustmentContext);
            RaisePropertyChanged(() => CircuitsAreDifferent);
            RaisePropertyChanged(() => IsSingleMemory);
            RaisePropertyChanged(() => CantFit);
            base.RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Provide alert tooltip for non-current side linking icon
        /// </summary>
        private string GetLinkAlertToolTip(IAdjustment adj, Side side)
        {
            // Returns the alert text only for memory link adjustments; any other adjustment, or
            // null, yields an empty tooltip. The side argument is not used.
            MemoryLinkAdjustment linkAdj = adj as MemoryLinkAdjustment;
            return linkAdj?.AlertToolTip ?? string.Empty;
        }

        /// <summary>
        /// Closes over memoryIndex so the index-taking getter fits the single-argument
        /// GetAdjustment delegate.
        /// </summary>
        private GetAdjustment CreateGetAdjustmentCallback(Func<FittingInstrument, int, IAdjustment> getAdjustmentWithMemoryIndex, int memoryIndex)
        {
            return delegate (FittingInstrument fi)
            {
                return getAdjustmentWithMemoryIndex(fi, memoryIndex);
            };
        }

        private IAdjustment GetMemoryLinkAdjustment(FittingInstrument fi, int memoryIndex)
        {
            return fi.GetAdjustment(FittingInstrument.GetMemoryLinkAdjustmentName(memoryIndex));
        }

        private IAdjustment GetTelephoneReleaseAdjustment(Side side)
        {
            // Unlike the other getters, this one checks that the instrument exists and has
            // GMRReleaseTimeout and returns null otherwise; the three Exists properties rely on
            // that null.
            IAudiologyInstrument instrument = GetInstrument(side).Instrument;
            if (instrument != null && instrument.Adjustments.ContainsKey("GMRReleaseTimeout"))
            {
                return instrument.Adjustments["GMRReleaseTimeout"];
            }
            return null;
        }

        private IAdjustment GetIncludeLastMemoryInRotationAdjustment(FittingInstrument fi)
        {
            return fi.Instrument.Adjustments["IncludeLastMemoryInRotation"];
        }

        private IAdjustment GetIncludeCustomMemoryInRotationAdjustment(FittingInstrument fi)
        {
            return fi.Instrument.Adjustments["IncludeCustomMemoryInRotation"];
        }

        private IAdjustment GetEnableMemoryPushAndHoldAdjustment(FittingInstrument fi)
        {
            // For instruments that support linked memories this getter returns null, so that side
            // supplies no push-and-hold memory adjustment.
            if (fi.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.LinkedMemory))
            {
                return null;
            }

            return fi.Instrument.Adjustments["PushAndHoldSwitchMemoriesEnabled"];
        }

        /// <summary>
        /// Collects each viewed side whose instrument allows copying the selected source index to
        /// the selected target index; an empty result disables the copy command.
        /// </summary>
        private SideHelper GetCopySide()
        {
            SideHelper copyMoveSide = new SideHelper();

            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                if (GetInstrument(side).CanCopyMemory(CopyMoveFromSelectedIndex, CopyMoveToSelectedIndex))
                {
                    copyMoveSide.Add(side);
                }

            }

            return copyMoveSide;
        }

        private bool CanExecuteCopyMemory(object parameter)
        {
            // Copy needs no running operation, at least one side that allows it, and a target
            // index below 4; the source index is not limited here.
            return !IsCopyingOrMovingMemories && !GetCopySide().IsNone && CopyMoveToSelectedIndex < 4;
        }

        /// <summary>
        /// Marks the view model busy and refreshes both commands before any work, so the buttons
        /// are disabled during the copy; finally restores them even if the copy throws.
        /// </summary>
        private void ExecuteCopyMemory(object parameter)
        {
            IsCopyingOrMovingMemories = true;
            _copyMemoryCommand.FireCanExecuteChanged();
            _moveMemoryCommand.FireCanExecuteChanged();
            DataTracking.TrackData.MemoriesAdvancedActionTaken("Copy");

            // The selection is copied into locals so the per-side lambda uses the click-time
            // values even if the properties change while sides are processed, for example when a
            // refresh resets them to 0 and 1.
            int copyMoveFromSelectedIndex = CopyMoveFromSelectedIndex;
            int copyMoveToSelectedIndex = CopyMoveToSelectedIndex;

            try
            {
                PerformCopyOrMoveMemory(GetCopySide(), InspireStringEnums.InspireStringKeys.CopyMemory540, side => GetInstrument(side).CopyMemory(copyMoveFromSelectedIndex, copyMoveToSelectedIndex), copyMoveToSelectedIndex);
            }
            finally
            {
                IsCopyingOrMovingMemories = false;
                _copyMemoryCommand.FireCanExecuteChanged();
                _moveMemoryCommand.FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// Raises change notification only on an actual change; CanExecute reads it, but callers
        /// still fire CanExecuteChanged themselves.
        /// </summary>
        public bool IsCopyingOrMovingMemories
        {
            get { return _isCopyingOrMovingMemories; }
            set
            {
                if (_isCopyingOrMovingMemories != value)
                {
                    _isCopyingOrMovingMemories = value;
                    RaisePropertyChanged(() => IsCopyingOrMovingMemories);
                }
            }
        }

        /// <summary>
        /// Same as GetCopySide, but asks each instrument whether a move is possible.
        /// </summary>
        private SideHelper GetMoveSide()
        {
            SideHelper copyMoveSide = new SideHelper();

            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                if (GetInstrument(side).CanMoveMemory(CopyMoveFromSelectedIndex, CopyMoveToSelectedIndex))
                {
                    copyMoveSide.Add(side);
                }
            }

            return copyMoveSide;
        }

        private bool CanExecuteMoveMemory(object parameter)
        {
            // Move is stricter than copy: it is also refused for cloud fittings that allow
            // instrument-wide changes, and the source index must be below 4 as well as the target.
            return !IsCloudFittingThatAllowsInstrumentWideChanges &&
                   !IsCopyingOrMovingMemories &&
                   !GetMoveSide().IsNone &&
                   CopyMoveFromSelectedIndex < 4 &&
                   CopyMoveToSelectedIndex < 4;
        }

        /// <summary>
        /// Follows the same busy and command refresh pattern as ExecuteCopyMemory and additionally
        /// blocks navigation; finally unblocks it after the busy flag is cleared.
        /// </summary>
        private void ExecuteMoveMemory(object parameter)
        {
            IsCopyingOrMovingMemories = true;
            _moveMemoryCommand.FireCanExecuteChanged();
            _copyMemoryCommand.FireCanExecuteChanged();
            DataTracking.TrackData.MemoriesAdvancedActionTaken("Move");

            int copyMoveFromSelectedIndex = CopyMoveFromSelectedIndex;
            int copyMoveToSelectedIndex = CopyMoveToSelectedIndex;
            try
            {
                // Since moving can alter what's on the current screen we need to block the navigation
                // while the move is taking place so the user can't be on a screen that doesn't allow moves while
                // a memory is changing
                _NavigationCommands.BlockNavigation();
                PerformCopyOrMoveMemory(GetMoveSide(), InspireStringEnums.InspireStringKeys.MoveMemory370, side => GetInstrument(side).MoveMemory(copyMoveFromSelectedIndex, copyMoveToSelectedIndex), copyMoveToSelectedIndex);
            }
            finally
            {
                IsCopyingOrMovingMemories = false;
                _moveMemoryCommand.FireCanExecuteChanged();
                _copyMemoryCommand.FireCanExecuteChanged();
                _NavigationCommands.UnblockNavigation();
            }
        }

        /// <summary>
        /// Subscribes to EnvironmentChangeFailed on each participating side, runs the operation,
        /// then unsubscribes and shows any collected error. When both instruments support memory
        /// linking, a destination that is a linked memory is rejected before anything runs. A
        /// two-sided operation is wrapped in an undo transaction and a binaural data transaction,
        /// and the undo is rolled back if any side reported a failure.
        /// </summary>
        private void PerformCopyOrMoveMemory(SideHelper copyMoveSide, InspireStringEnums.InspireStringKeys undoKey, Action<Side> CopyOrMoveMemory, int destinationMemoryIndex)
        {
            _CopyMoveErrorMapping = null;
             bool EnvironmentChangeFailed = false;
            // Handlers are attached before the pre-check and the operation, so every failure lands
            // in _CopyMoveErrorMapping.
            foreach (Side side in copyMoveSide.SingleSideIterator)
            {
                GetInstrument(side).EnvironmentChangeFailed += FittingInstrument_EnvironmentChangeFailed;
            }
            bool leftLinkedMemories = _LeftFI.Instrument != null && (_LeftFI.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.LinkedMemory) || _LeftFI.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.LinkedMemoryNavigator));
            bool rightLinkedMemories = _RightFI.Instrument != null && (_RightFI.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.LinkedMemory) || _RightFI.Instrument.Definition.SupportsAudiologyFeature(Definition.AudiologyFeature.LinkedMemoryNavigator));
            // The left side is checked first: if the destination is linked on the left, only the
            // left message is recorded, even when the right is linked too. Passing it through the
            // same handler makes it look like an instrument failure.
            if (SupportedSide == Side.Both && leftLinkedMemories && rightLinkedMemories)
            {
                IMemory linkedMemoryLeft = _LeftFI.Instrument.Memories.LinkedMemories.FirstOrDefault(memory => memory.MemoryIndex == destinationMemoryIndex);
                IMemory linkedMemoryRight = _RightFI.Instrument.Memories.LinkedMemories.FirstOrDefault(memory => memory.MemoryIndex == destinationMemoryIndex);
                if (linkedMemoryLeft != null)
                {
                    EnvironmentChangeFailed = true;
                    FittingInstrument_EnvironmentChangeFailed(_LeftFI, new FittingInstrument.EnvironmentChangeFailedEventArgs(Side.Left, destinationMemoryIndex, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.CopyToLinkedMemoryError1036)));
                }
                else if (linkedMemoryRight != null)
                {
                    EnvironmentChangeFailed = true;
                    FittingInstrument_EnvironmentChangeFailed(_RightFI, new FittingInstrument.EnvironmentChangeFailedEventArgs(Side.Right, destinationMemoryIndex, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.CopyToLinkedMemoryError1036)));                   
                }               
            }
            if(!EnvironmentChangeFailed)
            {
                // Only a two-sided operation opens an undo transaction; a single-sided one runs
                // without it.
                if (copyMoveSide.Side == Side.Both)
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(undoKey), Side.Both);

                }
                if (copyMoveSide.Side == Side.Both)
                {
                    string description = UITranslator.GetString(undoKey);
                    // All sides run inside one binaural transaction, which the using block
                    // disposes even if a side throws.
                    using (BinauralTransactionManager.CreateBinauralFittingDataTransaction(description))
                    {                            
                        foreach (Side side in copyMoveSide.SingleSideIterator)
                        {
                            CopyOrMoveMemory(side);
                        }
                    }
                }
                else
                {
                    foreach (Side side in copyMoveSide.SingleSideIterator)
                    {
                        CopyOrMoveMemory(side);
                    }

                }

                // Example: left succeeds and right raises EnvironmentChangeFailed; the mapping is
                // now set, so the whole two-sided undo transaction is rolled back instead of
                // ended.
                if (copyMoveSide.Side == Side.Both)
                {
                    if (_CopyMoveErrorMapping != null)
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
                    }
                    else
                    {
                        GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
                    }
                }
            }

            // Handlers are removed on every path that reaches here, including when the pre-check
            // skipped the operation, so later environment failures do not touch the mapping.
            foreach (Side side in copyMoveSide.SingleSideIterator)
            {
                GetInstrument(side).EnvironmentChangeFailed -= FittingInstrument_EnvironmentChangeFailed;
            }

            // Shown once after all sides have finished, so a two-sided failure produces a single
            // error display.
            if (_CopyMoveErrorMapping != null)
            {
                _DisplayServices.DisplayAdjustmentPositionChangeError(_CopyMoveErrorMapping);
            }
        }

        /// <summary>
        /// Creates the error on first use with the generic linked-memory copy message, then stores
        /// the reported message under Side.None. Later failures overwrite that entry, so the last
        /// message reported wins.
        /// </summary>
        private void FittingInstrument_EnvironmentChangeFailed(object sender, FittingInstrument.EnvironmentChangeFailedEventArgs e)
        {
            if (_CopyMoveErrorMapping == null)
            {
                _CopyMoveErrorMapping = new AdjustmentErrorDefinition(UITranslator.GetString(InspireStringEnums.InspireStringKeys.CopyMemoryToLinkedMemoryError241));
            }

            _CopyMoveErrorMapping.SideError[Side.None] = e.ErrorMessage;
        }

        /// <summary>
        /// A linking style change alters which link toggles show images, so the view models are
        /// rebuilt and the bound style and alert icon are re-raised.
        /// </summary>
        private void LinkedMemories_ActiveMemoryLinkingStyleChanged(object sender, EventArgs e)
        {           
            RefreshAdjustmentViewModels();
            RaisePropertyChanged(() => MemoryLinkingStyle);
            RaisePropertyChanged(() => HideAlertIcon);
        }

        private void LinkedMemories_LinkedMemoriesChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
            RaisePropertyChanged(() => HideAlertIcon);
        }

        private void Mem_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // Queued on the current thread's dispatcher rather than run inline, so the rebuild
            // happens after this handler returns, while HideAlertIcon is raised immediately,
            // before that rebuild.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke((Action)
            (
                () => this.RefreshAdjustmentViewModels()
            ), System.Windows.Threading.DispatcherPriority.Normal);
            RaisePropertyChanged(() => HideAlertIcon);
        }

        /// <summary>
        /// True if either side has the telephone release adjustment.
        /// </summary>
        public bool TelephoneReleaseAdjustmentExists
        {
            get
            {
                return LeftTelephoneReleaseAdjustmentExists || RightTelephoneReleaseAdjustmentExists;
            }
        }

        public bool RightTelephoneReleaseAdjustmentExists
        {
            get
            {
                return GetTelephoneReleaseAdjustment(Side.Right) != null;
            }
        }

        public bool LeftTelephoneReleaseAdjustmentExists
        {
            get
            {
                return GetTelephoneReleaseAdjustment(Side.Left) != null;
            }
        }

        public BinauralOptionAdjustmentCompositeViewModel TelephoneReleaseAdjustmentContext { get; private set; }

        public BinauralBooleanAdjustmentCompositeViewModel IncludeLastMemoryInRotationAdjustmentContext { get; private set; }

        public BinauralBooleanAdjustmentCompositeViewModel IncludeCustomMemoryInRotationAdjustmentContext { get; private set; }

        public BinauralBooleanAdjustmentCompositeViewModel EnableMemoryPushAndHoldAdjustmentContext { get; private set; }

        public BinauralBooleanAdjustmentCompositeViewModel EnableStandbyPushAndHoldAdjustmentContext { get; private set; }

        public ObservableCollection<BinauralBooleanAdjustmentCompositeViewModel>
            MemoryLinkAdjustmentContexts
        {
            get;
            private set;
        }

        public ObservableCollection<CopyMoveMemorySource> CopyMoveDataSource { get; private set; }
        public ObservableCollection<string> CopyMoveDataTarget { get; private set; }

        /// <summary>
        /// Both setters notify and re-query the commands only when the value changes, so setting
        /// the same default again on refresh fires nothing.
        /// </summary>
        public int CopyMoveFromSelectedIndex
        {
            get
            {
                return _copyMoveFromSelectedIndex;
            }
            set
            {
                if (_copyMoveFromSelectedIndex != value)
                {
                    _copyMoveFromSelectedIndex = value;
                    RaisePropertyChanged(() => CopyMoveFromSelectedIndex);
                    _copyMemoryCommand.FireCanExecuteChanged();
                    _moveMemoryCommand.FireCanExecuteChanged();
                }
            }
        }

        public int CopyMoveToSelectedIndex
        {
            get
            {
                return _copyMoveToSelectedIndex;
            }
            set
            {
                if (_copyMoveToSelectedIndex != value)
                {
                    _copyMoveToSelectedIndex = value;
                    RaisePropertyChanged(() => CopyMoveToSelectedIndex);
                    _copyMemoryCommand.FireCanExecuteChanged();
                    _moveMemoryCommand.FireCanExecuteChanged();
                }
            }
        }

        public ICommand CopyMemoryCommand
        {
            get { return _copyMemoryCommand; }
        }

        public ICommand MoveMemoryCommand
        {
            get { return _moveMemoryCommand; }
        }

        /// <summary>
        /// With both sides viewed, true only when each instrument has exactly one memory; otherwise
        /// the viewed side decides alone.
        /// </summary>
        public bool IsSingleMemory
        {
            get
            {
                if (CurrentSide == Side.Both)
                {
                    return _RightFI.Instrument.Memories.Count == 1 && _LeftFI.Instrument.Memories.Count == 1;
                }
                return GetInstrument(CurrentSide).Instrument.Memories.Count == 1;
            }
        }

        public bool CircuitsAreDifferent
        {
            get
            {
                // True only when both sides are viewed and exactly one instrument is
                // single-memory; e.g. right with 1 memory and left with 4 gives true != false, so
                // true.
                return (CurrentSide == Side.Both) && (_RightFI.Instrument.Memories.Count == 1) != (_LeftFI.Instrument.Memories.Count == 1);
            }
        }

        /// <summary>
        /// Either condition blocks fitting on this page; e.g. both sides with one memory each gives
        /// IsSingleMemory true and CircuitsAreDifferent false, so true.
        /// </summary>
        public bool CantFit
        {
            get
            {
                return CircuitsAreDifferent || IsSingleMemory;
            }
        }

        /// <summary>
        /// Read from one current instrument only; the other side's style is not consulted.
        /// </summary>
        public MemoryLinkingStyle MemoryLinkingStyle
        {
            get
            {
                return GetACurrentFittingInstrument().Instrument.Memories.LinkedMemories.ActiveMemoryLinkingStyle;
            }
        }

        /// <summary>
        /// Hidden only when no linking style is active and no memories are linked; e.g. style None
        /// with one linked memory leaves the icon visible.
        /// </summary>
        public bool HideAlertIcon
        {
            get
            {
                var linkedMemories = GetACurrentFittingInstrument().Instrument.Memories.LinkedMemories;
                return (linkedMemories.ActiveMemoryLinkingStyle == MemoryLinkingStyle.None &&
                        !linkedMemories.Any());
            }
        }
    }
}
