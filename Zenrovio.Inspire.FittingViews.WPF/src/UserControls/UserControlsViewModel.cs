/*
 * View model for the user controls dialog. It builds an accordion of sections (user control
 * settings, phone calls, volume control reserve gain, tinnitus, additional configuration) from the
 * features the fitted instruments support, and rebuilds it on every activation and side change. In
 * dialog mode, activation saves the undo state and opens an undo transaction. OK closes that
 * transaction, either directly or through the legacy configuration view model, and Cancel rolls it
 * back. Both commands then raise CloseCommandExecuted with a cancel flag for the controller. It
 * also supplies the per-side column labels and the panel height derived from the accordion's size.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.SelfLearning;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus.LevelControl;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.AdditionalConfigurationSection;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ManagePhoneCallsSection;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    /// <summary>
    /// View Model for the WPF User Controls View
    /// </summary>
    [Export(typeof(UserControlsViewModel))]
    public class UserControlsViewModel : AdjustmentFittingViewModel
    {
        #region Private Members

        /// <summary>
        /// Backing field for ShowingAsDialog. The setter also forwards the value to the legacy
        /// configuration view model when one exists.
        /// </summary>
        private bool showingAsDialog;

        /// <summary>
        /// Provider that is handed on to the legacy configuration view model when
        /// CreateLegacyConfigurationViewModel builds it.
        /// </summary>
        private IUserControlProvider _ucProvider;

        /// <summary>
        /// Created the first time OkCommand is read, then reused.
        /// </summary>
        private ICommand _OkCommand;

        private ICommand _CancelCommand;

        /// <summary>
        /// One-way latch: once it becomes true, CanExecuteOk stops checking the instruments' read
        /// state and keeps returning true.
        /// </summary>
        private bool _HaveAidsEverBeenReadCompleteEnough;

        /// <summary>
        /// Backing field for CircuitsAreIncompatible, which BinauralAndCircuitsAreIncompatible also
        /// reads.
        /// </summary>
        private bool _circuitsAreIncompatible;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public UserControlsViewModel(
            IFittingViewModelContext context,
            DualMonauralVolumeControlViewModel volumeControlViewModel,
            TinnitusLevelViewModel tinnitusLevelViewModel,
            ConfigurationPanelViewModel configurationViewModel,
            AdditionalConfigurationViewModel additionalConfigurationViewModel,
            ManagePhoneCallsViewModel managePhoneCallsViewModel,
            IUserControlProvider ucProvider)
            : base(context)
        {
            // A side counts as feature-supported only when an instrument is present on it.
            // FeatureSupportedSide is what the undo transaction is scoped to.
            SetFeatureSupportedSide(side => GetInstrument(side) != null);
            VolumeControlViewModel = volumeControlViewModel;
            TinnitusLevelViewModel = tinnitusLevelViewModel;
            ConfigurationViewModel = configurationViewModel;
            AdditionalConfigurationViewModel = additionalConfigurationViewModel;
            ManagePhoneCallsViewModel = managePhoneCallsViewModel;
            _ucProvider = ucProvider;
            // LegacyConfigurationViewModel is still null here, so the setter only stores the value
            // and forwards nothing.
            ShowingAsDialog = true;

            // DefaultView decides which accordion section starts selected. This value matches none
            // of the three views that SetupAccordion checks, so selection falls back to the rule
            // that selects a section when it is the only item.
            DefaultView = FittingViewType.FittingViewWatchControlSettings;
        }

        /// <summary>
        /// Builds the legacy configuration view model from a legacy volume control view model,
        /// sharing the tinnitus view model and the provider. ExecuteOK calls AcceptChanges on it
        /// for instruments without FittingRtHL, so it has to exist before OK is used there.
        /// </summary>
        public void CreateLegacyConfigurationViewModel(Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy.DualMonauralVolumeControlViewModel oldUIVolumeControlViewModel)
        {
            LegacyConfigurationViewModel = new UserControlConfigurationViewModel(ViewModelContext, oldUIVolumeControlViewModel, TinnitusLevelViewModel, _ucProvider);
        }

        /// <summary>
        /// Filled in by MEF property import after the importing constructor has run.
        /// </summary>
        [Import]
        public LaunchSelfLearningViewModel LaunchSelfLearningViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// View Model for the configuration panel for the form.
        /// </summary>
        public UserControlConfigurationViewModel LegacyConfigurationViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// View Model for the volume control
        /// </summary>
        public VolumeControlViewModel VolumeControlViewModel
        {
            get; set;
        }

        /// <summary>
        /// View Model for the tinnitus level control.
        /// </summary>
        public TinnitusLevelViewModel TinnitusLevelViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// View Model for the configuration panel for the form.
        /// </summary>
        public ConfigurationPanelViewModel ConfigurationViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// View Model for the Additional Configuration panel for the form.
        /// </summary>
        public AdditionalConfigurationViewModel AdditionalConfigurationViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// The view model for the manage phone calls accordion section
        /// </summary>
        public ManagePhoneCallsViewModel ManagePhoneCallsViewModel
        {
            get;
        }

        #endregion

        #region Method Overrides


        protected override void SetActive()
        {
            if (ShowingAsDialog)
            {
                // In dialog mode the current state is pushed onto the undo stack and a transaction
                // is opened over FeatureSupportedSide. AcceptChanges ends that transaction and
                // ExecuteCancel rolls it back.
                GlobalFittingData.Instance.UndoMgr.PushCurrentStateOntoUndoStack(false, string.Empty, SupportedSide);
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserControlSettingsTitleTextBlock), FeatureSupportedSide);
            }

            // The accordion is rebuilt on every activation, because the sections depend on the
            // instruments' current features.
            SetupAccordion();

            RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);

            // The panel receives a delegate, not a value, so the check runs at call time. It looks
            // at the first expanded section of whichever accordion is current, including one
            // rebuilt later on a side change. The legacy settings section yields false.
            ConfigurationViewModel.IsConfigurationSectionExpanded = () =>
            {
                var first = AccordionViewModel.Items.FirstOrDefault(i => i.IsExpanded) as UserControlsAccordionSectionViewModel;
                return first != null && first.SectionType == UserControlAccordionSectionType.UserControlSettings;
            };

            // The base activation runs last, after the undo transaction and the accordion are set
            // up.
            base.SetActive();
        }

        protected override void SetInactive()
        {

            base.SetInactive();
        }

        protected override void OnSideChanged(EventArgs e)
        {
            // Rebuilt before the base handler, because the additional configuration section
            // depends on CurrentSide.
            SetupAccordion();

            RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);

            base.OnSideChanged(e);
        }

        #endregion

        #region Dualtone Accordion Stuff

        /// <summary>
        /// Access to the accordion view model that holds all the sections in the 
        /// dualtone tabs.
        /// </summary>
        public AccordionViewModel AccordionViewModel
        { get; set; }
              

        /// <summary>
        /// Sets up the accordion to show the correct sections
        /// </summary>
        private void SetupAccordion()
        {
            // A new instance replaces the old one; bindings to AccordionViewModel are notified
            // once all sections have been added.
            AccordionViewModel = new AccordionViewModel();

            // In the FittingRtHL branch the settings section is only added when its configuration
            // reports at least one user control function, or T2 or E2E autophone support on either
            // side. SupportShowingNewUI is not changed in this branch.
            if (DoesEitherSideSupportFeature(AudiologyFeature.FittingRtHL))
            {
                ShowNewUI = true;
                RaisePropertyChanged(() => ShowNewUI);
                if (CurrentConfigurationSupportsUserControlSettingsAccordion())
                {
                    var ucSection = new UserControlsAccordionSectionViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserControls_Title), "Section_UserControlSettings",
                                                                              UserControlAccordionSectionType.UserControlSettings, this, true);

                    // The check reads the configuration view model held by the newly built section
                    // itself.
                    var uc = ucSection.ViewModel.ConfigurationViewModel;
					if (uc.UserControlFunctions.Count() > 0
						|| uc.RightE2EAutophoneSupported
						|| uc.RightT2Supported
						|| uc.LeftE2EAutophoneSupported
						|| uc.LeftT2Supported
						)
                    {
                        AccordionViewModel.AddItem(ucSection);
                    }
                }
            }

            else
            {
                // In the legacy branch the settings section is added without the function and
                // support check, and the new UI is offered but switched off.
                if (CurrentConfigurationSupportsUserControlSettingsAccordion())
                {
                    var ucSection = new UserControlsAccordionSectionViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserControls_Title), "Section_LegacyUserControlSettings",
                                                                              UserControlAccordionSectionType.LegacyUserControlSettings, this, true);

                    AccordionViewModel.AddItem(ucSection);
                }

                SupportShowingNewUI = true;
                RaisePropertyChanged(() => SupportShowingNewUI);
                ShowNewUI = false;
                RaisePropertyChanged(() => ShowNewUI);
            }

			// Added after the settings section and before the volume control section, which sets
			// the order the sections are shown in.
			if (DoesEitherSideSupportFeature(AudiologyFeature.PhoneCallAcceptReject))
			{
				var paSection = new UserControlsAccordionSectionViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.phonecall), "Section_ManagePhoneCalls",
																		  UserControlAccordionSectionType.ManagePhoneCalls, this, false);

				AccordionViewModel.AddItem(paSection);
			}

			// The volume control section is always added. Its last argument is true only when no
			// side supports VolumeControl.
			var vcSection = new UserControlsAccordionSectionViewModel(VolumeControlReserveGainHeader, "Section_VCReserveGain", UserControlAccordionSectionType.VCReserveGainStepSize, this, 
				                                                      !DoesEitherSideSupportFeature(AudiologyFeature.VolumeControl));
            AccordionViewModel.AddItem(vcSection);

            // Selected if the default view is VolumeControl or if it is the only section. For
            // example, when neither a settings section nor a phone calls section was added, Items
            // has a count of 1.
            if (DefaultView == FittingViewType.VolumeControl || AccordionViewModel.Items.Count() == 1)
            {
                vcSection.IsSelected = true;
            }

            if (DoesEitherSideSupportFeature(AudiologyFeature.FittingTinnitus))
            {
                // The tinnitus section needs FittingTinnitus plus at least one of these four
                // features on either side. Its header depends on whether the tinnitus view model
                // supports adjustable attenuation.
                if (DoesEitherSideSupportFeature(CircuitFeatures.InductiveVolDown) ||
                    DoesEitherSideSupportFeature(CircuitFeatures.DivalProgram) ||
                    DoesEitherSideSupportFeature(AudiologyFeature.TinnitusFreeMask) ||
                    DoesEitherSideSupportFeature(CircuitFeatures.NFMI))
                {
                    var tnSection = new UserControlsAccordionSectionViewModel(TinnitusLevelViewModel.SupportsAdjustableAttenuation ? 
						                                                      UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToneOutput) :
															                  UITranslator.GetString(InspireStringEnums.InspireStringKeys.Tinnitus), "Section_Tinnitus",
																              UserControlAccordionSectionType.TinnitusReserveOutputStepSize, this, false);
                    AccordionViewModel.AddItem(tnSection);

                    if (DefaultView == FittingViewType.FittingViewTinnitusMasking || AccordionViewModel.Items.Count() == 1)
                    {
                        tnSection.IsSelected = true;
                    }
                }
            }

            // Because && binds tighter than ||, this reads as (current side supports RiteGain and
            // the app is in full mode) or current side supports SelfLearning. Unlike the checks
            // above, it looks only at CurrentSide.
            if (DoesCurrentSideSupportFeature(AudiologyFeature.FittingRiteGain)
                && AppController.Instance.InspireIsInFullMode
                || DoesCurrentSideSupportFeature(AudiologyFeature.SelfLearning))
            {
                
                var salsSection = new UserControlsAccordionSectionViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AdditionalConfigurationOptions), "Section_SelfLearning",
                                                                            UserControlAccordionSectionType.AdditionalConfigurationOptions, this, false);
                AccordionViewModel.AddItem(salsSection);

                if (DefaultView == FittingViewType.FittingViewAdditionalConfiguration  || AccordionViewModel.Items.Count() == 1)
                {
                    salsSection.IsSelected = true;
                }
            }

            // A single notification is raised once every section has been added.
            RaisePropertyChanged(() => AccordionViewModel);
        }

        /// <summary>
        /// Returns true as soon as either side supports NewUserControls.
        /// </summary>
        private bool CurrentConfigurationSupportsUserControlSettingsAccordion()
        {
            if (DoesEitherSideSupportFeature(AudiologyFeature.NewUserControls))
            {
                return true;
            }

            // Otherwise VolumeControl is required on either side, together with one of: both sides
            // supported, a physical volume control on the single supported side, or
            // TinnitusFreeMask. For example, with Left supported, VolumeControlType None and no
            // TinnitusFreeMask, the result is false.
            return
                DoesEitherSideSupportFeature(AudiologyFeature.VolumeControl) 
                && 
                (SupportedSide == Side.Both || GetInstrument(SupportedSide).Instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.None
                || DoesEitherSideSupportFeature(AudiologyFeature.TinnitusFreeMask));
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the user control provider
        /// is showing this view model as a dialog, in which
        /// case the provider is responsible for canceling changes.
        /// </summary>
        public bool ShowingAsDialog
        {
            get { return this.showingAsDialog; }
            set
            {
                // The value is forwarded to the legacy view model after it is stored, so both
                // agree on whether this instance owns the undo transaction.
                SetProperty(ref showingAsDialog, value, () => ShowingAsDialog);

                if (this.LegacyConfigurationViewModel != null)
                {
                    this.LegacyConfigurationViewModel.ShowingAsDialog = value;
                }
            }
        }

        #endregion

        #region Command code
        /// <summary>
        /// Commands for the OK button.
        /// </summary>
        public ICommand OkCommand
        {
            get 
            {
                // The same command instance is returned on every read. CanExecuteOk gates it.
                return this._OkCommand ?? (_OkCommand = new DelegateCommand(ExecuteOK, CanExecuteOk));
            }
        }

        /// <summary>
        /// Commands for the cancel button.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return this._CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel));
            }
        }

        /// <summary>
        /// Code to run when the user presses the Ok button on the form
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteOK(object parameter)
        {
            // Outside dialog mode no transaction is touched, but the close event is still raised
            // with isCanceled false.
            if (ShowingAsDialog)
            {
                // Instruments without FittingRtHL accept through the legacy configuration view
                // model. Otherwise this class ends the transaction itself.
                if (!DoesEitherSideSupportFeature(AudiologyFeature.FittingRtHL))
                { 
                    LegacyConfigurationViewModel.AcceptChanges();
                }
                else
                {
                    AcceptChanges();
                }
            }
            FireCloseCommandExecuted(false);
        }

        private bool CanExecuteOk(object parameter)
        {
            // Checked until it first succeeds. After that, OK stays enabled even if the read state
            // changes later.
            if (!_HaveAidsEverBeenReadCompleteEnough)
            {
                _HaveAidsEverBeenReadCompleteEnough = AreBothSidesReadCompleteEnough(state => state.CanBestFit);
            }

            return _HaveAidsEverBeenReadCompleteEnough;
        }

        public void AcceptChanges()
        {
            // The transaction opened in SetActive is ended only in dialog mode, labelled with the
            // same title string.
            if (ShowingAsDialog)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(FeatureSupportedSide, UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserControlSettingsTitleTextBlock));
            }
        }

        /// <summary>
        /// Code to run when the user presses the Cancel button on the form
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteCancel(object parameter)
        {
            if(ShowingAsDialog)
            {
                // Undoes everything recorded since UndoTransactionBegin in SetActive.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
            }
            FireCloseCommandExecuted(true);
        }

        /// <summary>
        /// Eventhandler for Controller to Hook into to for OK, Cancel
        /// </summary>
        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        /// <summary>
        /// Executes the close command event piece for the parent Controller
        /// </summary>
        /// <param name="isCanceled"></param>
        private void FireCloseCommandExecuted(bool isCanceled)
        {
            // The event is raised only when a handler is attached. The isCanceled flag tells the
            // controller whether OK or Cancel was pressed.
            if (this.CloseCommandExecuted != null)
            {
                this.CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }
        #endregion

        /// <summary>
        /// The string for this instrument to go in the col header title
        /// </summary>
        public string LeftUserControlLabel
        {
            // Recomputed on each read through GetUserControlString.
            get { return GetUserControlString(Side.Left); }
        }

        /// <summary>
        /// The string for this instrument to go in the col header title
        /// </summary>
        public string RightUserControlLabel
        {
            get { return GetUserControlString(Side.Right); }
        }

        /// <summary>
        /// Checks whether every read instrument is read complete enough.
        /// </summary>
        /// <param name="isReadCompleteEnough"></param>
        /// <returns></returns>
        private bool AreBothSidesReadCompleteEnough(Func<ReadCompleteState, bool> isReadCompleteEnough)
        {
            // Starts as true and becomes false when any read instrument fails the predicate.
            // Instruments whose source is not Read are skipped, so with none read the result is
            // true.
            bool areBothSidesReadCompleteEnough = true;
            foreach (Side s in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = GetInstrument(s);
                if (fi.Source == FittingInstrumentSource.Read && !isReadCompleteEnough(fi.ReadCompleteState))
                {
                    areBothSidesReadCompleteEnough = false;
                }
            }

            return areBothSidesReadCompleteEnough;
        }

        /// <summary>
        /// Picks the accordion section that SetupAccordion preselects.
        /// </summary>
        public FittingViewType DefaultView { get; set; }

        public override bool AllowSideChange
        {
            // A side change is allowed for non-wireless fittings, or when the circuits are flagged
            // incompatible.
            get { return !IsWireless || CircuitsAreIncompatible; }
        }

        /// <summary>
        /// Logic to determine the Volume Control section header in the Accordion
        /// </summary>
        public string VolumeControlReserveGainHeader
        {
            get
            {
				// The first unavailable item decides the key. With no step size the
				// ReserveGainStepSize key is used, with no range the ReserveGain key, and the
				// combined key when both are available.
				if (!VolumeControlViewModel.VCStepSizeAvailable)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReserveGainStepSize);
                }
				if (!VolumeControlViewModel.VCRangeAvailable)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReserveGain);
                }
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReserveGainStepSizeAndReserveGain);
            }
        }

        /// <summary>
        /// Determines if the user has selected a situation where we need to explain to them that
        /// it is recommended to not fit binaurally. This needed for 2m f2f applications.
        /// </summary>
        public bool CircuitsAreIncompatible
        {
            get { return _circuitsAreIncompatible; }
            set
            {
                // The value is assigned with no equality check. Both notifications are raised on
                // every set, because BinauralAndCircuitsAreIncompatible is derived from this
                // field.
                _circuitsAreIncompatible = value;
                RaisePropertyChanged(() => CircuitsAreIncompatible);
                RaisePropertyChanged(() => BinauralAndCircuitsAreIncompatible);
            }
        }

        /// <summary>
        /// Determines if the user has selected a situation where we need to explain to them that
        /// it is recommended to not fit binaurally. This needed for 2m f2f applications.
        /// </summary>
        public bool BinauralAndCircuitsAreIncompatible
        {
            // True only while both sides are selected and the incompatibility flag is set.
            get { return CurrentSide == Side.Both && _circuitsAreIncompatible; }
        }

        /// <summary>
        /// Checks if either side supports the given AudiologyFeature.
        /// </summary>
        /// <param name="audiologyFeature">The AudiologyFeature to check if either of the sides support.</param>
        /// <returns>True if either of the sides support the AudiologyFeature. False otherwise.</returns>
        private bool DoesEitherSideSupportFeature(AudiologyFeature audiologyFeature)
        {
            // A side with no fitting instrument, or no instrument inside it, counts as not
            // supporting the feature.
            return Instruments.Either((fi, side) => fi != null && fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature(audiologyFeature));
        }

        /// <summary>
        /// Just like DoesEitherSideSupportFeature, but only for the CurrentSide
        /// </summary>
        /// <param name="audiologyFeature">The AudiologyFeature to check if the current side supports.</param>
        /// <returns>True if the current side supports the AudiologyFeature. False otherwise.</returns>
        private bool DoesCurrentSideSupportFeature(AudiologyFeature audiologyFeature)
        {
            // Only CurrentSide is checked, and a null audiology instrument gives false.
            return (GetAudiologyInstrument(CurrentSide) != null && GetAudiologyInstrument(CurrentSide).Definition.SupportsAudiologyFeature(audiologyFeature));            
        }

        private bool DoesEitherSideSupportFeature(CircuitFeatures circuitFeature)
        {
            // The same null rules apply as in the AudiologyFeature overload, but the definition is
            // checked for a circuit feature instead.
            return Instruments.Either((fi, side) => fi != null && fi.Instrument != null && fi.Instrument.Definition.SupportsCircuitFeature(circuitFeature));
        }

        /// <summary>
        ///  Localized string to display for the volume control type
        /// </summary>
        /// <param name="side"></param>
        /// <returns></returns>
        private string GetUserControlString(Side side)
        {
            // The label is built in stages. It takes the first match among Toggle, DivalProgram,
            // the autophone features and NFMI. RemoteControl then replaces it, TI is appended, and
            // Menu is used if it is still empty. For example, Toggle plus InductiveVolUp gives the
            // translated "Toggle + TI". A side without an instrument returns an empty string.
            string userControlLabel = string.Empty;
            FittingInstrument fittingInstrument = GetInstrument(side);
            if (fittingInstrument != null && fittingInstrument.Instrument != null)
            {
                if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Toggle))
                {
                    userControlLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Toggle);
                }
                else if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.DivalProgram))
                {
                    userControlLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.E2ESTMF);
                }
                else if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.AutophoneVolUp)
                    || fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.AutophoneVolDown)
                    || fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.AutophoneNextProgram))
                {
                    userControlLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoPhone);
                }
                else if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.NFMI))
                {
                    userControlLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.NFMIToJapanese);
                }

                // RemoteControl replaces whatever label was chosen above.
                if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl))
                {
                    userControlLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteControl);
                }

                //Check whether instrument has either Inductive VolUp or Down.
                if (fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.InductiveVolUp)
                    || fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.InductiveVolDown))
                {
                    // The comparison is made against the translated AutoPhone string, so an
                    // autophone label never gets TI appended.
                    if (userControlLabel != UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoPhone))
                    {
                        if (userControlLabel.Length > 0)
                        {
                            userControlLabel += " + ";
                        }
                        userControlLabel += UITranslator.GetString(InspireStringEnums.InspireStringKeys.TI);
                    }
                }

                // The Menu fallback applies only when an instrument exists on that side.
                if (userControlLabel.Length == 0)
                {
                    userControlLabel = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Menu);
                }
            }
            return userControlLabel;
        }

        /// <summary>
        /// Boolean indicator telling the view which ui to show
        /// </summary>
        public bool ShowNewUI
        {
            get;
            set;
        }

        /// <summary>
        /// Set only in the legacy branch of SetupAccordion and never reset to false there.
        /// </summary>
        public bool SupportShowingNewUI
        {
            get;
            private set;
        }
        #region height and width management
        internal void OnAccordionSizeChanged(Size newSize)
        {
            // Subtracts 35 units for each accordion item, with a floor of 1. For example, a height
            // of 400 with 3 items gives 400 − 105 = 295, and a height of 80 with 3 items gives 1.
            PanelHeight = Math.Max(1, newSize.Height -35 * AccordionViewModel.Items.Count);
            RaisePropertyChanged(() => PanelHeight);
        }

        public double PanelHeight { get; private set; }
        #endregion
    }
}
