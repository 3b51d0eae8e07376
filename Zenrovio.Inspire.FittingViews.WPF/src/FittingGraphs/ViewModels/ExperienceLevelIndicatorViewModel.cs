/*
 * Drives a graph indicator that shows whether one ear's instrument is set to experience level 1, 2
 * or 4, plus a link that navigates to the matching settings view. While the view is active, it
 * listens to the instrument's ExperienceManagerLevel position adjustment and re-raises its
 * properties on every attempted position change; SetInactive removes that handler. Each property
 * reads the adjustment's current position anew and converts it to ExperienceLevelGeneration2, so
 * nothing is cached between reads. Side is supplied by MEF import and selects the instrument.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Zenrovio.DataTracking;


namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs.ViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExperienceLevelIndicatorViewModel : BinauralFittingViewModel, IGraphIndicator
    {
        [ImportingConstructor]
        public ExperienceLevelIndicatorViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            NavigateCommand = new DelegateCommand(o => PerformNavigation());
        }

        /// <summary>
        /// Filled in by MEF composition; FittingInstrument and every level read depend on it.
        /// </summary>
        [Import]
        public Side Side { get; set; }
        public FittingInstrument FittingInstrument
        {
            get
            {
                return GetInstrument(Side);
            }
        }

        /// <summary>
        /// Hooks the adjustment only when the instrument supports ExperienceManager and exposes an
        /// ExperienceManagerLevel adjustment, which is cast to IPositionAdjustment. If either check
        /// fails, no refresh is raised here.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            if (!FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExperienceManager))
            {
                return;
            }

            var experienceManagerAdjustment = FittingInstrument?.Instrument?.Adjustments["ExperienceManagerLevel"];
            if (experienceManagerAdjustment == null)
            {
                return;
            }

            ((Hia.Audiology.Instrument.IPositionAdjustment)experienceManagerAdjustment).PositionChangeAttempted += ExperienceManagerAdjustmentChanged;

            RefreshProperties();
        }

        /// <summary>
        /// Properties are raised by string name, so renaming any of them requires changing the
        /// matching string here.
        /// </summary>
        private void RefreshProperties()
        {
            OnPropertyChanged("DoesLevelNeedIndicator");
            OnPropertyChanged("Tooltip");
            OnPropertyChanged("IsExperienceLevel1");
            OnPropertyChanged("IsExperienceLevel2");
            OnPropertyChanged("IsExperienceLevel4");
        }

        /// <summary>
        /// Repeats SetActive's checks so the handler is removed from the same adjustment it was
        /// added to.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            if (!FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExperienceManager))
            {
                return;
            }

            var experienceManagerAdjustment = FittingInstrument?.Instrument?.Adjustments["ExperienceManagerLevel"];
            if (experienceManagerAdjustment == null)
            {
                return;
            }

            ((Hia.Audiology.Instrument.IPositionAdjustment)experienceManagerAdjustment).PositionChangeAttempted -= ExperienceManagerAdjustmentChanged;
        }

        private void ExperienceManagerAdjustmentChanged(object sender, Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshProperties();
        }

        /// <summary>
        /// True only when the instrument supports the feature, BirthDateManager reports the
        /// experience manager as supported, and the level is 1, 2 or 4. Off and any other level
        /// give false.
        /// </summary>
        public bool DoesLevelNeedIndicator
        {
            get
            {
                if (!FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.ExperienceManager) || !BirthDateManager.IsExperienceManagerSupported())
                {
                    return false;
                }
                return IsExperienceLevel1 || IsExperienceLevel2 || IsExperienceLevel4;
            }
        }

        public bool IsExperienceLevel1
        {
            get
            {
                return CurrentExperienceManagerLevel == ExperienceLevelGeneration2.Level1;
            }
        }

        public bool IsExperienceLevel2
        {
            get
            {
                return CurrentExperienceManagerLevel == ExperienceLevelGeneration2.Level2;
            }
        }

        public bool IsExperienceLevel4
        {
            get
            {
                return CurrentExperienceManagerLevel == ExperienceLevelGeneration2.Level4;
            }
        }

        /// <summary>
        /// Checks levels in the order 1, 2, 4 and returns the matching translated text, or an empty
        /// string for any other level.
        /// </summary>
        public string Tooltip
        {
            get
            {
                if (IsExperienceLevel1)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HighFreqGraph_ExperienceLevel_Level1_Indicator);
                }
                if (IsExperienceLevel2)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HighFreqGraph_ExperienceLevel_Level2_Indicator);
                }
                if (IsExperienceLevel4)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.HighFreqGraph_ExperienceLevel_Level4_Indicator);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing adjustment maps to Off. Otherwise the raw position is cast straight to the
        /// enum, so position numbers must match its members.
        /// </summary>
        private ExperienceLevelGeneration2 CurrentExperienceManagerLevel
        {
            get
            {
                var experienceManagerAdjustment = FittingInstrument?.Instrument?.Adjustments["ExperienceManagerLevel"];
                if (experienceManagerAdjustment == null)
                {
                    return ExperienceLevelGeneration2.Off;
                }
                return (ExperienceLevelGeneration2)((Hia.Audiology.Instrument.IPositionAdjustment)experienceManagerAdjustment).Position;
            }
        }

        public ICommand NavigateCommand { get; set; }

        /// <summary>
        /// Instruments that support LureAutoAcclimatization go to the AutoAcclimatization view and
        /// all others to ExperienceLevels. Each branch records its own tracking event after
        /// navigating.
        /// </summary>
        private void PerformNavigation()
        {
            if (FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.LureAutoAcclimatization))
            {
                AppController.Instance.NavigateToFitting(FittingViewType.AutoAcclimatization);
                TrackData.TrackAutoAccGraphLinkClicked();
            }
            else
            {
                AppController.Instance.NavigateToFitting(FittingViewType.ExperienceLevels);
                TrackData.TrackExperienceLevelGraphLinkClicked();
            }
        }
    }
}
