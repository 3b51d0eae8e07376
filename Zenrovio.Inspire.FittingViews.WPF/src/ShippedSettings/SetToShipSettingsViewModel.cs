/*
 * Drives a WPF panel that restores shipped settings on one or both instruments and reports
 * progress, success or failure through bindable texts, visibilities and enable flags. SetActive
 * subscribes to connection-change, progress, completion and exception events and flags the
 * supported sides' connection data to ignore fitting-data changes. SetInactive removes the
 * handlers and clears that flag. ExecuteReset switches the panel to its working state and starts
 * the command manager for CurrentSide. Progress events then move the bar, and the completion event
 * chooses between the failure state and Done. ResetControls, Working, Done and
 * SetDisconnectedState each rewrite the shared flags as a group, and a change of CurrentSide or of
 * an instrument's connection returns the panel to ResetControls unless a running operation has
 * lost an aid.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using UITranslator = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;

namespace Zenrovio.Inspire.FittingViews.WPF.ShippedSettings
{
    /// <summary>
    /// Creates the ViewModel so that a View will be bound while using the
    /// SetToShipSettings feature.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SetToShipSettingsViewModel : BinauralFittingViewModel
    {
        #region Data Members
        /// <summary>
        /// Several of these initial values are overwritten at construction, because the constructor
        /// calls ResetControls, which sets Finished to false and rewrites the reset, instructions,
        /// warning and status texts.
        /// </summary>
        private string _StatusText = UITranslator.GetString(InspireStringKeys.STATUS_StatusReady);
        private string _InstructionsText = UITranslator.GetString(InspireStringKeys.SSTSP_Instructions);
        private string _WarningText = UITranslator.GetString(InspireStringKeys.STTSP_Lost_Connection_Warning_Instructions);
        private string _ResetText = UITranslator.GetString(InspireStringKeys.BUTTON_Reset);
        private bool _EnableReset = true;
        private string _CancelText = UITranslator.GetString(InspireStringKeys.BUTTON_Cancel);
        private bool _EnableCancel = true;
        private bool _EnableSides = true;
        private bool _Failed;
        private bool _Finished = true;
        private bool _LeftDisconnected = false;
        private bool _RightDisconnected = false;

        /// <summary>
        /// Supplies the executor whose events drive this view model, the manager that starts the
        /// operation, the per-side connection services and the wireless flag; the constructor
        /// rejects null, so it is always set afterwards.
        /// </summary>
        private readonly ISetToShipSettingsServicesProvider _SetToShipSettingsServices;

        #endregion Data Members


        #region Public Properties

        public string StatusText
        {
            get
            {
                return _StatusText;
            }
            set
            {
                _StatusText = value;
                OnPropertyChanged("StatusText");
            }
        }
        Visibility _StatusVisibility;
        public Visibility StatusVisibility 
        {
            get
            {
                return _StatusVisibility;
            }
            set
            {
                _StatusVisibility = value;
                OnPropertyChanged("StatusVisibility");
            }
        }

        Visibility _ProgressVisibility;
        public Visibility ProgressVisibility
        {
            get
            {
                return _ProgressVisibility;
            }
            set
            {
                _ProgressVisibility = value;
                OnPropertyChanged("ProgressVisibility");
            }
        }

        public string InstructionsText
        {
            get
            {
                return _InstructionsText;
            }
            set
            {
                _InstructionsText = value;
                OnPropertyChanged("InstructionsText");
            }
        }
        Visibility _WarningVisibility;
        public Visibility WarningVisibility
        {
            get
            {
                return _WarningVisibility;
            }
            set
            {
                _WarningVisibility = value;
                OnPropertyChanged("WarningVisibility");
            }
        }

        public string WarningText
        {
            get
            {
                return _WarningText;
            }
            set
            {
                _WarningText = value;
                OnPropertyChanged("WarningText");
            }
        }
        /// <summary>
        /// Percentage shown by the progress bar: set to 0 by ResetControls and Working and updated
        /// from FeatureCommandProgress events.
        /// </summary>
        int _ProgressValue = 0;
        public int ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }
        
        /// <summary>
        /// Done relabels this button, and ExecuteReset then treats a press as closing the panel
        /// rather than starting another run.
        /// </summary>
        public string ResetText
        {
            get
            {
                return _ResetText;
            }
            set
            {
                _ResetText = value;
                OnPropertyChanged("ResetText");
            }
        }        

        public bool EnableReset
        {
            get
            {
                return _EnableReset;
            }
            set
            {
                _EnableReset = value;
                OnPropertyChanged("EnableReset");
            }
        }

        public string CancelText
        {
            get
            {
                return _CancelText;
            }
            set
            {
                _CancelText = value;
                OnPropertyChanged("CancelText");
            }
        }

        public bool EnableCancel
        {
            get
            {
                return _EnableCancel;
            }
            set
            {
                _EnableCancel = value;
                OnPropertyChanged("EnableCancel");
            }
        }

        public bool EnableSides
        {
            get
            {
                return _EnableSides;
            }
            set
            {
                _EnableSides = value;
                OnPropertyChanged("EnableSides");
            }
        }

        /// <summary>
        /// Set only by the completion handler on failure; while it is true, later non-failing
        /// completion events are ignored until ResetControls or Working clears it.
        /// </summary>
        public bool Failed
        {
            get
            {
                return _Failed;
            }
            set
            {
                _Failed = value;
                OnPropertyChanged("Failed");
            }
        }

        /// <summary>
        /// Gets or sets the finished flag. It will be true
        /// when it successfully finished.
        /// </summary>
        public bool Finished
        {
            get
            {
                return _Finished;
            }
            set
            {
                _Finished = value;
                OnPropertyChanged("Finished");
            }
        }        

        /// <summary>
        /// True from Working until a completion or reset; a success is accepted only while this is
        /// set, and a connection change enters the disconnected state only while it is set.
        /// </summary>
        Boolean _IsWorking = false;
        public bool IsWorking
        {
            get
            {
                return _IsWorking;
            }
            set
            {                
                _IsWorking = value;
                OnPropertyChanged("IsWorking");
            }
        }

        /// <summary>
        /// A CROS transmitter side is reported only when both sides are selected; with a single
        /// CurrentSide this returns None.
        /// </summary>
        public override Side CrosTransmitterSide
        {
            get
            {
                if (CurrentSide != Side.Both)
                    return Side.None;

                return base.CrosTransmitterSide;
            }
        }
        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Constructor for the Set To Ship Settings View Model.
        /// Initiates all the data members for the view model.
        /// </summary>
        [ImportingConstructor]
        public SetToShipSettingsViewModel(ISetToShipSettingsServicesProvider setToShipSettingsServicesProvider, IFittingViewModelContext context)
            : base(context)
        {
            // ResetControls uses only the base's instruments and CurrentSide, so it can run before
            // the service is stored and checked below.
            ResetControls();
            _SetToShipSettingsServices = setToShipSettingsServicesProvider;

            if (_SetToShipSettingsServices == null)
            {
                throw new ArgumentNullException("The 'ISetToShipSettingsServicesProvider' service must be implemented by the serviceProvider passed.");
            }
        }       
        #endregion Constructor

        #region Protected/Private Methods/Properties
        protected override void SetActive()
        {
            // Both instruments route connection changes to one handler, which tells the sides
            // apart by the sender.
            if (_LeftFI != null)
            {
                _LeftFI.SameInstrumentConnectedChanged += Instrument_SameInstrumentConnectedChanged;
            }
            if (_RightFI != null)
            {
                _RightFI.SameInstrumentConnectedChanged += Instrument_SameInstrumentConnectedChanged;
            }

            _SetToShipSettingsServices.SetToShipSettingsCommandExecutor.FeatureCommandCompleted += 
                SetToShipSettingsCommandManager_FeatureCommandCompleted;
            _SetToShipSettingsServices.SetToShipSettingsCommandExecutor.FeatureCommandProgress += new FeatureCommandProgressEventHandler
                (SetToShipSettingsCommandManager_FeatureCommandProgress);
            _SetToShipSettingsServices.SetToShipSettingsCommandExecutor.UnexpectedExceptionEaten +=
                SetToShipSettingsCommandExecutor_UnexpectedExceptionEaten;
            _SetToShipSettingsServices.SetToShipSettingsManager.CancelPendingCommandsOnFailed(true);

            // A side qualifies when its instrument is a Kaleidoscope series product, or a Tesla
            // series product whose definition supports binaural set-to-shipped-settings; any other
            // product type leaves that side out. ExecuteReset repeats this rule before each run,
            // so both copies must change together.
            SetFeatureSupportedSide(side => GetInstrument(side).Instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.KaleidoscopeSeries || //No need to check base side support for this suite.
                ( GetInstrument(side).Instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.TeslaSeries && 
                  GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.SetToShippedSettingsBinaural )));
            // Must follow SetFeatureSupportedSide, because it walks FeatureSupportedSide to choose
            // whose connection data ignores fitting-data change events while this panel is active.
            SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(true);
            SetIsBinauralSupported(FeatureSupportedSide == Side.Both);

            base.SetActive();
        }

        protected override void SetInactive()
        {
            // Runs the base first, then removes every handler added in SetActive and clears the
            // ignore flag on the sides in FeatureSupportedSide.
            base.SetInactive();
            if (_LeftFI != null)
            {
                _LeftFI.SameInstrumentConnectedChanged -= Instrument_SameInstrumentConnectedChanged;
            }
            if (_RightFI != null)
            {
                _RightFI.SameInstrumentConnectedChanged -= Instrument_SameInstrumentConnectedChanged;
            }

            _SetToShipSettingsServices.SetToShipSettingsCommandExecutor.FeatureCommandCompleted -=
                SetToShipSettingsCommandManager_FeatureCommandCompleted;
            // Removing a newly built delegate works because delegates compare equal by target and
            // method, so it matches the one added in SetActive.
            _SetToShipSettingsServices.SetToShipSettingsCommandExecutor.FeatureCommandProgress -= new FeatureCommandProgressEventHandler
                (SetToShipSettingsCommandManager_FeatureCommandProgress);
            _SetToShipSettingsServices.SetToShipSettingsCommandExecutor.UnexpectedExceptionEaten -= 
                SetToShipSettingsCommandExecutor_UnexpectedExceptionEaten;
            SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(false);
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // A change of side discards any finished or failed state; ResetControls raises only
            // other property names, so this does not recurse.
            if (propertyName == "CurrentSide")
            {
                ResetControls();
            }
        }

        private void Instrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            // Senders that are not a FittingInstrument are ignored, and any side other than Right
            // is recorded in the left flag.
            FittingInstrument updatedInstrument = sender as FittingInstrument;
            if (updatedInstrument == null)
                return;

            if (updatedInstrument.Side == Side.Right)
            {
                _RightDisconnected = !updatedInstrument.CanCommunicateWithLiveInstrument;
            }
            else
            {
                _LeftDisconnected = !((FittingInstrument)sender).CanCommunicateWithLiveInstrument;
            }

            SameInstrumentConnectedChanged();
        }

        public void SameInstrumentConnectedChanged()
        {
            //then we have a problem on our hands.  Let's back off.  Any buttons that want to stop in the middle of work need to be corrected
            if (IsWorking && DoesTheCurrentSideContainADisconnectedAid())
            {
                SetDisconnectedState();
            }
            else
            {
                // Any other connection change, including one while idle or after Done, returns the
                // panel to its starting layout through ResetControls.
                ResetControls();
            }
        }

        #region Status Methods

        /// <summary>
        /// Shows the lost-connection warning and the failure status and disables Reset, leaving
        /// Cancel and the side choice enabled; IsWorking and Failed are left unchanged.
        /// </summary>
        private void SetDisconnectedState()
        {
            WarningText = UITranslator.GetString(InspireStringKeys.STTSP_Lost_Connection_Warning);
            WarningVisibility = System.Windows.Visibility.Visible;
            EnableReset = false;
            EnableCancel = true;
            EnableSides = true;
            DisplayFailedMessage();
        }

        public void ResetControls()
        {
            Finished = false;
            Failed = false;
            IsWorking = false;
            ResetText = UITranslator.GetString(InspireStringKeys.BUTTON_Reset);
            InstructionsText = UITranslator.GetString(InspireStringKeys.SSTSP_Instructions);
            ProgressValue = 0;
            // With a lost aid on the current side, the failure status replaces Ready and Reset
            // stays disabled; ProgressVisibility is then left as it was.
            if (DoesTheCurrentSideContainADisconnectedAid())
            {
                SetDisconnectedState();
            }
            else
            {
                EnableReset = true;
                WarningVisibility = System.Windows.Visibility.Visible;
                WarningText = UITranslator.GetString(InspireStringKeys.STTSP_Lost_Connection_Warning_Instructions);
                StatusText = UITranslator.GetString(InspireStringKeys.STATUS_StatusReady);
                StatusVisibility = System.Windows.Visibility.Visible;
                ProgressVisibility = System.Windows.Visibility.Visible;
            }
            EnableCancel = true;
            EnableSides = true;
        }

        private bool DoesTheCurrentSideContainADisconnectedAid()
        {
            // True when a disconnected instrument is on CurrentSide, or when both are disconnected
            // whatever side is selected. Example: with CurrentSide Left and only the right aid
            // offline this is false, and with both offline it is true. Both _LeftFI and _RightFI
            // are dereferenced, so both must be set when this runs.
            return (!_RightFI.CanCommunicateWithLiveInstrument && CurrentSide.IsSideIncluded(Side.Right))
                || (!_LeftFI.CanCommunicateWithLiveInstrument && CurrentSide.IsSideIncluded(Side.Left))
                || (!_LeftFI.CanCommunicateWithLiveInstrument && !_RightFI.CanCommunicateWithLiveInstrument);
        }

        /// <summary>
        /// Locks the panel for a run: buttons and side selector disabled, warning hidden, progress
        /// reset to 0 and shown. Controls come back through the completion handler, a connection
        /// change or the exception handler.
        /// </summary>
        public void Working()
        {           
            Failed = false;
            IsWorking = true;
            Finished = false;
            ProgressValue = 0;
            EnableReset = false;
            EnableCancel = false;
            EnableSides = false;
            WarningVisibility = System.Windows.Visibility.Hidden;
            StatusVisibility = System.Windows.Visibility.Visible;
            ProgressVisibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Success layout: Reset becomes the Done button, Cancel and sides are disabled, status and
        /// progress collapse, and the instructions differ for wireless and wired connections.
        /// </summary>
        public void Done()
        {
            Finished = true;
            IsWorking = false;
            ResetText = UITranslator.GetString(InspireStringKeys.BUTTON_Done);
            WarningVisibility = System.Windows.Visibility.Hidden;
            WarningText = UITranslator.GetString(InspireStringKeys.STTSP_Lost_Connection_Warning_Instructions);
            StatusText = UITranslator.GetString(InspireStringKeys.STTSP_Set_To_Ship_Settings_Success);

            if (_SetToShipSettingsServices.IsWireless)
            {
                InstructionsText = UITranslator.GetString(InspireStringKeys.STTSP_AfterReconnect_Instructions);
            }
            else
            {
                InstructionsText = UITranslator.GetString(InspireStringKeys.STTSP_Press_Done_Instructions);
            }

            EnableReset = true;
            EnableCancel = false;
            EnableSides = false;
            StatusVisibility = System.Windows.Visibility.Collapsed;
            ProgressVisibility = System.Windows.Visibility.Collapsed;
        }

        public void UpdateProgress(int value, string statusText)
        {
            ProgressValue = value;
            StatusText = statusText;
        }
        #endregion Status Methods

        #region Commands

        private DelegateCommand _ResetCommand;
        public System.Windows.Input.ICommand ResetCommand
        {
            get
            {
                if (_ResetCommand == null)
                    _ResetCommand = new DelegateCommand(ExecuteReset);
                return _ResetCommand;
            }
        }

        private DelegateCommand _CancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                    _CancelCommand = new DelegateCommand(ExecuteCancel);
                return _CancelCommand;
            }
        }

        /// <summary>
        /// Raised by Cancel and by a press of Reset after a successful run; every call passes true.
        /// </summary>
        public event EventHandler<CloseCommandEventArgs> CancelCommandExecuted;

        private void FireCancelCommandExecuted(bool isCanceled)
        {
            if (CancelCommandExecuted != null)
            {
                CancelCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }

        #endregion Commands

        #region Progress Event Handlers

        private void SetToShipSettingsCommandManager_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            // Reports missing either a percentage or a description are skipped, so the bar and the
            // status text always change together.
            if (e.PercentComplete != null && string.IsNullOrEmpty(e.ProgressDescription) == false)
            {
                UpdateProgress((int)e.PercentComplete, e.ProgressDescription);
            }
        }

        private void SetToShipSettingsCommandManager_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // Failure means a Failed status, or an Unflashed status while an aid on the current
            // side is disconnected. Example: Unflashed during a run with both aids connected falls
            // through and counts as success.
            if ((e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Unflashed && DoesTheCurrentSideContainADisconnectedAid()) ||
                e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Failed)
            {
                Failed = true;
                IsWorking = false;
                DisplayFailedMessage();
                // Reset is offered again for a retry only if every aid on the current side is
                // still connected.
                EnableReset = !DoesTheCurrentSideContainADisconnectedAid();
                EnableCancel = true;
                EnableSides = true;
                DataTracking.TrackData.ResetToFactoryResult("Fail");
            }
            else if (!Failed && IsWorking)
            {
                // A success counts only during a run with no failure recorded, so completion
                // events arriving after a failure or after Done change nothing.
                DataTracking.TrackData.ResetToFactoryResult("Success");
                Done();
            }
        }

        #endregion Progress Event Handlers

        #region Exception Event Handlers

        /// <summary>
        /// Shows the failure and leaves only Cancel enabled. It then throws the executor's
        /// exception wrapped with a translated message, so the error leaves this handler toward
        /// whatever raised the event.
        /// </summary>
        private void SetToShipSettingsCommandExecutor_UnexpectedExceptionEaten(System.Object sender, UnexpectedExceptionEatenEventArgs e)
        {
            DisplayFailedMessage();
            EnableReset = false;
            EnableCancel = true;
            EnableSides = false;
            throw new Exception(UITranslator.GetString(InspireStringEnums.InspireStringKeys.STTSP_Unexpcted_Error_Occured_During_Set_To_Ship_Settings), e.Exception);
        }
        #endregion Exception Event Handlers

        private void  SetIgnoreFittingDataChangedEventFlagForSupportedSidesTo(bool value)
        {
            // Visits each single side within FeatureSupportedSide; a side with no connection
            // service is skipped.
            foreach (var currentSupportedSide in FeatureSupportedSide.GetSingleSideIterator())
            {
                ISideConnectionServices currentSideConnectionSerivces = _SetToShipSettingsServices.GetSideConnectionService(currentSupportedSide);

                if (currentSideConnectionSerivces != null)
                    currentSideConnectionSerivces.InstrumentConnectionData.IgnoreFittingDataChangedEvent = value;
            }
        }

        private void DisplayFailedMessage()
        {
            StatusText = UITranslator.GetString(InspireStringKeys.STTSP_Set_To_Ship_Settings_Failure);
            StatusVisibility = System.Windows.Visibility.Visible;
        }
        #endregion Protected/Private Methods/Properties

        #region Execution Methods
     
        private void ExecuteReset(object parameter)
        {
            // After a successful run Reset reads Done, and a press closes the panel through the
            // cancel event; after a failure or when idle it starts a run.
            if (Finished && !Failed)
            {
                FireCancelCommandExecuted(true);
            }
            else
            {
                if (_SetToShipSettingsServices != null)
                {
                    Working();
                    // The supported side is recomputed with the same rule as SetActive, then the
                    // command manager starts for CurrentSide. Its progress and completion events
                    // arrive through the handlers subscribed in SetActive.
                    SetFeatureSupportedSide(side =>  GetInstrument(side).Instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.KaleidoscopeSeries || //No need to check base side support for this suite.
                    ( GetInstrument(side).Instrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.TeslaSeries && 
                        GetInstrument(side).Instrument.Definition.SupportsAudiologyFeature( AudiologyFeature.SetToShippedSettingsBinaural )));
                    _SetToShipSettingsServices.SetToShipSettingsManager.SetToShipSettingsCommandManager.Begin(CurrentSide);
                }
            }
        }

        private void ExecuteCancel(object parameter)
        {
            FireCancelCommandExecuted(true);
        }


        #endregion Execution Methods
    }
}
