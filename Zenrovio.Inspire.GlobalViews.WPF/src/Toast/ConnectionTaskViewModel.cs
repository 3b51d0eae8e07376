/*
 * Drives the connection toast. The user picks one start task (quick connect, session connect or
 * performance upgrade), CanExecute checks decide whether each task may run, and the matching
 * fitting is started through the active communications service's IFittingServices.StartNewFitting.
 * The chosen task is held in _connectionTaskType. The select commands only change that field and
 * raise notifications, while ConnectionTaskStartCommand dispatches on it. Fitting sides come from
 * the detected devices view model's selected aids. The quick, session and upgrade paths set
 * FittingStarting, which disables their commands until something sets it back to false. Other
 * helpers start swap fits, factory resets and hearing aid tests, power off wireless aids, and open
 * session pickers that report the user's choice through a resume callback.
 */
using log4net;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// View model bound to the toast. The constructor subscribes to the status view model's
    /// ShowingToastChanged, so enabled states are re-evaluated whenever the toast is shown or
    /// hidden.
    /// </summary>
    public class ConnectionTaskViewModel : PropertyChangedViewModel
    {
        #region Declarations
        /// <summary>
        /// Fitting logic proxy. It is used to ask about the session state (retrieved and originally
        /// live, simulated), to show prompts and dialogs, to look up a side's session instrument,
        /// and to switch the cursor.
        /// </summary>
        protected ICommuncationsFittingProxy _FittingProxy;

        /// <summary>
        /// Hub for the detected devices, the active comm service, the shared session picker and the
        /// toast flags; nearly every member reads through it.
        /// </summary>
        CommunicationsViewModel _CommViewModel;

        private bool _fittingStarting;

        /// <summary>
        /// Starts as QuickConnect so the toast has a default choice. OnSelectedAidChanged also
        /// falls back to QuickConnect when an upgrade stops being available.
        /// </summary>
        private ConnectionTaskType _connectionTaskType = ConnectionTaskType.QuickConnect;
        /// <summary>
        /// Each command is created on first get and then cached, so XAML bindings and
        /// FireCanExecuteChanged calls always reach the same instance.
        /// </summary>
        private DelegateCommand _connectionTaskStartCommand;
        private DelegateCommand _quickConnectSelectCommand;
        private DelegateCommand _sessionConnectSelectCommand;
        private DelegateCommand _sessionConnectCommand;
        private DelegateCommand _upgradeSelectCommand;
        private DelegateCommand _upgradeCommand;

        /// <summary>
        /// Stored in fields rather than locals so each handler can unsubscribe itself and its
        /// partner when the session picker is answered. Every picker call assigns new delegates to
        /// these fields.
        /// </summary>
        private EventHandler okDelegate;
        private EventHandler cancelDelegate;

        #endregion
        #region Constructor
        /// <summary>
        /// InformationCommand is built here, while every other command is built lazily by its own
        /// getter.
        /// </summary>
        public ConnectionTaskViewModel(CommunicationsViewModel commViewModel, ICommuncationsFittingProxy fittingProxy)
        {
            _FittingProxy = fittingProxy;
            _CommViewModel = commViewModel;

            // Default helper for building session lists. The property is public and settable, so
            // it can be replaced before any picker is shown.
            SessionDataHelper = new SessionDataHelper();

            _CommViewModel.CommunicationsStatusViewModel.ShowingToastChanged += CommunicationsStatusViewModel_ShowingToastChanged;

            InformationCommand = new DelegateCommand(new Action<object>(ExecuteInformation));
        }

        public CommunicationsViewModel CommunicationsViewModel
        {
            get
            {
                return _CommViewModel;
            }
        }

        #endregion

        #region Data Bindings
        /// <summary>
        /// While true, quick connect, session connect and upgrade all report CanExecute false. The
        /// setter fires the refresh even when the value is unchanged, so assigning the current
        /// value still re-queries every binding and command.
        /// </summary>
        public bool FittingStarting
        {
            get
            {
                return _fittingStarting;
            }
            set
            {
                if (_fittingStarting != value)
                {
                    _fittingStarting = value;
                }

                FireUIEvents_EnabledStates();
            }
        }



        /// <summary>
        /// Passing a null property name to PropertyChanged tells WPF that all properties may have
        /// changed, so every binding re-reads. The calls that follow make the bound buttons ask
        /// CanExecute again. Reading each getter here also creates the command if it does not exist
        /// yet.
        /// </summary>
        public void FireUIEvents_EnabledStates()
        {
            OnPropertyChanged(null);
            QuickConnectSelectCommand.FireCanExecuteChanged();
            SessionConnectSelectCommand.FireCanExecuteChanged();
            UpgradeSelectCommand.FireCanExecuteChanged();
            ConnectionTaskStartCommand.FireCanExecuteChanged();

            SessionConnectCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// Narrower refresh after the chosen task changes. It notifies the three selection flags,
        /// the start command (whose CanExecute dispatches on the selection) and the session connect
        /// command.
        /// </summary>
        public void FireUIEvents_SelectedStates()
        {
            RaisePropertyChanged(() => QuickConnectSelected);
            RaisePropertyChanged(() => SessionConnectSelected);
            RaisePropertyChanged(() => UpgradeSelected);
            ConnectionTaskStartCommand.FireCanExecuteChanged();

            SessionConnectCommand.FireCanExecuteChanged();
        }

        #endregion

        #region CanExecute bindings
        /// <summary>
        /// Read from the app controller on each binding read. No property-specific notification
        /// exists for it; it only updates through the blanket refresh in
        /// FireUIEvents_EnabledStates.
        /// </summary>
        public bool InspireIsInFullMode => Zenrovio.Inspire.Framework.MVC.AppController.Instance.InspireIsInFullMode;
        /// <summary>
        /// True when not launched standalone. When standalone, it is true only in full mode with a
        /// saveable office system. Example: standalone, full mode, CanSave false gives false.
        /// </summary>
        public bool ShowLoadPreviousSession => !OfficeSystemRoot.Instance.IsLaunchedAsStandalone ||
             (Zenrovio.Inspire.Framework.MVC.AppController.Instance.InspireIsInFullMode && OfficeSystemRoot.Instance.CanSave);
        #region Connection Task

        /// <summary>
        /// One start button for whichever task is selected. Both its execute and CanExecute switch
        /// on _connectionTaskType, so they stay in step with the selection.
        /// </summary>
        public DelegateCommand ConnectionTaskStartCommand
        {
            get
            {
                if (_connectionTaskStartCommand == null)
                {
                    _connectionTaskStartCommand = new DelegateCommand(new Action<object>(ExecuteConnectionTask),
                        new Func<object, bool>(CanExecuteConnectionTask));
                }
                return _connectionTaskStartCommand;
            }
        }

        /// <summary>
        /// Passes null because the per-task methods ignore their parameter. None and any unlisted
        /// value do nothing.
        /// </summary>
        private void ExecuteConnectionTask(object parameter)
        {
            switch (_connectionTaskType)
            {
                case ConnectionTaskType.None:
                    break;
                case ConnectionTaskType.QuickConnect:
                    ExecuteQuickConnect(null);
                    break;
                case ConnectionTaskType.SessionConnect:
                    ExecuteSessionConnect(null);
                    break;
                case ConnectionTaskType.PerfUpgrade:
                    ExecuteUpgradeCommand(null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// None and unlisted values give false, so the start button stays disabled without a valid
        /// choice. Otherwise the selected task's own check decides.
        /// </summary>
        private bool CanExecuteConnectionTask(object parameter)
        {
            switch (_connectionTaskType)
            {
                case ConnectionTaskType.None:
                    return false;
                case ConnectionTaskType.QuickConnect:
                    return CanExecuteQuickConnect(null);
                case ConnectionTaskType.SessionConnect:
                    return CanExecuteSessionConnect(null);
                case ConnectionTaskType.PerfUpgrade:
                    return CanExecuteUpgradeCommand(null);
                default:
                    return false;
            }
        }

        #endregion

        #region Quick Connect

        /// <summary>
        /// The three selection flags all derive from the one field, so at most one is true. All
        /// three are false only when the type is None.
        /// </summary>
        public bool QuickConnectSelected
        {
            get
            {
                return _connectionTaskType == ConnectionTaskType.QuickConnect;
            }
        }

        /// <summary>
        /// Selecting a task only records it and refreshes the selection bindings; nothing starts.
        /// The selection's CanExecute reuses the task's own check, so an option cannot be picked
        /// while it could not run.
        /// </summary>
        public DelegateCommand QuickConnectSelectCommand
        {
            get
            {
                if (_quickConnectSelectCommand == null)
                {
                    _quickConnectSelectCommand = new DelegateCommand(new Action<object>(
                        o =>
                        {
                            _connectionTaskType = ConnectionTaskType.QuickConnect;

                            FireUIEvents_SelectedStates();
                        }),
                    new Func<object, bool>(CanExecuteQuickConnect));
                }
                return _quickConnectSelectCommand;
            }
        }

        /// <summary>
        /// Stops before any tracking when an aid has a bad node address. Otherwise it records the
        /// toast analytics and low-battery state, sets FittingStarting, then starts a QuickFit for
        /// the sides that have a selected aid, with no session instruments.
        /// </summary>
        protected void ExecuteQuickConnect(object parameter)
        {
            if(CheckForBadNodeAddresses() == true)
            {
                return;
            }
            Side fittingSides = GetFittingSides();
            GenericPair<IStartFittingAid> SFAs = _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(fittingSides);

            Zenrovio.DataTracking.TrackData.ToastActionTaken("Quick Connect");
            Zenrovio.DataTracking.TrackData.TrackToastDiscoveredDevices(_CommViewModel.NumberOfDetectedInstruments);
            Zenrovio.DataTracking.TrackData.TrackToastDisplayedProgrammerCount(_CommViewModel.VisibleProgrammerCount);
            TrackRechargablesHaveLowBattery(fittingSides);

            // Set before StartNewFitting so the start commands are already disabled while the
            // fitting begins.
            FittingStarting = true;

            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(fittingSides, FittingType.QuickFit, SFAs, null, null);
        }

        /// <summary>
        /// Checks Left and Right in turn and adds each side whose start aid has wireless discovery
        /// info with node address "0". Sides with no aid, or with no discovery info, never count.
        /// The combined SideHelper side is returned, which CheckForBadNodeAddresses maps to a
        /// message.
        /// </summary>
        private Side GetBadNodeAddressSide(GenericPair<IStartFittingAid> sfas)
        {
            SideHelper badSide = new SideHelper();
            List<Side> leftAndRight = new List<Side>();
            leftAndRight.Add(Side.Left);
            leftAndRight.Add(Side.Right);
            foreach (Side side in leftAndRight)
            {
                IStartFittingAid sfa = sfas.GetValue(side);
                if(sfa != null && sfa.WirelessAidDiscoveryInfo != null && sfa.WirelessAidDiscoveryInfo.NodeAddress == "0")
                {
                    badSide.Add(side);
                }
            }
            return badSide.Side;
        }

        /// <summary>
        /// Returns true to tell the caller to stop. It recomputes the sides and start aids on its
        /// own, so callers need not pass them. A bad left aid shows the Node2 text, a bad right aid
        /// the Node1 text, and both show the NodeBoth text. Any other non-None side also returns
        /// true, but without a message.
        /// </summary>
        private bool CheckForBadNodeAddresses()
        {
            Side fittingSides = GetFittingSides();
            GenericPair<IStartFittingAid> SFAs = _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(fittingSides);
            Side badSide = GetBadNodeAddressSide(SFAs);
            switch (badSide)
            {
                case Side.None:
                    return false;
                case Side.Left:
                    System.Windows.Forms.MessageBox.Show(Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_ConnectionFailed_Node2));
                    break;
                case Side.Right:
                    System.Windows.Forms.MessageBox.Show(Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_ConnectionFailed_Node1));
                    break;
                case Side.Binaural:
                    System.Windows.Forms.MessageBox.Show(Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_ConnectionFailed_NodeBoth));
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// The order of the short-circuit checks matters: the null check on the detected devices
        /// view model must stay before GetCanQuickConnect is called on it.
        /// </summary>
        public bool CanExecuteQuickConnect(object parameter)
        {
            return !FittingStarting
                    && _CommViewModel.DetectedDevicesViewModel != null
                    && _CommViewModel.DetectedDevicesViewModel.GetCanQuickConnect();
        }
        #endregion

        #region Session Connect
        public bool SessionConnectSelected
        {
            get
            {
                return _connectionTaskType == ConnectionTaskType.SessionConnect;
            }
        }

        public DelegateCommand SessionConnectSelectCommand
        {
            get
            {
                if (_sessionConnectSelectCommand == null)
                {
                    _sessionConnectSelectCommand = new DelegateCommand(new Action<object>(
                        o =>
                        {
                            _connectionTaskType = ConnectionTaskType.SessionConnect;
                            FireUIEvents_SelectedStates();
                        }),
                    new Func<object, bool>(CanExecuteSessionConnect));
                }
                return _sessionConnectSelectCommand;
            }
        }

        /// <summary>
        /// Direct session connect command, separate from the select command. It connects at once
        /// rather than recording a choice, and it shares CanExecuteSessionConnect with the select
        /// command.
        /// </summary>
        public DelegateCommand SessionConnectCommand
        {
            get
            {
                if (_sessionConnectCommand == null)
                {
                    _sessionConnectCommand = new DelegateCommand(new Action<object>(ExecuteSessionConnect),
                        new Func<object, bool>(CanExecuteSessionConnect));
                }
                return _sessionConnectCommand;
            }
        }

        /// <summary>
        /// Unlike quick connect, analytics are recorded before the node-address check, so they are
        /// sent even when that check then stops the connect.
        /// </summary>
        protected void ExecuteSessionConnect(object parameter)
        {
            Zenrovio.DataTracking.TrackData.ToastActionTaken("Session Connect");
            Zenrovio.DataTracking.TrackData.TrackToastDiscoveredDevices(_CommViewModel.NumberOfDetectedInstruments);
            Zenrovio.DataTracking.TrackData.TrackToastDisplayedProgrammerCount(_CommViewModel.VisibleProgrammerCount);
            TrackRechargablesHaveLowBattery(GetFittingSides());

            if (CheckForBadNodeAddresses() == true)
            {
                return;
            }
            

            Side fittingSides = GetFittingSides();

            // Hides the toast popup before deciding whether a connect can go ahead, so the popup
            // is closed on both the prompt path and the start path.
            _CommViewModel.CommunicationsStatusViewModel.IsShowingToastPopup = false;

            // Refuses the connect when all three hold: the proxy is in a retrieved session that
            // began live, no compatible side is selected, and GetTrueSide over CanSwapFitSide
            // yields None (no side can take the session instrument as a swap fit). The user may
            // then open the retrieved sessions dialog, but no fitting starts on this path.
            if (_FittingProxy.AreWeInARetrievedAndOriginallyLiveFitting() &&
                _CommViewModel.DetectedDevicesViewModel.SelectedCompatibleSide == Side.None &&
                _CommViewModel.DetectedDevicesViewModel.SelectedData.GetTrueSide((aid, side) => CanSwapFitSide(side)) == Side.None)
            {
                // The argument is true when the fitting covers more than one side, so the prompt
                // can word itself for one or both aids.
                System.Windows.Forms.DialogResult dr = _FittingProxy.IncompatibleSessionPrompt(!fittingSides.IsSingleSide());
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    _FittingProxy.OpenRetrievedSessionsDlg();
                }

                return;
            }

            FittingStarting = true;

            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(fittingSides, FittingType.SessionConnect, _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(fittingSides), null, null);
        }


        /// <summary>
        /// Shows the wait cursor, then runs the action once on the dispatcher thread after the
        /// given number of milliseconds. The timer stops itself before invoking, so the action does
        /// not repeat, and the cursor is restored before the action runs.
        /// </summary>
        private void DelayedAction(double milliseconds, Action action)
        {
            ApplicationCursorManager.SetCursor(CursorType.WaitCursor);
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
            timer.Tick += delegate(object o, EventArgs e) {
                ApplicationCursorManager.RestoreFromCursor(CursorType.WaitCursor);
                timer.Stop();
                action.Invoke();
            };
            timer.Start();
        }

        /// <summary>
        /// Besides FittingStarting and a missing view model, session connect is refused during a
        /// simulated fitting, a check that quick connect does not make.
        /// </summary>
        protected bool CanExecuteSessionConnect(object parameter)
        {
            if (FittingStarting
                    || _CommViewModel.DetectedDevicesViewModel == null
                    || _FittingProxy.AreWeInSimulatedFitting())
            {
                return false;
            }
            return _CommViewModel.DetectedDevicesViewModel.GetCanSessionConnect();
        }
        #endregion
        #region Upgrade
        public bool UpgradeSelected
        {
            get
            {
                return _connectionTaskType == ConnectionTaskType.PerfUpgrade;
            }
        }

        public DelegateCommand UpgradeSelectCommand
        {
            get
            {
                if (_upgradeSelectCommand == null)
                {
                    _upgradeSelectCommand = new DelegateCommand(new Action<object>(
                        o =>
                        {
                            _connectionTaskType = ConnectionTaskType.PerfUpgrade;
                            FireUIEvents_SelectedStates();
                        }),
                    new Func<object, bool>(CanExecuteUpgradeCommand));
                }
                return _upgradeSelectCommand;
            }
        }

        /// <summary>
        /// Direct upgrade command. It shares its CanExecute with UpgradeSelectCommand, so both
        /// enable and disable together.
        /// </summary>
        public DelegateCommand UpgradeCommand
        {
            get
            {
                if (_upgradeCommand == null)
                {
                    _upgradeCommand = new DelegateCommand(new Action<object>(ExecuteUpgradeCommand),
                        new Func<object, bool>(CanExecuteUpgradeCommand));
                }
                return _upgradeCommand;
            }
        }

        /// <summary>
        /// Starts the firmware upgrade for SelectedSide from the detected devices view model, not
        /// for GetFittingSides. It also skips the node-address check and the low-battery tracking
        /// that the other two tasks perform.
        /// </summary>
        protected void ExecuteUpgradeCommand(object parameter)
        {
            Zenrovio.DataTracking.TrackData.ToastActionTaken("Firmware Upgrade");
            Zenrovio.DataTracking.TrackData.TrackToastDiscoveredDevices(_CommViewModel.NumberOfDetectedInstruments);
            Zenrovio.DataTracking.TrackData.TrackToastDisplayedProgrammerCount(_CommViewModel.VisibleProgrammerCount);

            FittingStarting = true;

            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(SelectedSide, FittingType.UpgradeFirmware, _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(SelectedSide), null, null);
        }

        /// <summary>
        /// Besides the view model's own check, the upgrade is refused when a rechargeable wireless
        /// aid has low battery or when the programmer type is iOneProgrammerV1. These are the same
        /// two flags the UI reads through the HasAnyFirmwareUpdateBut properties.
        /// </summary>
        protected bool CanExecuteUpgradeCommand(object parameter)
        {
            // it can upgrade if :
            //  hasFittingDevice and hasUpdate
            return !FittingStarting
                    && HasAnyUpdateAvailable
                    && _CommViewModel.DetectedDevicesViewModel != null
                    && _CommViewModel.DetectedDevicesViewModel.GetCanDoPerformanceUpgrade()
                    && !HasAnyFirmwareUpdateButAlsoLowBattery
                    && !HasAnyFirmwareUpdateButUsingZenvaTecProgrammer;
        }
        #endregion
        #endregion
        #region Methods

        /// <summary>
        /// Source of session lists for the swap-fit dialog and the session pickers. It is
        /// replaceable through the setter.
        /// </summary>
        public ISessionDataHelper SessionDataHelper { get; set; }

        /// <summary>
        /// Walks each single side of selectedSide and keeps the sides whose side connection service
        /// last reported a connected instrument. Example: Binaural with only the right side
        /// connected gives Right.
        /// </summary>
        public Side GetConnectedSide(Side selectedSide)
        {
            SideHelper connectedSide = new SideHelper();
            foreach (Side side in new SideHelper(selectedSide).SingleSideIterator)
            {
                if (_CommViewModel.GetActiveCommService().GetSideInterface<ISideConnectionStatusServices>(side).LastInstrumentConnectionStatus)
                {
                    connectedSide.Add(side);
                }
            }
            return connectedSide.Side;
        }

        /// <summary>
        /// Falls back to None when there is no detected devices view model.
        /// StartNewFittingTestHearingAid treats None as no selection and warns.
        /// </summary>
        public Side SelectedSide
        {
            get
            {
                if (_CommViewModel.DetectedDevicesViewModel != null)
                {
                    return _CommViewModel.DetectedDevicesViewModel.SelectedSide;
                }
                return Side.None;
            }
        }

        //--------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------
        private Side GetFittingSides()
        {
            // Adds each of left and right that has a selected aid. One selected aid gives that
            // side and two give the combined side. Without a detected devices view model, the
            // result stays None.
            SideHelper fittingSides = new SideHelper(Side.None);
            if (_CommViewModel.DetectedDevicesViewModel != null)
            {
                GenericPair<IDetectedAid> aids = _CommViewModel.DetectedDevicesViewModel.SelectedData;
                {
                    foreach (Side side in SideHelper.BinauralSingleSideIterator)
                    {
                        if (aids.GetValue(side) != null)
                        {
                            fittingSides.Add(side);
                        }
                    }
                }
            }
            return fittingSides.Side;
        }

        private bool IsBluetoothFitting()
        {
                //whether we are talking to the aid(s) wirelessly
            if (_CommViewModel.DetectedDevicesViewModel != null)
            {
                // Returns true at the first selected aid whose product family is 2.4 GHz wireless.
                // With no match, or with no view model, the result is false.
                foreach (IDetectedAid aid in _CommViewModel.DetectedDevicesViewModel.SelectedData)
                {
                    if (aid.InstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        /// <summary>
        /// Starting a new fitting as a swap
        /// </summary>
        /// <param name="side"></param>
        /// <param name="rightSessionInstrument"></param>
        /// <param name="leftSessionInstrument"></param>
        /// <param name="suppressAudiogramConflict"></param>
        /// <param name="isLiveCrosFitting"></param>
        public void StartNewSwapFit(Side side, IAudiologyInstrument rightSessionInstrument, IAudiologyInstrument leftSessionInstrument,
                bool suppressAudiogramConflict, bool isLiveCrosFitting)
        {
            // A live CROS fitting is only allowed binaurally or over a wireless link. Example: a
            // cabled single-side CROS swap shows the message and returns without starting. The
            // sides used come from the current selection.
            Side fittingSides = GetFittingSides();
            bool isBluetoothFitting = IsBluetoothFitting();
            if (isLiveCrosFitting && fittingSides != Side.Binaural && !isBluetoothFitting)
            {
                 System.Windows.Forms.MessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_LiveOnSessionCrosFit));
                return;
            }

            // The plain swap type is used unless the caller asks to suppress the audiogram
            // conflict, in which case the suppressing variant is sent.
            FittingType fittingType = FittingType.SwapFit;

            if (suppressAudiogramConflict)
            {
                fittingType = FittingType.SwapFitSuppressAudiogramConflict;
            }

            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(fittingSides, fittingType,
                _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(fittingSides), rightSessionInstrument, leftSessionInstrument);
        }

        /// <summary>
        /// Unlike the other starts, the aids are looked up by the given right and left addresses
        /// rather than by the current selection. The caller's side and fitting type are passed
        /// through unchanged.
        /// </summary>
        public void RelaunchFitting(Side side, FittingType fittingType, string rightAddress, string leftAddress, IAudiologyInstrument rightSessionInstrument, IAudiologyInstrument leftSessionInstrument)
        {
            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(side, fittingType,
                _CommViewModel.DetectedDevicesViewModel.GetStartFittingAidsByAddresses(rightAddress, leftAddress), rightSessionInstrument, leftSessionInstrument);
        }

        /// <summary>
        /// Shows a modal dialog of sessions, newest first, filtered with IsNotSwapFittableFitting
        /// against the selected right and left aids. It returns the picked session's office object
        /// as a fitting, or null when nothing was picked or the object is not a fitting. The wait
        /// cursor stays on until the modal dialog closes.
        /// </summary>
        public IOfficeSystemFitting ShowSwapFitSessionDialog()
        {
            _FittingProxy.SetCursor(CursorType.WaitCursor);
            var swapView = new SwapFitSessionsView();
            var dlg = _FittingProxy.CreateWPFDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.ApiLogic_MenuItem_SwapToShip), false, swapView);
            var swapVm = new SwapFitSessionsViewModel(dlg);
            // The view model is attached as DataContext before ShowDialog, so the list bindings
            // are live when the dialog appears.
            swapView.DataContext = swapVm;

            swapVm.UpdateSessions(SessionDataHelper
                .GetSessionItems(new FilterItemWithConnectedInstruments(_CommViewModel.IsNotSwapFittableFitting),
                                (IAid)_CommViewModel.DetectedDevicesViewModel.SelectedData.GetValue(Side.Right),
                                (IAid)_CommViewModel.DetectedDevicesViewModel.SelectedData.GetValue(Side.Left),
                                true
                                ).OrderByDescending(sessionData => { return sessionData.CreateDate; }));

            dlg.ShowDialog();
            _FittingProxy.RestoreFromCursor(CursorType.WaitCursor);
            if (swapVm.SelectedSession == null)
            {
                return null;
            }
            return swapVm.SelectedSession.OfficeSystemObject as IOfficeSystemFitting;
        }

        public void StartNewFittingSetToShipSettings(Side side, bool fromGetStartedScreen)
        {
            // Tracking labels. A get-started call is reported separately from a call made within a
            // fitting.
            Zenrovio.DataTracking.TrackData.ResetToFactorySource(fromGetStartedScreen ? "From Get Started" : "From Within Fitting");
            // Gives Binaural, or Left, and reports anything else, including None, as Right.
            Zenrovio.DataTracking.TrackData.ResetToFactorySide(side == Side.Binaural ? "Binaural" : side == Side.Left ? "Left" : "Right");
            GenericPair<IDetectedAid> selectedData = _CommViewModel.DetectedDevicesViewModel.SelectedData;
            // For each selected side, an aid that requires a firmware update is deselected instead
            // of being tracked; every other aid gets a reset-to-factory tracking record.
            foreach (Side sideLowerCase in GetFittingSides().GetSingleSideIterator())
            {
                IDetectedAid aid = selectedData.GetValue(sideLowerCase);
                // The side comes from GetFittingSides, which only lists sides with a selected aid,
                // so aid is non-null here.
                if (aid.IsFirmwareUpdateRequired)
                {
                    aid.SetIsSelected(false);
                }
                else
                {
                    Zenrovio.DataTracking.DataTrackingObjects.ResetToFactory resetToFactoryTrackingData = new Zenrovio.DataTracking.DataTrackingObjects.ResetToFactory()
                    {
                        SerialNumber = aid.SerialNumber,
                        ProductFamilyID = aid.ProductFamilyID,
                        StyleID = aid.InstrumentConfig.StyleID,
                        Matrix = aid.HearingAidMatrix,
                        FirmwareVersion = aid.FirmwareVersion,
                        Side = aid.Side.ToString()
                    };

                    if (aid is WirelessDetectedAid)
                    {
                        WirelessDetectedAid wirelessAid = (WirelessDetectedAid)aid;
                        // Only wireless aids of the newer 2.4 GHz families report BLE non-volatile
                        // memory state. For other aids, both memory flags keep their defaults.
                        if (wirelessAid.WirelessDiscovery.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
                        {
                            resetToFactoryTrackingData.CanBleNonvolatileMemoryBeCorrupted = true;
                            resetToFactoryTrackingData.IsBleNonvolatileMemoryCorrupted = wirelessAid.IsBleNonvolatileMemoryCorrupted;
                        }
                    }
                    Zenrovio.DataTracking.TrackData.TrackResetToFactory(resetToFactoryTrackingData);
                }
            }
            // Read again after the loop, after any deselection made there, rather than reusing the
            // sides iterated above.
            Side fittingSides = GetFittingSides();
            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(fittingSides, FittingType.ResetToFactory, _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(fittingSides), null, null);
            // Set after the fitting start call. It is true only when the reset began from the get
            // started screen.
            _CommViewModel.DetectedDevicesViewModel.CommService.GetCommMgr().DontFullyProcessInstrumentDueToFactoryReset = fromGetStartedScreen;
        }

        /// <summary>
        /// Entry point for outside callers when detection changes; it re-evaluates every binding
        /// and enabled state.
        /// </summary>
        public void OnDevicesDetectedChanged()
        {
            FireUIEvents_EnabledStates();
        }

        /// <summary>
        /// Raised by the status view model when the toast is shown or hidden.
        /// </summary>
        private void CommunicationsStatusViewModel_ShowingToastChanged(object sender, EventArgs e)
        {
            //  If there is any changes to any bindings, re-evaluate the states.
            FireUIEvents_EnabledStates();
        }

        //--------------------------------------------------------------------------------
        public void OnSelectedAidChanged()
        {
            //  Reset to quick connect if update is no longer available
            if (_connectionTaskType == ConnectionTaskType.PerfUpgrade && !HasAnyUpdateAvailable)
            {
                // Keeps the chosen task valid: an upgrade selection is changed to QuickConnect
                // once no update remains.
                _connectionTaskType = ConnectionTaskType.QuickConnect;
            }

            // The selection flags are refreshed first, then the update properties by name, then a
            // full refresh. The names are plain strings, so they must match the property names
            // exactly.
            FireUIEvents_SelectedStates();
            RaisePropertyChanged("HasAnyUpdateAvailable");       
            RaisePropertyChanged("HasAnyFirmwareUpdateAvailable");
            RaisePropertyChanged("HasAnyCriticalFirmwareUpdateAvailable");
            RaisePropertyChanged("HasAnyFirmwareUpdateButAlsoLowBattery");
            RaisePropertyChanged("HasAnyFirmwareUpdateButUsingZenvaTecProgrammer");
            RaisePropertyChanged("CriticalUpdateTooltip");
            FireUIEvents_EnabledStates();
        }

        /// <summary>
        /// Drives the upgrade option, the upgrade CanExecute and the extra paragraph in the
        /// information message. It is false when there is no view model.
        /// </summary>
        public bool HasAnyUpdateAvailable
        {
            get
            {
                if (_CommViewModel.DetectedDevicesViewModel == null)
                {
                    return false;
                }
                return _CommViewModel.DetectedDevicesViewModel.HasAnyUpdateAvailable;
            }
        }

        /// <summary>
        /// Are any firmware updates available?
        /// </summary>
        public bool HasAnyFirmwareUpdateAvailable
        {
            get
            {
                if (_CommViewModel.DetectedDevicesViewModel == null)
                {
                    return false;
                }
                return _CommViewModel.DetectedDevicesViewModel.HasAnyFirmwareUpdateAvailable;
            }
        }

        /// <summary>
        /// Are any critical firmware updates available?
        /// </summary>
        public bool HasAnyCriticalFirmwareUpdateAvailable
        {
            get
            {
                if (_CommViewModel.DetectedDevicesViewModel == null)
                {
                    return false;
                }

                return _CommViewModel.DetectedDevicesViewModel.HasAnyCriticalUpdateAvailable;
            }
        }

        /// <summary>
        /// Returns the view model's WirelessAndLowBatteryForRechargeableDevices flag as is, or
        /// false without a view model. No update check is made here.
        /// </summary>
        public bool HasAnyFirmwareUpdateButAlsoLowBattery
        {
            get
            {
                return _CommViewModel.DetectedDevicesViewModel == null ? false : _CommViewModel.DetectedDevicesViewModel.WirelessAndLowBatteryForRechargeableDevices;
            }
        }

        /// <summary>
        /// True only for the iOneProgrammerV1 programmer type. It is false without a view model.
        /// </summary>
        public bool HasAnyFirmwareUpdateButUsingZenvaTecProgrammer
        {
            get
            {
                return _CommViewModel.DetectedDevicesViewModel == null ? false : _CommViewModel.DetectedDevicesViewModel.ProgrammerType == ProgrammerType.iOneProgrammerV1;
            }
        }

        public string CriticalUpdateTooltip
        {
            get
            {
                return _CommViewModel.DetectedDevicesViewModel.CriticalUpdateTooltip;
            }
        }

        //--------------------------------------------------------------------------------
        //--------------------------------------------------------------------------------

        private bool CannotUpgradeOrFit(IDetectedAid aid, Side side)
        {
            // True when an update is required but none is available. Example: required true and
            // available false give true, while required true and available true give false. A null
            // aid gives false.
            return (aid == null)
                 ? false
                 : (!aid.IsFirmwareUpdateAvailable && aid.IsFirmwareUpdateRequired);

        }

        /// <summary>
        /// A null aid counts as not requiring an update.
        /// </summary>
        private bool MustUpgrade(IDetectedAid aid, Side side)
        {
            return (aid == null) ? false : aid.IsFirmwareUpdateRequired;
        }

        /// <summary>
        /// A null aid counts as having no update available.
        /// </summary>
        private bool CanUpgrade(IDetectedAid aid, Side side)
        {
            return (aid == null) ? false : aid.IsFirmwareUpdateAvailable;
        }

        public string SessionConnectToolTip
        {
            get
            {
                // Fixed, translated text, so it never changes with state.
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProperCase_Sessions_RetrievedSessions);
            }
        }

        /// <summary>
        /// Chooses which session list to show. Either path returns at once, and resumeAction is
        /// called later with the chosen session, or with null on cancel.
        /// </summary>
        public void DisplayCompatibleAndSwapFittableSessions(Side fittingSide, bool showSwapFitSessions, Action<object> resumeAction)
        {
            if (showSwapFitSessions)
            {
                ShowCompatibleAndSwapFittableSessions(fittingSide, resumeAction);
            }
            else
            {
                ShowRetrievedSessionsThatAreCompatible(fittingSide, resumeAction);
            }
        }

        /// <summary>
        /// Three things must hold on that side: the selected aid can be a swap-fit destination, the
        /// session instrument supports swap fit as a source, and the aid accepts that instrument's
        /// identity and firmware config. The two helper checks return false on null, which guards
        /// the final call that dereferences both.
        /// </summary>
        public bool CanSwapFitSide(Side side)
        {
            if(_CommViewModel.DetectedDevicesViewModel == null)
            {
                return false;
            }
            IDetectedAid selectedAid = _CommViewModel.DetectedDevicesViewModel.SelectedData.GetValue(side);
            IAudiologyInstrument sessionInstrument = _FittingProxy.GetFittingInstrumentForSide(side);

            return (IsDetectedAidASwapFitDestination(selectedAid)
                && IsInstrumentASwapFitSource(sessionInstrument)
                && ((IAid)selectedAid).CanSwapFit(sessionInstrument.IdentityMDA, sessionInstrument.FirmwareConfig, false));
        }

        /// <summary>
        /// Decides from the aid's instrument config alone, passing null for the second argument.
        /// </summary>
        private static bool IsDetectedAidASwapFitDestination(IDetectedAid aid)
        {
            if (aid == null) return false;
            return AudiologyInstrumentBuilder.SupportsAudiologyFeatureFromConfig(aid.InstrumentConfig, null, AudiologyFeature.SwapFitDestination);
        }

        /// <summary>
        /// True as soon as any selected side holds a General product, or a CAM product whose family
        /// group is neither CamUnknown nor CamStyloFamily. Example: a left CamStyloFamily aid with
        /// a right General aid gives true.
        /// </summary>
        public bool CanStartResetToFactorySettings()
        {
            if(_CommViewModel == null || _CommViewModel.DetectedDevicesViewModel == null)
            {
                return false;
            }
            foreach (Side side in Side.Binaural.GetSingleSideIterator())
            {
                IDetectedAid aid = _CommViewModel.DetectedDevicesViewModel.SelectedData.GetValue(side);
                if(aid != null)
                {
                    AudiologyInstrumentConfig config = aid.InstrumentConfig;
                    if(config.ProductType == ProductType.General || 
                        (config.ProductType == ProductType.CAM && 
                            config.ProductFamilyGroup != ProductFamilyGroup.CamUnknown &&
                            config.ProductFamilyGroup != ProductFamilyGroup.CamStyloFamily))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tries every selected side before reporting, so one failure does not skip the other side.
        /// The failures are then raised as one exception: two failures give the Both text, and a
        /// single failure gives the Right or Left text.
        /// </summary>
        public void PowerOffSelectedHearingAids()
        {
            List<Side> failedPowerOffs = new List<Side>();
            foreach (Side side in Side.Binaural.GetSingleSideIterator())
            {
                // Each selected aid is cast to WirelessDetectedAid, and an empty side gives null
                // and is skipped.
                WirelessDetectedAid wirelessAid = (WirelessDetectedAid)_CommViewModel.DetectedDevicesViewModel.SelectedData.GetValue(side);
                if (wirelessAid != null)
                {
                    try
                    {
                        AppController.Instance.CommunicationsController.CommServices.GetCommMgr().PowerOffWirelessAid(wirelessAid.WirelessDiscovery);
                    }
                    catch
                    {
                        failedPowerOffs.Add(wirelessAid.Side);
                    }
                }
            }
            if (failedPowerOffs.Count > 0)
            {
                if (failedPowerOffs.Count == 2)
                {
                    throw new Exception(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_PowerOff_Error_Both));
                }
                else
                {
                    if (failedPowerOffs[0].Equals(Side.Right))
                    {
                        throw new Exception(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_PowerOff_Error_Right));
                    }
                    else
                    {
                        throw new Exception(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_PowerOff_Error_Left));
                    }
                }
            }
        }

        /// <summary>
        /// A rechargeable that uses the 2.4GHz radio after move to Quebec product family.
        /// (We can't put the device into ship mode like before due to ADC error
        /// concerns for rechargeables. Instead we have to reset to factory settings.)
        /// </summary>
        public bool IsShipModeEnabled()
        {
            if (_CommViewModel == null || _CommViewModel.DetectedDevicesViewModel == null)
            {
                return false;
            }
            // Returns from the first side that has an aid, so only that aid's family decides. The
            // order of the Binaural iterator sets which side that is.
            foreach (Side side in Side.Binaural.GetSingleSideIterator())
            {
                IDetectedAid aid = _CommViewModel.DetectedDevicesViewModel.SelectedData.GetValue(side);
                if (aid != null)
                {
                    ProductFamily productFamily = aid.InstrumentConfig.ProductFamily;
                    return productFamily.IsQuebecOrNewer2_4GHz() && productFamily.IsRechargeableProductFamily();
                }
            }
            return false;
        }

        private static bool IsInstrumentASwapFitSource(IAudiologyInstrument ai)
        {
            if (ai == null) return false;
            // Asks the instrument's definition for the swap-fit source feature, and a null
            // instrument counts as unsupported.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SwapFit);
        }

        /// <summary>
        /// Lists the swap-fittable sessions and then the compatible sessions not already listed,
        /// newest first, in the shared session picker. It returns as soon as the picker is shown.
        /// The answer arrives later through okDelegate or cancelDelegate, and each of them removes
        /// all three handlers before calling resumeAction.
        /// </summary>
        private void ShowCompatibleAndSwapFittableSessions(Side fittingSide, Action<object> resumeAction)
        {
            _FittingProxy.SetCursor(CursorType.WaitCursor);
            try
            {
                IAid connectedRightAid = null;
                IAid connectedLeftAid = null;
                // Fills the right or left aid for each single side of fittingSide; any side
                // outside fittingSide stays null.
                foreach (Side side in fittingSide.GetSingleSideIterator())
                {
                    if (side == Side.Right)
                        connectedRightAid = _CommViewModel.DetectedDevicesViewModel.GetSelectedForSide(side);
                    else
                        connectedLeftAid = _CommViewModel.DetectedDevicesViewModel.GetSelectedForSide(side);
                }

                List<ISessionData> swapFittableSessions = SessionDataHelper
                    .GetSessionItems(new FilterItemWithConnectedInstruments(_CommViewModel.IsNotSwapFittableFitting), connectedRightAid, connectedLeftAid, true).ToList();

                // Drops any compatible session whose OfficeSystemObject equals one already in the
                // swap-fittable list, so no session appears twice.
                List<ISessionData> compatibleSessions = SessionDataHelper
                    .GetSessionItems(new FilterItemWithConnectedInstruments(_CommViewModel.IsNotCompatibleFitting), connectedRightAid, connectedLeftAid, false)
                    .Where(items => swapFittableSessions.FirstOrDefault(i => i.OfficeSystemObject.Equals(items.OfficeSystemObject)) == null).ToList();

                // Union also drops entries equal by their own equality, and the CreateDate sort
                // puts the newest sessions first.
                _CommViewModel.SessionConnectViewModel.UpdateSessions(swapFittableSessions.Union(compatibleSessions).OrderByDescending
                            (sessionData => { return sessionData.CreateDate; }));


                // OK passes the picker's selected session and, unlike cancel, leaves
                // IsShowingRetrievedSessions unchanged.
                okDelegate = delegate(object a, EventArgs b)
                {
                    _CommViewModel.SessionConnectViewModel.OkCommandExecuted -= okDelegate;
                    _CommViewModel.SessionConnectViewModel.CancelCommandExecuted -= cancelDelegate;
                    _CommViewModel.XCommandExecuted -= cancelDelegate;

                    resumeAction.Invoke(_CommViewModel.SessionConnectViewModel.SelectedSession);
                };

                // Cancel and the X close share this handler. It hides the picker, unhooks every
                // handler and resumes with null.
                cancelDelegate = delegate(object a, EventArgs b)
                {
                    _CommViewModel.IsShowingRetrievedSessions = false;
                    _CommViewModel.SessionConnectViewModel.OkCommandExecuted -= okDelegate;
                    _CommViewModel.SessionConnectViewModel.CancelCommandExecuted -= cancelDelegate;
                    _CommViewModel.XCommandExecuted -= cancelDelegate;

                    resumeAction.Invoke(null);
                };

                _CommViewModel.SessionConnectViewModel.OkCommandExecuted += okDelegate;
                _CommViewModel.SessionConnectViewModel.CancelCommandExecuted += cancelDelegate;
                _CommViewModel.XCommandExecuted += cancelDelegate;

                // Set only after the handlers are attached, so a choice made in the picker always
                // reaches them.
                _CommViewModel.IsShowingRetrievedSessions = true;
            }
            finally
            {
                // The cursor is restored as soon as the picker is shown, not when the user
                // answers, and it is also restored if building the lists throws.
                _FittingProxy.RestoreFromCursor(CursorType.WaitCursor);
            }
        }

        /// <summary>
        /// Same flow as the swap-fit version, but it lists only compatible sessions and does not
        /// hook the X close command, so only OK or Cancel resumes the caller.
        /// </summary>
        public void ShowRetrievedSessionsThatAreCompatible(Side fittingSide, Action<object> resumeAction)
        {
            _FittingProxy.SetCursor(CursorType.WaitCursor);
            try
            {
                IAid connectedRightAid = null;
                IAid connectedLeftAid = null;
                foreach (Side side in fittingSide.GetSingleSideIterator())
                {
                    if (side == Side.Right)
                        connectedRightAid = _CommViewModel.DetectedDevicesViewModel.GetSelectedForSide(side);
                    else
                        connectedLeftAid = _CommViewModel.DetectedDevicesViewModel.GetSelectedForSide(side);
                }
                _CommViewModel.SessionConnectViewModel.UpdateSessions(SessionDataHelper
                                .GetSessionItems(new FilterItemWithConnectedInstruments(_CommViewModel.IsNotCompatibleFitting),
                                                connectedRightAid, connectedLeftAid, false
                                                ).OrderByDescending(sessionData => { return sessionData.CreateDate; }));

                okDelegate = delegate(object a, EventArgs b)
                {
                    _CommViewModel.SessionConnectViewModel.OkCommandExecuted -= okDelegate;
                    _CommViewModel.SessionConnectViewModel.CancelCommandExecuted -= cancelDelegate;

                    resumeAction.Invoke(_CommViewModel.SessionConnectViewModel.SelectedSession);
                };

                cancelDelegate = delegate(object a, EventArgs b)
                {
                    _CommViewModel.IsShowingRetrievedSessions = false;
                    _CommViewModel.SessionConnectViewModel.OkCommandExecuted -= okDelegate;
                    _CommViewModel.SessionConnectViewModel.CancelCommandExecuted -= cancelDelegate;
                    resumeAction.Invoke(null);
                };

                _CommViewModel.SessionConnectViewModel.OkCommandExecuted += okDelegate;
                _CommViewModel.SessionConnectViewModel.CancelCommandExecuted += cancelDelegate;
                _CommViewModel.IsShowingRetrievedSessions = true;
            }
            finally
            {
                _FittingProxy.RestoreFromCursor(CursorType.WaitCursor);
            }
        }

        private Side GetSwapFitSide(ActionViewModel current, IOfficeSystemFitting fitting)
        {
            // Example: selection Left with a session on the Right that has a sibling gives Left;
            // selection Binaural with a sibling gives Binaural; a session without a sibling keeps
            // its own side.
            Side swapFitSide = current.Side;

            if (!_CommViewModel.DetectedDevicesViewModel.SelectedSide.IsSideIncluded(current.Side) && fitting.Sibling != null)
            {
                swapFitSide = current.Side.OtherSide();
            }
            else if (fitting.Sibling != null && _CommViewModel.DetectedDevicesViewModel.SelectedSide == Side.Binaural)
            {
                swapFitSide = Side.Binaural;
            }
            return swapFitSide;
        }

        public Side GetSwapFitSide(Side fittingSide, ActionViewModel current)
        {
            // Same rule as the private overload, but driven by the explicit fittingSide.
            // current.OfficeSystemObject must be an IOfficeSystemFitting for these casts.
            if (!fittingSide.IsSideIncluded(current.Side) && ((IOfficeSystemFitting)current.OfficeSystemObject).Sibling != null)
            {
                return current.Side.OtherSide();
            }
            else if (((IOfficeSystemFitting)current.OfficeSystemObject).Sibling != null && fittingSide == Side.Binaural)
            {
                return Side.Binaural;
            }
            return current.Side;
        }

        internal void StartNewFittingTestHearingAid()
        {
            // Warns and returns when no side is selected. Otherwise it delegates to the public
            // overload.
            if (SelectedSide == Side.None)
            {
                _FittingProxy.DisplayMessageBox(
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingLogic_Text_InvalidTestHA),
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.ToolTip_FittingTestHearingAid),
                        System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);

                return;
            }
            StartNewFittingTestHearingAid(SelectedSide);
        }

        public void StartNewFittingTestHearingAid(Side side)
        {
            // Starts a HearingAidTest for the sides with a selected aid and records the toast
            // analytics. Unlike quick connect, it neither sets FittingStarting nor checks node
            // addresses.
            Side fittingSides = GetFittingSides();
            Zenrovio.DataTracking.TrackData.ToastActionTaken("Fitting Test");
            Zenrovio.DataTracking.TrackData.TrackToastDiscoveredDevices(_CommViewModel.NumberOfDetectedInstruments);
            Zenrovio.DataTracking.TrackData.TrackToastDisplayedProgrammerCount(_CommViewModel.VisibleProgrammerCount);

            _CommViewModel.GetActiveCommService().GetInterface<IFittingServices>().StartNewFitting(fittingSides, FittingType.HearingAidTest, _CommViewModel.DetectedDevicesViewModel.GetStartFittingAids(fittingSides), null, null);
        }

        public bool IsCurrentlyConnected(Side side)
        {
            // Same per-side status that GetConnectedSide gathers across several sides.
            return _CommViewModel.GetActiveCommService().GetSideInterface<ISideConnectionStatusServices>(side).LastInstrumentConnectionStatus;
        }
        #endregion

        #region Information Command
        public DelegateCommand InformationCommand { get; set; }
        /// <summary>
        /// Builds the help text from the quick connect and session connect paragraphs, separated by
        /// blank lines, and adds the upgrade paragraph only when an update is available.
        /// </summary>
        private void ExecuteInformation(object parameter)
        {
            var message = "";
            message += UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserMessage_Text_Toast_QuickConnect);
            message += "\n\n";
            message += UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserMessage_Text_Toast_SessionConnect);
            if (HasAnyUpdateAvailable)
            {
                message += "\n\n";
                message += UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserMessage_Text_Toast_PerfUpgradeConnect);
            }

            SimpleCustomWpfMessageBox.Show(message,
                          UITranslator.GetString(InspireStringEnums.InspireStringKeys.Decision_Text_FittingInformation),
                          System.Windows.Forms.MessageBoxButtons.OK,
                          CustomMessageBoxIcon.Information);
        }
        #endregion

        #region Enums
        /// <summary>
        /// Private, so the chosen task can only change through the select commands and
        /// OnSelectedAidChanged.
        /// </summary>
        private enum ConnectionTaskType
        {
            None,
            QuickConnect,
            SessionConnect,
            PerfUpgrade
        }

        #endregion

        /// <summary>
        /// Read from the office system root on each binding read.
        /// </summary>
        public bool CanLoadSessionFromOfficeSystem => OfficeSystemRoot.Instance.CanSave;

        /// <summary>
        /// True when the toast offers more than quick connect: either a saveable office system or
        /// an available update.
        /// </summary>
        public bool MultipleStartOptionsExist => CanLoadSessionFromOfficeSystem || HasAnyUpdateAvailable;

        /// <summary>
        /// Records the low-battery flag only when the current programmer is wireless and at least
        /// one selected aid on the fitting side is rechargeable. In every other case nothing is
        /// tracked.
        /// </summary>
        private void TrackRechargablesHaveLowBattery(Side fittingSide)
        {
            if (_CommViewModel.DetectedDevicesViewModel.IsCurrentProgrammerWireless)
            {
                if (_CommViewModel.DetectedDevicesViewModel.SelectedData.Either((inst, side) => fittingSide.IsSideIncluded(side) && inst != null && inst.IsRechargeable))
                {
                    Zenrovio.DataTracking.TrackData.TrackLowBatteryForRechargeables(_CommViewModel.DetectedDevicesViewModel.WirelessAndLowBatteryForRechargeableDevices);
                }
            }
        }
    }

}
