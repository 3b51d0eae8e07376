/*
 * Drives the report-a-problem screen: it zips log files, uploads them with contact details and
 * application metadata, and records each successful upload as a submission with a retrieval code.
 * Submissions and contact fields live in one ReportAProblemModel. The constructor loads that model
 * from a JSON file in the common application data folder, and the Close and Done buttons write it
 * back once an upload has succeeded. The State property switches screens and decides which toolbar
 * buttons are available. Validation of the contact fields feeds HasErrors, and ErrorsChanged
 * refreshes whether Send can run.
 */
using Ionic.Zip;
using Newtonsoft.Json;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class ReportAProblemViewModel : BaseNotifyDataErrorInfoViewModel, IDisposable
    {
        /// <summary>
        /// Name of the file under AppSettings.CommonApplicationDataDirectory that holds the
        /// serialized _model; the constructor reads it and the close command writes it.
        /// </summary>
        private const string SUPPORT_REQUESTS_FILENAME = "InspireSupportRequests.json";
        private readonly LogFileUploadWebService _client = new LogFileUploadWebService();
        /// <summary>
        /// Zip location in the log directory. The upload and the desktop copy both read this path,
        /// relying on the zip helpers to write ZipFileName there.
        /// </summary>
        private readonly string _zipPath;
        /// <summary>
        /// Destination of the desktop copy, overwritten on each save.
        /// </summary>
        private readonly string _zipDesktopPath;
        private ReportAProblemState _state;
        private readonly ObservableCollection<ReportAProblemSubmissionViewModel> _submissionViewModels = new ObservableCollection<ReportAProblemSubmissionViewModel>();
        /// <summary>
        /// Holds the submission history and the contact fields; it is the object read from and
        /// written to the submissions file.
        /// </summary>
        private readonly ReportAProblemModel _model;
        /// <summary>
        /// Kept so that ErrorsChanged can raise CanExecuteChanged on the Send command.
        /// </summary>
        private readonly AsyncDelegateCommand _sendLogFilesCommand;
        /// <summary>
        /// Created on the first clipboard copy and reused afterwards.
        /// </summary>
        private DispatcherTimer _copySucceededTimer;
        private string _description;
        /// <summary>
        /// Set only from a successful upload result; a non-empty value is what makes closing save
        /// the submissions file.
        /// </summary>
        private string _retrievalCode;
        private bool _contactMe;
        private bool _copyToClipboardSucceeded;
        private bool _showCopyToClipboard;
        private DelegateCommand _showContactMePopupCommand;
        private bool _showContactMePopup;

        public ReportAProblemViewModel(IReportAProblemDataProvider dataProvider, DelegateCommand closeCommand, bool isInternalUser)
        {
            DataProvider = dataProvider ?? throw new ArgumentNullException(nameof(dataProvider));
            _zipPath = Path.Combine(InspireLogFilesHelper.LOG_DIRECTORY, DataProvider.ZipFileName);
            _zipDesktopPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), DataProvider.ZipFileName);

            // Send is enabled only while HasErrors is false; see CanExecuteSendLogFiles.
            SendLogFilesButton = new ButtonViewModel(_sendLogFilesCommand = new AsyncDelegateCommand(ExecuteSendLogFilesAsync, CanExecuteSendLogFiles)) { Caption = DataProvider.SendLogFiles };
            ViewPreviousSubmissionsButton = new ButtonViewModel(new DelegateCommand(_ => State = ReportAProblemState.PreviousSubmissions)) { Caption = DataProvider.ViewPreviousSubmissions };
            BackToReportAProblemButton = new ButtonViewModel(new DelegateCommand(_ => State = ReportAProblemState.ExperiencingAnIssue)) { Caption = DataProvider.BackToReportAProblem };
            // Close and Done share this wrapper, which saves _model before running the caller's
            // close command. _model is read when the command runs, by which time the constructor
            // has assigned it.
            var closeButtonCommand = new WrappedCommand(closeCommand, _ => 
            {
                if(!string.IsNullOrEmpty(RetrievalCode))
                {
                    // Populate also writes default values, and on reload it fills members missing
                    // from the JSON with their defaults.
                    var json = JsonConvert.SerializeObject(_model, Formatting.None,
                    new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Populate });
                    // The whole model is written, so submissions loaded in the constructor are
                    // kept alongside new ones.
                    File.WriteAllText(Path.Combine(AppSettings.CommonApplicationDataDirectory, SUPPORT_REQUESTS_FILENAME), json);
                }
                closeCommand.Execute(_);
            });
            CloseButton = new ButtonViewModel(closeButtonCommand) { Caption = DataProvider.Close };
            DoneButton = new ButtonViewModel(closeButtonCommand) { Caption = DataProvider.Done };
            SaveToDesktopButton = new ButtonViewModel(new DelegateCommand(ExecuteSaveToDesktop)) { Caption = DataProvider.SaveToDesktop };
            // Save-and-clear and the clipboard link are offered only to internal users.
            SaveToDesktopAndClearButton = new ButtonViewModel(new DelegateCommand(ExecuteSaveToDesktopAndClear)) { Caption = DataProvider.SaveToDesktopAndClear, IsAvailable = isInternalUser };
            CopyToClipboardCommand = new DelegateCommand(ExecuteCopyToClipboard);
            ShowCopyToClipboard = isInternalUser;
            var existingSubmissionsPath = Path.Combine(AppSettings.CommonApplicationDataDirectory, SUPPORT_REQUESTS_FILENAME);
            if (File.Exists(existingSubmissionsPath))
            {
                var json = File.ReadAllText(existingSubmissionsPath);
                _model = JsonConvert.DeserializeObject<ReportAProblemModel>(json,
                    new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Populate });
                // Sorted newest first; new uploads are inserted at index 0 to keep that order.
                foreach (var submission in _model.Submissions.OrderByDescending(x => x.SubmissionTimestampUtc))
                {
                    _submissionViewModels.Add(new ReportAProblemSubmissionViewModel(submission));
                }
            }
            else
            {
                _model = new ReportAProblemModel();
            }
            // Any change in validation errors re-evaluates whether Send can execute.
            ErrorsChanged += ReportAProblemViewModel_ErrorsChanged;
        }

        public event EventHandler StateChanged;

        /// <summary>
        /// Each assignment recomputes button availability and raises StateChanged, even when the
        /// value is unchanged. ExperiencingAnIssue shows View previous and Close,
        /// PreviousSubmissions shows Back and Done, and LogFilesSent shows Done only. The two
        /// remaining values show none of these four buttons. Until State is first assigned, these
        /// buttons keep their initial IsAvailable.
        /// </summary>
        public ReportAProblemState State
        {
            get => _state;
            set
            {
                SetProperty(ref _state, value);
                ViewPreviousSubmissionsButton.IsAvailable = _state == ReportAProblemState.ExperiencingAnIssue;
                BackToReportAProblemButton.IsAvailable = _state == ReportAProblemState.PreviousSubmissions;
                CloseButton.IsAvailable = _state == ReportAProblemState.ExperiencingAnIssue;
                DoneButton.IsAvailable = _state == ReportAProblemState.LogFilesSent || _state == ReportAProblemState.PreviousSubmissions;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ButtonViewModel SendLogFilesButton { get; private set; }

        public ButtonViewModel SubmitButton { get; private set; }

        public ButtonViewModel ViewPreviousSubmissionsButton { get; private set; }

        public ButtonViewModel BackToReportAProblemButton { get; private set; }

        public ButtonViewModel CloseButton { get; private set; }

        public ButtonViewModel DoneButton { get; private set; }

        public ButtonViewModel SaveToDesktopButton { get; private set; }

        public ButtonViewModel SaveToDesktopAndClearButton { get; private set; }

        public IEnumerable<ReportAProblemSubmissionViewModel> Submissions => _submissionViewModels;

        /// <summary>
        /// Stored on _model and revalidated on change, because the field becomes required when
        /// ContactMe is on.
        /// </summary>
        public string ContactName
        {
            get => _model.ContactName;
            set
            {
                if (_model.ContactName != value)
                {
                    _model.ContactName = value;
                    ValidateProperty(nameof(ContactName));
                }
            }
        }

        public string EmailOrPhoneNumber
        {
            get => _model.ContactEmailOrPhoneNumber;
            set
            {
                if (_model.ContactEmailOrPhoneNumber != value)
                {
                    _model.ContactEmailOrPhoneNumber = value;
                    ValidateProperty(nameof(EmailOrPhoneNumber));
                }
            }
        }

        /// <summary>
        /// Not validated; it is passed straight through to _model.
        /// </summary>
        public string AccountNumber
        {
            get => _model.AccountNumber;
            set => _model.AccountNumber = value;
        }

        /// <summary>
        /// Kept on the view model rather than on _model; each submission copies it at upload time.
        /// </summary>
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        public string RetrievalCode
        {
            get => _retrievalCode;
            set => SetProperty(ref _retrievalCode, value);
        }

        /// <summary>
        /// Changing ContactMe revalidates both contact fields, adding or clearing their errors. For
        /// example, with ContactName blank, ticking it adds an error and disables Send, and
        /// unticking it clears that error.
        /// </summary>
        public bool ContactMe
        {
            get => _contactMe;
            set
            {
                if (SetProperty(ref _contactMe, value))
                {
                    ValidateProperty(nameof(ContactName));
                    ValidateProperty(nameof(EmailOrPhoneNumber));
                }
            }
        }

        public IReportAProblemDataProvider DataProvider { get; private set; }

        public System.Windows.Input.ICommand CopyToClipboardCommand { get; }

        public bool CopyToClipboardSucceeded
        {
            get => _copyToClipboardSucceeded;
            set => SetProperty(ref _copyToClipboardSucceeded, value);
        }

        public bool ShowCopyToClipboard
        {
            get => _showCopyToClipboard;
            set => SetProperty(ref _showCopyToClipboard, value);
        }

        /// <summary>
        /// Created lazily on first access. It only opens the popup; nothing here sets
        /// ShowContactMePopup back to false.
        /// </summary>
        public DelegateCommand ShowContactMePopupCommand => _showContactMePopupCommand ?? (_showContactMePopupCommand = new DelegateCommand(_ => ShowContactMePopup = true));

        public bool ShowContactMePopup
        {
            get => _showContactMePopup;
            set => SetProperty(ref _showContactMePopup, value);
        }

        /// <summary>
        /// Errors are keyed by property name and cleared first, so each field holds at most one
        /// error from this method. A field is in error only when ContactMe is true and its value is
        /// null, empty or whitespace, and the message is ContactMeInfoTooltip.
        /// </summary>
        protected override void ValidateProperty(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ContactName):
                    ClearErrors(nameof(ContactName));
                    if (ContactMe && string.IsNullOrWhiteSpace(ContactName))
                    {
                        AddError(nameof(ContactName), DataProvider.ContactMeInfoTooltip);
                    }
                    break;
                case nameof(EmailOrPhoneNumber):
                    ClearErrors(nameof(EmailOrPhoneNumber));
                    if (ContactMe && string.IsNullOrWhiteSpace(EmailOrPhoneNumber))
                    {
                        AddError(nameof(EmailOrPhoneNumber), DataProvider.ContactMeInfoTooltip);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Zips, uploads and records the result under a busy cursor, which the outer finally
        /// restores even if the message box throws. Exceptions from zipping or uploading are logged
        /// and leave result null, which leads to the failure branch.
        /// </summary>
        private async Task ExecuteSendLogFilesAsync(object _)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Busy);

                UploadResult result = null;
                try
                {
                    // A ZipFileName equal to this fixed name selects ZipInstallerFiles; any other
                    // name zips the log named by LogFilename.
                    if (DataProvider.ZipFileName == "Inspire_Install_Log.z_p")
                    {
                        InspireLogFilesHelper.ZipInstallerFiles(DataProvider.ZipFileName);
                    }
                    else
                    {
                        InspireLogFilesHelper.ZipLogFiles(DataProvider.LogFilename, DataProvider.ZipFileName);
                    }

                    // Sends the zip with application metadata from DataProvider, a machine flag,
                    // the description and the contact details.
                    result = await _client.UploadLogFileAsync(
                        _zipPath,
                        DataProvider.Application,
                        DataProvider.Country,
                        DataProvider.TargetAudience,
                        DataProvider.Locale,
                        DataProvider.ApplicationVersion,
                        MachineInfo.IsZenrovioMachine(),
                        Description,
                        ContactName,
                        EmailOrPhoneNumber,
                        AccountNumber,
                        ContactMe);
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(GetType()).Error("Unable to send log files.", ex);
                }

                // A null result and a false Success both count as failure.
                if (result?.Success ?? false)
                {
                    RetrievalCode = result.RetrievalCode;
                    // The submission's constructor stamps it with the current UTC time.
                    var submissionModel = new ReportAProblemSubmissionModel(RetrievalCode, Description);
                    _model.Add(submissionModel);
                    _submissionViewModels.Insert(0, new ReportAProblemSubmissionViewModel(submissionModel));
                    // Moving to LogFilesSent leaves Done as the only one of the four
                    // State-controlled buttons that is available.
                    State = ReportAProblemState.LogFilesSent;
                }
                else
                {
                    // The support email fills the format's single placeholder, and the save
                    // confirmation header is reused as the title.
                    SimpleCustomWpfMessageBox.ShowWithCustomButtons(
                        string.Format(CultureInfo.CurrentCulture, DataProvider.SendLogFilesErrorMessageFormat, UIConfigurationManager.SupportEmail),
                        DataProvider.SaveToDesktopConfirmationHeader, DataProvider.OK, false, CustomMessageBoxIcon.None);
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
            }
        }

        /// <summary>
        /// True only while no validation errors exist; ReportAProblemViewModel_ErrorsChanged
        /// refreshes it.
        /// </summary>
        private bool CanExecuteSendLogFiles(object _)
        {
            return !HasErrors;
        }

        /// <summary>
        /// Shows a confirmation naming ZipFileName, or the failure text when zipping or copying
        /// threw.
        /// </summary>
        private void ExecuteSaveToDesktop(object _)
        {
            var success = TrySaveLogFilesToDesktop();
            SimpleCustomWpfMessageBox.ShowWithCustomButtons(success
                ? string.Format(CultureInfo.InvariantCulture, DataProvider.SaveToDesktopConfirmationMessageFormat, DataProvider.ZipFileName)
                : DataProvider.SaveToDesktopFailedMessage, DataProvider.SaveToDesktopConfirmationHeader, DataProvider.OK, false, CustomMessageBoxIcon.None);
        }

        private void ExecuteSaveToDesktopAndClear(object _)
        {
            // Because of the &&, logs are cleared only after the desktop copy succeeds; a failed
            // copy leaves them untouched and shows the failure message.
            var success = TrySaveLogFilesToDesktop() && InspireLogFilesHelper.ClearLogFiles(DataProvider.LogFilename);
            SimpleCustomWpfMessageBox.ShowWithCustomButtons(success
                ? string.Format(CultureInfo.InvariantCulture, DataProvider.SaveToDesktopAndClearConfirmationMessageFormat, DataProvider.ZipFileName)
                : DataProvider.SaveToDesktopAndClearFailedMessage, DataProvider.SaveToDesktopConfirmationHeader, DataProvider.OK, false, CustomMessageBoxIcon.None);
        }

        /// <summary>
        /// Returns false instead of throwing, and any exception from zipping or copying is logged.
        /// It uses the same zip selection as the upload and overwrites an existing desktop file.
        /// </summary>
        private bool TrySaveLogFilesToDesktop()
        {
            var success = true;
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Busy);

                if (DataProvider.ZipFileName == "Inspire_Install_Log.z_p")
                {
                    InspireLogFilesHelper.ZipInstallerFiles(DataProvider.ZipFileName);
                }
                else
                {
                    InspireLogFilesHelper.ZipLogFiles(DataProvider.LogFilename, DataProvider.ZipFileName);
                }

                File.Copy(_zipPath, _zipDesktopPath, true);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Error("Unable to save log files to desktop.", ex);
                success = false;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
            }
            return success;
        }

        private void ExecuteCopyToClipboard(object _)
        {
            // The link is built from RetrievalCode with Description attached. Holding either Ctrl
            // key copies link text, URL and description as plain text; otherwise the plain text is
            // the URL alone.
            ClipboardUtils.CopyRichLink("https://logfiles.example/code/" + RetrievalCode, RetrievalCode, Description, ": ", true,
                Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ? PlainTextLink.LinkTextThenUrlThenDescription : PlainTextLink.RawUrlOnly);
            // The flag drives a one-second success indicator. This DispatcherTimer constructor
            // starts the timer at once, and Stop then Start restarts the interval. A second click
            // at 0.8 s therefore keeps the indicator until 1.8 s.
            CopyToClipboardSucceeded = true;
            if (_copySucceededTimer == null)
            {
                _copySucceededTimer = new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Normal, OnHideCopySucceeded, Dispatcher.CurrentDispatcher);
            }
            _copySucceededTimer?.Stop();
            _copySucceededTimer?.Start();
        }

        /// <summary>
        /// Stops the timer so it fires once per copy, then hides the indicator.
        /// </summary>
        private void OnHideCopySucceeded(object s, EventArgs e)
        {
            _copySucceededTimer?.Stop();
            CopyToClipboardSucceeded = false;
        }
        private void ReportAProblemViewModel_ErrorsChanged(object sender, System.ComponentModel.DataErrorsChangedEventArgs e)
        {
            _sendLogFilesCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// Disposes the upload client and detaches the ErrorsChanged handler added in the
        /// constructor.
        /// </summary>
        public void Dispose()
        {
            _client?.Dispose();
            ErrorsChanged -= ReportAProblemViewModel_ErrorsChanged;
        }
    }
}
