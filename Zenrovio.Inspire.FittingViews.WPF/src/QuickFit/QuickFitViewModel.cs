/*
 * Backs a quick-fit screen of binaural up/down adjustments and the labels around them. Each static
 * delegate picks one named multi-adjustment out of a memory, and RefreshAdjustmentViewModels hands
 * it to the base class to build or refresh the matching view-model property. The label properties
 * switch between music wording and default wording through IsCurrentMemorySetToMusic. SetActive
 * subscribes to memory index and memory environment events and SetInactive removes them; those
 * events and side changes re-raise the labels. The hover methods turn an adjustment into band
 * names and band indices for the visual cues service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.ExperienceManager;
using Zenrovio.Inspire.FittingViews.WPF.SelfLearning;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.QuickFit
{
    /// <summary>
    /// NonShared means the container creates a new instance for every import instead of handing out
    /// one shared object.
    /// </summary>
    [Export()]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class QuickFitViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Assigned once in the constructor and used only by the hover methods to push highlighted
        /// band indices.
        /// </summary>
        private IVisualCuesMediatorService _visualCuesMediatorService;

        /// <summary>
        /// Each delegate reads one entry of the memory's MultiAdjustments by a fixed key.
        /// RefreshAdjustmentViewModels passes the delegate rather than an adjustment, so the base
        /// class can look it up in whatever memory it is handling.
        /// </summary>
        public static GetUpDownAdjustment GetHighFrequencyGainAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["HighFrequencyGain"];
        };

        public static GetUpDownAdjustment GetLowFrequencyGainAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["LowFrequencyGain"];
        };

        public static GetUpDownAdjustment GetOverallGainAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["OverallGain"];
        };

        public static GetUpDownAdjustment GetMaxOutputAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["OverallMaxOutput"];
        };

        /// <summary>
        /// The occlusion control reads the "UltraLowFrequencyGain" entry; the key differs from the
        /// property name.
        /// </summary>
        public static GetUpDownAdjustment GetOcclusionControlAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["UltraLowFrequencyGain"];
        };

        public static GetUpDownAdjustment GetGainForSoftMusicAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["GainForSoftMusic"];
        };

        public static GetUpDownAdjustment GetBassAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["BassMusicEq"];
        };

        public static GetUpDownAdjustment GetMidAdjustment = delegate (IMemory mem)
        {
            return mem.MultiAdjustments["MidMusicEq"];
        };

        public static GetUpDownAdjustment GetTrebleAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["TrebleMusicEq"];
        };
        public static GetUpDownAdjustment GetGainForLoudMusicAdjustment = delegate(IMemory mem)
        {
            return mem.MultiAdjustments["GainForLoudMusic"];
        };

        /// <summary>
        /// Private setters: only RefreshAdjustmentViewModels replaces these, and it raises a change
        /// notification for each afterwards.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel HighFrequencyGainAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel LowFrequencyGainAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel MaxOutputAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel OcclusionControlAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel OverallGainAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel GainForSoftMusicAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel GainForLoudMusicAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel BassAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel MidAdjustment { get; private set; }
        public UpDownBinauralAdjustmentViewModel TrebleAdjustment { get; private set; }

        /// <summary>
        /// Property imports are filled by the container after the importing constructor returns, so
        /// they must not be used inside the constructor.
        /// </summary>
        [Import]
        public AFIViewModel AFIViewModel { get; private set; }
        [Import]
        public SelfCheckViewModel SelfCheckViewModel { get; private set; }
        [Import]
        public LaunchExperienceManagerViewModel LaunchExperienceManagerViewModel { get; private set; }
        [Import]
        public CompressionSubjectiveSpaceLaunchButtonViewModel SubjectiveSpaceLaunchButtonViewModel { get; private set; }
        [Import]
        public LaunchSelfLearningViewModel LaunchSelfLearningViewModel { get; private set; }
        [Import]
        public IPendingNavigationStateService PendingNavigationStateService { get; private set; }
        [Import]
        public INavigationCommands NavCommands { get; private set; }
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }
        [Import]
        public IMemoryEnvironmentProvider MemoryEnvironmentProvider { get; set; }
        [Import]
        public IFittingViewModelContext FittingViewModelContext { get; set; }

        /// <summary>
        /// True when at least one included side has an instrument that supports the music-joy
        /// environment feature, has a memory at the current index, and that memory's environment is
        /// Music. For example, with only the left side included and left memory 2 set to Music, the
        /// result is true whatever the right instrument holds. The Count check keeps an index past
        /// the last memory from reaching the indexer.
        /// </summary>
        public bool IsCurrentMemorySetToMusic
        {
            get
            {
                IAudiologyInstrument leftInstrument = _LeftFI.Instrument;
                IAudiologyInstrument rightInstrument = _RightFI.Instrument;
                int currentIndex = CurrentMemoryIndexProvider.CurrentMemoryIndex;

                return (CurrentSide.IsSideIncluded(Side.Left) && leftInstrument != null && leftInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DefaultMemoryEnvironmentMusicJoy) &&
                        leftInstrument.Memories.Count > currentIndex && leftInstrument.Memories[currentIndex].MemoryEnvironment == MemoryEnvironment.Music) || 
                       (CurrentSide.IsSideIncluded(Side.Right) && rightInstrument != null && rightInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DefaultMemoryEnvironmentMusicJoy) &&
                        rightInstrument.Memories.Count > currentIndex && rightInstrument.Memories[currentIndex].MemoryEnvironment == MemoryEnvironment.Music);
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison with the translator context's target audience string.
        /// </summary>
        public bool IsPelvitix
        {
            get
            {
                return UITranslator.Context.targetAudience == "Pelvitix";
            }
        }

        /// <summary>
        /// These label getters are recomputed on every read, so the view only shows new text when
        /// UpdateLabels or SetActive raises their change notifications.
        /// </summary>
        public string OcclusionSoftLabel
        {
            get
            {
                return IsCurrentMemorySetToMusic ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_RIC_LOW_LABEL) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_OCCLUSION_SOFT);
            }
        }

        public string LowLabel
        {
            get
            {
                return IsCurrentMemorySetToMusic ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_BASS) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_LOW);
            }
        }

        public string GainMidLabel
        {
            get
            {
                return IsCurrentMemorySetToMusic ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_MID) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_GAIN_MID);
            }
        }

        public string HighLabel
        {
            get
            {
                return IsCurrentMemorySetToMusic ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_TREBLE) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_CCG_HIGH);
            }
        }

        public string MaxOutputLoudLabel
        {
            get
            {
                return IsCurrentMemorySetToMusic ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_LOUD) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_MAX_OUTPUT_LOUD);
            }
        }

        private bool _IsExperienceManagerPopupShowing;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so setting the same value
        /// twice gives one notification.
        /// </summary>
        public bool IsExperienceManagerPopupShowing
        {
            get
            {
                return _IsExperienceManagerPopupShowing;
            }
            set
            {
                if (_IsExperienceManagerPopupShowing != value)
                {
                    _IsExperienceManagerPopupShowing = value;
                    RaisePropertyChanged(() => IsExperienceManagerPopupShowing);
                }
            }
        }
        /// <summary>
        /// Sentinel compared by reference in SetActive; a pending navigation state equal to this
        /// object opens the experience manager popup.
        /// </summary>
        public static object ShowExperienceManagerNavigationState = new object();

        private DelegateCommand _navToFineTuningCommand;
        /// <summary>
        /// Created lazily once and reused. Executing it records the quick-fit/fine-tuning toggle
        /// with isQuickFit false, then runs the shared fine-tuning header navigation command.
        /// </summary>
        public DelegateCommand NavToFineTuningCommand
        {
            get
            {
                return _navToFineTuningCommand ?? (_navToFineTuningCommand = new DelegateCommand(obj =>
                    {
                        DataTracking.TrackData.TrackQuickFitFTToggle(isQuickFit: false);
                        NavCommands.NavigateToFineTuningHeader.Execute(null);
                    }));
            }
        }

        /// <summary>
        /// Constant values; NullCommand and SetActive raise change notifications for them so that
        /// bindings on them are evaluated again.
        /// </summary>
        public bool AlwaysTrue
        {
            get
            {
                return true;
            }
        }

        public bool AlwaysFalse
        {
            get
            {
                return false;
            }
        }
        private DelegateCommand _nullCommand;
        /// <summary>
        /// Its action only raises the AlwaysTrue and AlwaysFalse notifications; it changes no
        /// state.
        /// </summary>
        public DelegateCommand NullCommand
        {
            get
            {
                return _nullCommand ?? (_nullCommand = new DelegateCommand(obj =>
                {
                    FireAlwaysTrueFalsePropertyChangedEvents();
                }));
            }
        }


        private void FireAlwaysTrueFalsePropertyChangedEvents()
        {
            RaisePropertyChanged(() => AlwaysFalse);
            RaisePropertyChanged(() => AlwaysTrue);
        }
        

        public ICommand InformationCommand { get; private set; }

        /// <summary>
        /// Importing constructor: the context goes to the base class, and InformationCommand is
        /// built here so it exists before any binding reads it.
        /// </summary>
        [ImportingConstructor]
        public QuickFitViewModel(IFittingViewModelContext context, IVisualCuesMediatorService visualCuesMediatorService) : base(context)
        {
            _visualCuesMediatorService = visualCuesMediatorService;
            InformationCommand = new DelegateCommand(new Action<object>(ExecuteInformation));
        }
        
        /// <summary>
        /// Replaces each "{0}" in the translated text with a line break, then shows it with an
        /// empty caption, an OK button and an information icon.
        /// </summary>
        private void ExecuteInformation(object parameter)
        {
            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_QUICKFIT_USER_INFORMATION).Replace("{0}", Environment.NewLine), string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
        }

        /// <summary>
        /// The base refresh runs first. Each call receives the current instance and assigns back
        /// whatever RefreshAdjustmentViewModel returns. All notifications are raised only after
        /// every property is assigned, so no handler sees a half-refreshed set.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            this.HighFrequencyGainAdjustment = RefreshAdjustmentViewModel(this.HighFrequencyGainAdjustment, GetHighFrequencyGainAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_HI_FREQ_GAIN), true);
            this.LowFrequencyGainAdjustment = RefreshAdjustmentViewModel(this.LowFrequencyGainAdjustment, GetLowFrequencyGainAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_LO_FREQ_GAIN), true);
            this.OverallGainAdjustment = RefreshAdjustmentViewModel(this.OverallGainAdjustment, GetOverallGainAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_OVERALL_GAIN), true);
            this.MaxOutputAdjustment = RefreshAdjustmentViewModel(this.MaxOutputAdjustment, GetMaxOutputAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_MAX_OUTPUT), true);
            this.OcclusionControlAdjustment = RefreshAdjustmentViewModel(this.OcclusionControlAdjustment, GetOcclusionControlAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.LBL_OCCLUSION_CONTROL), true);
            this.GainForSoftMusicAdjustment = RefreshAdjustmentViewModel(this.GainForSoftMusicAdjustment, GetGainForSoftMusicAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_GSOFT), true);
            this.GainForLoudMusicAdjustment = RefreshAdjustmentViewModel(this.GainForLoudMusicAdjustment, GetGainForLoudMusicAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_GLOUD), true);
            this.BassAdjustment = RefreshAdjustmentViewModel(this.BassAdjustment, GetBassAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_BASS), true);
            this.MidAdjustment = RefreshAdjustmentViewModel(this.MidAdjustment, GetMidAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_MID), true);
            this.TrebleAdjustment = RefreshAdjustmentViewModel(this.TrebleAdjustment, GetTrebleAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ForFuturePurposes_TREBLE), true);
            this.RaisePropertyChanged(() => HighFrequencyGainAdjustment);
            this.RaisePropertyChanged(() => LowFrequencyGainAdjustment);
            this.RaisePropertyChanged(() => OverallGainAdjustment);
            this.RaisePropertyChanged(() => MaxOutputAdjustment);
            this.RaisePropertyChanged(() => OcclusionControlAdjustment);
            this.RaisePropertyChanged(() => GainForSoftMusicAdjustment);
            this.RaisePropertyChanged(() => GainForLoudMusicAdjustment);
            this.RaisePropertyChanged(() => BassAdjustment);
            this.RaisePropertyChanged(() => MidAdjustment);
            this.RaisePropertyChanged(() => TrebleAdjustment);
        }

        /// <summary>
        /// Subscriptions added here are removed in SetInactive. If SetActive ran twice without
        /// SetInactive between them, each handler would be attached twice and UpdateLabels would
        /// run twice per event. The label notifications at the end make the text match the current
        /// memory and side at activation, because events fired while inactive were not heard.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            // With a null service the null-conditional yields null, which never equals the
            // sentinel, so the popup stays closed.
            if (PendingNavigationStateService?.PendingNavigationState == QuickFitViewModel.ShowExperienceManagerNavigationState)
            {
                IsExperienceManagerPopupShowing = true;
            }
            FireAlwaysTrueFalsePropertyChangedEvents();
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            RaisePropertyChanged(() => OcclusionSoftLabel);
            RaisePropertyChanged(() => LowLabel);
            RaisePropertyChanged(() => GainMidLabel);
            RaisePropertyChanged(() => HighLabel);
            RaisePropertyChanged(() => MaxOutputLoudLabel);
            RaisePropertyChanged(() => IsCurrentMemorySetToMusic);
        }

        /// <summary>
        /// Removes exactly the handlers added in SetActive, so an inactive view model does not
        /// react to memory changes.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            MemoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
        }

        private void MemoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            UpdateLabels();
        }

        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            UpdateLabels();
        }

        /// <summary>
        /// A side change alters which instruments IsCurrentMemorySetToMusic examines, so the labels
        /// are raised again.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            UpdateLabels();
        }

        /// <summary>
        /// Raises the music flag and every label that depends on it; the getters recompute from the
        /// current instruments on the next read.
        /// </summary>
        private void UpdateLabels()
        {
            RaisePropertyChanged(() => IsCurrentMemorySetToMusic);
            RaisePropertyChanged(() => OcclusionSoftLabel);
            RaisePropertyChanged(() => LowLabel);
            RaisePropertyChanged(() => GainMidLabel);
            RaisePropertyChanged(() => HighLabel);
            RaisePropertyChanged(() => MaxOutputLoudLabel);
        }

        /// <summary>
        /// Works out the band names and the index list once, then calls the service once per band
        /// name with the same indices and the current side. For example, the low-frequency
        /// adjustment on a 10-band instrument that is not pre-Kiev sends indices 0 to 3 under each
        /// of "GSoft", "Band" and "GLoud".
        /// </summary>
        internal void UpdateHoverState(UpDownBinauralAdjustmentViewModel adj)
        {
            List<string> bands = GetBandsFromAdjustment(adj);
            List<int> indices = GetIndicesFromAdjustment(adj);
            bands.ForEach((string band) =>
            {
                _visualCuesMediatorService.SetHoveredAdjustmentIndices(band, CurrentSide, indices);
            });
        }

        /// <summary>
        /// Reference comparison: only the exact MaxOutputAdjustment instance maps to "MaxOutput";
        /// any other adjustment, including null, gets the three other names.
        /// </summary>
        private List<string> GetBandsFromAdjustment(UpDownBinauralAdjustmentViewModel adj)
        {
            return adj != MaxOutputAdjustment ? new List<string> { "GSoft", "Band", "GLoud" } : new List<string> { "MaxOutput" };
        }

        /// <summary>
        /// Picks indices by adjustment, firmware family and band count; Enumerable.Range(start,
        /// count) gives count consecutive indices from start. A band count not listed under an
        /// adjustment falls through to the later checks, which do not match it, and ends at the
        /// empty list.
        /// </summary>
        private List<int> GetIndicesFromAdjustment(UpDownBinauralAdjustmentViewModel adj)
        {
            // The band count comes from the current memory of the instrument
            // GetACurrentFittingInstrument returns, so one side's count stands for the hover on
            // both.
            int bandCount = GetACurrentFittingInstrument().CurrentMemory.Bands.Count;
            bool isPreKievInstrument = IsPreKievInstrument();
            // The occlusion control covers only the lowest band or two: index 0 on 4 bands,
            // indices 0 and 1 on the other listed counts.
            if (adj == OcclusionControlAdjustment && isPreKievInstrument)
            {
                switch (bandCount)
                {
                    case 4:
                        return Enumerable.Range(0, 1).ToList();
                    case 6:
                    case 8:
                    case 12:
                    case 16:
                        return Enumerable.Range(0, 2).ToList();
                }
            }
            else if (adj == OcclusionControlAdjustment && !isPreKievInstrument)
            {
                switch (bandCount)
                {
                    case 10:
                    case 12:
                    case 16:
                    case 20:
                    case 24:
                        return Enumerable.Range(0, 2).ToList();
                }
            }
            // For pre-Kiev instruments the low range meets the high range: 8 bands give low 0 to 3
            // and high 4 to 7. With 12 bands, low is 0 to 3 and high is 4 to 11, so together they
            // cover every band.
            if (adj == LowFrequencyGainAdjustment && isPreKievInstrument)
            {
                switch (bandCount)
                {
                    case 4:
                        return Enumerable.Range(0, 2).ToList();
                    case 6:
                        return Enumerable.Range(0, 3).ToList();
                    case 8:
                    case 12:
                    case 16:
                        return Enumerable.Range(0, 4).ToList();
                }
            }
            else if (adj == LowFrequencyGainAdjustment && !isPreKievInstrument)
            {
                // For other firmware the low range is 0 to 3 on 10 bands and 0 to 5 on larger
                // counts, and the high range starts at 4 or 6 to match.
                switch (bandCount)
                {
                    case 10:
                        return Enumerable.Range(0, 4).ToList();
                    case 12:
                    case 16:
                    case 20:
                    case 24:
                        return Enumerable.Range(0, 6).ToList();
                }
            }
            // Range(start, count) here is bandCount minus start long, so the range ends at the
            // last band: Range(4, 12) on 16 bands yields 4 to 15.
            if (adj == HighFrequencyGainAdjustment && isPreKievInstrument)
            {
                switch (bandCount)
                {
                    case 4:
                        return Enumerable.Range(2, 2).ToList();
                    case 6:
                        return Enumerable.Range(3, 3).ToList();
                    case 8:
                        return Enumerable.Range(4, 4).ToList();
                    case 12:
                        return Enumerable.Range(4, 8).ToList();
                    case 16:
                        return Enumerable.Range(4, 12).ToList();
                }
            }
            else if (adj == HighFrequencyGainAdjustment && !isPreKievInstrument)
            {
                // Same rule for other firmware: Range(6, 18) on 24 bands yields 6 to 23,
                // continuing where the low range 0 to 5 stops.
                switch (bandCount)
                {
                    case 10:
                        return Enumerable.Range(4, 6).ToList();
                    case 12:
                        return Enumerable.Range(6, 6).ToList();
                    case 16:
                        return Enumerable.Range(6, 10).ToList();
                    case 20:
                        return Enumerable.Range(6, 14).ToList();
                    case 24:
                        return Enumerable.Range(6, 18).ToList();
                }
            }
            // Overall gain and maximum output highlight every band from 0 to bandCount minus 1.
            if (adj == OverallGainAdjustment)
            {
                return Enumerable.Range(0, bandCount).ToList();
            }
            if (adj == MaxOutputAdjustment)
            {
                return Enumerable.Range(0, bandCount).ToList();
            }
            // Reached for any other adjustment or an unlisted band count; the service then
            // receives no indices.
            return new List<int>();
        }

        /// <summary>
        /// Only Tesla and Tatra firmware count as pre-Kiev; every other firmware value uses the
        /// second set of band tables.
        /// </summary>
        internal bool IsPreKievInstrument()
        {
            var firmware = GetACurrentFittingInstrument().Instrument.Definition.AudiologyInstrumentConfig.Firmware;
            return firmware == Firmware.Tesla || firmware == Firmware.Tatra;
        }

        /// <summary>
        /// Sends an empty index list for the current side under the "Opal2All" key instead of
        /// clearing each band name separately.
        /// </summary>
        internal void ClearHoverState()
        {
            _visualCuesMediatorService.SetHoveredAdjustmentIndices("Opal2All", CurrentSide, new List<int>());
        }
    }
}
