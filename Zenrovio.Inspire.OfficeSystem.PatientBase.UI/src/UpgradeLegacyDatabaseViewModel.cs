/*
 * Backs the dialog that upgrades a legacy patient database on a local SQL Server instance. The
 * constructor records the database name and the instance that the LocalSqlServersMetadata
 * singleton reports as holding an upgradable database. ExecuteOk disables both buttons, runs the
 * upgrade on a worker task while progress callbacks update ProgressValue, reports the outcome in a
 * message box and re-enables the buttons. Only a successful upgrade closes the dialog; Cancel
 * closes it directly.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Framework.Logging;
using InspireStringEnums;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class UpgradeLegacyDatabaseViewModel : PatientBaseViewModelBase
    {
        public DelegateCommand ContinueCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public string SuccessfullyUpgradedDatabaseName { get; private set;}
        public string DatabaseName { get; private set; }
        public LocalSqlServerMetadata SourceSqlInstance { get; private set; }

        private int _progressValue;
        public int ProgressValue
        {
            get { return _progressValue; }
            private set
            {
                _progressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        /// Single can-execute flag shared by both commands, so neither can be used while an upgrade
        /// runs.
        /// </summary>
        private bool _buttonsEnabled = true;

        public UpgradeLegacyDatabaseViewModel(string databaseName)
        {
            DatabaseName = databaseName;
            // The as-cast yields null when the reported instance is not a LocalSqlServerMetadata.
            SourceSqlInstance = LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase as LocalSqlServerMetadata;

            ContinueCommand = new DelegateCommand(ExecuteOk, (obj) => { return _buttonsEnabled; });
            CancelCommand = new DelegateCommand(ExecuteCancel, (obj) => { return _buttonsEnabled; });
        }

        private void ExecuteCancel(object parameter)
        {
            Dialog.Close();
        }

        private async void ExecuteOk(object parameter)
        {
            // Both commands are told to re-query _buttonsEnabled, so the bound buttons reflect the
            // change.
            _buttonsEnabled = false;
            ContinueCommand.FireCanExecuteChanged();
            CancelCommand.FireCanExecuteChanged();

            try
            {
                ProgressValue = 10;
                // Runs the blocking upgrade off the UI thread. The database name is passed for
                // both name arguments, and problem characters in the returned name are replaced
                // before it is stored.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    SuccessfullyUpgradedDatabaseName = PatientBaseSqlServer.UpgradeLegacyDatabase(LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase, DatabaseName, DatabaseName, UpdateProgressBar);
                    SuccessfullyUpgradedDatabaseName = DataUtilities.ReplaceProblemCharsInStringDatabaseName(SuccessfullyUpgradedDatabaseName);
                });

                SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.PatientBaseUpgradeLegacyDatabaseSuccess), "", System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information, "", Dialog);
                Dialog.Close();
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, but the dialog stays open and the
                // buttons are re-enabled below.
                BasicLogManager.GetLogger(this.GetType()).Error($"PatientBase - Error upgrading legacy database, exception={ex}");
                SimpleCustomWpfMessageBox.Show($"ERROR:  " + ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Error, "", Dialog);
            }
            
            // Reached after both success and failure, since the catch handles every exception.
            _buttonsEnabled = true;
            ContinueCommand.FireCanExecuteChanged();
            CancelCommand.FireCanExecuteChanged();
            
        }

        /// <summary>
        /// Callback handed to the upgrade routine; each reported value replaces ProgressValue,
        /// which started at 10.
        /// </summary>
        private void UpdateProgressBar(int value)
        {
            ProgressValue = value;
        }
    }
}
