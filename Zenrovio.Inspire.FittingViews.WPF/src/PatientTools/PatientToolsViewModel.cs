using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools
{
    /// <summary>
    /// NonShared: each import gets a new instance, but the injected TeleHearViewModel is shared
    /// between them.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PatientToolsViewModel : BinauralFittingViewModel
    {
        #region Binding Members

        public AccordionViewModel AccordionViewModel { get; private set; }

        /// <summary>
        /// Reference to the Self-Check ViewModel.
        /// </summary>
        public SelfCheck.SelfCheckViewModel SelfCheckViewModel { get; private set; }

        /// <summary>
        /// Reference to the TeleHear ViewModel.
        /// </summary>
        public TeleHear.TeleHearViewModel TeleHearViewModel { get; set; }

        /// <summary>
        /// Reference to the Fall ViewModel.
        /// </summary>
        public FallManagement.FallManagementViewModel FallManagementViewModel { get; set; }

        /// <summary>
        /// Current view being displayed
        /// </summary>
        public FittingViewSubType CurrentSubView { get; set; }

        #endregion

        #region Non-Bindable Members

        private bool _allowSideChange = true;
        /// <summary>
        /// Undefined means no side is stored; any other value is the side to restore after binaural
        /// was forced.
        /// </summary>
        private Side _storedSide = Side.Undefined;

        #endregion

        /// <summary>
        /// Kicks off the constructor chain for making a PatientToolsViewModel.
        /// MEF imports the application context and initializes this class.
        /// The MefConfig class will do a lookup for the ViewModel, using this
        /// ImportConstructor, sending one parameter which is the application
        /// context that is passed down from the SelfCheckControlProvider.
        /// </summary>
        /// <param name="context">The Application's context.</param>
        [ImportingConstructor]
        public PatientToolsViewModel(IFittingViewModelContext context,
                                    SelfCheck.SelfCheckViewModel selfCheckViewModel,
                                    TeleHear.TeleHearViewModel teleHearViewModel,
                                    FallManagement.FallManagementViewModel fallManagementViewModel)
            : base(context)
        {
            SelfCheckViewModel = selfCheckViewModel;
            TeleHearViewModel = teleHearViewModel;
            FallManagementViewModel = fallManagementViewModel;
        }

        /// <summary>
        /// Overridden from ActiveChanged - fires when the user visits the Patient Tools scene.
        /// </summary>
        protected override void SetActive()
        {
            // Must run before base.SetActive so the accordion and initial subview exist when the
            // base activates.
            SetupAccordion();

            // The input VM does not get assigned if inside SetupAccordion. 
            base.SetActive();

            TeleHearViewModel.IsActive = true;
            // Calculated again after activation because the instruments or patient may have
            // changed while this view was inactive.
            TeleHearViewModel.CalculateViewState();
            
            this.SelfCheckViewModel.SelfCheckRoutineIsRunningChanged += SelfCheckViewModel_SelfCheckRoutineIsRunningChanged;
        }

        /// <summary>
        /// Overridden from ActiveChanged - fires when the user leaves the Patient Tools scene.
        /// </summary>
        protected override void SetInactive()
        {
            // Restores the user's side before leaving, so binaural forcing never outlasts this
            // screen.
            RestoreSelectedSideFromForcedBinaural();

            // Reset Fall Management Questionnaire
            if(CurrentSubView == FittingViewSubType.PatientToolsFallManagement)
            {
                FallManagementViewModel.ResetQuestionnaire();
            }

            TeleHearViewModel.IsActive = false;

            SelfCheckViewModel.SelfCheckRoutineIsRunningChanged -= SelfCheckViewModel_SelfCheckRoutineIsRunningChanged;

            base.SetInactive();
        }

        private void SelfCheckViewModel_SelfCheckRoutineIsRunningChanged(object sender, SelfCheck.SelfCheckRoutineIsRunningChangedEventArgs e)
        {
            // A running Self Check routine locks the side selector; it unlocks when the routine
            // stops.
            _allowSideChange = !e.IsRunning;
            this.RaisePropertyChanged<bool>(() => this.AllowSideChange);
        }

        public override bool AllowSideChange
        {
            get { return _allowSideChange; }
        }

        /// <summary>
        /// For convenience, this method is included to allow the caller
        /// to set whether the side may be changed for this ViewModel.
        /// </summary>
        /// <param name="allowSideChange">Allow Side Change value.</param>
        public void SetAllowSideChange(bool allowSideChange)
        {
            _allowSideChange = allowSideChange;
            this.RaisePropertyChanged<bool>(() => this.AllowSideChange);
        }

        /// <summary>
        /// Changes to the view which will be reflected on the UI.
        /// </summary>
        /// <param name="newViewType">The subview to navigate to.</param>
        public void ChangeToSubView(FittingViewSubType newViewType)
        {
            var oldFittingViewSubType = CurrentSubView;
            CurrentSubView = newViewType;
            // The questionnaire is reset only when leaving Auto Fall Alert for a different
            // subview; choosing it again keeps its answers.
            if(oldFittingViewSubType != newViewType && oldFittingViewSubType == FittingViewSubType.PatientToolsFallManagement)
                this.FallManagementViewModel.ResetQuestionnaire();
        }

        /// <summary>
        /// Changes to the view, currently used when transitioning to or away from Patient Tools view.
        /// </summary>
        /// <param name="subType">The subview type being navigated to.</param>
        public void SetViewToNavigateTo(FittingViewSubType subType)
        {
            CurrentSubView = subType;
        }

        public void ForceSelectedSideToBinaural()
        {
            // Forces binaural only when both instruments are present and the side is not already
            // Both; otherwise nothing is stored, so restoring does nothing.
            if(_FittingViewModelContext.CurrentSideProvider.CurrentSide != Side.Both && _FittingViewModelContext.LeftInstrument.Instrument != null && _FittingViewModelContext.RightInstrument.Instrument != null)
            {
                _storedSide = _FittingViewModelContext.CurrentSideProvider.CurrentSide;
                _FittingViewModelContext.CurrentSideProvider.CurrentSide = Side.Both;
            }
        }

        public void RestoreSelectedSideFromForcedBinaural()
        {
            if(_storedSide != Side.Undefined)
            {
                _FittingViewModelContext.CurrentSideProvider.CurrentSide = _storedSide;
                _storedSide = Side.Undefined;
            }
        }

        /// <summary>
        /// This function determines if the current instrument supports the given AudiologyFeature.
        /// </summary>
        /// <param name="audiologyFeature"> AudiologyFeature instance of the tab being checked for availability.</param>
        /// <returns></returns>
        private bool DoesEitherSideSupportFeature(AudiologyFeature audiologyFeature)
        {
            // Null-safe for a missing side, so a single instrument is enough for a feature to be
            // offered.
            return Instruments.Either((fi, side) => fi != null &&
                                                    fi.Instrument != null &&
                                                    fi.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature));
        }

        /// <summary>
        /// This function dictates the appropriate tabs to display to the user by checking that the instrument supports
        /// the required AudiologyFeature for the given tabAvailablityFeatureId.
        /// </summary>
        private void SetupAccordion()
        {
            // Rebuilt on every activation so the sections follow the instruments connected at that
            // moment.
            this.AccordionViewModel = new AccordionViewModel();

            /**********************************************************************************************
               *If the Self-Check Header is available and the current view is on the default state (VM_NAV_DEFAULT), 
            * update the default state to the Self-Check state.Data Bind to update the view: CurrentView
            *
            * NOTE: This is a lot of magic. We're not sure who is changing VM_NAV_DEFAULT to SELF_CHECK.
            * The only case that we've found is if we access the Patient Tools from the Menu > Patient Tools.
            * If we go to the Fitting Window, we'll go to the last Left Navigation VM that was shown, and the Patient Tools is open, if we close it,
            * we'll go back to that Left Navigation VM, since if the Patient Tools is open we'll change its state to SELF_CHECK.
            *
            * See CMG-1522.
            * *******************************************************************************************/

            if(DoesEitherSideSupportFeature(AudiologyFeature.VoiceTone) || DoesEitherSideSupportFeature(AudiologyFeature.ProgramEquivalence))
            {
                // The sections are checked in order, Self Check first, and the first available one
                // becomes the default from the host state; the later checks then find the subview
                // already changed and skip.
                if(CurrentSubView == FittingViewSubType.None)
                    ChangeToSubView(FittingViewSubType.PatientToolsSelfCheck);

                AccordionViewModel.AddItem(new PatientToolsAccordionSectionViewModel(
                    UITranslator.GetString(InspireStringKeys.SelfCheck_Header_InitialTestHeaderText),
                    "Section_PatientTools_SelfCheck",
                        this, FittingViewSubType.PatientToolsSelfCheck));
            }

            /******************************************************
               *If the Remote Programming Header is available and the current view is on the default state (VM_NAV_DEFAULT), 
            * update the default state to the Remote Programming state.Data Bind to update the view: CurrentView
             ******************************************************/
            if(CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled && DoesEitherSideSupportFeature(AudiologyFeature.RemoteCloudProgrammingSupported))
            {
                if(CurrentSubView == FittingViewSubType.None)
                    ChangeToSubView(FittingViewSubType.PatientToolsCloudProgramming);

                AccordionViewModel.AddItem(new PatientToolsAccordionSectionViewModel(
                    UITranslator.GetString(InspireStringKeys.TeleHear_RemoteCloudProgrammingHeader),
                    "Section_PatientTools_RemoteProgramming",
                        this, FittingViewSubType.PatientToolsCloudProgramming));
            }

            /******************************************************
               *If the Fall Alerts Header is available and the current view is on the default state (VM_NAV_DEFAULT), 
            * update the default state to the Fall Alert state.Data Bind to update the view: CurrentView
             ******************************************************/
            if(DoesEitherSideSupportFeature(AudiologyFeature.FallManagementEnabledFFDC))
            {
                if(CurrentSubView == FittingViewSubType.None)
                    ChangeToSubView(FittingViewSubType.PatientToolsFallManagement);

                AccordionViewModel.AddItem(new PatientToolsAccordionSectionViewModel(
                    UITranslator.GetString(InspireStringKeys.PatientTools_AutoFallAlert_SectionHeader),
                    "Section_PatientTools_AutoFallAlert",
                        this, FittingViewSubType.PatientToolsFallManagement));
            }

            RaisePropertyChanged("AccordionViewModel");
        }
    }
}
