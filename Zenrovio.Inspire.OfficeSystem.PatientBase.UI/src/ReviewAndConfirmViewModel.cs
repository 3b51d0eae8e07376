/*
 * Backs a dialog that lists the patients to be imported from the cloud and records counts for
 * later tracking. The constructor loads every record through CloudImportPatientItemsProvider at
 * once, counts linked clients, and asks SqlDatabaseManager for the local record count. It then
 * derives the cloud count by subtraction. The three counts are written to the shared
 * DataTrackingManager as soon as the view model is built, whatever the user answers later. OK and
 * Cancel only set Result and close the dialog.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class ReviewAndConfirmViewModel : PatientBaseViewModelBase
    {
        #region Declaration

        readonly SqlDatabaseManager _sqlDbManager;
        
        #endregion

        #region Constructor
        public ReviewAndConfirmViewModel(SqlDatabaseManager sqlDbManager)
        {
            _sqlDbManager = sqlDbManager;

            OkCommand = new DelegateCommand(ExecuteOk);
            CancelCommand = new DelegateCommand(ExecuteCancel);

            // Each later use below calls FetchCount on the provider again rather than reusing
            // recordToFetch.
            IItemsProvider<IPatientBasePatient> provider = new CloudImportPatientItemsProvider(sqlDbManager);

            var recordToFetch = provider.FetchCount();
            // The full range from 0 to the count is loaded, so the list holds every record rather
            // than a page of them.
            PatientList = new ObservableCollection<IPatientBasePatient>(provider.FetchRange(0, recordToFetch));
            HasPatientRecords = provider.FetchCount() > 0;

            int clientsCount = 0;
            if (HasPatientRecords)
            {
                // A patient with children counts itself plus each child, and a patient without
                // children adds nothing. For example, one parent with 2 children and one childless
                // patient give 3.
                foreach (var patient in provider.FetchRange(0, provider.FetchCount()))
                {
                    if (patient.HasChildren)
                    {
                        clientsCount++;
                        clientsCount += patient.Children.Count;
                    }
                       
                }
            }

            // Uses the fixed range of start 1 and count 1; only the LocalCount reported by that
            // search is kept.
            LocalPatientRecords = GetPreviewLocalDataCount(1, 1);
            TotalPatientRecords = provider.FetchCount();
            // For example, 10 total records and 3 local records give 7 cloud records.
            CloudPatientRecords = (TotalPatientRecords - LocalPatientRecords);

            // Published to the shared tracking manager immediately, before the user picks OK or
            // Cancel.
            PatientBaseRoot.Instance.DataTrackingManager.CloudRecordCount = CloudPatientRecords;
            PatientBaseRoot.Instance.DataTrackingManager.JoinCloudLocalRecordCount = LocalPatientRecords;
            PatientBaseRoot.Instance.DataTrackingManager.JoinCloudLinkedClientCount = clientsCount;
        }
        #endregion        

        #region Methods


        /// <summary>
        /// Returns the LocalCount of a preview search over the given range, or 0 when the search
        /// returns null.
        /// </summary>
        public int GetPreviewLocalDataCount(int start, int count)
        {
            int localCount = 0;

            ISearchResult searchResult = _sqlDbManager.GetPreviewData(start, count);

            if (searchResult != null)
            {
                localCount = searchResult.LocalCount;
            }
            return localCount;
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
            Result = true;
            this.Dialog.Close();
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
            Result = false;
            this.Dialog.Close();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the patient list.
        /// </summary>
        public ObservableCollection<IPatientBasePatient> PatientList { get; private set; }

        /// <summary>
        /// Check whether there are any records to sync
        /// </summary>
        public bool HasPatientRecords { get; private set; }

        /// <summary>
        /// The cloud count is total minus local; all three counts are set once, in the constructor.
        /// </summary>
        public int CloudPatientRecords { get; private set; }
        public int LocalPatientRecords { get; private set; }
        public int TotalPatientRecords { get; private set; }

        /// <summary>
        /// Gets the Result.
        /// </summary>
        /// <value>The result for PatientBase.</value>
        public bool Result { get; private set; }
        #endregion
    }
}
