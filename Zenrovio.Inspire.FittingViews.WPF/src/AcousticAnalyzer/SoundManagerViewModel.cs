/*
 * Builds and keeps the rows of the sound manager screen as a MEF export; NonShared means each
 * import gets its own instance. Two lists are built, each row only when the fitted instrument
 * reports that feature available: sound enhancement rows (binaural noise reduction, monaural noise
 * reduction, quiet) and comfort rows (transient noise reduction, wind, machine, music). Activation
 * builds the lists once, marks the sound enhancement rows active and then announces the settings
 * count, which is read from the monaural noise reduction row. Deactivation marks those rows
 * inactive again. Memory enable and environment events refresh the sound enhancement rows before
 * the base class handles them.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
    using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// Encapsulates UI logic for AAT Comfort classes.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SoundManagerViewModel : AcousticAnalyzerViewModel
    {
        #region ViewModel Bound Properties

        /// <summary>
        /// Backing store for <see cref="SoundEnhancementClasses"/>.
        /// </summary>
        private SoundEnhancementClassesViewModel _soundEnhancementClasses;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundManagerViewModel"/> class.
        /// </summary>
        /// <param name="wtsp">A reference to the WTSP.</param>
        /// <param name="context">Handle to the fitting session.</param>
        [ImportingConstructor]
        public SoundManagerViewModel(IWinningTranslatedSynonymProvider wtsp,
                               IFittingViewModelContext context)
            : base(wtsp, context)
        {
            // The delegate picks the sound enhancement details entry from the navigation commands;
            // GetNavigationCommand turns it into the command the view binds to.
            this.EditSoundEnhancementDetailsCommand = GetNavigationCommand(delegate(INavigationCommands commands) { return commands.NavigateToSoundEnhancementDetails; });
        }

        #endregion

        #region Public Command Properties

        /// <summary>
        /// Gets the command to edit sound enhancement details.
        /// </summary>
        public ICommand EditSoundEnhancementDetailsCommand { get; private set; }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the collection of Sound Enhancement classes.
        /// </summary>
        public SoundEnhancementClassesViewModel SoundEnhancementClasses
        {
            get
            {
                return this._soundEnhancementClasses;
            }

            set
            {
                // Compares references, so setting the same collection again raises no
                // PropertyChanged and bindings are not refreshed.
                if (this._soundEnhancementClasses != value)
                {
                    this._soundEnhancementClasses = value;
                    // The name must match the property name exactly, or bindings to
                    // SoundEnhancementClasses will not update.
                    this.OnPropertyChanged("SoundEnhancementClasses");
                }
            }
        }

        /// <summary>
        /// If the feature is supported, get the number of Sound Enhancement options supported. Otherwise return zero.
        /// </summary>
        public int SoundEnhancementClassSettingsCount
        {
            get
            {
                // Zero means "no options", so the view can hide the control without touching the
                // class list.
                if (!this.IsSoundEnhancementSupported)
                {
                    return 0;
                }
                else if (!this.CurrentSide.IsSideIncluded(Side.Right))
                {
                    // With no right side in the fitting, the left ear's range is used. The first
                    // adjustment row of the monaural noise reduction class supplies it, and one is
                    // added to the maximum: a maximum of 3 gives a count of 4.
                    return this.SoundEnhancementClasses.FirstOrDefault(c => c.ClassType == AdjustmentClassType.MonauralNoiseReduction).ComfortClassAdjustments[0].LeftAdjustment.Maximum + 1;
                }
                else
                {
                    // Whenever the right side is included, binaural fittings too, the right ear's
                    // maximum decides the count, again plus one.
                    return this.SoundEnhancementClasses.FirstOrDefault(c => c.ClassType == AdjustmentClassType.MonauralNoiseReduction).ComfortClassAdjustments[0].RightAdjustment.Maximum + 1;
                }
            }
        }

        /// <summary>
        /// Gets an indication if ear-to-ear syncing is supported by any of the sound manager options.
        /// </summary>
        public override bool IsEarToEarSupported
        {
            get
            {
                foreach (SoundEnhancementClassViewModel soundEnhancementClass in this.SoundEnhancementClasses)
                {
                    // One row that supports ear-to-ear syncing or is binaural-only is enough to
                    // return true, and the loop stops there. The base answer is asked only when no
                    // sound enhancement row qualifies.
                    if (soundEnhancementClass.IsEarToEarSupported || soundEnhancementClass.IsBinauralOnlyFeature) return true;
                }

                return base.IsEarToEarSupported;
            }
        }

        /// <summary>
        /// If the feature is supported, get the number of music options supported. Otherwise return zero.
        /// </summary>
        public override int MusicClassSettingsCount
        {
            get
            {
                // Music is offered here as a comfort class row, and CreateMusicViewModel builds
                // nothing, so no separate music option count is reported.
                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Sound Enhancement is supported.
        /// </summary>
        public bool IsSoundEnhancementSupported
        {
            get
            {
                return this.IsFeatureAvailable(AdjustmentClassType.MonauralNoiseReduction);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Set class state.
        /// </summary>
        protected override void SetActive()
        {
            // Runs first because the count raised on the next line reads SoundEnhancementClasses;
            // announcing it before the list exists would give bindings a stale value.
            this.CreateChildViewModels();
            // The count has no setter, so this is the only change notice for it; it is raised on
            // each activation because the side or the available features may differ.
            this.RaisePropertyChanged("SoundEnhancementClassSettingsCount");
            base.SetActive();
        }

        /// <summary>
        /// Set class state.
        /// </summary>
        protected override void SetInactive()
        {
            // The rows are deactivated but kept in the list, so the next SetActive reuses the same
            // instances instead of rebuilding them.
            foreach (SoundEnhancementClassViewModel viewModel in SoundEnhancementClasses)
            {
                viewModel.IsActive = false;
            }

            base.SetInactive();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Create and cache child viewmodels.
        /// </summary>
        protected override void CreateChildViewModels()
        {
            // Building comes first so the activation loop below always has the current rows to go
            // through.
            this.CreateSoundEnhancementClassViewModels();
            foreach (SoundEnhancementClassViewModel viewModel in SoundEnhancementClasses)
            {
                // Only sound enhancement rows are switched here; comfort rows are left to the base
                // class.
                viewModel.IsActive = true;
            }
            base.CreateChildViewModels();
        }

        /// <summary>
        /// Create a collection of SoundEnhancementClassViewModels from this Instrument
        /// </summary>
        private void CreateSoundEnhancementClassViewModels()
        {
            // Returns early only when the list already has at least one row. A null or empty list
            // is rebuilt, so a fitting with none of the three features rebuilds an empty list on
            // each activation.
            if (this.SoundEnhancementClasses?.Any() == true)
            {
                return;
            }

            // Rows are added in a fixed order, binaural noise reduction, monaural noise reduction,
            // then quiet, and this order is the order of the list.
            SoundEnhancementClassesViewModel comfortClassesColl = new SoundEnhancementClassesViewModel();

            if (this.IsFeatureAvailable(AdjustmentClassType.BinauralNoiseReduction))
            {
                // Only this row gets the frequency lowering conflict prompt setting and a
                // different row type; it has no time constant because TimeType is None.
                comfortClassesColl.Add(new BinauralNoiseReductionClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.BinauralNoiseReduction,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Binaural_Noise_Reduction_Txt),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Binaural_Noise_Reduction_Txt),
                    AllowCustomMemories = this.DisplayCustomMemories,
                    PromptForFrequencyLoweringBnrConflict = PromptForFrequencyLoweringBnrConflict
                });
            }

            if (this.IsFeatureAvailable(AdjustmentClassType.MonauralNoiseReduction))
            {
                // This row is also what SoundEnhancementClassSettingsCount looks up by ClassType,
                // so the count is meaningful only when this feature is available.
                comfortClassesColl.Add(new SoundEnhancementClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.MonauralNoiseReduction,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Monaural_Noise_Reduction_Txt),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Monaural_Noise_Reduction_Txt),
                    AllowCustomMemories = this.DisplayCustomMemories,
                });
            }

            if (this.IsFeatureAvailable(AdjustmentClassType.Quiet))
            {
                // Quiet is the only sound enhancement row with a time constant, given through
                // QuietTime.
                comfortClassesColl.Add(new SoundEnhancementClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Quiet,
                    TimeType = AdjustmentClassType.QuietTime,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Quiet_Txt),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Quiet_Txt),
                    AllowCustomMemories = this.DisplayCustomMemories,
                });
            }

            // Assigned once the list is complete, so a single change notice reaches the view with
            // every row already present.
            this.SoundEnhancementClasses = comfortClassesColl;
        }

        /// <summary>
        /// Create a collection of ComfortClassViewModels from this Instrument
        /// </summary>
        protected override void CreateComfortClassViewModels()
        {
            // Same reuse rule as the sound enhancement list: a non-empty comfort list is kept, and
            // a null or empty one is rebuilt.
            if (this.ComfortClasses?.Any() == true)
            {
                return;
            }

            // Comfort rows are added in the order transient noise reduction, wind, machine, music.
            ComfortClassesViewModel comfortClassesColl = new ComfortClassesViewModel();

            if (this.IsFeatureAvailable(AdjustmentClassType.TransientNoiseReduction))
            {
                // Transient noise reduction has neither a time constant nor an ear-to-ear setting,
                // so both types are None.
                comfortClassesColl.Add(new ComfortClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.TransientNoiseReduction,
                    TimeType = AdjustmentClassType.None,
                    EarToEarType = AdjustmentClassType.None,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_TNR_Txt),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_TNR_Txt),
                    AllowCustomMemories = this.DisplayCustomMemories
                });
            }

            if (this.IsFeatureAvailable(AdjustmentClassType.Wind))
            {
                // Wind has both a time constant (WindTime) and an ear-to-ear setting (WindE2E).
                comfortClassesColl.Add(new ComfortClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Wind,
                    TimeType = AdjustmentClassType.WindTime,
                    EarToEarType = AdjustmentClassType.WindE2E,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Wind_Txt),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Wind_Txt),
                    AllowCustomMemories = this.DisplayCustomMemories
                });
            }

            if (this.IsFeatureAvailable(AdjustmentClassType.Machine))
            {
                // Machine is set up like wind, with its own time constant and ear-to-ear types.
                comfortClassesColl.Add(new ComfortClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Machine,
                    TimeType = AdjustmentClassType.MachineTime,
                    EarToEarType = AdjustmentClassType.MachineE2E,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Machine_Txt),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SoundListPop_Comfort_Machine_Txt),
                    AllowCustomMemories = this.DisplayCustomMemories
                });
            }

            if (this.IsFeatureAvailable(AdjustmentClassType.Music))
            {
                // Music has an ear-to-ear setting but no time constant.
                comfortClassesColl.Add(new ComfortClassViewModel(this._FittingViewModelContext)
                {
                    ClassType = AdjustmentClassType.Music,
                    TimeType = AdjustmentClassType.None,
                    EarToEarType = AdjustmentClassType.MusicE2E,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingApp_MusicClass),
                    RowHeaderText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingApp_MusicClass),
                    AllowCustomMemories = this.DisplayCustomMemories,
                });
            }

            // Replacing the whole collection, rather than filling the old one, lets the base
            // property's change notice reach the bindings.
            this.ComfortClasses = comfortClassesColl;
        }

        /// <summary>
        /// Create a MusicViewModel from this Instrument. This method stub is required for virtual override.
        /// </summary>
        protected override void CreateMusicViewModel()
        {
        }

        /// <summary>
        /// Notify UI of incoming event.
        /// </summary>
        /// <param name="sender">Memory object.</param>
        /// <param name="e">Incoming event parameters.</param>
        protected override void Memory_EnabledChanged(object sender, EventArgs e)
        {
            // Handle sound enabled states here first.
            foreach (SoundEnhancementClassViewModel soundEnhancementClassViewModel in this.SoundEnhancementClasses)
            {
                // Sound enhancement rows are not handled by the base class, so they are refreshed
                // here before the base updates its own rows.
                soundEnhancementClassViewModel.RefreshForMemoryEnabledChange();
            }

            // The base handler runs last, after every sound enhancement row already reflects the
            // new enabled state.
            base.Memory_EnabledChanged(sender, e);
        }

        /// <summary>
        /// Notify UI of incoming event.
        /// </summary>
        /// <param name="memory">The incoming memory object.</param>
        /// <param name="newenvironment">New environment.</param>
        /// <param name="oldenvironment">Old environment.</param>
        protected override void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newenvironment, MemoryEnvironment oldenvironment)
        {
            // Handle sound enabled states here first.
            foreach (SoundEnhancementClassViewModel soundEnhancementClassViewModel in this.SoundEnhancementClasses)
            {
                // A change of environment is handled like a change of enabled state: each sound
                // enhancement row refreshes the same way.
                soundEnhancementClassViewModel.RefreshForMemoryEnabledChange();
            }

            // Called after the refresh so the base class works with rows that are already up to
            // date.
            base.Memory_MemoryEnvironmentChanged(memory, newenvironment, oldenvironment);
        }

        #endregion
    }
}
