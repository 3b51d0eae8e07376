/*
 * Drives the ProHear import progress dialog. The constructor starts ProHear32Import on a
 * background worker, and the importer's progress events are passed to the UI dispatcher, where
 * they update the bound counts, labels and stage text. When the worker finishes with an error, an
 * error message is shown and the workflow exits. When it succeeds, the timing and record count are
 * recorded, a preview is shown for review, and the import is then committed or cancelled. The
 * Cancel command sets Cancelled, so the completion handler only disposes the worker. Ending paths
 * invoke the exit callback supplied by the caller.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport;
    using Zenrovio.Shared.Controls.WPF;

    using Action = System.Action;
    using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

    public class ProHearImportProgressViewModel : PatientBaseViewModelBase
    {
        /// <summary>
        /// Raises progress events while Import runs on the worker thread; afterwards it supplies
        /// the preview data and the client count, and accepts the commit or the cancel.
        /// </summary>
        private ProHear32Import _importer;

        /// <summary>
        /// Started at the end of the constructor and stopped when the review begins. The elapsed
        /// seconds are recorded as ImportTransferSeconds.
        /// </summary>
        private Stopwatch _stopwatch;

        private BackgroundWorker _importBackgroundWorker;

        private Action _exitWorkflow;

        private string _proHearDbPath;

        /// <summary>
        /// Its negation is passed as the fourth ShowModalDialog argument to the review dialog and
        /// the open-error dialog.
        /// </summary>
        private bool _isInitialWorkflow;

        public ProHearImportProgressViewModel(ProHear32Import importer, Action exitWorkflow, string proHearDbPath, bool isInitialWorkflow)
        {
            _importer = importer;
            _exitWorkflow = exitWorkflow;
            _proHearDbPath = proHearDbPath;
            _isInitialWorkflow = isInitialWorkflow;

            // Subscribed before the worker starts, so progress raised early in the import is not
            // missed.
            _importer.ImportProgress += this.UpdateImportProgress;
            this.CurrentRecordCount = 0;
            // Starting values that stay in place until a progress event carries nonzero counts.
            this.TotalRecordCount = 100;
            this.TotalRecordLabel = string.Empty;
            this.CurrentRecordLabel = string.Empty;
            this.HelpAddress = string.Empty;
            this.OptimizingDatabase = false;

            this.CancelCommand = new DelegateCommand(this.ExecuteCancel);
            this.Cancelled = false;

            try
            {
                this.HelpAddress = ConfigurationManager.AppSettings["PatientBaseHelp"];
            }
            catch (Exception)
            {
            }

            // WorkerSupportsCancellation must be true for CancelAsync in ExecuteCancel to be
            // accepted. Progress reaches the UI through the importer's event, not through
            // ReportProgress.
            _importBackgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true, WorkerReportsProgress = true };
            _importBackgroundWorker.DoWork += this.ImportBackgroundWorkerDoWork;
            _importBackgroundWorker.RunWorkerCompleted += this.ImportBackgroundWorkerCompleted;

            if (!_importBackgroundWorker.IsBusy)
            {
                // The import begins as soon as the view model is built, so it is already running
                // while the dialog opens.
                _importBackgroundWorker.RunWorkerAsync();
            }

            _stopwatch = new Stopwatch();
            _stopwatch.Start();
        }

        public bool Cancelled { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public bool ImportHasErrors { get; private set; }

        public bool OptimizingDatabase { get; private set; }

        public int TotalRecordCount { get; set; }

        public int CurrentRecordCount { get; set; }

        public string CurrentImportState { get; set; }

        public string TotalRecordLabel { get; set; }

        public string CurrentRecordLabel { get; set; }

        public string HelpAddress { get; private set; }

        public bool IsImportComplete { get; private set; }

        /// <summary>
        /// The handler can run off the UI thread, so the update is queued on the application
        /// dispatcher, where bound properties can be changed and change notifications raised.
        /// </summary>
        private void UpdateImportProgress(object sender, ImportProgressEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            { this.UpdateProgress(e); }));
        }

        private void ImportBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // An exception thrown here is captured by the worker and arrives as e.Error in the
            // completion handler.
            _importer?.Import();
        }

        /// <summary>
        /// There are three outcomes. If the user cancelled, only the dispose below runs, because
        /// ExecuteCancel has already closed the dialog and exited. On an error, a message box owned
        /// by the dialog is shown, then the dialog is closed and the workflow exits. On success,
        /// the progress dialog is closed and the review step follows.
        /// </summary>
        private void ImportBackgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!Cancelled && e.Error != null)
            {
                var message = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.ProHearImportErrorMessage);
                var header = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.ProHearImportError);
                var okButton = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.Ok);

                SimpleCustomWpfMessageBox.ShowWithCustomButtons(header, message, okButton, true, CustomMessageBoxIcon.Error, "ProHearImportErrorDialog", this.Dialog);

                this.Dialog.Close();
                _exitWorkflow.Invoke();
            }
            else if (!Cancelled)
            {
                this.Dialog.Close();
                this.DisplayReviewAndConfirmImport();
            }

            // Runs on every outcome, including cancel.
            _importBackgroundWorker.Dispose();
        }

        /// <summary>
        /// Records the elapsed time and the imported client count, then builds the preview under a
        /// wait cursor. Each preview client is wrapped with PatientBasePatient.CreatePatient, using
        /// a preview API over a SQL data provider for the importer's target database. If the
        /// preview or its Clients list is null, the list stays empty. Any exception in this method,
        /// including a failed commit rethrown from OnReviewConfirmation, shows the open-error view
        /// and exits.
        /// </summary>
        private void DisplayReviewAndConfirmImport()
        {
            try
            {
                if (_importer != null)
                {
                    _stopwatch.Stop();
                    PatientBaseRoot.Instance.DataTrackingManager.ImportTransferSeconds = _stopwatch.Elapsed.TotalSeconds;

                    int clientCount = _importer.ImportedClientCount;
                    PatientBaseRoot.Instance.DataTrackingManager.ImportRecordCount = clientCount;

                    ApplicationCursorManager.SetCursor(CursorType.Wait);
                    ProHearReviewAndConfirmViewModel proHearReviewAndConfirmViewModel;
                    try
                    {
                        var preview = _importer.GetPreviewData();
                        List<IPatientBasePatient> previewPatients = new List<IPatientBasePatient>();

                        var dp = new SqlPatientBaseDataProvider(_importer.TargetDbConnectionString);
                        var previewApi = new PatientBasePreviewApi(dp);

                        if (preview?.Clients != null)
                        {
                            previewPatients.AddRange(preview.Clients.Select(patient => PatientBasePatient.CreatePatient(
                                                        previewApi,
                                                        patient)));
                        }

                        proHearReviewAndConfirmViewModel = new ProHearReviewAndConfirmViewModel(_proHearDbPath, previewPatients);
                    }
                    finally
                    {
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }

                    this.ShowModalDialog(new ProHearReviewAndConfirmView(), proHearReviewAndConfirmViewModel, PatientBaseTranslator.GetString(PatientBaseResources.ExamplePatient), !_isInitialWorkflow, false);

                    // Accepting commits the import. Rejecting closes the dialog, cancels the
                    // import and exits.
                    if (proHearReviewAndConfirmViewModel.Result)
                    {
                        this.OnReviewConfirmation();
                    }
                    else
                    {
                        this.Dialog.Close();
                        _importer.CancelImport();
                        _exitWorkflow.Invoke();
                    }
                }
            }
            catch
            {
                var importOpenErrorViewModel = new ProHearImportOpenErrorViewModel();
                importOpenErrorViewModel.ShowModalDialog(new ProHearImportOpenErrorView(), importOpenErrorViewModel, PatientBaseTranslator.GetString(PatientBaseResources.ProHearImportErrorMessage), !_isInitialWorkflow, false);
                _exitWorkflow.Invoke();
            }
        }

        /// <summary>
        /// A commit failure is logged and rethrown to the caller's catch, which shows the
        /// open-error view. A failure to write the marker file is only logged as a warning, and the
        /// import stays committed. After that, the success box is shown, then the dialog is closed
        /// and the workflow exits.
        /// </summary>
        private void OnReviewConfirmation()
        {
            try
            {
                if (_importer != null)
                {
                    _importer.CommitImport();
                }
            }
            catch (Exception error)
            {
                BasicLogManager.GetLogger(this.GetType()).Error($"PatientBase -  error comitting ProHear import, exception={error}");
                throw;
            }

            try
            {
                this.MarkCurrentProHearDatabaseImported();
            }
            catch (Exception error)
            {
                BasicLogManager.GetLogger(this.GetType()).Warn($"PatientBase -  error marking ProHear database as imported, exception={error}");
            }

            this.IsImportComplete = true;
            var header = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.ProHearImportSuccess);
            var message = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.ProHearImportSuccessMessage);
            var okButton = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.Ok);

            SimpleCustomWpfMessageBox.ShowWithCustomButtons(header, message, okButton, true, CustomMessageBoxIcon.None, "ProHearSuccessDialog", null);

            this.Dialog.Close();
            _exitWorkflow.Invoke();
        }

        /// <summary>
        /// Creates an empty marker file named after the active local database in the ProHear
        /// folder. For a database named PatientDb the file is PatientDb.txt in that folder. Nothing
        /// is written if the folder no longer exists. Dispose releases the handle that File.Create
        /// opens.
        /// </summary>
        private void MarkCurrentProHearDatabaseImported()
        {
            if (Directory.Exists(_proHearDbPath))
            {
                ILocalDatabaseMetadata activeDatabase = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
                File.Create(_proHearDbPath + "\\" + activeDatabase.DatabaseName + ".txt").Dispose();
            }
        }

        /// <summary>
        /// The stage text and the OptimizingDatabase flag are refreshed on every event. Counts and
        /// labels are announced only when both counts are above zero. Example: an event with 500
        /// total items and 0 done stores both numbers, but raises no change for them and leaves the
        /// labels as they were.
        /// </summary>
        private void UpdateProgress(ImportProgressEventArgs importProgressEventArgs)
        {
            this.TotalRecordCount = importProgressEventArgs.TotalItems;
            this.CurrentRecordCount = importProgressEventArgs.ItemCount;
            this.UpdateCurrentImportStateDisplay(importProgressEventArgs.ImportEvent);
            this.OptimizingDatabase = importProgressEventArgs.ImportEvent == ImportEvent.OptimizingDatabase;

            if (this.TotalRecordCount > 0 && this.CurrentRecordCount > 0)
            {
                this.RaisePropertyChanged(() => this.TotalRecordCount);
                this.RaisePropertyChanged(() => this.CurrentRecordCount);

                this.TotalRecordLabel = string.Format(PatientBaseTranslator.GetString(PatientBaseResources.TotalRecordsToImport), this.TotalRecordCount);
                this.CurrentRecordLabel = string.Format(PatientBaseTranslator.GetString(PatientBaseResources.NumberOfRecordsImportedSoFar), this.CurrentRecordCount);

                this.RaisePropertyChanged(() => this.TotalRecordLabel);
                this.RaisePropertyChanged(() => this.CurrentRecordLabel);
            }

            this.RaisePropertyChanged(() => this.OptimizingDatabase);
        }

        /// <summary>
        /// Any event not listed here, including ones added later, shows the importing-clients text.
        /// </summary>
        private void UpdateCurrentImportStateDisplay(ImportEvent currentImportEvent)
        {
            switch (currentImportEvent)
            {
                case ImportEvent.AdoptingEventClientAppPairs:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportPatientAppPairs);
                    break;
                case ImportEvent.MatchingPairs:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportMatchingPairs);
                    break;
                case ImportEvent.CleaningUpData:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportCleaningUpData);
                    break;
                case ImportEvent.AssigningEvents:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportAssigningEvents);
                    break;
                case ImportEvent.SettingUpDefaultData:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportSettingUpDefaultData);
                    break;
                case ImportEvent.UpdatingMetaData:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportUpdatingMetaData);
                    break;
                case ImportEvent.OptimizingDatabase:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportOptimizingDatabase);
                    break;
                default:
                    this.CurrentImportState = PatientBaseTranslator.GetString(PatientBaseResources.ImportImportingClients);
                    break;
            }

            this.RaisePropertyChanged(() => this.CurrentImportState);
        }

        /// <summary>
        /// Cancelled is set first so that the completion handler skips its error and review
        /// branches. The import is cancelled and the workflow exits straight away, without waiting
        /// for the worker to stop.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            this.Cancelled = true;
            _importBackgroundWorker.CancelAsync();

            _importer.CancelImport();

            this.Dialog.Close();
            _exitWorkflow.Invoke();
        }
    }
}
