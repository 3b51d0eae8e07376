/*
 * Drives a modal dialog where the user enters a machine key to link this installation to the
 * cloud. OK validates the key through SqlDatabaseManager, but only while the sync service client
 * is running. On success it hands the validated data to the parent LoginViewModel and closes with
 * Result true; on failure it shows an error and leaves the dialog open. OK and Cancel both store
 * the inverse of IsConnectToCloudDialogDisabled as the show-cloud-dialog setting, so the user's
 * opt-out choice is saved either way. The explanatory text is exposed as two halves of one
 * translated string, so the view can place content between them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.Proxy;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class ConnectToCloudViewModel : PatientBaseViewModelBase
    {
        #region Declaration

        private SqlDatabaseManager _sqlDbManager;

        /// <summary>
        /// Receives the validated key data on success, and is also the source of the initial
        /// show-dialog flag.
        /// </summary>
        private LoginViewModel _parentViewModel;

        private bool _showInformationPopup;
        
        #endregion

        #region Constructor

        public ConnectToCloudViewModel(LoginViewModel parentViewModel)
        {
            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            ShowInformationCommand = new DelegateCommand(ExecuteShowInformation);

            IsMachineKeyValid = true;
            _parentViewModel = parentViewModel;
            // The view's opt-out flag is the inverse of the stored preference, and ExecuteOk and
            // ExecuteCancel negate it back when saving. For example, ShowCloudDialog false gives a
            // disabled flag of true, which is stored as false again.
            IsConnectToCloudDialogDisabled = !parentViewModel.LoginData.ShowCloudDialog;
            _sqlDbManager = new SqlDatabaseManager();
        }

        #endregion

        #region ICommands

        /// <summary>
        /// OkCommand performs an action when OK button is clicked.
        /// </summary>
        /// <value>The ok command.</value>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Executes the ok.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteOk(object parameter)
        {
            // If the sync service client is not running, the command does nothing at all: no
            // validation, no message, and the dialog stays open.
            if (SyncServiceHelper.CheckSyncServiceClientStatus() == ServiceControllerStatus.Running)
            {
                // Clear the outcome of any earlier attempt so that a stale result or error state
                // does not carry over into this one.
                this.IsMachineKeyValid = true;
                this.KeyValidationResult = null;

                if (!string.IsNullOrEmpty(this.MachineKey))
                {
                    try
                    {
                        this.KeyValidationResult = _sqlDbManager.ValidateMachineKey(this.MachineKey);
                    }
                    catch (Exception exception)
                    {
                        // A failed validation call is logged and treated like a rejected key, so
                        // the user sees the generic error below rather than the exception.
                        BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred during machine key validation, exception={0}", exception));
                        this.IsMachineKeyValid = false;
                    }

                    if (this.KeyValidationResult != null)
                    {
                        // A database version mismatch shows its own message and closes through the
                        // cancel path. IsMachineKeyValid stays true here, so the generic key error
                        // is not shown on top of it.
                        if (this.KeyValidationResult.DatabaseVersionMismatch)
                        {
                            SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.dbversionmismatch), PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.upgradebackuprequired), MessageBoxButtons.OK, CustomMessageBoxIcon.Error, "", this.Dialog, false);
                            this.ExecuteCancel(null);
                        }
                        else if (this.KeyValidationResult.KeyValidation != null && this.KeyValidationResult.KeyValidation.Result == ValidationResult.Success)
                        {
                            // Success path: the parent takes the key data, the preference is
                            // saved, and the dialog closes with Result true.
                            _parentViewModel.KeyValidationData = this.KeyValidationResult.KeyValidation.Data;

                            SqlPatientBaseDataProvider helper = new SqlPatientBaseDataProvider();
                            helper.SetShowCloudDialog(!IsConnectToCloudDialogDisabled);

                            this.Result = true;
                            this.Dialog?.Close();
                        }
                        else
                        {
                            this.IsMachineKeyValid = false;
                        }
                    }
                    else
                    {
                        this.IsMachineKeyValid = false;
                    }
                }
                else
                {
                    this.IsMachineKeyValid = false;
                }

                // One message covers every remaining failure: an empty key, an exception, a null
                // result or a non-success validation.
                if (!this.IsMachineKeyValid)
                {
                    SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.errorconnectNet), "", MessageBoxButtons.OK, CustomMessageBoxIcon.Error, "", this.Dialog, false);
                }
            }
        }
        
        /// <summary>
        /// Cancel command performs an action when Cancel button is clicked.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Executes the cancel.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteCancel(object parameter)
        {
            // Cancel also stores the preference, so ticking the opt-out and then cancelling still
            // takes effect.
            this.Dialog?.Close();
            this.Result = false;

            SqlPatientBaseDataProvider helper = new SqlPatientBaseDataProvider();
            helper.SetShowCloudDialog(!IsConnectToCloudDialogDisabled);
        }

        /// <summary>
        /// Link to help command performs an action
        /// </summary>
        /// <value>Link to help.</value>
        public ICommand ShowInformationCommand { get; private set; }

        /// <summary>
        /// Executes the link to help command
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteShowInformation(object parameter)
        {
            // Only sets the flag; nothing in this class clears it again.
            this.ShowInformationPopup = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Result.
        /// </summary>
        /// <value>The result for PatientBase.</value>
        public bool Result { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [machine key is valid]
        /// </summary>
        /// <value><c>true</c> if [machine key is valid]; otherwise, <c>false</c>.</value>
        public bool IsMachineKeyValid { get; set; }


        /// <summary>
        /// Gets or sets the machine key.
        /// </summary>
        /// <value>The machine key.</value>
        public string MachineKey { get; set; }

        /// <summary>
        /// Reads the PatientBaseWebsite app setting. Any exception while reading configuration
        /// yields an empty string, while a missing key yields null from AppSettings.
        /// </summary>
        public static string WebAddress
        {
            get
            {
                try
                {
                    return System.Configuration.ConfigurationManager.AppSettings["PatientBaseWebsite"];

                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }


        /// <summary>
        /// Null until OK is pressed while the sync service is running, and reset to null at the
        /// start of each such attempt.
        /// </summary>
        public KeyValidationResult KeyValidationResult { get; private set; }

        public bool IsConnectToCloudDialogDisabled { get; set; }




        public bool ShowInformationPopup
        {
            get { return _showInformationPopup; }
            set { SetProperty(ref _showInformationPopup, value, () => this.ShowInformationPopup); }
        }




        /// <summary>
        /// Returns the text before the first "{0}" in the translated message, so "See {0} for
        /// details" gives "See ".
        /// </summary>
        public string MessagePart1
        {
            get
            {
                var messageBoxMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.setupcloudinformationalmsg);
                var messageBoxSplitMessage = messageBoxMessage.Split(new string[] { "{0}" }, StringSplitOptions.None);
                return messageBoxSplitMessage.FirstOrDefault() ?? string.Empty;
            }
        }

        /// <summary>
        /// Returns the text after the last "{0}", so for "See {0} for details" this is " for
        /// details". When the message has no placeholder, both parts return the whole message.
        /// </summary>
        public string MessagePart2
        {
            get
            {
                var messageBoxMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.setupcloudinformationalmsg);
                var messageBoxSplitMessage = messageBoxMessage.Split(new string[] { "{0}" }, StringSplitOptions.None);
                return messageBoxSplitMessage.LastOrDefault() ?? string.Empty;
            }
        }
        #endregion

        #region Dialog properties
        /// <summary>
        /// A flag as to whether this view model is a dialog.
        /// </summary>
        /// <remarks>
        /// This is set to true so the login dialog will be topmost and modal.
        /// </remarks>
        /// <value><b>True</b> if this is a dialog; otherwise, <b>false</b>.</value>
        public bool IsDialog
        {
            get { return true; }
        }

        #endregion
    }
}
