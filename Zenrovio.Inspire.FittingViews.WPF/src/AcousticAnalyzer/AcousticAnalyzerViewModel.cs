/*
 * Builds and maintains the state of an acoustic analyzer screen for hearing instrument fitting.
 * The screen has a list of memory rows showing each memory's current environment name, plus
 * comfort, music, directionality and spatial hearing class rows. On activation it creates class
 * view models only for features found in the supported sides' current memories or instruments,
 * activates them, raises side-dependent notifications and attaches memory, spatial hearing and
 * cloud custom-memory handlers. Those events either refresh the class rows for enabled changes or
 * rebuild the memory environment list, and each rebuild detaches and reattaches the handlers.
 * Deactivation turns the children off and detaches the handlers for the side recorded when they
 * were attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// MEF creates a fresh instance for each import because of the NonShared creation policy, so
    /// child view models and subscription state belong to one instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AcousticAnalyzerViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Comfort class rows, at most SMNR, Quiet, Wind and Machine in that order; built once and
        /// reused while the collection is non-empty.
        /// </summary>
        private ComfortClassesViewModel _comfortClasses;
        /// <summary>
        /// Null when music was not available at the last creation pass; later support changes only
        /// take effect on the next CreateChildViewModels call.
        /// </summary>
        private ComfortClassViewModel _musicClass;
        /// <summary>
        /// Null when no supported side's current memory had a Directionality adjustment at the last
        /// creation pass.
        /// </summary>
        private DirectionalityComfortClassViewModel _directionalityClass;
        /// <summary>
        /// Null when no supported side's instrument had the spatial hearing feature at the last
        /// creation pass.
        /// </summary>
        private SpatialHearingComfortClassViewModel _spatialHearingClass;
        /// <summary>
        /// Side whose memories and models currently carry this instance's handlers; null when
        /// nothing is attached, so detaching can still target the old side after CurrentSide has
        /// changed.
        /// </summary>
        private Side? _subscribedSide;

        /// <summary>
        /// Source of the translated Noise and Speech labels; the other labels come from
        /// UITranslator.
        /// </summary>
        protected readonly IWinningTranslatedSynonymProvider _wtsp;

        [ImportingConstructor]
        public AcousticAnalyzerViewModel(IWinningTranslatedSynonymProvider wtsp, IFittingViewModelContext context)
            : base(context)
        {
            _wtsp = wtsp;
            // Each edit command is a navigation command obtained from the base class by picking
            // one navigation entry.
            EditComfortDetailsCommand = GetNavigationCommand(commands => commands.NavigateToAcousticAnalyzerComfortDetails);
            EditMusicDetailsCommand = GetNavigationCommand(commands => commands.NavigateToAcousticAnalyzerMusicDetails);
            EditDirectionalityDetailsCommand = GetNavigationCommand(commands => commands.NavigateToAcousticAnalyzerDirectionalityDetails);
        }

        public ICommand EditComfortDetailsCommand { get; protected set; }
        public ICommand EditMusicDetailsCommand { get; protected set; }
        public ICommand EditDirectionalityDetailsCommand { get; private set; }
        /// <summary>
        /// Replaced with a new list on every RefreshMemoryEnvironments call, one entry per listed
        /// memory index; null until the first refresh.
        /// </summary>
        public List<MemoryEnvironmentViewModel> MemoryEnvironments { get; private set; }
        
        /// <summary>
        /// Notifies only when a different instance is assigned, so a creation pass that keeps the
        /// existing collection raises nothing.
        /// </summary>
        public ComfortClassesViewModel ComfortClasses
        {
            get { return _comfortClasses; }
            set
            {
                if (_comfortClasses != value)
                {
                    _comfortClasses = value;
                    OnPropertyChanged("ComfortClasses");
                }
            }
        }

        public ComfortClassViewModel MusicClass
        {
            get { return _musicClass; }
            set
            {
                if (_musicClass != value)
                {
                    _musicClass = value;
                    OnPropertyChanged("MusicClass");
                }
            }
        }

        public DirectionalityComfortClassViewModel DirectionalityClass
        {
            get { return _directionalityClass; }
            set
            {
                if (_directionalityClass != value)
                {
                    _directionalityClass = value;
                    OnPropertyChanged("DirectionalityClass");
                }
            }
        }

        public SpatialHearingComfortClassViewModel SpatialHearingClass
        {
            get { return _spatialHearingClass; }
            set
            {
                if (_spatialHearingClass != value)
                {
                    _spatialHearingClass = value;
                    OnPropertyChanged("SpatialHearingClass");
                }
            }
        }

        public int ComfortClassSettingsCount
        {
            // Number of positions of the first comfort class's first adjustment, Maximum plus one,
            // read from the right adjustment whenever the current side includes right, else from
            // the left; a 0..4 range gives 5.
            get { return CurrentSide.IsSideIncluded(Side.Right) ? ComfortClasses[0].ComfortClassAdjustments[0].RightAdjustment.Maximum + 1 : ComfortClasses[0].ComfortClassAdjustments[0].LeftAdjustment.Maximum + 1; }
        }
        public virtual int MusicClassSettingsCount
        {
            get
            {
                // Zero when no supported side's current memory has the Music adjustment; otherwise
                // Maximum plus one, preferring right as above.
                if (!IsMusicSupported)
                {
                    return 0;
                }
                return CurrentSide.IsSideIncluded(Side.Right) ? MusicClass.ComfortClassAdjustments[0].RightAdjustment.Maximum + 1 : MusicClass.ComfortClassAdjustments[0].LeftAdjustment.Maximum + 1;
            }
        }
        public int SpatialHearingClassSettingsCount
        {
            get
            {
                if (!IsSpatialHearingSupported)
                {
                    return 0;
                }
                else if (CurrentSide.IsSideIncluded(Side.Right) && SpatialHearingClass.ComfortClassAdjustments[0].RightAdjustment != null)
                {
                    return SpatialHearingClass.ComfortClassAdjustments[0].RightAdjustment.Maximum + 1;
                }
                return SpatialHearingClass.ComfortClassAdjustments[0].LeftAdjustment.Maximum + 1;
            }
        }

        public virtual bool IsEarToEarSupported
        {
            get
            {
                // True as soon as any comfort class, the music class or the directionality class
                // reports ear-to-ear support; spatial hearing is not consulted.
                foreach (ComfortClassViewModel classModel in ComfortClasses)
                {
                    if (classModel.IsEarToEarSupported)
                    {
                        return true;
                    }
                }

                if (MusicClass != null && MusicClass.IsEarToEarSupported)
                {
                    return true;
                }

                if (DirectionalityClass != null && DirectionalityClass.IsEarToEarSupported)
                {
                    return true;
                }

                // Spatial Hearing is handled differently since it affects the model's adjustments not just the current memory.
                // There are two adjustments that are both the full SharingScope of spatial hearing so checking for
                // UsedBothSlidersState is not accurate in this case.

                return false;
            }
        }

        public bool IsMusicSupported
        {
            // Checks the current memories of SupportedSide, not only the sides currently shown.
            get { return IsFeatureAvailable(AdjustmentClassType.Music); }
        }

        public bool IsDirectionalitySupportedForCurrentSide
        {
            // The ForCurrentSide variant looks only at sides in CurrentSide and is re-raised on
            // side changes; IsDirectionalitySupported uses SupportedSide and decides whether the
            // directionality row is created.
            get { return CurrentMemoryContainsAdjustment("Directionality", CurrentSide); }
        }

        public bool IsDirectionalitySupported
        {
            get { return CurrentMemoryContainsAdjustment("Directionality", SupportedSide); }
        }

        public bool IsDirectionalityFixed
        {
            get
            {
                // Returns false at the first included side whose current memory has a
                // Directionality adjustment that is not fixed; a missing memory or adjustment
                // counts as fixed, so having no memories gives true.
                foreach (var side in CurrentSide.GetSingleSideIterator())
                {
                    var memory = GetInstrument(side).CurrentMemory;
                    if (memory != null
                        && memory.Adjustments.ContainsKey("Directionality")
                        && !((DirectionalityMode)memory.Adjustments["Directionality"].Position).IsFixed())
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsDirectionalityPlusSupported
        {
            // This flag and the two after it are true when any supported side's current memory has
            // an adjustment with the given key.
            get { return CurrentMemoryContainsAdjustment("DirectionalityPlus", SupportedSide); }
        }

        public bool IsNaturalEarSupported
        {
            get { return CurrentMemoryContainsAdjustment("NaturalEarEnabled", SupportedSide); }
        }

        public bool IsRollOffSupported
        {
            get { return CurrentMemoryContainsAdjustment("DirectionalLowFrequencyRollOff", SupportedSide); }
        }

        public bool IsSpatialHearingSupportedForCurrentSide
        {
            // Spatial hearing is an instrument feature check rather than an adjustment lookup, so
            // it does not depend on the current memory.
            get { return SideSupportsAudiologyFeature(AudiologyFeature.SpatialHearing, CurrentSide); }
        }

        public bool IsSpatialHearingSupported
        {
            get { return SideSupportsAudiologyFeature(AudiologyFeature.SpatialHearing, SupportedSide); }
        }

        /// <summary>
        /// Imported by contract name with AllowDefault, so it stays false when nothing exports it;
        /// when true the memory list uses all editable indices and every class view model allows
        /// custom memories.
        /// </summary>
        [Import("AllowCustomMemoriesInAcousticAnalyzer", AllowDefault = true)]
        public bool DisplayCustomMemories { get; set; }
        [Import]
        public IPromptForFrequencyLoweringBnrConflict PromptForFrequencyLoweringBnrConflict { get; set; }

        protected override void SetActive()
        {
            // Children are created first because the count getters raised below read
            // ComfortClasses, MusicClass and SpatialHearingClass.
            CreateChildViewModels();

            // ViewModels generally listen to adjustment changes so they know when to update their values, but since this 
            // ViewModel doesn't contain an explicit Side type adjustment in it's hierarchy (but does get refreshed) we need 
            // these to trigger updates when the side changes. We can't simply make a Side Adjustment though since it's not a 
            // real instrument adjustment.
            RaisePropertyChanged("ComfortClassSettingsCount");
            RaisePropertyChanged("MusicClassSettingsCount");
            RaisePropertyChanged("SpatialHearingClassSettingsCount");
            RaisePropertyChanged("IsDirectionalitySupportedForCurrentSide");
            RaisePropertyChanged("IsSpatialHearingSupportedForCurrentSide");

            // Subscribes to memory, spatial hearing and custom-program events for the sides
            // included right now; SetInactive removes the set for the side used at subscribe time.
            RefreshMemoryEventSubscriptions(true);

            base.SetActive();
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // Children switched off here are switched on again by CreateChildViewModels on the
            // next activation, because the Create methods keep existing instances.
            foreach (ComfortClassViewModel classModel in ComfortClasses)
            {
                classModel.IsActive = false;
            }

            if (MusicClass != null)
            {
                MusicClass.IsActive = false;
            }
            if (DirectionalityClass != null)
            {
                DirectionalityClass.IsActive = false;
            }
            if (SpatialHearingClass != null)
            {
                SpatialHearingClass.IsActive = false;
            }

            // Removes handlers for the side that was used at subscribe time.
            RefreshMemoryEventSubscriptions(false);
        }

        protected virtual void CreateChildViewModels()
        {
            // Each Create method returns early when its view model already exists, so repeat calls
            // only fill in missing classes or replace an empty comfort class collection.
            CreateComfortClassViewModels();
            CreateMusicViewModel();
            CreateDirectionalityViewModel();
            CreateSpatialHearingViewModel();

            // Activate ViewModels after all are created.
            foreach (ComfortClassViewModel classModel in ComfortClasses)
            {
                classModel.IsActive = true;
            }
            if (MusicClass != null)
            {
                MusicClass.IsActive = true;
            }
            if (DirectionalityClass != null)
            {
                DirectionalityClass.IsActive = true;
            }
            if (SpatialHearingClass != null)
            {
                SpatialHearingClass.IsActive = true;
            }
        }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // Also reached from the custom-memory-loaded handler, so environment names follow a
            // newly loaded custom memory.
            RefreshMemoryEnvironments();
        }

        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);

            // Only the side-dependent support flags are raised here; the settings counts are
            // raised in SetActive.
            RaisePropertyChanged(() => IsDirectionalitySupportedForCurrentSide);
            RaisePropertyChanged(() => IsSpatialHearingSupportedForCurrentSide);
        }

        /// <summary>
        /// Check to see if the current memory contains the specified adjustment
        /// </summary>
        private bool CurrentMemoryContainsAdjustment(string adjustmentName, Side side)
        {
            // Returns true at the first single side, from those the iterator yields for the given
            // side, whose current memory holds the key; one matching side is enough.
            foreach (var currentSide in side.GetSingleSideIterator())
            {
                var memory = GetInstrument(currentSide).CurrentMemory;
                if (memory != null && memory.Adjustments.ContainsKey(adjustmentName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Check to see if the any of the sides support the specified Audiology feature
        /// </summary>
        private bool SideSupportsAudiologyFeature(AudiologyFeature feature, Side side)
        {
            // Same any-side rule as above, but checks the instrument's feature set, skipping sides
            // without an instrument.
            foreach (var currentSide in side.GetSingleSideIterator())
            {
                var instrument = GetInstrument(currentSide)?.Instrument;
                if (instrument != null && instrument.Has(feature))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool IsFeatureAvailable(AdjustmentClassType classType)
        {
            // True when any single side of SupportedSide has both an instrument and a current
            // memory whose adjustments contain the name mapped from the class type for that
            // memory's parent instrument. The TransientNoiseReduction class is reported
            // unavailable on a side whose instrument has that audiology feature.
            return SupportedSide.GetSingleSideIterator().Any(side =>
            {
                var instrument = GetInstrument(side);
                var memory = instrument?.CurrentMemory;
                if (instrument?.Instrument == null || memory == null)
                {
                    return false;
                }
                if (classType == AdjustmentClassType.TransientNoiseReduction
                    && instrument.Instrument.Has(AudiologyFeature.TransientNoiseReduction))
                {
                    return false;
                }
                return memory.Adjustments.ContainsKey(classType.ToAdjustmentName(memory.ParentInstrument));
            });
        }

        protected virtual void CreateComfortClassViewModels()
        {
            // Create the ComfortClasses for the AcousticAnalyzer
            if (ComfortClasses != null && ComfortClasses.Any())
            {
                return;//it doesn't need to be recreated
            }

            var comfortClasses = new ComfortClassesViewModel();

            // The order of these checks fixes the row order; SMNR and Quiet get no ear-to-ear
            // type, and SMNR also gets no time type.
            if (IsFeatureAvailable(AdjustmentClassType.SMNR))
            {
                comfortClasses.Add(new ComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.SMNR,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText = _wtsp.GetWinningTranslatedSynonym(Synonyms.Noise),
                    RowHeaderText = _wtsp.GetWinningTranslatedSynonym(Synonyms.Noise),
                    AllowCustomMemories = DisplayCustomMemories
                });
            }

            if (IsFeatureAvailable(AdjustmentClassType.Quiet))
            {
                comfortClasses.Add(new ComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Quiet,
                    TimeType = AdjustmentClassType.QuietTime,
                    SoundClassText = UITranslator.GetString(InspireStringKeys.QuietState),
                    RowHeaderText = UITranslator.GetString(InspireStringKeys.QuietState),
                    AllowCustomMemories = DisplayCustomMemories
                }
                );
            }

            if (IsFeatureAvailable(AdjustmentClassType.Wind))
            {
                comfortClasses.Add(new ComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Wind,
                    TimeType = AdjustmentClassType.WindTime,
                    EarToEarType = AdjustmentClassType.WindE2E,
                    SoundClassText = UITranslator.GetString(InspireStringKeys.WindState),
                    RowHeaderText = UITranslator.GetString(InspireStringKeys.WindState),
                    AllowCustomMemories = DisplayCustomMemories
                });
            }

            if (IsFeatureAvailable(AdjustmentClassType.Machine))
            {
                comfortClasses.Add(new ComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Machine,
                    TimeType = AdjustmentClassType.MachineTime,
                    EarToEarType = AdjustmentClassType.MachineE2E,
                    SoundClassText = UITranslator.GetString(InspireStringKeys.MachineState),
                    RowHeaderText = UITranslator.GetString(InspireStringKeys.MachineState),
                    AllowCustomMemories = DisplayCustomMemories
                });
            }

            // Assigned only after filling, so the setter raises a single notification for the
            // complete collection.
            ComfortClasses = comfortClasses;
        }

        protected virtual void CreateMusicViewModel()
        {
            // Check if the Music class exists  
            if (MusicClass != null)
            {
                return;
            }
            // The music row header uses the music environment string, while its sound class text
            // uses the music state string.
            if (IsMusicSupported)
            {
                // Add Music Class
                MusicClass = new ComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Music,
                    TimeType = AdjustmentClassType.None,
                    EarToEarType = AdjustmentClassType.MusicE2E,
                    SoundClassText = UITranslator.GetString(InspireStringKeys.MusicState),
                    RowHeaderText = UITranslator.GetString(InspireStringKeys.MusicEnvironment),
                    AllowCustomMemories = DisplayCustomMemories
                };
            }
        }

        protected virtual void CreateDirectionalityViewModel()
        {
            if (DirectionalityClass != null)
            {
                return;
            }
            // Uses SupportedSide, so the row is created even when the side with directionality is
            // not currently shown.
            if (IsDirectionalitySupported)
            {
                DirectionalityClass = new DirectionalityComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Directionality,
                    TimeType = AdjustmentClassType.None,
                    EarToEarType = AdjustmentClassType.DirectionalityE2E,
                    SoundClassText = _wtsp.GetWinningTranslatedSynonym(Synonyms.Speech),
                    RowHeaderText = UITranslator.GetString(InspireStringKeys.DirectionalityEnvironment),
                    AllowCustomMemories = DisplayCustomMemories
                };
            }
        }

        protected virtual void CreateSpatialHearingViewModel()
        {
            if (SpatialHearingClass != null)
            {
                return;
            }
            if (IsSpatialHearingSupported)
            {
                // Unlike the other classes, spatial hearing sets no time or ear-to-ear type and
                // uses an empty row header.
                SpatialHearingClass = new SpatialHearingComfortClassViewModel(_FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.SpatialHearing,
                    SoundClassText = UITranslator.GetString(InspireStringKeys.SpatialHearingState),
                    RowHeaderText = string.Empty,
                    AllowCustomMemories = DisplayCustomMemories
                };
            }
        }

        private void RefreshMemoryEnvironments()
        {
            // A new list is assigned at the end even when inactive, so an inactive view is left
            // with an empty list.
            var memoryEnvironments = new List<MemoryEnvironmentViewModel>();

            // Only update this when not refreshed since the Environment will change when the adjustments change.
            // Clearing the subscriptions prevents refreshing the list if this is called multiple times in rapid succession
            RefreshMemoryEventSubscriptions(false);

            // Handlers are reattached only while active, so an inactive instance keeps no memory
            // subscriptions after a refresh.
            if (IsActive)
            {
                bool isLeftIncluded = CurrentSide.IsSideIncluded(Side.Left);
                bool isRightIncluded = CurrentSide.IsSideIncluded(Side.Right);

                List<int> editableIndices;
                // With custom memories on, the list uses all editable indices from the fitting
                // instruments; otherwise only the instruments' visible indices. An excluded side
                // passes null.
                if (DisplayCustomMemories)
                {
                    editableIndices = MemoriesUtils.GetAllEditableMemoryIndicesForAllInstruments(
                        isRightIncluded ? _RightFI : null, isLeftIncluded ? _LeftFI : null);
                }
                else
                {
                    editableIndices = MemoriesUtils.GetVisibleMemoryIndicesForAllInstruments(
                        isRightIncluded ? _RightFI.Instrument : null, isLeftIncluded ? _LeftFI.Instrument : null);
                }

                foreach (int currentEnv in editableIndices)
                {
                    if (_RightFI.Instrument?.GetMemory(currentEnv) == null)
                    {
                        _LeftFI.Instrument?.GetMemory(currentEnv);
                    }

                    // MemoryIndex is one-based for display, so memory index 0 becomes "1".
                    var memEnv = new MemoryEnvironmentViewModel
                             {
                                 CurrentSide = CurrentSide,
                                 MemoryIndex = (currentEnv + 1).ToString(CultureInfo.CurrentCulture),
                             };

                    // Tooltips start empty and disabled, and nothing below enables them.
                    var cellViewModel = new AcousticAnalyzerCellViewModel
                                 {
                                     ToolTip = string.Empty,
                                     ToolTipEnabled = false,
                                     RightToolTip = string.Empty,
                                     RightToolTipEnabled = false,
                                     LeftToolTip = string.Empty,
                                     LeftToolTipEnabled = false,
                                 };

                    // Initialize display information to empty strings, and reset it in Right, Left and Binaural conditions.
                    string rightEnvironment = string.Empty;
                    // showRight stays true when right is excluded and turns false only when right
                    // is included but has no memory at this index; this flag, not inclusion, picks
                    // the binaural layout.
                    bool showRight = true;
                    if (isRightIncluded)
                    {
                        IMemory rightMem = _RightFI.Instrument.GetMemory(currentEnv);
                        if (rightMem != null)
                        {
                            // A custom memory shows the name of the custom memory currently loaded
                            // from the cloud for that side, instead of an environment name.
                            rightEnvironment = rightMem.IsCustomMemory ? _RightFI.CloudInformation.CurrentlyLoadedCustomMemoryName : rightMem.CurrentEnvironmentName;
                            // Auto-streaming is ORed across sides, while IsCustomMemory takes the
                            // last side read, so in binaural the left value replaces the right
                            // one.
                            memEnv.IsAutoStreamingMemory = memEnv.IsAutoStreamingMemory || rightMem.IsAutoStreamingMemory;
                            memEnv.IsCustomMemory = rightMem.IsCustomMemory;
                        }
                        else
                        {
                            showRight = false;
                        }
                        
                    }
                    
                    string leftEnvironment = string.Empty;
                    bool showLeft = true;
                    if (isLeftIncluded)
                    {
                        IMemory leftMem = _LeftFI.Instrument.GetMemory(currentEnv);
                        if (leftMem != null)
                        {
                            leftEnvironment = leftMem.IsCustomMemory ? _LeftFI.CloudInformation.CurrentlyLoadedCustomMemoryName : leftMem.CurrentEnvironmentName;
                            memEnv.IsAutoStreamingMemory = memEnv.IsAutoStreamingMemory || leftMem.IsAutoStreamingMemory;
                            memEnv.IsCustomMemory = leftMem.IsCustomMemory;
                        }
                        else
                        {
                            showLeft = false;
                        }
                        
                    }

                    // Example: right "A" and left "A" give ShowNormal with "A"; right "A" with no
                    // left memory gives ShowRightOnly; right "A" and left "B" give ShowMixed. With
                    // both memories missing, the two empty strings match and give ShowNormal with
                    // empty text.
                    if (CurrentSide == Side.Binaural)
                    {
                        // If the two sides have the same environment, it can be shown normally. Otherwise, we need to do more checks.
                        if (rightEnvironment == leftEnvironment)
                        {
                            // Show normally
                            cellViewModel.ShowNormal = true;
                            cellViewModel.Text = rightEnvironment;
                        }
                        else if (showRight && !showLeft)
                        {
                            cellViewModel.ShowRightOnly = true;
                            cellViewModel.RightText = rightEnvironment;
                        }
                        else if (!showRight && showLeft)
                        {
                            cellViewModel.ShowLeftOnly = true;
                            cellViewModel.LeftText = leftEnvironment;
                        }
                        else
                        {
                            // Both left and right environments are different and active.
                            cellViewModel.ShowMixed = true;
                            cellViewModel.RightText = rightEnvironment;
                            cellViewModel.LeftText = leftEnvironment;
                        }
                    }
                    else if (CurrentSide == Side.Right)
                    {
                        // A single side shows its own environment, which is empty when that side
                        // has no memory at this index.
                        cellViewModel.ShowNormal = true;
                        cellViewModel.Text = rightEnvironment;
                    }
                    else if (CurrentSide == Side.Left)
                    {
                        cellViewModel.ShowNormal = true;
                        cellViewModel.Text = leftEnvironment;
                    }

                    memEnv.CellViewModel = cellViewModel;
                    memoryEnvironments.Add(memEnv);
                }
                // Reattaches with the current side after the rebuild; the detach above used the
                // previously recorded side.
                RefreshMemoryEventSubscriptions(true);
            }

            MemoryEnvironments = memoryEnvironments;
            // Raised explicitly because MemoryEnvironments has a plain auto setter.
            OnPropertyChanged("MemoryEnvironments");
        }

        private void RefreshMemoryEventSubscriptions(bool subscribe)
        {
            // Attaching always uses CurrentSide and records it; detaching uses the recorded side
            // when there is one, else CurrentSide, and then clears the record. Example: handlers
            // attached while Right, user switches to Binaural, and detaching still removes only
            // the right memory and model handlers.
            Side side = subscribe || _subscribedSide == null ? CurrentSide : _subscribedSide.Value;
            _subscribedSide = subscribe ? CurrentSide : (Side?)null;
            bool isLeftIncluded = side.IsSideIncluded(Side.Left);
            bool isRightIncluded = side.IsSideIncluded(Side.Right);

            // Always uses all editable indices, whatever DisplayCustomMemories says, so handlers
            // can cover more memories than the list shows.
            List<int> editableIndices = MemoriesUtils.GetAllEditableMemoryIndicesForAllInstruments(isRightIncluded ? _RightFI : null, isLeftIncluded ? _LeftFI : null);

            foreach (int currentEnv in editableIndices)
            {
                if (isRightIncluded)
                {
                    var rightMem = _RightFI.Instrument.GetMemory(currentEnv);
                    if (rightMem != null)
                    {
                        if (subscribe)
                        {
                            rightMem.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
                            rightMem.EnabledChanged += Memory_EnabledChanged;
                        }
                        else
                        {
                            rightMem.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
                            rightMem.EnabledChanged -= Memory_EnabledChanged;
                        }
                    }
                }

                if (isLeftIncluded)
                {
                    var leftMem = _LeftFI.Instrument.GetMemory(currentEnv);
                    if (leftMem != null)
                    {
                        if (subscribe)
                        {
                            leftMem.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
                            leftMem.EnabledChanged += Memory_EnabledChanged;
                        }
                        else
                        {
                            leftMem.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
                            leftMem.EnabledChanged -= Memory_EnabledChanged;
                        }
                    }
                }
            }

            // Spatial hearing enabling is watched on the instrument model rather than on a memory,
            // so it is attached once per side, not per memory.
            if (isRightIncluded )
            {
                if (subscribe)
                {
                    _RightFI.Instrument.Model.SpatialHearingEnabledChanged += SpatialHearing_EnabledChanged;
                }
                else
                {
                    _RightFI.Instrument.Model.SpatialHearingEnabledChanged -= SpatialHearing_EnabledChanged;
                }
            }

            if (isLeftIncluded)
            {
                if (subscribe)
                {
                    _LeftFI.Instrument.Model.SpatialHearingEnabledChanged += SpatialHearing_EnabledChanged;
                }
                else
                {
                    _LeftFI.Instrument.Model.SpatialHearingEnabledChanged -= SpatialHearing_EnabledChanged;
                }
            }

            // The cloud custom-memory event is attached or detached on every call, regardless of
            // side.
            if (subscribe)
            {
                InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument += InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;
            }
            else
            {
                InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument -= InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;
            }
        }

        private void InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument(object sender, CustomMemoryLoadedIntoCurrentInstrumentEventArgs e)
        {
            // Re-runs creation so classes that the newly loaded memory adds are created, and every
            // existing class is switched on again; then adjustments and the environment list are
            // rebuilt.
            CreateChildViewModels();
            RefreshAdjustmentViewModels();
        }

        protected virtual void Memory_EnabledChanged(object sender, EventArgs e)
        {
            // An enabled change on any subscribed memory refreshes every class row that exists,
            // not only those tied to that memory.
            foreach(ComfortClassViewModel c in ComfortClasses)
            {
                c.RefreshForMemoryEnabledChange();
            }
            if (MusicClass != null)
            {
                MusicClass.RefreshForMemoryEnabledChange();
            }
            if (DirectionalityClass != null)
            {
                DirectionalityClass.RefreshForMemoryEnabledChange();
            }
            if (SpatialHearingClass != null)
            {
                SpatialHearingClass.RefreshForMemoryEnabledChange();
            }
        }

        private void SpatialHearing_EnabledChanged(object sender, EventArgs e)
        {
            // A model-level spatial hearing change concerns only the spatial hearing row.
            if (SpatialHearingClass != null)
            {
                SpatialHearingClass.RefreshForMemoryEnabledChange();
            }
        }

        protected virtual void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newenvironment, MemoryEnvironment oldenvironment)
        {
            // An environment change on any subscribed memory rebuilds the whole list, which also
            // detaches and reattaches every handler.
            RefreshMemoryEnvironments();
        }
    }
}
