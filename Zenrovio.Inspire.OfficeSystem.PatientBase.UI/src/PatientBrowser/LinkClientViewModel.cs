/*
 * The constructor runs a first search on the parent client's last name, so the list is filled
 * before the dialog shows, and later searches run through SearchCommand with the bound SearchText.
 * Each search reads every match from a LinkablePatientItemsProvider in one call, filters it, swaps
 * in a new collection and clears the pick, which disables OK until a row is chosen again. After OK
 * the caller reads SelectedPatient.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// The link-clients dialog: searches the clients that can be linked to the selected client
    /// (no parent, no children, not the client itself), starting with the client's last name, and
    /// returns the one the user picks.
    /// </summary>
    public class LinkClientViewModel : PatientBaseViewModelBase
    {
        private readonly IPatientBaseAPI _patientBaseApi;
        private IPatientBasePatient _selectedPatient;

        public LinkClientViewModel(IPatientBaseAPI patientBaseApi, IPatientBasePatient parentPatient, IPatientBasePatientDataContainer parentPatientDetails)
        {
            _patientBaseApi = patientBaseApi;
            ParentPatient = parentPatient;
            ParentPatientDetails = parentPatientDetails;
            // SearchText is read when the command runs, not when it is built, so the latest typed
            // text is searched.
            SearchCommand = new DelegateCommand(parameter => DoSearch(SearchText));
            OkCommand = new DelegateCommand(ExecuteOk, parameter => SelectedPatient != null);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            // A null last name becomes an empty term, so the first search never passes null to the
            // provider.
            SearchText = parentPatientDetails.LastName ?? string.Empty;
            DoSearch(SearchText);
        }

        public IPatientBasePatient ParentPatient { get; private set; }

        public IPatientBasePatientDataContainer ParentPatientDetails { get; private set; }

        public string SearchText { get; set; }

        public ObservableCollection<IPatientBasePatient> PatientList { get; private set; }

        public IPatientBasePatient SelectedPatient
        {
            get { return _selectedPatient; }
            set
            {
                SetProperty(ref _selectedPatient, value, () => SelectedPatient);
                ((DelegateCommand)OkCommand).FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// True once OK closed the dialog with a client picked.
        /// </summary>
        public bool Result { get; private set; }

        public ICommand SearchCommand { get; private set; }

        public ICommand OkCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public void DoSearch(string searchText)
        {
            var provider = new LinkablePatientItemsProvider(_patientBaseApi, searchText, ParentPatient);
            var count = provider.FetchCount();
            // Worked example: a count of 0 skips FetchRange and gives an empty array; a count of
            // 25 fetches items 0 to 24 at once.
            var patients = count > 0 ? provider.FetchRange(0, count) : new IPatientBasePatient[0];
            // Null entries, clients already linked either way, and the parent itself are dropped
            // here, so only unlinked other clients can be picked.
            PatientList = new ObservableCollection<IPatientBasePatient>(patients.Where(patient =>
                patient != null && !patient.HasChildren && !patient.HasParent && patient.ID != ParentPatient.ID));
            // Going through the setter also refreshes OK's enabled state, so a stale pick from the
            // old list cannot be confirmed.
            SelectedPatient = null;
            // PatientList's setter raises no notification, so without this call the view would
            // keep showing the old collection.
            RaisePropertyChanged(() => PatientList);
        }

        private void ExecuteOk(object parameter)
        {
            Result = true;
            Dialog?.Close();
        }

        /// <summary>
        /// Result stays false, so the caller links nothing.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            Dialog?.Close();
        }
    }
}
