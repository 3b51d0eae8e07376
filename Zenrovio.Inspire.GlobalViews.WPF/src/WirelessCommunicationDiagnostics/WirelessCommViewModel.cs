using System;
using System.Linq;
using Cloud = Zenrovio.Hia.Cloud.Data;
using System.Text;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics.Tests;
using Zenrovio.Shared.Controls.WPF;
using DataTracking = Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using System.Windows.Forms;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Inspire.Framework.WaveForm;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics
{
    /// <summary>
    /// ViewModel for the Wireless Communications Tests.
    /// </summary>
    public class WirelessCommViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// The collection of tests.
        /// </summary>
        private readonly TestCollection _tests;

        /// <summary>
        /// Usage statistics for this run, filled in as sub-tests complete and sent to data tracking
        /// once in Close.
        /// </summary>
        private Zenrovio.DataTracking.DataTrackingObjects.WirelessDiagnosticsData stats = new Zenrovio.DataTracking.DataTrackingObjects.WirelessDiagnosticsData();

        /// <summary>
        /// The object used for invoking to the main thread.
        /// </summary>
        private readonly IBeginInvoke _beginInvoke;

        /// <summary>
        /// The wireless communication diagnostics service to communicate to the device.
        /// </summary>
        private readonly IWirelessCommDiagnosticsService _service;

        /// <summary>
        /// The fitting proxy providing access back to inspire functionality.
        /// </summary>
        private readonly ICommuncationsFittingProxy _commProxy;

        /// <summary>
        /// The communications viewmodel that holds the view showing the wireless aid connection in the view.
        /// </summary>
        private readonly CommunicationsViewModel _commVM;

        /// <summary>
        /// The sub-test to get result information from.
        /// </summary>
        private SubTest _subTest;

        /// <summary>
        /// Initializes a new instance of the WirelessCommViewModel class.
        /// </summary>
        public WirelessCommViewModel() : this(null, null, null, null) { }

        /// <summary>
        /// Initializes a new instance of the WirelessCommViewModel class.
        /// </summary>
        public WirelessCommViewModel(IWirelessCommDiagnosticsService service, IBeginInvoke beginInvoke, ICommuncationsFittingProxy commProxy, CommunicationsViewModel commVM)
        {
            // Any of these may be null when the parameterless constructor is used; each use below
            // either checks for null or assumes the real instances were supplied.
            _beginInvoke = beginInvoke;
            _commProxy = commProxy;
            _commVM = commVM;

            // Create the tests
            _tests = new TestCollection(this, service, commProxy, commVM);

            // Both handlers may be raised from worker threads, so each one marshals back through
            // _beginInvoke before touching bound state.
            _tests.SubTestCompleted += SubTestCompletedHandler;
            _tests.NotificationEvent += NotificationEventHandler;

            // The service is stored after the tests are built; the tests receive it directly from
            // the constructor argument, not from this field.
            _service = service;

            // With no service, nothing is stopped or logged, and Close skips the matching restart
            // and end of logging.
            if (_service != null)
            {
                // Tell the system to stop doing any communications before we start
                service.StopExistingCommunications();

                // Tell the system to start doing any logging.
                service.BeginDiagnosticsLogging();
            }
        }

        /// <summary>
        /// The collection of tests which are being shown and execute.
        /// </summary>
        public TestCollection Tests
        {
            get { return _tests; }
        }

        /// <summary>
        /// A description of what the user should do if the current test (sub-test) has failed.
        /// </summary>
        public string Recommendations
        {
            // Recommendations are shown only for a failed sub-test; a passing or missing sub-test
            // yields an empty string so the view shows nothing.
            get { return (_subTest == null || !_subTest.Failed) ? String.Empty : _subTest.Recommendations; }
        }

        #region Commands

        /// <summary>
        /// Command to start the wireless communication tests.
        /// </summary>
        public ICommand StartCommand
        {
            // Commands are created lazily on first read and then reused, so the view always binds
            // to the same instance.
            get { return _StartCommand ?? (_StartCommand = new DelegateCommand(ExecuteStart)); }
        }
        private DelegateCommand _StartCommand;

        /// <summary>
        /// Command to send the diagnostic logs by email.
        /// </summary>
        public ICommand EmailDiagnosticsCommand
        {
            get { return _EmailDiagnosticsCommand ?? (_EmailDiagnosticsCommand = new DelegateCommand(ExecuteEmailDiagnostics)); }
        }
        private DelegateCommand _EmailDiagnosticsCommand;

        /// <summary>
        /// Command to execute the LQA dialog
        /// </summary>
        public ICommand LQACommand
        {
            get { return _LQACommand ?? (_LQACommand = new DelegateCommand(ExecuteLQA)); }
        }
        private DelegateCommand _LQACommand;

        /// <summary>
        /// Command to close the screen, canceling any tests which may currently be running.
        /// </summary>
        public DelegateCommand CloseCancelCommand
        {
            // CanExecuteCloseCancelCommand always returns true, so this button stays enabled while
            // tests run and acts as Cancel in that state.
            get { return _CloseCancelCommand ?? (_CloseCancelCommand = new DelegateCommand(ExecuteCloseCancelCommand, CanExecuteCloseCancelCommand)); }
        }
        private DelegateCommand _CloseCancelCommand;

        #endregion

        #region Execute Methods

        /// <summary>
        /// Executes the Start Command which starts the wireless communications tests.
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteStart(object parameter)
        {
            // Marked before starting so the tracked statistics record the run even if it is
            // cancelled or fails part-way.
            stats.DiagnosticsRun = true;
            this.Tests.StartExecution();
        }

        /// <summary>
        /// Creates the email before sending the user to the email dialog.
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteEmailDiagnostics(object parameter)
        {
            // Instruction text for the log dialog: four translated paragraphs, each separated by a
            // blank line.
            string vMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_HELP_DESCRIPTION_LABEL_TEXT) + Environment.NewLine
                            + Environment.NewLine
                            + UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELECT_IF_ADDITONAL_DIAGNOSTICS_LOG_INFORMATION_CHECKBOX_LABEL) + Environment.NewLine
                            + Environment.NewLine
                            + UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELECT_ATTACH_ADDITIONAL_LOG_BUTTON_LABEL) + Environment.NewLine
                            + Environment.NewLine
                            + UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELECT_AND_SEND_BUTTON_LABEL) + Environment.NewLine;

            // The first two arguments are file names handed to the log dialog; the zip-like name
            // is the archive the logs are packed into.
            InspireLogFilesViewModel vConfirmCommentsViewModel = new InspireLogFilesViewModel("wirelessdiagnostics.log",
                                                                                              "WirelessDiagnosticLogs.z_p",
                                                                                              UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_HELP_PERFORMED_WIRELESS_COMMUNICATION_DIAGNOSTICS_TEXT),
                                                                                              vMessage);
            InspireLogFilesView vConfirmCommentsView = new InspireLogFilesView();
            vConfirmCommentsView.DataContext = vConfirmCommentsViewModel;

            // The dialog is 550 wide by 310 high and resizable; its title is the generic email
            // button text.
            IWPFDialog inspireLogFilesDialog = _commVM.FittingProxy.CreateWPFDialog(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.GENERIC_BUTTON_EMAIL_TEXT),
                false,
                vConfirmCommentsView,
                ResizeMode.CanResize,
                550,
                310);

            // Closing the log view model closes the hosting dialog, since the view model cannot
            // reach the window itself.
            vConfirmCommentsViewModel.Closed += (s, e) =>
            {
                inspireLogFilesDialog.PerformClose();
            };

            //Close Wireless
            ExecuteCloseCancelCommand(null);
            // The diagnostics screen is closed before the modal dialog opens, so its tests are
            // cancelled and Close runs first.
            try
            {
                // The caution cursor shows while the dialog loads and is restored once its content
                // renders, or straight away if showing it throws.
                ApplicationCursorManager.SetCursor(CursorType.Caution);
                inspireLogFilesDialog.ContentRendered += inspireLogFilesDialog_ContentRendered;
                inspireLogFilesDialog.ShowDialog();
            }
            catch
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Caution);
            }
        }
        /// <summary>
        /// Restores the cursor set before ShowDialog once the email dialog has drawn its content.
        /// </summary>
        void inspireLogFilesDialog_ContentRendered(object sender, EventArgs e)
        {
            ApplicationCursorManager.RestoreFromCursor(CursorType.Caution);
        }

        /// <summary>
        /// Flag set to indicate that we are showing the LQA dialog and don't want to do the normal "NavigateToWelcome" in the 
        /// Close event since that will happen from the LQA dialog once it closes.
        /// </summary>
        internal bool EnteringSecondaryCommDialog
        {
            get;
            private set;
        }

        /// <summary>
        /// Executes the command to display the LQA dialog
        /// </summary>
        /// <param name="parameter"></param>
        void ExecuteLQA(object parameter)
        {
            // Set before closing this screen so Close leaves the service logging and
            // communications alone and the unload handler does not navigate away.
            EnteringSecondaryCommDialog = true;

            LQAView innerView = new LQAView();
            IWPFDialog lqaDialog = _commVM.FittingProxy.CreateWPFDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.LQA_HEADER), true, innerView);
            // The LQA view model gets the dialog factory so it can open further dialogs of its
            // own.
            LQAViewModel lqa = new LQAViewModel(_service, _commVM.FittingProxy.CreateWPFDialog, innerView, lqaDialog);
            innerView.DataContext = lqa;

            TrackData.DialogVisited("WirelessQualityAssesment");

            // Close the wireless communication diagnostics screen.
            ExecuteCloseCancelCommand(null);

            // Show the LQA dialog.
            lqaDialog.ShowDialog();

            // Even though we're closing this one, we can't be sure of all of the threads that might be running.
            lqa.Dispose();

            // Navigation happens here, after the LQA dialog closes, because the unload handler
            // skips it while EnteringSecondaryCommDialog is true.
            AppController.Instance.NavigateToWelcome(false);
        }

        /// <summary>
        /// Closes the screen (and cancels any tests which may be executing).
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteCloseCancelCommand(object parameter)
        {
            // If the tests are currently running, cancel the tests.
            if (Tests.IsRunning)
            {
                // While tests run, this command cancels only; the screen stays open and a second
                // press is needed to close it.
                Tests.Cancel();

                // Raise a UI message that the tests were canceled.
                NotificationEventHandler(this, new NotificationPromptEventArgs(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CANCELED_TEXT)));
            }
            // Otherwise, if there is a close command executed event, invoke it to close.
            else if (CloseCommandExecuted != null)
            {
                // The close event is raised only when nothing is running; with no subscriber the
                // command does nothing.
                CloseCommandExecuted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Handles the can execute logic to determine if the CloseCancelCommand can be executed.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanExecuteCloseCancelCommand(object parameter)
        {
            return true;
        }

        /// <summary>
        /// Handles the execute logic for the SetOwnerCommand.  This transfers the command logic to the parent
        /// UI Control to specify owner of dialogs.
        /// </summary>
        /// <param name="parameter"></param>
        private void ExecuteSetOwnerCommand(object parameter)
        {
            // Without a subscriber, nothing sets a dialog owner.
            if (SetOwnerCommandExecuted != null)
            {
                SetOwnerCommandExecuted(parameter, null);
            }
        }

        #endregion

        #region State Cleanup Methods

        /// <summary>
        /// Closes the ViewModel handling any clean-up that may need to happen.
        /// </summary>
        public void Close()
        {
            // If the tests are currently running, cancel the tests and send the notification that they were canceled.
            if (Tests.IsRunning)
            {
                // Cancelling here stops further sub-tests from being chained by
                // SubTestCompletedHandler, which checks IsRunning.
                Tests.Cancel();
                NotificationEventHandler(this, new NotificationPromptEventArgs(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIRELESS_COMMUNICATION_CANCELED_TEXT)));
            }

            // If we have a diagnostics service, then close it.
            if (_service != null && !EnteringSecondaryCommDialog)
            {
                // Logging ends before earlier communications restart, the reverse of the order
                // used in the constructor.
                _service.EndDiagnosticsLogging();
                _service.RestartPreviousCommunications();
            }

            // Statistics are tracked on every close, whether or not a run was started.
            TrackData.TrackWirelessDiagnostics(stats);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the the subtest completed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubTestCompletedHandler(object sender, SubTestCompletedEventArgs e)
        {
            // Re-posts itself onto the UI thread and returns, so bound properties are only changed
            // on that thread.
            if (_beginInvoke != null && _beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke<object, SubTestCompletedEventArgs>(this.SubTestCompletedHandler, sender, e);
                return;
            }

            _subTest = e.SubTest;
            // Raised for every completed sub-test so the recommendation panel follows the latest
            // result, cleared or filled.
            OnPropertyChanged("Recommendations");
            // Only the two channel sub-tests report a quality value into the statistics; the rest
            // are not recorded.
            if (e.SubTest is CheckDiscoveryChannelsSubTest)
            {
                CheckDiscoveryChannelsSubTest vTest = _subTest as CheckDiscoveryChannelsSubTest;
                stats.DiscoveryChannelQuality = vTest.Quality;
            }
            else if (e.SubTest is CheckProgrammingChannelsSubTest)
            {
                CheckProgrammingChannelsSubTest vTest = _subTest as CheckProgrammingChannelsSubTest;
                stats.ProgrammingChannelQuality = vTest.Quality;
            }



            // Sub-tests are chained here: each completion starts the next one until the collection
            // stops running or is cancelled.
            if (_tests.IsRunning)
            {
                _tests.ExecuteNext();
            }
        }

        /// <summary>
        /// Handles the notification event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationEventHandler(object sender, NotificationPromptEventArgs e)
        {
            // Marshals to the UI thread before showing a message box, because sub-tests raise
            // notifications from callbacks.
            if (_beginInvoke != null && _beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke<object, NotificationPromptEventArgs>(this.NotificationEventHandler, sender, e);
                return;
            }

            // Without a fitting proxy, notifications are dropped silently.
            if (_commProxy != null)
            {
                _commProxy.DisplayMessageBox(
                    e.Notification,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.WARNING_TEXT),
                    MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Warning);
            }
        }
        #endregion

        #region IFittingView Members

        /// <summary>
        /// Handle the the close command has been executed event.
        /// </summary>
        public EventHandler CloseCommandExecuted;

        /// <summary>
        /// Handles the set owner command execute event.
        /// </summary>
        public EventHandler SetOwnerCommandExecuted;
        #endregion
    }
}
