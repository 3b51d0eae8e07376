/*
 * Keeps one detected-devices view model per programmer manager that CommunicationsAdapter reports,
 * and exposes combined state over those view models for data binding. UpdateDDVMs rebuilds the
 * list whenever the controller reports a programmer collection change. A dictionary keyed by
 * manager holds each programmer's last known status; OnProgrammerStatusChanged updates it and uses
 * it to decide when to start wireless discovery. The current view model follows
 * CommunicationsMgr.ProgrammerChanged, and the status, recovery, connection task and audiogram
 * graph view models built in the constructor get a reference back to this object. A dispatcher
 * timer drives a Bluetooth reminder, and a group of helpers decides whether a stored office-system
 * fitting is compatible with, or swap-fittable onto, the detected aids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.GetStarted;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Central view model shared by the communication screens. Its child view models are created in
    /// the constructor and read back into this object, so members that touch
    /// CommunicationsStatusViewModel or ConnectionTaskViewModel assume construction has finished.
    /// </summary>
    public class CommunicationsViewModel : PropertyChangedViewModel
    {

        #region -- FOR_SESSION_CONNECT --

        /// <summary>
        /// Passed on to every detected-devices view model and to the status and connection task
        /// view models, so they all share the same fitting proxy.
        /// </summary>
        private readonly ICommuncationsFittingProxy _fittingProxy;
        /// <summary>
        /// Source of the show-patient-names preference that is copied onto every detected aid.
        /// </summary>
        private GeneralTabUserPreferencesFacade _generalTabFacade;
        /// <summary>
        /// Null until CreateProgrammerAccordionViewModelForSessionConnect runs, and set back to
        /// null by the matching dispose method.
        /// </summary>
        private ProgrammerAccordionViewModel _programmerAccordionViewModel_ForSessionConnect;
        public ProgrammerAccordionViewModel ProgrammerAccordionViewModel_ForSessionConnect
        {
            get { return _programmerAccordionViewModel_ForSessionConnect; }
        }


        /// <summary>
        /// Must be paired with DisposeProgrammerAccordionViewModelForSessionConnect, which removes
        /// the handler added here; each extra call adds the handler again.
        /// </summary>
        public void CreateProgrammerAccordionViewModelForSessionConnect()
        {
            // Clear out any devices previously detected by this view model. We cannot persist connections across restarts.
            ClearAllWirelessDevicesDetected();
            // Starts a fresh discovery on each wireless programmer now that its detected list has
            // been cleared.
            DoDiscoveryForWireless();
            // The accordion is created only after the clear and the discovery request, so it
            // starts from the emptied device lists.
            _programmerAccordionViewModel_ForSessionConnect = new ProgrammerAccordionViewModel(this, CommunicationsController.AllowSharc);
            // From now on, every run of UpdateDDVMs makes the accordion rebuild its programmer
            // sections.
            OnDDVMsUpdated += OnDDVMsUpdated_AlertProgrammerAccordionVM;
        }


        /// <summary>
        /// Ignores the changed handle and asks the accordion to refresh all of its sections.
        /// </summary>
        void OnDDVMsUpdated_AlertProgrammerAccordionVM(object sender, string handle)
        {
            _programmerAccordionViewModel_ForSessionConnect.UpdateProgrammerSections(null);
        }



        /// <summary>
        /// Requires the create method to have run; otherwise the field is null and Dispose cannot
        /// be called on it.
        /// </summary>
        public void DisposeProgrammerAccordionViewModelForSessionConnect()
        {
            // The handler is detached before disposal so that a later UpdateDDVMs cannot reach the
            // disposed accordion.
            OnDDVMsUpdated -= OnDDVMsUpdated_AlertProgrammerAccordionVM;
            _programmerAccordionViewModel_ForSessionConnect.Dispose();
            _programmerAccordionViewModel_ForSessionConnect = null;
        }

        #endregion -- FOR_SESSION_CONNECT --


        #region -- APP_NAV_BAR --

        public CommunicationsStatusViewModel CommunicationsStatusViewModel { get; private set; }

        #endregion -- APP_NAV_BAR --


        #region -- SESSION_CONNECT_VIEW --

        public SessionConnectViewModel SessionConnectViewModel { get; private set; }

        public IRecoveryViewModel Recovery { get; private set; }

        public CrosDisconnectedModeViewModel CrosDisconnectedModeViewModel { get; private set; }

        /// <summary>
        /// Manages various data for use in the View on initial page, including the "Start Fitting" button states
        /// </summary>
        public ConnectionTaskViewModel ConnectionTaskViewModel { get; private set; }

        #endregion -- SESSION_CONNECT_VIEW --


        #region -- HELPERS --


        /// <summary>
        /// Linear search matching each view model's manager by reference. Returns null for a null
        /// manager or when no view model wraps it.
        /// </summary>
        public DetectedDevicesViewModelBase DDVMFromCommMgr(ICommunicationsMgr commMgr)
        {
            if (commMgr == null || AllDetectedDevicesViewModels == null)
            {
                return null;
            }

            foreach (var ddvm in AllDetectedDevicesViewModels)
            {
                if (ddvm.CommService.GetCommMgr() == commMgr)
                {
                    return ddvm;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty handle for a null view model; otherwise asks its programmer services
        /// for the current handle.
        /// </summary>
        public String ProgrammerHandleFromDDVM(DetectedDevicesViewModelBase ddvm)
        {
            if (ddvm == null)
            {
                return string.Empty;
            }

            return ddvm.CommService.GetInterface<IProgrammerServices>().CurrentProgrammerHandle;
        }


        /// <summary>
        /// Null-tolerant counterpart of DDVMFromCommMgr, used while reconciling the list and when
        /// looking up status.
        /// </summary>
        public ICommunicationsMgr CommMgrFromDDVM(DetectedDevicesViewModelBase ddvm)
        {
            if (ddvm == null)
            {
                return null;
            }

            return ddvm.CommService.GetCommMgr();
        }

        #endregion -- HELPERS --


        #region -- DEVICES --


        // replaces old DevicesDetected
        #region -- ALL_DETECTED_DEVICES_VIEW_MODELS --

        public ObservableCollection<DetectedDevicesViewModelBase> AllDetectedDevicesViewModels
        {
            // private set used to be public accessor
            get;
            // Assigned once in the constructor and never replaced, so bindings to this collection
            // only ever see items added or removed.
            private set;
        }

        #endregion -- ALL_DETECTED_DEVICES_VIEW_MODELS --

        #region -- DETECTED_DEVICES_VIEW_MODEL --

        /// <summary>
        /// Follows CommunicationsMgr.CurrentManagerInstance: set in the constructor and in
        /// CommunicationsMgr_ProgrammerChanged, and null when the current manager has no view model
        /// in the list.
        /// </summary>
        private DetectedDevicesViewModelBase _curDetectedDevicesViewModel;

        /// <summary>
        /// The object containing the logic necessary to handle the display and selection of "detected" audiological devices.
        /// </summary>
        public DetectedDevicesViewModelBase DetectedDevicesViewModel
        {
            get
            {
                return _curDetectedDevicesViewModel;
            }
        }

        // At the time of implementation, the below is a singleton collection with only the Current Detected Devices Vm
        public ObservableCollection<DetectedDevicesViewModelBase> JustTheCurrentDetectedDevicesViewModel
        {
            get
            {
                // Builds a new collection on each read, holding zero or one item, so a binding
                // sees changes only when a property change is raised for this property.
                ObservableCollection<DetectedDevicesViewModelBase> coll = new ObservableCollection<DetectedDevicesViewModelBase>();
                if (this.DetectedDevicesViewModel != null)
                {
                    coll.Add(this.DetectedDevicesViewModel);
                }

                return coll;
            }
        }

        public bool IsInLiveFittingForEitherSide
        {
            get
            {
                // Goes through GetActiveCommService, so the check also runs when no programmer
                // view model is current.
                return GetActiveCommService().GetInterface<IFittingServices>().IsLiveFittingActiveForEitherSide();
            }
        }

        public event EventHandler DetectedDevicesViewModelChanged;


        public ICommunicationsServiceProvider GetActiveCommService()
        {
            // When no view model is current, the fallback provider is built through
            // CommunicationsAdapter from the manager that CommunicationsMgr returns for an empty
            // handle.
            return DetectedDevicesViewModel != null ? DetectedDevicesViewModel.CommService : CommunicationsAdapter.FromCommMgr(CommunicationsMgr.FromProgrammerHandle(""));
        }

        /// <summary>
        /// Counts the view models whose AidesToDisplay flag is set, not the aids themselves.
        /// </summary>
        public int VisibleProgrammerCount
        {
            get
            {
                return AllDetectedDevicesViewModels.Count(ddvm => ddvm.AidesToDisplay);
            }
        }

        public bool AtLeastOneProgrammerIsSelected
        {
            get
            {
                // True whenever the list holds any view model, whether or not the user has chosen
                // one.
                return AllDetectedDevicesViewModels.Count() > 0;
            }
        }

        public bool IsActiveProgrammerWiredWithAtLeastOneDevice
        {
            get
            {
                // During a live fitting the answer depends only on the type of the current view
                // model; its device count is not checked.
                if (CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
                {
                    return _curDetectedDevicesViewModel is WiredDetectedDevicesViewModel;
                }

                // Outside a fitting, any wired view model with at least one device is enough.
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm is WiredDetectedDevicesViewModel && ddvm.NumberOfDevices > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Wireless Detected Devices are located by a user rather than magically being found on the screen.
        /// This tells us whether or not the instruments will need to be located (or relocated)
        /// </summary>
        public bool IsActiveProgrammerWireless
        {
            get
            {
                // Same split as the wired check: the current view model during a live fitting,
                // otherwise any wireless view model in the list.
                if (CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
                {
                    return _curDetectedDevicesViewModel is WirelessDetectedDevicesViewModel;
                }

                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm is WirelessDetectedDevicesViewModel)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion -- DETECTED_DEVICES_VIEW_MODEL --

        #region -- AUDIOGRAPHS_VIEW_MODEL --

        public AudiogramGraphsViewModel AudiogramGraphsViewModel { get; private set; }

        #endregion -- AUDIOGRAPHS_VIEW_MODEL --


        #endregion -- DEVICES --


        #region -- VIEWMODELS_COMPOSITE --

        public ICommuncationsFittingProxy FittingProxy
        {
            get { return _fittingProxy; }
        }

        public ICommunicationsController CommunicationsController
        {
            get { return _commController; }
        }

        #endregion -- VIEWMODELS_COMPOSITE --


        #region -- COMMUNICATION_MANAGERS --

        /// <summary>
        /// Set once in the constructor; its ProgrammerCollectionChanged, FittingEndedEvent and
        /// navigation events are subscribed there.
        /// </summary>
        private readonly ICommunicationsController _commController;

        // This allows us to reset firstLaunchOfInspire when applicaton opens, rather than after Connection Discovery completes
        private bool _MustCheckForFirstLaunch = true;

        /// <summary>
        /// Order matters here. UpdateDDVMs runs before the status and connection task view models
        /// exist, and it relies on null-conditional calls to skip them on this first pass.
        /// </summary>
        public CommunicationsViewModel(ICommunicationsController commController, ICommuncationsFittingProxy fittingProxy)
        {
            this._commController = commController;
            _fittingProxy = fittingProxy;

            // Created before UpdateDDVMs so that each new manager can be seeded with a
            // NotConnected entry.
            _programmerConnectedStatus = new Dictionary<ICommunicationsMgr, InspireProgrammerStatus>();
            AllDetectedDevicesViewModels = new ObservableCollection<DetectedDevicesViewModelBase>();

            UpdateDDVMs();
            
            // Picks up a programmer that was already current before this object was created.
            _curDetectedDevicesViewModel = CommunicationsMgr.CurrentManagerInstance != null ? DDVMFromCommMgr(CommunicationsMgr.CurrentManagerInstance) : null;

            // Propogate Programmer Changed events to the subscribers of our ProgrammerChanged event
            CommunicationsMgr.ProgrammerChanged += new EventHandler(CommunicationsMgr_ProgrammerChanged);

            // subscribe to updates from hearing assistance preferences
            UserPreferencesManagerProxy.Manager.UserPreferenceChanged += Manager_UserPreferenceChanged;

            // Each child gets this instance and reads shared state through it, so this object has
            // to outlive them.
            AudiogramGraphsViewModel = new AudiogramGraphsViewModel(this);
            this.CommunicationsStatusViewModel = new CommunicationsStatusViewModel(this, _fittingProxy);
            this.SessionConnectViewModel = new SessionConnectViewModel();
            // Closing the session-connect screen with cancel clears the fitting-starting flag,
            // which has no other reset on that path.
            this.SessionConnectViewModel.CancelCommandExecuted += (object n, EventArgs a) => { this.ConnectionTaskViewModel.FittingStarting = false; };
            // The recovery and disconnected-mode view models point at each other; the back
            // reference is set once both exist.
            RecoveryViewModel rvm = new RecoveryViewModel(this);
            this.Recovery = rvm;
            this.CrosDisconnectedModeViewModel = new CrosDisconnectedModeViewModel(this, rvm);
            rvm.CrosDisconnectedModeViewModel = this.CrosDisconnectedModeViewModel;
            // Built last because it reads state that the other view models and the device list
            // provide.
            this.ConnectionTaskViewModel = new ConnectionTaskViewModel(this, fittingProxy);

            // Every change in the controller's programmer collection rebuilds the device list and
            // refreshes the get-started view.
            _commController.ProgrammerCollectionChanged += commController_ProgrammerCollectionChanged;
            // Once a fitting ends, bindings re-read IsInLiveFittingForEitherSide.
            _commController.FittingEndedEvent += (object o, EventArgs e) =>
            {
                FirePropertyChanged_IsInLiveFittingForEitherSide();
            };
            // Once navigation to fitting begins, the fitting-starting flag is cleared and the
            // toast can be shown again.
            _commController.OnSessionControllerNavigatesToFitting += () =>
            {
                FirePropertyChanged_IsInLiveFittingForEitherSide();
                this.ConnectionTaskViewModel.FittingStarting = false;
                this.CommunicationsStatusViewModel.FireCanShowToastPopupChanged();
            };
            _generalTabFacade = new GeneralTabUserPreferencesFacade();
            // Applies the current preference once to the aids already detected, before subscribing
            // to later changes.
            _generalTabFacade_ShowPatientNamesInToastChanged();
            _generalTabFacade.ShowPatientNamesInToastChanged += _generalTabFacade_ShowPatientNamesInToastChanged;
        }

        public void FirePropertyChanged_IsInLiveFittingForEitherSide()
        {
            RaisePropertyChanged(() => IsInLiveFittingForEitherSide);
        }

        /// <summary>
        /// Copies the current preference onto every detected aid, skipping null view models and
        /// view models with no device list.
        /// </summary>
        private void _generalTabFacade_ShowPatientNamesInToastChanged()
        {
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                if (ddvm != null)
                    if (ddvm.DevicesDetected != null)
                        foreach (IDetectedAid ida in ddvm.DevicesDetected)
                            ida.ShowName = _generalTabFacade.ShowPatientNamesInToast;
            }
        }

        // SK-96549 Ensure DDVM entries stay in sync with ever persisting and unpersisting programmer connections
        private void UpdateDDVMs(string handle = null)
        {
            // Managers listed here are the source of truth. A view model whose manager is missing
            // from this list, or that has no manager, is dropped.
            IEnumerable<ICommunicationsMgr> all = CommunicationsAdapter.GetAllCommMgrs();

            // Identify and remove any extraneous DDVM entries
            List<DetectedDevicesViewModelBase> missingDDVMs = new List<DetectedDevicesViewModelBase>();
            // Collected first and removed afterwards, because the collection cannot be changed
            // while it is being enumerated.
            List<ICommunicationsMgr> missingCommMgrs = new List<ICommunicationsMgr>();
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                ICommunicationsMgr cm = CommMgrFromDDVM(ddvm);
                if (cm == null || !all.Contains(cm))
                {
                    missingDDVMs.Add(ddvm);
                    if (cm != null)
                    {
                        missingCommMgrs.Add(cm);
                    }
                }
            }
            foreach (DetectedDevicesViewModelBase ddvm in missingDDVMs)
            {
                AllDetectedDevicesViewModels.Remove(ddvm);
            }
            // Drops the status entries of the removed managers so the dictionary keys stay the
            // same as the managers in the list.
            foreach (ICommunicationsMgr cm in missingCommMgrs)
            {
                if (_programmerConnectedStatus.ContainsKey(cm))
                {
                    _programmerConnectedStatus.Remove(cm);
                }
            }

            // Take action as needed in correspondence with the other CommMgrs
            foreach (ICommunicationsMgr cm in CommunicationsAdapter.GetAllCommMgrs())
            {
                // The null programmer never gets a view model of its own.
                if (cm.IsNullProgrammer())
                {
                    continue;
                }

                // Adds a view model only for a manager that has none yet, so running this again
                // with the same managers changes nothing.
                if (DDVMFromCommMgr(cm) == null)
                {
                    // It would appear that a new programmer has been connected.  Bring it into view.
                    ICommunicationsServiceProvider serviceProvider = CommunicationsAdapter.FromCommMgr(cm);
                    // The handle decides the type. Wireless view models are appended and wired
                    // ones are inserted at the front, so wired programmers are listed first; two
                    // new wired managers end up in reverse enumeration order.
                    if (ProgrammerHandleParser.ParseHandle(cm.ProgrammerHandle, false).IsWireless)
                    {
                        AllDetectedDevicesViewModels.Add(new WirelessDetectedDevicesViewModel(this, serviceProvider, _fittingProxy));
                    }
                    else
                    {
                        AllDetectedDevicesViewModels.Insert(0, new WiredDetectedDevicesViewModel(this, serviceProvider, _fittingProxy));
                    }
                    // A new programmer starts as NotConnected until OnProgrammerStatusChanged
                    // reports otherwise.
                    _programmerConnectedStatus.Add(cm, InspireProgrammerStatus.NotConnected);
                }
            }

            // Reevaluations of dependencies 

#pragma warning disable 612, 618
            RaisePropertyChanged(() => IsActiveProgrammerWireless);
            // RefreshCommand is obsolete, so the warnings about using it are turned off around
            // this call.
            RefreshCommand.FireCanExecuteChanged();
#pragma warning restore 612, 618
            RaisePropertyChanged(() => IsProgrammerDetected);
            RaisePropertyChanged(() => IsLoadingProgrammer);
            RaisePropertyChanged(() => AtLeastOneProgrammerIsSelected);
            RaisePropertyChanged(() => IsActiveProgrammerWiredWithAtLeastOneDevice);
            FirePropertyChanged_AreAnyInstrumentsDetected();
            // These children are null during the call from the constructor, so the
            // null-conditional calls skip them.
            this.CommunicationsStatusViewModel?.FireIsCurrentProgrammerWirelessChanged();
            this.ConnectionTaskViewModel?.OnDevicesDetectedChanged();

            // Raised last, after all dependent properties are refreshed; the handle is null when
            // this was not triggered by a collection change.
            OnDDVMsUpdated?.Invoke(this, handle);
        }

        /// <summary>
        /// Raised at the end of every UpdateDDVMs with the changed programmer handle; the
        /// session-connect accordion subscribes to it.
        /// </summary>
        public event EventHandler<string> OnDDVMsUpdated;

        /// <summary>
        /// Passes true so the get-started view knows that the set of programmers changed.
        /// </summary>
        private void commController_ProgrammerCollectionChanged(object sender, string handle)
        {
            UpdateDDVMs(handle);
            FireUpdateGetStartedViewState(true);
        }

        /// <summary>
        /// Returns the first view model whose programmer type reports BLE, or null if there is
        /// none.
        /// </summary>
        public DetectedDevicesViewModelBase GetBleDDVM()
        {
            if (AllDetectedDevicesViewModels == null)
            {
                return null;
            }

            return AllDetectedDevicesViewModels.FirstOrDefault(ddvm => ddvm.ProgrammerType.IsBLEProgrammer());
        }

        #region Bluetooth Reminders
        /// <summary>
        /// Counts timer ticks since the current reminder cycle began; reset by Begin and by Reset.
        /// </summary>
        private Int32 _brCounter;
        /// <summary>
        /// Seconds between ticks. Together with three ticks, the first criteria check comes 15
        /// seconds after a cycle starts.
        /// </summary>
        private const double _brTimerTickDuration = 5.0;
        private const double _brTotalTicks = 3;

        /// <summary>
        /// Created on the first cycle and reused later; because it is a DispatcherTimer, Tick runs
        /// on the dispatcher thread that created it.
        /// </summary>
        private DispatcherTimer _brTimer;

        /// <summary>
        /// Begins a new cyle of the BluetoothReminder logic.
        /// This is typically triggered when a devices is found.
        /// </summary>
        internal void BeginBluetoothReminderTimerCycle()
        {
            // Restarting the count while the timer runs pushes the next check a full three ticks
            // away.
            _brCounter = 0;

            DetectedDevicesViewModelBase ddvm = GetBleDDVM();
            if (ddvm != null)
            {
                ddvm.HideBluetoothReminder();
            }

            // The tick handler is attached only once, when the timer is first created, so it never
            // runs twice per tick.
            if (_brTimer == null)
            {
                //Set up a new timer
                _brTimer = new DispatcherTimer();
                _brTimer.Interval = TimeSpan.FromSeconds(_brTimerTickDuration);
                _brTimer.Tick += OnBrTimerTick;
            }
            _brTimer.Start();
        }

        /// <summary>
        /// From the third tick on, every tick checks the criteria. While any device is detected,
        /// the timer keeps running and checks again every five seconds.
        /// </summary>
        private void OnBrTimerTick(object o, EventArgs args)
        {
            _brCounter++;
            if (_brCounter >= _brTotalTicks)
            {
                //Check for all of the key requirements.
                if (MeetsBWCriteria())
                {
                    // The reminder appears only if the BLE view model also says it should. The
                    // cycle stops either way.
                    DetectedDevicesViewModelBase ddvm = GetBleDDVM();
                    if ((ddvm != null) && (ddvm.ShouldShowBluetoothReminder))
                    {
                        ddvm.ShowBluetoothReminder();
                    }
                    //Since nothing is found, discontinue the Bluefi reminder cycle
                    ResetBluetoothReminderTimer();
                }
            }
        }

        /// <summary>
        /// Stops the timer without disposing it, so a later Begin can start it again.
        /// </summary>
        private void ResetBluetoothReminderTimer()
        {
            if (_brTimer != null)
            {
                _brTimer.Stop();
            }
            _brCounter = 0;
        }

        /// <summary>
        /// Determines if every single ddvm criteria is true.
        /// </summary>
        private bool MeetsBWCriteria()
        {
            // Returns false as soon as a counted view model has any device. With no view models at
            // all, it returns true.
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                if (IsDDVMPartOfBluetoothReminderCalculation(ddvm))
                {
                    if (ddvm.NumberOfDevices > 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true for any argument, so every view model counts in MeetsBWCriteria.
        /// </summary>
        private bool IsDDVMPartOfBluetoothReminderCalculation(DetectedDevicesViewModelBase ddvm)
        {
            return true;
        }

        /// <summary>
        /// When a wireless RF profile preference changes, the overridden value is reset to an empty string.
        /// </summary>
        private static void Manager_UserPreferenceChanged(UserPreference changedPreference)
        {
            // Any other preference change leaves the override as it is.
            if (changedPreference == UserPreference.RFProfileCountry || changedPreference == UserPreference.Wireless320KHzNBDeploymentEnabled)
            {
                MachineConfigurationData.Instance.WirelessRFProfileOverride = String.Empty;
            }
        }


        #endregion Bluetooth Reminders


        // SK-102301 Instruments When Selected Get Highlighted in Multiple View
        public void OnUserSelectsHearingAid(DetectedDevicesViewModelBase ddvm)
        {
            // Switching to another programmer is skipped during a live fitting on any manager, and
            // when the user picks the view model that is already current.
            if (ddvm != this.DetectedDevicesViewModel &&
                !CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
            {
                //Deselect aids listed on other DDVMS so that they are not active when the user chooses a new programmer.
                foreach (DetectedDevicesViewModelBase otherddvm in AllDetectedDevicesViewModels)
                {
                    // Clears selection on every other view model so that only aids from the chosen
                    // programmer stay selected.
                    if (otherddvm != ddvm)
                    {
                        foreach (IDetectedAid otherAid in otherddvm.DevicesDetected)
                        {
                            otherAid.SetIsSelected(false, false);
                        }
                    }
                }
                // Runs after the deselection, so no aid from the old programmer is still selected
                // when the new one starts.
                StartUsingProgrammerForDDVM(ddvm);
            }
            // Runs on every call, including when the programmer did not change.
            if (this.ConnectionTaskViewModel != null)
            {
                this.ConnectionTaskViewModel.OnDevicesDetectedChanged();
            }
        }


        /// <summary>
        /// A null view model yields an empty handle, which is saved and started like any other
        /// handle.
        /// </summary>
        public void StartUsingProgrammerForDDVM(DetectedDevicesViewModelBase ddvm)
        {
            string programmerHandle = ProgrammerHandleFromDDVM(ddvm);
            // The handle is saved before the start call, so starting uses the programmer just
            // chosen.
            CommunicationsController.SaveSelectedProgrammerHandle(programmerHandle);
            CommunicationsController.StartUsingSelectedProgrammer();
        }

        /// <summary>
        /// The comparison is made before the field is overwritten; otherwise the change test would
        /// always find the two equal.
        /// </summary>
        private void CommunicationsMgr_ProgrammerChanged(object sender, EventArgs e)
        {
            ICommunicationsMgr currentMgr = CommunicationsMgr.CurrentManagerInstance;
            bool ddvmChanged = _curDetectedDevicesViewModel != DDVMFromCommMgr(currentMgr);
            _curDetectedDevicesViewModel = DDVMFromCommMgr(currentMgr);
            if (ddvmChanged)
            {
                // Only on an actual switch are both side icons reset to NotConnected and
                // subscribers told that the current view model changed.
                this.CommunicationsStatusViewModel.UpdateInstrumentStatusIcon(Side.Right, InstrumentIconState.NotConnected);
                this.CommunicationsStatusViewModel.UpdateInstrumentStatusIcon(Side.Left, InstrumentIconState.NotConnected);
                if (DetectedDevicesViewModelChanged != null)
                {
                    DetectedDevicesViewModelChanged(this, EventArgs.Empty);
                }
            }

            // With no matching view model, or when the manager reports SHARC suppression, the
            // status is forced to NotConnected. Otherwise the status stays as it was.
            if (_curDetectedDevicesViewModel == null)
            {
                this.CommunicationsStatusViewModel.ProgrammerStatus = InspireProgrammerStatus.NotConnected;
            }
            else if (currentMgr != null && currentMgr.IsProgrammerSuppressedSharc)
            {
                this.CommunicationsStatusViewModel.ProgrammerStatus = InspireProgrammerStatus.NotConnected;
            }

            // The current view model changes every derived property, so after the named
            // notifications a null name is raised, which tells WPF bindings to re-read every
            // property.
            RaisePropertyChanged(() => JustTheCurrentDetectedDevicesViewModel);
            RaisePropertyChanged(() => DetectedDevicesViewModel);
            RaisePropertyChanged(() => IsActiveProgrammerWiredWithAtLeastOneDevice);
            RaisePropertyChanged(() => ActiveDiscoveryInProgressAndCurrentProgrammerIsWireless);
            if (this.CommunicationsStatusViewModel != null)
            {
                this.CommunicationsStatusViewModel.FireIsCurrentProgrammerWirelessChanged();
            }
            OnPropertyChanged(null);
        }

        private bool _isInitialNavigationComplete;

        /// <summary>
        /// The setter has no equality check; each assignment refreshes the get-started view and the
        /// toast-popup state, even when the value is the same.
        /// </summary>
        public bool IsInitialNavigationComplete
        {
            get
            {
                return _isInitialNavigationComplete;
            }
            set
            {
                _isInitialNavigationComplete = value;
                this.FireUpdateGetStartedViewState(false);
                this.CommunicationsStatusViewModel.FireCanShowToastPopupChanged();
            }
        }

        /// <summary>
        /// Lets subscribers react to shutdown; nothing happens if there are none.
        /// </summary>
        public void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }
        public event EventHandler Shutdown;

        /// <summary>
        /// The bool argument is true only when the set of programmers changed, as in
        /// commController_ProgrammerCollectionChanged.
        /// </summary>
        public event Action<bool> UpdateGetStartedViewState;
        public void FireUpdateGetStartedViewState( bool selectedProgrammersHaveChanged )
        {
            if (UpdateGetStartedViewState != null)
            {
                UpdateGetStartedViewState(selectedProgrammersHaveChanged);
            }
        }

        // Used for session connect
        public void UpdateGetStartedViewBecauseDeviceDetected(DetectedDevicesViewModelBase ddvm)
        {
            // The flag is true only while the event is raised synchronously, so handlers can tell
            // that a device detection caused this refresh.
            this.DeviceDetectedSinceLastGetStartedViewRefresh = true;
            this.FireUpdateGetStartedViewState( false );
            this.DeviceDetectedSinceLastGetStartedViewRefresh = false;
            // When any view model now has a device, the BLE reminder is hidden because instruments
            // were found.
            if (this.IsDDVMPartOfBluetoothReminderCalculation(ddvm) && !this.MeetsBWCriteria())
            {
                if (this.GetBleDDVM() != null)
                this.GetBleDDVM().HideBluetoothReminder();
            }            
        }

        public bool DeviceDetectedSinceLastGetStartedViewRefresh
        {
            get;
            private set;
        }

        /// <summary>
        /// A programmer counts as detected when its recorded status is Ready or
        /// ConnectedButNotReady; managers with no dictionary entry count as NotConnected.
        /// </summary>
        public bool IsProgrammerDetected
        {
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    InspireProgrammerStatus ips = GetProgrammerStatus(ddvm);
                    if (ips == InspireProgrammerStatus.Ready || ips == InspireProgrammerStatus.ConnectedButNotReady)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True while any programmer is connected but not yet Ready.
        /// </summary>
        public bool IsLoadingProgrammer
        {
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (GetProgrammerStatus(ddvm) == InspireProgrammerStatus.ConnectedButNotReady)
                        return true;
                }
                return false;
            }
        }

        public Boolean CanInitiateRecovery
        {
            get
            {
                return true;
            }
        }

        #endregion

        // Added to help us when we want to not have to persist things but do so anyhow.
        public void CheckFirstTimeCharlestonOrAbove()
        {
            // Runs DetectProgrammer at most once per instance, and only on a first launch with
            // programmer management and persistence enabled.
            if (_MustCheckForFirstLaunch && MachineConfigurationData.Instance.FirstLaunchOfInspire && !MachineConfigurationData.Instance.DisableProgrammerManagementAndPersistence)
            {
                this.CommunicationsStatusViewModel.DetectProgrammer();
            }
            // Cleared even when the conditions were false, so later calls never detect again.
            _MustCheckForFirstLaunch = false;
        }

        /// <summary>
        /// A new command object is built on each read; OnFittingTerminated reads it and executes it
        /// directly.
        /// </summary>
        public ICommand CancelToast
        {
            get
            {
                // Need to handle the X Cancel differently than the CancelCommand because of property validation
                var dlgCmd = new DelegateCommand(a =>
                {
                    // Hides the toast first, then tells XCommandExecuted subscribers that the X
                    // was used.
                    this.CommunicationsStatusViewModel.IsShowingToastPopup = false;

                    if (XCommandExecuted != null)
                    {
                        XCommandExecuted(this, EventArgs.Empty);
                    }
                }, _ => true);
                return dlgCmd;
            }
        }

        public event EventHandler XCommandExecuted;

        /// <summary>
        /// Backing field for IsShowingRetrievedSessions; it is false until the setter runs.
        /// </summary>
        private bool _IsShowingRetrievedSessions;
        
        public bool IsShowingRetrievedSessions
        {
            get { return _IsShowingRetrievedSessions; }
            set
            {
                // Assigning the same value does nothing: the session selection is not cleared and
                // no property change is raised.
                if (_IsShowingRetrievedSessions != value)
                {
                    _IsShowingRetrievedSessions = value;
                    // Any switch between the retrieved-sessions list and the other view clears the
                    // selected session.
                    this.SessionConnectViewModel.SelectedSession = null;

                    if (!_IsShowingRetrievedSessions)
                    {
                        // Closing the list while the get-started screen is showing asks the
                        // controller to update its manager collection.
                        if (this.CommunicationsStatusViewModel.IsOnGetStartedScreen)
                        {
                            //SK-86470trigger discovery when user exits the Filter panel.
                            CommunicationsController.UpdateManagerCollection();
                        }
                    }

                    OnPropertyChanged("IsShowingRetrievedSessions");
                }
            }
        }

        /// <summary>
        /// Simple negation, for bindings that need the inverted value.
        /// </summary>
        internal bool IsNotCompatibleFitting(IOfficeSystemItem item, IAid rightAid, IAid leftAid)
        {
            return !IsCompatibleFitting(item, rightAid, leftAid);
        }

        /// <summary>
        /// Only office-system fittings for the left or right side can be compatible; any other item
        /// or side returns false.
        /// </summary>
        internal bool IsCompatibleFitting(IOfficeSystemItem item, IAid rightAid, IAid leftAid)
        {
            if (item is IOfficeSystemFitting)
            {
                var fitting = (IOfficeSystemFitting)item;

                switch (fitting.Side)
                {
                    case OfficeSystemSide.Left:
                        // The aid for the matching side must be an IDetectedAid, or the cast
                        // throws; a missing aid returns false.
                        return leftAid != null && ((IDetectedAid)leftAid).AreLiveAndSerializedFittingsCompatible(fitting);
                    case OfficeSystemSide.Right:
                        return rightAid != null && ((IDetectedAid)rightAid).AreLiveAndSerializedFittingsCompatible(fitting);
                }
            }

            return false;
        }

        internal bool IsNotSwapFittableFitting(IOfficeSystemItem item, IAid rightAid, IAid leftAid)
        {
            return !IsSwapFittableFitting(item, rightAid, leftAid);
        }

        /// <summary>
        /// Looks up the latest stored instance of the fitting before any check, so stale copies
        /// from earlier lists are not used.
        /// </summary>
        internal bool IsSwapFittableFitting(IOfficeSystemItem item, IAid rightAid, IAid leftAid)
        {
            if (item is IOfficeSystemFitting)
            {
                var fitting = (IOfficeSystemFitting)item;
                fitting = (IOfficeSystemFitting)OfficeSystemRoot.Instance.FindExistingItem(fitting.Token.TokenID); // finds latest instance
                // A positive product family that is not a defined ProductFamily value makes the
                // fitting unswappable. Zero or negative values are not checked against the enum.
                if (fitting.ProductFamily > 0 && !Enum.GetValues(typeof(ProductFamily)).Cast<int>().Any(s => (s == fitting.ProductFamily)))
                {
                    return false; // SK-89714 Prevent mismatch for Instinct Charlestone from having the option Swap Fittings; Ignored Fittings are allowed to display (checked in FetchItems fro OfficeSystem)
                }
                // Loads the fitting content if needed, so that Fitting can be read as a serializer
                // below.
                if (fitting.NeedsFetch)
                {
                    fitting.Fetch();
                }
                // Fittings whose content is not a FittingStateSerializer are never swap-fittable.
                var serializedFitting = fitting.Fitting as FittingStateSerializer;

                if (serializedFitting != null)
                {
                    switch (fitting.Side)
                    {
                        case OfficeSystemSide.Left:
                            // Either a true swap fit or a compatible fitting that differs only in
                            // CROS type counts as swap-fittable for the side the fitting was
                            // stored for.
                            return leftAid != null && (CheckIfFittingIsSwapFittable(fitting, serializedFitting, rightAid, leftAid) || CheckIfFittingIsCompatibleExceptForCrosType(fitting, serializedFitting, rightAid, leftAid));
                        case OfficeSystemSide.Right:
                            return rightAid != null && (CheckIfFittingIsSwapFittable(fitting, serializedFitting, rightAid, leftAid) || CheckIfFittingIsCompatibleExceptForCrosType(fitting, serializedFitting, rightAid, leftAid));
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Static check on the stored data. The aid passed in is picked by comparing the fitting
        /// side to the office-system form of Side.Right; any other side gets the left aid.
        /// </summary>
        private static bool CheckIfFittingIsSwapFittable(IOfficeSystemFitting fitting, FittingStateSerializer serializedFitting, IAid rightAid, IAid leftAid)
        {
            // With a sibling, the pair is swap-fittable if either fitting fits its own side's aid,
            // so the sibling is loaded first.
            if (fitting.Sibling != null)
            {
                // bs: sibling fitting may not have been loaded, make sure sibling is loaded to verify if one can be sawpped against the other:"
                if (fitting.Sibling.NeedsFetch)
                {
                    fitting.Sibling.Fetch();
                }
                return (AreInstrumentsSwapFittableForSide(serializedFitting, fitting.Side, fitting.Side == SideUtil.GetOfficeSystemSide(Side.Right) ? rightAid : leftAid)) ||
                       (AreInstrumentsSwapFittableForSide(fitting.Sibling.Fitting as FittingStateSerializer, fitting.Sibling.Side, fitting.Sibling.Side == SideUtil.GetOfficeSystemSide(Side.Right) ? rightAid : leftAid));
            }
            
            // Without a sibling, only the fitting's own side is checked.
            return AreInstrumentsSwapFittableForSide(serializedFitting, fitting.Side, fitting.Side == SideUtil.GetOfficeSystemSide(Side.Right) ? rightAid : leftAid);
        }

        /// <summary>
        /// Catches fittings that pass IsCompatibleFitting but whose stored CROS type differs from
        /// the live aid's, which IsSwapFittableFitting accepts as well.
        /// </summary>
        private bool CheckIfFittingIsCompatibleExceptForCrosType(IOfficeSystemFitting fitting, FittingStateSerializer serializedFitting, IAid rightAid, IAid leftAid)
        {
            if (IsCompatibleFitting(fitting, rightAid, leftAid))
            {
                switch (fitting.Side)
                {
                    case OfficeSystemSide.Left:
                        return leftAid != null && ((IDetectedAid)leftAid).CrosType != serializedFitting.DeserializedCrosType;
                    case OfficeSystemSide.Right:
                        return rightAid != null && ((IDetectedAid)rightAid).CrosType != serializedFitting.DeserializedCrosType;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs both a positive swap-fit answer from the aid and a stored instrument
        /// configuration; a null aid returns false.
        /// </summary>
        private static bool AreInstrumentsSwapFittableForSide(FittingStateSerializer serializedFitting, OfficeSystemSide side, IAid aid)
        {
            if (aid == null)
            {
                return false;
            }

            // Identity and firmware configuration come from the deserialized fitting; the third
            // argument is passed as true.
            if (aid.CanSwapFit(serializedFitting.DeserializedIdentityMDA, serializedFitting.DeserializedFirmwareConfig, true))
            {
                if (serializedFitting.DeserializedAudiologyInstrumentConfig.HasValue)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Writes at Info level, prefixed with the class name and formatted with the invariant
        /// culture.
        /// </summary>
        private void LogDebugInfo(String text)
        {
            String info = String.Format(CultureInfo.InvariantCulture, "CommunicationsViewModel: {0}", text);
            BasicLogManager.GetLogger(this.GetType()).Info(info);
        }


        /// <summary>
        /// Every property change raised on this object, including the null-name change, also makes
        /// the current detected-devices view model raise its own changes.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (this.DetectedDevicesViewModel != null)
            {
            this.DetectedDevicesViewModel.ForcePropertyChange();
        }

        }

        /// <summary>
        /// Passes the connection status to the view model that owns the manager; managers without a
        /// view model are ignored.
        /// </summary>
        public void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus, String serialNumber, ICommunicationsMgr commMgr)
        {
            DetectedDevicesViewModelBase ddvm = DDVMFromCommMgr(commMgr);
            if (ddvm != null)
            {
                ddvm.UpdateInstrumentConnectionStatus(side, instrumentConnectionStatus, serialNumber);
            }
        }

        /// <summary>
        /// The status bar icon follows only the current view model, while the owning view model
        /// always gets the update.
        /// </summary>
        public void UpdateInstrumentStatusIcon(Side side, InstrumentIconState iconState, ICommunicationsMgr commMgr)
        {
            DetectedDevicesViewModelBase ddvm = DDVMFromCommMgr(commMgr);
            if (ddvm == null)
            {
                return;
            }
            // An update from a programmer that is not current changes only its own list entry.
            if (this.DetectedDevicesViewModel == ddvm)
            {
                this.CommunicationsStatusViewModel.UpdateInstrumentStatusIcon(side, iconState);
            }
            ddvm.UpdateInstrumentStatusIcon(side, iconState);
        }

        // SK-89309 Wireless Probe DDVM listing The Wrong Aid
        public bool CheckForMatchingAid<T>(string instrumentAddress, out T matchingDDVM, out IDetectedAid matchingAid) where T : DetectedDevicesViewModelBase
        {
            // Both outs are set to null first, so callers get nulls whenever false is returned.
            matchingDDVM = null;
            matchingAid = null;
            // The first view model of type T with an aid at the same address wins; view models of
            // other types are skipped.
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                if (ddvm is T)
                {
                    // SK-113093 Bad onset for Instrument being detected in the US/Internaitonal GA Graying Out 
                    matchingAid = ((T)ddvm).DevicesDetected.FirstOrDefault(aid => AreAddressesSame(aid.InstrumentNodeAddress, instrumentAddress));
                    if (matchingAid != null)
                    {
                        matchingDDVM = (T)ddvm;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Null, empty and "0" addresses never match anything, not even each other.
        /// </summary>
        public static bool AreAddressesSame(string addr1, string addr2)
        {
            if (string.IsNullOrEmpty(addr1) || string.IsNullOrEmpty(addr2))
            {
                return false;
            }
            if (addr1 == "0" || addr2 == "0")
            {
                return false;
            }
            // Trailing null characters are ignored: "1A2B\0\0" and "1A2B" are the same address,
            // but a leading or inner null still makes them differ.
            return addr1.TrimEnd("\0".ToArray()) == addr2.TrimEnd("\0".ToArray());
        }
        /// <summary>
        /// Numeric form: zero is treated as no address and never matches.
        /// </summary>
        public static bool AreAddressesSame(int addr1, int addr2)
        {
            if (addr1 == 0 || addr2 == 0)
            {
                return false;
            }
            return (addr1 == addr2);
        }
        // SK-98546 Instrument Stays Selected after Programmer is Disconnected  
        // SK-92528 Instruments stay selected when switching between programmers.
        public bool AreAnyAidsSelectedOnOtherDDVMs(DetectedDevicesViewModelBase ddvmToExclude)
        {
            // Returns true as soon as any aid on another view model is selected; a null argument
            // excludes nothing.
            foreach (DetectedDevicesViewModelBase ddvmOther in AllDetectedDevicesViewModels)
            {
                if (ddvmOther != ddvmToExclude)
                {
                    if (ddvmOther.DevicesDetected.FirstOrDefault(aid => aid.IsSelected) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        // SK-108679 Programmer Defaulting to Wireless causing Compliance Issue
        public void ClearAllWirelessDevicesDetected()
        {
            // Only wireless view models are cleared; wired lists stay as they are.
            foreach (WirelessDetectedDevicesViewModel wddvm in this.AllDetectedDevicesViewModels.OfType<WirelessDetectedDevicesViewModel>())
            {
                wddvm.ClearDevicesDetected();
            }
            // Requires ConnectionTaskViewModel, so this cannot run before the constructor has
            // finished.
            this.ConnectionTaskViewModel.FireUIEvents_EnabledStates();
        }

        /// <summary>
        /// Refreshes the enabled states of the start-fitting controls.
        /// </summary>
        public void UpdateCanStartFitting()
        {
            this.ConnectionTaskViewModel.FireUIEvents_EnabledStates();
        }
        #region -- SELECTED_PROGRAMMER_STATUS --

        /// <summary>
        /// Holds one entry per programmer view model, added and removed in UpdateDDVMs. Only
        /// managers already present here have their status stored.
        /// </summary>
        private Dictionary<ICommunicationsMgr, InspireProgrammerStatus> _programmerConnectedStatus;

        /// <summary>
        /// A wireless programmer starts discovery on its first four Ready reports after a status
        /// change; the fifth and later do not.
        /// </summary>
        private const int MaxDiscoveryAttempts = 5;

        // SK-91695 Shell Starting automatcally after CMS SK-92217
        public InspireProgrammerStatus GetProgrammerStatus(DetectedDevicesViewModelBase ddvm)
        {
            // A null view model, or one whose manager has no entry, reads as NotConnected.
            ICommunicationsMgr commMgr = this.CommMgrFromDDVM(ddvm);
            if ((commMgr == null) || (!_programmerConnectedStatus.ContainsKey(commMgr)))
            {
                return InspireProgrammerStatus.NotConnected;
            }
            else
            {
                return _programmerConnectedStatus[commMgr];
            }

        }

        /// <summary>
        /// Records the new status, updates the owning view model, may start wireless discovery, and
        /// then refreshes the status bar and the aggregate properties.
        /// </summary>
        public void OnProgrammerStatusChanged(InspireProgrammerStatus newStatus, String programmerHandle, ICommunicationsMgr commMgr)
        {
            DetectedDevicesViewModelBase ddvm = this.DDVMFromCommMgr(commMgr);
            // Also true when neither an owning view model nor a current one exists, since both are
            // null.
            bool fTheSelectedOne = (ddvm == this.DetectedDevicesViewModel);

            bool cameToConnectedState = false;
            bool stateChanged = false;
            if (commMgr != null)
            {
                // A manager without an entry is never added here, so its status is not stored and
                // no change is detected for it.
                if (_programmerConnectedStatus.ContainsKey(commMgr))
                {
                    // A change to Ready also marks the programmer as newly connected.
                    if (_programmerConnectedStatus[commMgr] != newStatus)
                    {
                        stateChanged = true;
                        if (newStatus == InspireProgrammerStatus.Ready)
                        {
                            cameToConnectedState = true;
                        }
                    }
                    _programmerConnectedStatus[commMgr] = newStatus;
                }

                if (ddvm != null)
                {
                    // The view model gets the new status even when the manager has no dictionary
                    // entry.
                    ddvm.ProgrammerStatus = newStatus;
                    // alert selected programmer and wireless programmer
                    if (commMgr.IsProgrammerWireless())
                    {
                        // DS: This forces a one time discovery based on procedure. It is not designed to run continuously.
                        WirelessDetectedDevicesViewModel wddvm = (WirelessDetectedDevicesViewModel)ddvm;
                        // Any real status change restarts the count of discovery attempts.
                        if (stateChanged)
                        {
                            wddvm.StatusReadyCounter = 0;
                        }
                        // Example: after a change to Ready the counter goes 1, 2, 3, 4 on the next
                        // four Ready reports, and each starts discovery; on the fifth report 5 is
                        // not below 5, so nothing starts. Increments still happen during a live
                        // fitting, and discovery is then skipped.
                        if (newStatus == InspireProgrammerStatus.Ready)
                        {
                            // SK-89225 Probe devices do not appear in the list and must be connected after the program has booted
                            // SK-92767 related: Start discovery of Wireless programmer as test really for sure once it's found (until desired outcome is known or we reached attempt limit)
                            if (++wddvm.StatusReadyCounter < MaxDiscoveryAttempts)
                            {
                                if (!CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
                                {
                                    // When the manager asks to skip discovery after a reset, the
                                    // request is cleared and the counter is set to the limit, so
                                    // no discovery runs until the status changes again.
                                    if (commMgr.IgnoreDiscoveryAfterReset) // SK-149094 This has an insruments left button dilemma and is in a long-term solution-seeking mode until BSRE fixes
                                    {
                                        commMgr.IgnoreDiscoveryAfterReset = false;
                                        wddvm.StatusReadyCounter = MaxDiscoveryAttempts;
                                    }
                                    else
                                    {
                                        wddvm.StartWirelessDiscovery(false);
                                    }
                                }
                            }
                        }
                        // Wireless view models are told on every report whether the programmer is
                        // Ready.
                        wddvm.UpdateProgrammerConnected(newStatus == InspireProgrammerStatus.Ready);
                    }
                    else if (stateChanged)
                    {
                        // A wired programmer refreshes its instrument data only when its status
                        // actually changed.
                        ddvm.RefreshConnectedInstrumentData(Side.None);
                    }
                }
            }

            // Any status other than Ready or ConnectedButNotReady counts as a disconnect, and the
            // instrument connection status is no longer tracked.
            if (newStatus != InspireProgrammerStatus.Ready && newStatus != InspireProgrammerStatus.ConnectedButNotReady && (ddvm != null))
            {
                ddvm.OnProgrammerDisconnected();
                ddvm.CommService.GetInterface<IConnectionStatusServices>().StopInstrumentConnectionStatus();
            }

            // The status bar shows only the current programmer's status.
            if (fTheSelectedOne)
            {
                this.CommunicationsStatusViewModel.OnProgrammerStatusChanged(newStatus);
            }

#pragma warning disable 612, 618
            RaisePropertyChanged(() => IsActiveProgrammerWireless);
            RefreshCommand.FireCanExecuteChanged();
#pragma warning restore 612, 618
            // validating ui state when programmer statuses change
            if (cameToConnectedState || stateChanged)
            {
                // The get-started view is refreshed only when the status really changed.
                FireUpdateGetStartedViewState(false);
            }
            RaisePropertyChanged(() => IsProgrammerDetected);
            RaisePropertyChanged(() => IsLoadingProgrammer);
            this.ConnectionTaskViewModel.FireUIEvents_SelectedStates();
        }

        #endregion -- SELECTED_PROGRAMMER_STATUS --



        #region -- WIRELESS --

        #region -- DISCOVERY --

        /// <summary>
        /// Starts discovery on every wireless view model, whether or not CanStartDiscovery is set,
        /// unlike the refresh command.
        /// </summary>
        public void DoDiscoveryForWireless()
        {
            // only do it for wireless programmers
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                if (ddvm is WirelessDetectedDevicesViewModel)
                {
                    ((WirelessDetectedDevicesViewModel)ddvm).StartWirelessDiscovery(false);
                }
            }
        }

        /// <summary>
        /// Called by detected-devices view models when their discovery state changes, so the
        /// aggregates and the command's CanExecute are read again.
        /// </summary>
        public void UpdateActiveDiscoveryInProgress()
        {
            RaisePropertyChanged(() => ActiveDiscoveryInProgress);
            RaisePropertyChanged(() => ActiveDiscoveryInProgressAndCurrentProgrammerIsWireless);
            RefreshCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// True while any programmer is in active discovery.
        /// </summary>
        public bool ActiveDiscoveryInProgress
        {
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm.ActiveDiscoveryInProgress)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Depends on the current view model too, which is why CommunicationsMgr_ProgrammerChanged
        /// raises a change for it.
        /// </summary>
        public bool ActiveDiscoveryInProgressAndCurrentProgrammerIsWireless
        {
            get
            {
                return (this.ActiveDiscoveryInProgress && (DetectedDevicesViewModel is WirelessDetectedDevicesViewModel));
            }
        }

        public void FirePropertyChanged_IsLocatingWirelessDevice()
        {
            RaisePropertyChanged(() => IsLocatingWirelessDevice);
        }

        /// <summary>
        /// True while any view model is locating a wireless device.
        /// </summary>
        public bool IsLocatingWirelessDevice
        {
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm.IsLocatingWirelessDevice)
                        return true;
                }
                return false;
            }
        }

        public void FirePropertyChanged_IsAssigningSideToDevice()
        {
            RaisePropertyChanged(() => IsAssigningSideToDevice);
        }

        /// <summary>
        /// True while any view model is assigning a side to a device.
        /// </summary>
        public Boolean IsAssigningSideToDevice
        {
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm.IsAssigningSideToDevice)
                        return true;
                }
                return false;
            }
        }

        #endregion -- DISCOVERY --


        #region -- CHECKBOX_COUNTS --

        public void FirePropertyChanged_NumberOfSelectedInstruments()
        {
            RaisePropertyChanged(() => NumberOfSelectedInstruments);
        }

        /// <summary>
        /// Sum over all programmers; an empty list gives 0.
        /// </summary>
        public int NumberOfSelectedInstruments
        {
            get
            {
                return AllDetectedDevicesViewModels.Sum(ddvm => ddvm.NumberOfSelectedInstruments);
            }
        }

        /// <summary>
        /// Totals the devices detected across all programmers.
        /// </summary>
        public int NumberOfDetectedInstruments
        {
            get
            {
                return AllDetectedDevicesViewModels.Sum(ddvm => ddvm.NumberOfDevices);
            }
        }

        #endregion -- CHECKBOX_COUNTS --


        #region -- DSL_INTEGRATION --

        public void FirePropertyChanged_DslNotificationNeeded()
        {
            RaisePropertyChanged(() => DslNotificationNeeded);
        }

        /// <summary>
        /// True when a current view model exists and its DslV5Side is anything other than Left.
        /// </summary>
        public Boolean DslNotificationNeeded
        {
            get
            {
                return ((this.DetectedDevicesViewModel != null) && (this.DetectedDevicesViewModel.DslV5Side != Side.Left));
            }
        }

        #endregion -- DSL_INTEGRATION --


        #endregion -- WIRELESS --


        #region -- COMMANDS --


        #region -- REFRESH_COMMAND --
        /// <summary>
        /// Created on first read and reused, so FireCanExecuteChanged in this class always reaches
        /// the same command that bindings hold.
        /// </summary>
        [Obsolete("for use with 320 NB overlay only")]
        public DelegateCommand RefreshCommand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    _refreshCommand = new DelegateCommand(this.ExecuteRefreshCommand, this.CanExecuteRefreshCommand);
                }
                return _refreshCommand;
            }
        }

        /// <summary>
        /// Starts discovery only on wireless view models that report they can start one.
        /// </summary>
        protected void ExecuteRefreshCommand(Object parameter)
        {
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                if (ddvm is WirelessDetectedDevicesViewModel && ddvm.CanStartDiscovery)
                {
                    ((WirelessDetectedDevicesViewModel)ddvm).StartWirelessDiscovery(false);
                }
            }
        }

        /// <summary>
        /// Enabled while at least one wireless view model could start discovery; with no such view
        /// model, the command is disabled.
        /// </summary>
        protected Boolean CanExecuteRefreshCommand(Object parameter)
        {
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                if (ddvm is WirelessDetectedDevicesViewModel && ddvm.CanStartDiscovery)
                {
                    return true;
                }
            }
            return false;
        }

        private DelegateCommand _refreshCommand;

        #endregion -- REFRESH_COMMAND --


        #endregion -- COMMANDS --


        #region -- FITTING --


        #region -- FIRED_EVENTS --

        /// <summary>
        /// Requires a current detected-devices view model, which is used without a null check.
        /// </summary>
        public void OnFittingStarted(GenericPair<IStartFittingAid> startFittingAids, Side side)
        {
            // The side name is formatted with the invariant culture so the log text does not
            // depend on the user's locale.
            LogDebugInfo(String.Format(CultureInfo.InvariantCulture, "Fitting Started for side {0}.", Enum.GetName(typeof(Side), side)));
            ConnectionTaskViewModel.FittingStarting = false;
            CommunicationsStatusViewModel.OnFittingStarted(side);
            // A fitting stops any pending Bluetooth reminder cycle.
            ResetBluetoothReminderTimer();
            // Aids that are not IDetectedAid become null in the pair, which is then viewed from
            // the started side before being passed on.
            DetectedDevicesViewModel.OnFittingStarted(new GenericPair<IDetectedAid>(startFittingAids.GetValue(Side.Right) as IDetectedAid, startFittingAids.GetValue(Side.Left) as IDetectedAid).ViewFrom(side));
        }


        /// <summary>
        /// Clears the starting flag, informs the status bar, the current devices and the audiogram
        /// graphs, and finally closes the toast through the same command the X button uses.
        /// </summary>
        public void OnFittingTerminated(Side side)
        {
            ConnectionTaskViewModel.FittingStarting = false;
            CommunicationsStatusViewModel.OnFittingTerminated(side);
            if (DetectedDevicesViewModel != null)
            {
                DetectedDevicesViewModel.OnFittingTerminated(side);
            }
            if (AudiogramGraphsViewModel != null)
            {
                AudiogramGraphsViewModel.OnFittingTerminated();
            }
            // Running the cancel command here also raises XCommandExecuted, so listeners cannot
            // tell this apart from the user closing the toast.
            CancelToast.Execute(null);
        }

        /// <summary>
        /// Only makes bindings re-read the live-fitting state; no other state is reset.
        /// </summary>
        public void OnFittingPermanentlyDisconnected(Side side)
        {
            FirePropertyChanged_IsInLiveFittingForEitherSide();
        }


        #endregion -- FIRED_EVENTS --

        #region -- CHECKS_BECAUSE_WE_ARE_STUPID --

        /// <summary>
        /// The wired-with-devices check also depends on device counts, so it is refreshed along
        /// with this one.
        /// </summary>
        public void FirePropertyChanged_AreAnyInstrumentsDetected()
        {
            RaisePropertyChanged(() => AreAnyInstrumentsDetected);
            RaisePropertyChanged(() => IsActiveProgrammerWiredWithAtLeastOneDevice);
        }

        /// <summary>
        /// Determine wether or not the devices collection has any devices, can be overriden.
        /// </summary>
        public virtual bool AreAnyInstrumentsDetected
        {
            // True when any programmer reports detected instruments; false for an empty list.
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm.AreAnyInstrumentsDetected)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True when any programmer reports that it has been disconnected.
        /// </summary>
        public bool ProgrammerHasBeenDisconnected
        {
            get
            {
                foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
                {
                    if (ddvm.ProgrammerHasBeenDisconnected)
                        return true;
                }
                return false;
            }
        }

        #endregion

        #region -- DELEGATED_APP_VM_CALLS --
        #region -- SHOW_COMMUNICATIONS_VIEW --
        /// <summary>
        /// Forwards the show notice to every programmer's view model, in list order.
        /// </summary>
        public void OnShowCommunicationsView()
        {
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                ddvm.OnShowCommunicationsView();
            }
        }

        /// <summary>
        /// Called when the user is done seeing the Communications view.
        /// </summary>
        public void OnHideCommunicationsView()
        {
            foreach (DetectedDevicesViewModelBase ddvm in AllDetectedDevicesViewModels)
            {
                ddvm.OnHideCommunicationsView();
            }
        }
        #endregion -- SHOW_COMMUNICATIONS_VIEW --


        #region -- AUDIO_CUES_REQUEST --
        #region -- DETERMINE_SIGNAL_STRENGTH --
        /// <summary>
        /// Maps the signal-to-noise gap to a level from 0 to 5. The gap is rounded with
        /// Convert.ToInt32, which rounds halves to even, and then scaled by 1.8. Example: gap 3
        /// gives 5.4, which is level 0; gap 7 gives 12.6, which is level 3. A negative gap always
        /// gives 0.
        /// </summary>
        public static Int32 DetermineSignalStrength(double signalLevel, double noiseLevel)
        {
            // Rounding comes before scaling, so a gap of 4.5 rounds to 4 and scales to 7.2, which
            // is level 1.
            double audibiltyThreshold = 1.8 * Convert.ToInt32(signalLevel - noiseLevel);

            // Upper bounds of 7, 9, 11, 15 and 18 separate the levels; values at or above 18 fall
            // through to level 5.
            if (audibiltyThreshold < 7)
            {
                return 0; // Eight strength bars
            }
            else if (audibiltyThreshold < 9)
            {

                return 1; // Seven strength bars
            }
            else if (audibiltyThreshold < 11)
            {

                return 2; // Six strength bars
            }
            else if (audibiltyThreshold < 15)
            {
                return 3; // five strength bars
            }
            else if (audibiltyThreshold < 18)
            {
                return 4; // four strength bars
            }
            else
            {
                return 5; // three strength bars
            }
        }
        #endregion -- DETERMINE_SIGNAL_STRENGTH

        #endregion -- AUDIO_CUES_REQUEST
        #endregion -- DELEGATED_APP_VM_CALLS --
        #endregion -- FITTING --
    }
}
