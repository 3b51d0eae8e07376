/*
 * Runs the modal dialog sequence that joins the local patient database to the cloud: resolve user
 * conflicts, change admin access, download data, review and confirm, then upload and report
 * success. Each step shows a dialog and, when the user accepts, calls the next step directly, so
 * the whole sequence runs synchronously inside ContinueConnectToCloudWorkflow's try block.
 * Rejecting a step asks whether to return to login. Yes cancels through the database manager and
 * invokes the exit callback; No shows the same step again, because that step's method was passed
 * in. The conflict list and two flags computed at the start decide which steps appear, and every
 * later step shares them.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
    using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
    using Zenrovio.PatientBase.Sync.Contract;
    using Zenrovio.Shared.Controls.WPF;
    using ConflictType = Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.ConflictType;

    public class ConnectToCloudWorkflow
    {
        private readonly SqlDatabaseManager _sqlDbManager;

        private readonly ValidationData _keyValidationData;
        
        private readonly Action _exitWorkflow;
        
        private readonly Action _exitAndResetLogin;

        /// <summary>
        /// Created on the first visit to the download step and reused when the user comes back to
        /// it after declining to cancel.
        /// </summary>
        private DownloadDataViewModel _downloadDataViewModel;

        /// <summary>
        /// Cached like the download model, so showing the conflict step again after declining to
        /// cancel reuses the same model and its list.
        /// </summary>
        private UserConflictViewModel _userConflictViewModel;

        /// <summary>
        /// Result of ResolveUserConflicts for the current company. It may be null, and it is handed
        /// to the conflict, admin access and download view models.
        /// </summary>
        private List<IUserConflictData> _userConflictList;
        
        /// <summary>
        /// Set when any conflict has type Password or PasswordAdmin; it makes the conflict view the
        /// first step.
        /// </summary>
        private bool _displayConflict;

        /// <summary>
        /// Set when any conflict has type Admin or PasswordAdmin. It adds the admin access step
        /// after conflicts are resolved, or makes that step the first one when there are no
        /// password conflicts.
        /// </summary>
        private bool _displayAdminAccess;

        /// <summary>
        /// Copied into SyncStatusViewModel.NeedToRestart after the commit, and passed to the
        /// completion view.
        /// </summary>
        private bool _isRestartRequired;
        
        /// <summary>
        /// Callback to invoke when an error occurs and the connect to cloud should cancel
        /// </summary>
        private Action _errorCallback;

        /// <summary>
        /// exitWorkflow runs after the user confirms a cancel, exitAndResetLogin runs after
        /// success, and errorCallback runs after an error. The company id from the validation data
        /// is pushed into the data tracking manager here, before any step runs.
        /// </summary>
        public ConnectToCloudWorkflow(SqlDatabaseManager sqlDatabaseManager, ValidationData validationData, Action exitWorkflow, Action exitAndResetLogin, bool restartRequired, Action errorCallback)
        {
            _sqlDbManager = sqlDatabaseManager;
            
            _keyValidationData = validationData;
            
            _exitWorkflow = exitWorkflow;
            
            _exitAndResetLogin = exitAndResetLogin;

            _isRestartRequired = restartRequired;

            _errorCallback = errorCallback;

            PatientBaseRoot.Instance.DataTrackingManager.CompanyId = _keyValidationData.CompanyId;
        }

        /// <summary>
        /// Exceptions thrown by any step in this chain of direct calls land in the catch. It logs
        /// them and ends through the error path, which cancels the cloud connection.
        /// </summary>
        public void ContinueConnectToCloudWorkflow()
        {
            try
            {
                GetUserConflictDataList();

                if (_displayConflict)
                {
                    DisplayUserConflictView();
                }
                else if (_displayAdminAccess)
                {
                    this.DisplayAdminAccessChangeView();
                }
                else
                {
                    this.DisplayDownloadDataView();
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(this.GetType()).Error($"PatientBase -  exception occurred attempting to connect to cloud, exception={ex}");
                this.DisplayErrorMessage();
            }
        }


        /// <summary>
        /// Resets both flags and recomputes them from a fresh query. Example: a list holding one
        /// PasswordAdmin entry sets both flags, so the conflict view comes first and the admin
        /// access view next. A null or empty list leaves both flags false, and the flow goes
        /// straight to the download step.
        /// </summary>
        private void GetUserConflictDataList()
        {
            _displayConflict = false;
            _displayAdminAccess = false;

            _userConflictList = _sqlDbManager.ResolveUserConflicts(_keyValidationData.CompanyId);

            if (_userConflictList != null)
            {
                foreach (var userConflictData in _userConflictList)
                {
                    if (userConflictData.ConflictType == ConflictType.Password ||
                        userConflictData.ConflictType == ConflictType.PasswordAdmin)
                    {
                        _displayConflict = true;
                    }

                    if (userConflictData.ConflictType == ConflictType.Admin ||
                        userConflictData.ConflictType == ConflictType.PasswordAdmin)
                    {
                        _displayAdminAccess = true;
                    }
                }
            }
        }

        private void DisplayUserConflictView()
        {
            if (this._userConflictViewModel == null)
            {
                _userConflictViewModel = new UserConflictViewModel(_userConflictList);
            }

            // Blocks until the dialog closes; Result then reports whether the user accepted.
            _userConflictViewModel.ShowModalDialog(new UserConflictView(), _userConflictViewModel, PatientBaseTranslator.GetString(PatientBaseResources.JoinOtherActive), false, false);

            if (_userConflictViewModel.Result)
            {
                this.OnUserConflictResolved();
            }
            else
            {
                // Passing this method back means that answering No reopens the conflict view with
                // the cached model. Each such round adds one more nested call.
                this.DisplayCancelCloudConnectMessage(this.DisplayUserConflictView);
            }
        }

        private void OnUserConflictResolved()
        {
            if (_displayAdminAccess)
            {
                this.DisplayAdminAccessChangeView();
            }
            else
            {
                DisplayDownloadDataView();
            }
        }

        private void DisplayAdminAccessChangeView()
        {
            // Unlike the conflict and download steps, this model is built anew on each visit, so
            // coming back to this step starts again from the conflict list.
            var adminAccessChangeViewModel = new AdminAccessChangeViewModel(_userConflictList);

            adminAccessChangeViewModel.ShowModalDialog(new AdminAccessChangeView(), adminAccessChangeViewModel, PatientBaseTranslator.GetString(PatientBaseResources.JoinOtherActive), false, false);

            if (adminAccessChangeViewModel.Result)
            {
                this.DisplayDownloadDataView();
            }
            else
            {
                this.DisplayCancelCloudConnectMessage(this.DisplayAdminAccessChangeView);
            }
        }

        private void DisplayDownloadDataView()
        {
            if (_downloadDataViewModel == null)
            {
                // HandleCloudConnectError is given to the model so that a failed download can be
                // reported through the error path.
                _downloadDataViewModel = new DownloadDataViewModel(_keyValidationData, _userConflictList, _sqlDbManager, this.HandleCloudConnectError);
            }
            else
            {
                // On a return visit the cached model is reused, and RegisterSyncEvents is called
                // on it before it is shown again.
                _downloadDataViewModel.RegisterSyncEvents();
            }

            _downloadDataViewModel.ShowModalDialog(new DownloadDataView(), _downloadDataViewModel, PatientBaseTranslator.GetString(PatientBaseResources.JoinOtherActive), false, false);

            if (_downloadDataViewModel.Result)
            {
                this.DisplayReviewAndConfirmView();
            }
            else
            {
                this.DisplayCancelCloudConnectMessage(this.DisplayDownloadDataView);
            }
        }

        /// <summary>
        /// A download error reported here leads to the same generic error message and cancellation
        /// as an exception in the main flow.
        /// </summary>
        private void HandleCloudConnectError(AggregateException exception)
        {
            this.DisplayErrorMessage();
        }

        /// <summary>
        /// Shows the error box, waits for OK, then cancels the cloud connection and notifies the
        /// caller.
        /// </summary>
        private void DisplayErrorMessage()
        {
            var header = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.Error);
            var message = Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.JoinOtherErrorMesage);
            
            SimpleCustomWpfMessageBox.Show(message, header, MessageBoxButtons.OK, CustomMessageBoxIcon.Error, "PatientBaseErrorDialog", null, false);
            
            this.ExitConnectToCloudOnError();
        }

        private void ExitConnectToCloudOnError()
        {
            if (_sqlDbManager != null)
            {
                _sqlDbManager.ConnectToCloudCancel();
            }

            // errorCallback may be null; the null-conditional call then skips it.
            this._errorCallback?.Invoke();
        }

        private void DisplayReviewAndConfirmView()
        {
            // Declared outside the try so that it can still be used after the cursor is restored.
            ReviewAndConfirmViewModel reviewAndConfirmViewModel = null;
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Wait);
                reviewAndConfirmViewModel = new ReviewAndConfirmViewModel(_sqlDbManager);
            }
            finally
            {
                // The finally restores the cursor even when the view model constructor throws.
                // That exception then reaches the catch in ContinueConnectToCloudWorkflow.
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }

            reviewAndConfirmViewModel.ShowModalDialog(new ReviewAndConfirmView(), reviewAndConfirmViewModel, PatientBaseTranslator.GetString(PatientBaseResources.ReviewAndConfirm), false, false);
            if (reviewAndConfirmViewModel.Result)
            {
                this.OnConfirmationAccepted();
            }
            else
            {
                this.DisplayCancelCloudConnectMessage(this.DisplayReviewAndConfirmView);
            }
        }

        /// <summary>
        /// navigateBackAction is the step method that led here. Any answer other than Yes, such as
        /// closing the box, invokes it, so that step's dialog is shown again.
        /// </summary>
        private void DisplayCancelCloudConnectMessage(Action navigateBackAction)
        {
            var confirmationMessage = PatientBaseTranslator.GetString(PatientBaseResources.ReturnToLoginMessage) + Environment.NewLine;
            var confirmationHeader = PatientBaseTranslator.GetString(PatientBaseResources.ReturnToLoginTitle);

            var result = SimpleCustomWpfMessageBox.Show(confirmationMessage, confirmationHeader, MessageBoxButtons.YesNo, CustomMessageBoxIcon.None, "CancelCloudConnectDialog", null, false);

            if (result == CustomMessageBoxResult.Yes)
            {
               this.CancelCloudConnectWorkflow();
            }
            else
            {
                navigateBackAction.Invoke();
            }
        }

        /// <summary>
        /// Runs only after the review is accepted. It commits the cloud connection, records
        /// completion and whether a restart is needed, and shows the upload dialog. The flow then
        /// moves on to the success view whatever the upload dialog returned.
        /// </summary>
        private void OnConfirmationAccepted()
        {
            if (_sqlDbManager != null)
            {
                _sqlDbManager.ConnectToCloudCommit();
            }

            PatientBaseRoot.Instance.DataTrackingManager.JoinCloudFinished = true;
            SyncStatusViewModel.Instance.NeedToRestart = _isRestartRequired;

            var uploadDataViewModel = new UploadDataViewModel();
            uploadDataViewModel.ShowModalDialog(new UploadDataView(), uploadDataViewModel, PatientBaseTranslator.GetString(PatientBaseResources.JoinOtherActive), false, false);

            this.ShowCloudSetupSuccessViewModel();
        }

        private void ShowCloudSetupSuccessViewModel()
        {
            // The success view gets the restart flag. After it closes, the login is reset whatever
            // the dialog result was.
            var cloudSetupCompleteViewModel = new CloudSetupCompleteViewModel(_isRestartRequired);
            cloudSetupCompleteViewModel.ShowModalDialog(new CloudSetupCompleteView(), cloudSetupCompleteViewModel, PatientBaseTranslator.GetString(PatientBaseResources.JoinOtherActive), false, false);

            _exitAndResetLogin.Invoke();
        }

        /// <summary>
        /// Cancels without showing an error; it is reached only when the user confirms returning to
        /// login.
        /// </summary>
        private void CancelCloudConnectWorkflow()
        {
            if (_sqlDbManager != null)
            {
                _sqlDbManager.ConnectToCloudCancel();
            }

            _exitWorkflow.Invoke();
        }
    }
}
