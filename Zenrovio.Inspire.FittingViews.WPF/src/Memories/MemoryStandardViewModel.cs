/*
 * Builds and maintains the view model behind a memory screen for one or both fitted instruments.
 * The constructor creates one MemoryEnvironmentViewModel per visible memory index. It keeps all of
 * them in MemoryEnvironmentViewModels and those with an index below 4 in
 * BaseMemoryEnvironmentViewModels. It also sets the direct audio input flag and creates the custom
 * memory and linked memory button children. SetActive and SetInactive copy IsActive into each
 * child and attach or detach a MemoryEnvironmentChanged handler on the memories of each supported
 * side, which keeps HasPhoneOrLoopOptions current. RefreshAdjustmentViewModels recomputes
 * per-memory visibility for CurrentSide and re-notifies the derived properties.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    /// <summary>
    /// Exported through MEF with NonShared creation, so each import gets its own instance rather
    /// than a shared one.
    /// </summary>
    [Export] [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemoryStandardViewModel : AdjustmentFittingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for ShowDAISettings; it stays null until that property is first read.
        /// </summary>
        private DelegateCommand _ShowDAISettingsCommand;
        private bool _isShowingCurrentEnvironmentOnly;
        private bool _IsDirectAudioInputShown;
        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public MemoryStandardViewModel(IDisplayServices displayServices, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IFittingViewModelContext context)
            : base(context)
        {
            // A side outside SupportedSide passes null to the helper, so only supported
            // instruments contribute memory indices. The resulting list decides which child rows
            // are built below.
            List<int> visibleMemoryIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(EnumExtensions.IsSideIncluded(this.SupportedSide, Side.Left) ? _LeftFI.Instrument : null, EnumExtensions.IsSideIncluded(this.SupportedSide, Side.Right) ? _RightFI.Instrument : null);
            // Auto-streaming support is read from this one current instrument and applied to every
            // memory index, including indices gathered from the other side.
            IAudiologyInstrument audiologyInstrument = this.GetACurrentFittingInstrument().Instrument;
            var fullEnvironmentViewModelList = new ObservableCollection<MemoryEnvironmentViewModel>();
            var noExtraEnvironmentViewModelList = new ObservableCollection<MemoryEnvironmentViewModel>();
            foreach (int visibleMemoryIndex in visibleMemoryIndices)
            {
                var memoryEnvironmentViewModel =
                    new MemoryEnvironmentViewModel(visibleMemoryIndex, FittingInstrument.GetMemoryAdjustmentName,
                        displayServices, currentMemoryIndexProvider, context);
                // When the feature is unsupported, both auto flags on the child are left
                // untouched.
                if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsAutoStreaming))
                {
                    var memory = audiologyInstrument.GetMemory(visibleMemoryIndex);
                    memoryEnvironmentViewModel.IsAutoStreamingMemory = memory != null && memory.IsAutoStreamingMemory;
                    // Auto-switch needs three conditions: the memory is auto-streaming, the
                    // instrument supports auto-switch, and the index is exactly 5. For example, an
                    // auto-streaming memory at index 4 gets false.
                    memoryEnvironmentViewModel.IsAutoSwitchMemory = memoryEnvironmentViewModel.IsAutoStreamingMemory && audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportAutoSwitch) && visibleMemoryIndex == 5;
                }
                fullEnvironmentViewModelList.Add(memoryEnvironmentViewModel);
                // The same child instance goes into both collections, so rows below index 4 share
                // state across both lists. For example, visible indices 0, 1, 2, 4 and 5 give five
                // full entries and three base entries.
                if (visibleMemoryIndex < 4)
                {
                    noExtraEnvironmentViewModelList.Add(memoryEnvironmentViewModel);
                }
            }

            this.MemoryEnvironmentViewModels = fullEnvironmentViewModelList;
            this.BaseMemoryEnvironmentViewModels = noExtraEnvironmentViewModelList;

            // Each flag becomes true if any supported instrument has the feature; a side with no
            // instrument is skipped.
            bool pediatricGroupIsAvailable = false;
            bool customMemoryIsAvailable = false;
            foreach (Side side in this.SupportedSide.GetSingleSideIterator())
            {
                IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
                if (instrument == null)
                {
                    continue;
                }

                // Any PediatricGroup value other than None makes the group count as available.
                pediatricGroupIsAvailable |=
                    (instrument.FittingMDA as IFittingMdaV1).PediatricGroup != PediatricGroup.None;
                customMemoryIsAvailable |=
                    instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CustomMemory);
            }

            // Set only here, so it is not recomputed when RefreshAdjustmentViewModels runs for a
            // different current side.
            IsDirectAudioInputShown = pediatricGroupIsAvailable;

            // Read once at construction; later changes to the cloud setting do not reach this
            // instance.
            this.IsRemoteCloudProgrammingSupportedAndEnabled = CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled;
            this.CustomMemoryIsAvailable = customMemoryIsAvailable;
            // CustomMemoryViewModel exists only when both conditions hold and otherwise stays
            // null, which is why SetActive and SetInactive check it before use.
            if (this.IsRemoteCloudProgrammingSupportedAndEnabled && this.CustomMemoryIsAvailable)
            {
                this.CustomMemoryViewModel = new CustomMemoryViewModel(currentMemoryIndexProvider, context);
            }

            // Built for Side.Both regardless of SupportedSide.
            this.LinkedMemoryButtonViewModel = new LinkedMemoryButtonViewModel(Side.Both, context);
        }
        #endregion Constructors

        #region Properties

        public bool IsRemoteCloudProgrammingSupportedAndEnabled { get; private set; }
        public bool CustomMemoryIsAvailable { get; private set; }
        public CustomMemoryViewModel CustomMemoryViewModel { get; private set; }

        /// <summary>
        /// Subscribes to every memory on each supported side. SetInactive removes the same
        /// handlers, so the two calls must stay paired, or handlers pile up across repeated
        /// activations.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            for (int i = 0; i < this.MemoryEnvironmentViewModels.Count; i++)
            {
                this.MemoryEnvironmentViewModels[i].IsActive = this.IsActive;
            }

            this.LinkedMemoryButtonViewModel.IsActive = this.IsActive;
            if (this.CustomMemoryViewModel != null)
            {
                this.CustomMemoryViewModel.IsActive = this.IsActive;
            }

            foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                foreach (IMemory memory in this.GetInstrument(side).Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged += memory_MemoryEnvironmentChanged;
                }
            }
        }

        /// <summary>
        /// Children are updated and handlers removed before base.SetInactive runs, which is the
        /// reverse of the order in SetActive.
        /// </summary>
        protected override void SetInactive()
        {
            for (int i = 0; i < this.MemoryEnvironmentViewModels.Count; i++)
            {
                this.MemoryEnvironmentViewModels[i].IsActive = this.IsActive;
            }

            this.LinkedMemoryButtonViewModel.IsActive = this.IsActive;
            if (this.CustomMemoryViewModel != null)
            {
                this.CustomMemoryViewModel.IsActive = this.IsActive;
            }

            foreach (Side side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                foreach (IMemory memory in this.GetInstrument(side).Instrument.Memories)
                {
                    memory.MemoryEnvironmentChanged -= memory_MemoryEnvironmentChanged;
                }
            }
            base.SetInactive();
        }

        /// <summary>
        /// Recomputes visibility for CurrentSide, which may be narrower than SupportedSide: a row
        /// is visible when at least one current-side instrument has a memory at its index. For
        /// example, with CurrentSide Left and no memory 2 on the left instrument, that row is
        /// hidden even if the right instrument has it.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            // Every row starts hidden, and the side loop only turns entries on, so a row with no
            // memory on any current side stays hidden.
            bool[] showMemoryIndex = new bool[MemoryEnvironmentViewModels.Count];
            for (int i = 0; i < showMemoryIndex.Length; ++i)
            {
                showMemoryIndex[i] = false;
            }

            bool supportsAdvancedDirectAudioInput = false;
            foreach (Side side in this.CurrentSide.GetSingleSideIterator())
            {
                IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
                if (instrument == null)
                {
                    continue;
                }

                // Advanced direct audio input is available if any current-side instrument supports
                // it.
                supportsAdvancedDirectAudioInput |= instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsAdvancedDirectAudioInput);

                for (int i = 0; i < MemoryEnvironmentViewModels.Count; i++)
                {
                    if (instrument.GetMemory(MemoryEnvironmentViewModels[i].MemoryIndex) != null)
                    {
                        showMemoryIndex[i] = true;
                    }
                }
            }

            this.IsDirectAudioInputAdvancedAvailable = supportsAdvancedDirectAudioInput;

            for (int i = 0; i < MemoryEnvironmentViewModels.Count; i++)
            {
                MemoryEnvironmentViewModels[i].IsVisible = showMemoryIndex[i];
            }

            // The properties notified here are computed on each read, so the view picks up their
            // new values only when they are raised here.
            RaisePropertyChanged(() => IsDirectAudioInputAdvancedAvailable);
            RaisePropertyChanged(() => CircuitsAreDifferent);
            RaisePropertyChanged(() => IsSingleMemory);
            RaisePropertyChanged(() => CantFit);
            RaisePropertyChanged(() => HasPhoneOrLoopOptions);
            RaisePropertyChanged(() => MemoryEnvironmentViewModels);
        }

        /// <summary>
        /// Created once on first read. Execute and CanExecute both go to the navigation command
        /// chosen by the selector, and CanExecute answers false whenever this view is inactive.
        /// </summary>
        public ICommand ShowDAISettings
        {
            get
            {
                if (_ShowDAISettingsCommand == null)
                {
                    _ShowDAISettingsCommand = new DelegateCommand((parameter) => ExecuteShowDAISettings(parameter), (parameter) => CanExecuteShowDAISettings(parameter));
                }
                return _ShowDAISettingsCommand;
            }
        }

        protected void ExecuteShowDAISettings(object parameter)
        {
            GetNavigationCommand(commands => commands.NavigateToDAISettings).Execute(parameter);
        }

        protected bool CanExecuteShowDAISettings(object parameter)
        {
            if (IsActive)
                return GetNavigationCommand(commands => commands.NavigateToDAISettings).CanExecute(parameter);

            return false;
        }

        public ObservableCollection<MemoryEnvironmentViewModel> MemoryEnvironmentViewModels { get; private set; }

        public ObservableCollection<MemoryEnvironmentViewModel> BaseMemoryEnvironmentViewModels { get; private set; }

        public LinkedMemoryButtonViewModel LinkedMemoryButtonViewModel { get; private set; }

        /// <summary>
        /// A real change pushes the new value into every child row and then raises a change for the
        /// collection; assigning the current value does nothing.
        /// </summary>
        public bool IsShowingCurrentEnvironmentOnly
        {
            get
            {
                return _isShowingCurrentEnvironmentOnly;
            }
            set
            {
                if (_isShowingCurrentEnvironmentOnly != value)
                {
                    _isShowingCurrentEnvironmentOnly = value;
                    foreach (MemoryEnvironmentViewModel memoryEnvironmentViewModel in this.MemoryEnvironmentViewModels)
                        memoryEnvironmentViewModel.IsShowingCurrentEnvironmentOnly = _isShowingCurrentEnvironmentOnly;
                    RaisePropertyChanged(() => MemoryEnvironmentViewModels);
                }
            }
        }

        public bool IsDirectAudioInputAdvancedAvailable { get; private set; }

        /// <summary>
        /// PropertyChanged is raised only on a real change, so the assignment in the constructor is
        /// silent unless it turns the flag on.
        /// </summary>
        public bool IsDirectAudioInputShown
        {
            get
            {
                return _IsDirectAudioInputShown;
            }
            set
            {
                if (_IsDirectAudioInputShown != value)
                {
                    _IsDirectAudioInputShown = value;
                    OnPropertyChanged("IsDirectAudioInputShown");
                }
            }
        }
        /// <summary>
        /// Indicates that there is only one memory for the combined set of instruments
        /// </summary>
        public bool IsSingleMemory
        {
            // For Side.Both, both instruments must each have exactly one memory; otherwise only
            // the current side's instrument is checked. For example, left 1 and right 4 gives
            // false.
            get
            {
                if (this.CurrentSide == Side.Both)
                {
                    return _RightFI.Instrument.Memories.Count == 1 && _LeftFI.Instrument.Memories.Count == 1;
                }
                else
                {
                    return this.GetInstrument(this.CurrentSide).Instrument.Memories.Count == 1;
                }
            }
        }

        /// <summary>
        /// Indicates that the memories for the selected instruments don't match.
        /// </summary>
        public bool CircuitsAreDifferent
        {
            // True only for Side.Both when exactly one side has a single memory. For example, 1
            // and 4 memories gives true, while 4 and 6 gives false.
            get
            {
                if (this.CurrentSide == Side.Both)
                {
                    return (_RightFI.Instrument.Memories.Count == 1) != (_LeftFI.Instrument.Memories.Count == 1);
                }
                else
                {
                    return false;
                }
            }
        }

        public bool CantFit
        {
            get
            {
                // With Side.Both and one memory on each side, CircuitsAreDifferent is false but
                // IsSingleMemory makes this true.
                return this.CircuitsAreDifferent || this.IsSingleMemory;
            }
        }
        public bool HasPhoneOrLoopOptions
        {
            get
            {
                bool phoneOrLoopOption = false;
                // Stops at the first memory with a coil or loop environment or an offset
                // environment type. The inner break only leaves the memory loop, so the flag check
                // below ends the side loop.
                foreach (Side side in new SideHelper(this.CurrentSide).SingleSideIterator)
                {
                    foreach (IMemory memory in this.GetInstrument(side).Instrument.Memories)
                    {
                        if (memory.MemoryEnvironment.IsCoilOrLoopEnvironment() || memory.MemoryEnvironmentType.IsOffsetEnvironment())
                        {
                            phoneOrLoopOption = true;
                            break;
                        }
                    }
                    if (phoneOrLoopOption)
                    {
                        break;
                    }
                }
                return phoneOrLoopOption;
            }
        }

        /// <summary>
        /// HasPhoneOrLoopOptions is the only property here that depends on memory environments, so
        /// only it is re-notified. SetActive attaches this handler and SetInactive detaches it.
        /// </summary>
        private void memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RaisePropertyChanged(() => HasPhoneOrLoopOptions);
        }

        public bool SupportsPatientIndicator
        {
            get
            {
                // Evaluated on each read from one current instrument only, whichever side
                // GetACurrentFittingInstrument returns.
                return GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsPatientIndicator);
            }
        }
        #endregion Properties
    }
}
