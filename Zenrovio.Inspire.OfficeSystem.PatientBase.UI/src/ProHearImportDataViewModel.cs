/*
 * Backs the dialog that asks whether to import ProHear data; it shows a state and a database
 * folder held by the workflow object. Yes closes the dialog and asks the workflow to start the
 * import, but first asks the user to confirm when the current database is already imported. No
 * closes the dialog and leaves the ProHear flow. Picking a database file stores its folder on the
 * workflow and re-evaluates whether Yes is enabled.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    using System;
    using System.Configuration;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;

    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Shared.Controls.WPF;

    public class ProHearImportDataViewModel : PatientBaseViewModelBase
    {
        private readonly ProHearImportDataWorkflow _dataFlow;

        private ProHearImportState _currentState;

        public ICommand YesCommand { get; private set; }

        public ICommand NoCommand { get; private set; }

        /// <summary>
        /// HelpAddress starts empty and is then read from the PatientBaseHelp app setting. The
        /// catch keeps the constructor from failing if configuration cannot be read. A missing key
        /// makes AppSettings return null rather than throw.
        /// </summary>
        public ProHearImportDataViewModel(ProHearImportDataWorkflow dataFlow, ProHearImportState currentState)
        {
            _dataFlow = dataFlow;
            this.CurrentState = currentState;
            this.SelectProHearDbLocationCommand = new DelegateCommand(this.ExecuteSelectProHearDbLocation);
            this.YesCommand = new DelegateCommand(this.ExecuteYes, this.CanExecuteYes);
            this.NoCommand = new DelegateCommand(this.ExecuteNo);

            this.HelpAddress = string.Empty;

            try
            {
                this.HelpAddress = ConfigurationManager.AppSettings["PatientBaseHelp"];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Yes is enabled in every state except CannotLocate, where it also needs a valid ProHear
        /// data path. Example: in CannotLocate with an invalid path, both operands are false, so
        /// Yes stays disabled until a folder is picked.
        /// </summary>
        private bool CanExecuteYes(object parameter)
        {
            return this.CurrentState != ProHearImportState.CannotLocate ||
                   (this.CurrentState == ProHearImportState.CannotLocate && !_dataFlow.IsProHearDataPathInvalid());
        }

        private void ExecuteYes(object parameter)
        {
            // If the user declines the re-import warning, the method returns and the dialog stays
            // open.
            if (_dataFlow.IsCurrentDbAlreadyImported())
            {
                var result = SimpleCustomWpfMessageBox.Show(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.ImportProHearDataMessage), 
                    Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseTranslator.GetString(Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBaseResources.ImportHeader),
                    MessageBoxButtons.YesNo,
                    CustomMessageBoxIcon.Warning,
                    "ImportAgainDialog",
                    this.Dialog, 
                    false);

                if (result != CustomMessageBoxResult.Yes)
                {
                    return;
                }
            }

            // Closing comes before InitiateImportData, so whatever the workflow shows next appears
            // after this dialog is gone.
            this.Dialog?.Close();
            _dataFlow.InitiateImportData();
        }

        private void ExecuteNo(object parameter)
        {
            this.Dialog?.Close();
            _dataFlow.ExitProHearImportDataFlow();
        }

        public string HelpAddress { get; private set; }

        public ProHearImportState CurrentState
        {
            get
            {
                return _currentState;
            }

            set
            {
                _currentState = value;
                RaisePropertyChanged(() => CurrentState);
            }
        }

        public string ProHearDbLocation
        {
            get
            {
                return _dataFlow.ProHearDbPath;
            }
        }

        public ICommand SelectProHearDbLocationCommand { get; set; }

        /// <summary>
        /// The file dialog filters to .dbc files and suggests starbase.dbc, but only the chosen
        /// file's folder is stored. Raising the location change updates the shown path.
        /// FireCanExecuteChanged makes the Yes button re-query CanExecuteYes.
        /// </summary>
        private void ExecuteSelectProHearDbLocation(object obj)
        {
            using (var fileDialog = new OpenFileDialog())
            {
                fileDialog.InitialDirectory = _dataFlow.ProHearDbPath;
                fileDialog.Filter = " (*.dbc)|*.dbc";
                fileDialog.FileName = "starbase.dbc";
                fileDialog.DefaultExt = "dbc";

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    _dataFlow.ProHearDbPath = System.IO.Path.GetDirectoryName(fileDialog.FileName);
                    this.RaisePropertyChanged(() => this.ProHearDbLocation);
                    ((DelegateCommand)this.YesCommand).FireCanExecuteChanged();
                }
            }
        }
    }
}
