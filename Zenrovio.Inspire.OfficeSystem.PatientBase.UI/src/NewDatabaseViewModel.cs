/*
 * Backs the new-database dialog. Continue checks that a name was entered, passes it through
 * DataUtilities.ReplaceProblemCharsInStringDatabaseName and asks the given SqlDatabaseManager to
 * add it, then closes the dialog. Callers read NewDataBaseCreated afterwards; Cancel just closes
 * the dialog and leaves it false.
 */
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Input;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Framework.Logging;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class NewDatabaseViewModel : PatientBaseViewModelBase
    {
        private readonly SqlDatabaseManager _sqlDbManager;

        public ICommand ContinueCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public bool NewDataBaseCreated { get; private set; }

        public string DatabaseName { get; set; }

        public NewDatabaseViewModel(SqlDatabaseManager sqlDbManager)
        {
            _sqlDbManager = sqlDbManager;
            ContinueCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        private void ExecuteCancel(object parameter)
        {
            Dialog.Close();
        }

        private void ExecuteOk(object parameter)
        {
            // A null or empty name shows a message and keeps the dialog open.
            if (string.IsNullOrEmpty(DatabaseName))
            {
                SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.newDatabaseMyCustomizations_NameRequiredMessage), string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Success, string.Empty, Dialog, false);
                return;
            }
            try
            {
                // NewDataBaseCreated is set only after AddDatabase returns, so it stays false on
                // failure; the error is logged and shown while the dialog stays open for another
                // try.
                _sqlDbManager.AddDatabase(DataUtilities.ReplaceProblemCharsInStringDatabaseName(DatabaseName));
                NewDataBaseCreated = true;
                Dialog.Close();
            }
            catch (System.Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "PatientBase - Error adding new database, exception={0}", ex));
                SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.login_CouldNotCreateDb), string.Empty, MessageBoxButtons.OK, CustomMessageBoxIcon.Success, string.Empty, Dialog, false);
            }

        }
    }
}
