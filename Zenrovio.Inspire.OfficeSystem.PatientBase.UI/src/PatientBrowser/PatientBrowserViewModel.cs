/*
 * Backs a patient browser dialog: it loads patient lists through IPatientBaseAPI, tracks the
 * selected patient with its details and sessions, and exposes commands for selecting, adding,
 * editing, deleting, commenting and linking, unlinking or merging client records. Every list load
 * goes through GetPatientsForList, which picks an items provider from the current ViewMode and
 * hands it to RefreshPatientList, which replaces PatientList wholesale. ViewMode, ShowAllPatients
 * and DoSearch all trigger reloads, so they coordinate to avoid fetching twice. Command
 * availability is pushed to the UI through PropertyChanged names that the nested command classes
 * listen for by string.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Input;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// Records that have a parent (HasParent) are treated as linked children: they cannot be
    /// edited, deleted, commented, selected or used as the source of a new link.
    /// </summary>
    public class PatientBrowserViewModel : PatientBaseViewModelBase
    {

        #region Fields

        /// <summary>
        /// Single source for all reads and writes of patient data; every list load, update and link
        /// operation goes through it.
        /// </summary>
        private readonly IPatientBaseAPI _patientBaseApi;
        /// <summary>
        /// Cached so the same instance, and its single PropertyChanged subscription, is returned on
        /// every read of SelectPatientCommand.
        /// </summary>
        private ICommand _selectPatientCommand;
        private IPatientBasePatient _selectedPatient;
        private IPatientBasePatientDataContainer _selectedPatientDetails;
        /// <summary>
        /// Starts true, so comments are shown read-only until EditCommentCommand flips it.
        /// </summary>
        private bool _commentsAreReadOnly = true;
        private ViewMode _viewMode;
        /// <summary>
        /// Switched between Localized and LocalizedKeyword by the ShowAllPatients setter; it has no
        /// other writer.
        /// </summary>
        private SearchMode _searchMode = SearchMode.Localized;
        
        /// <summary>
        /// Kept after the link dialog closes so OnLinkClientConfirmed can read the partner the user
        /// picked.
        /// </summary>
        private LinkClientViewModel _linkClientViewModel;
        private ClientViewMode _clientViewMode;

        // Because a search is like 99% of the time, I override the SearchMode to always be "search" and then set this bool from a UI toggle to switch back
        private bool _showAllPatients;

        #endregion

        #region ctor
        public PatientBrowserViewModel(IPatientBaseAPI patientBaseApi)
        {
            // LinkClientCommand is the only one of the three DelegateCommands given a CanExecute
            // predicate; merge and unlink are always enabled and check their parameter instead.
            ClientViewMode = ClientViewMode.Sessions;
            _patientBaseApi = patientBaseApi;
            // Initialised to empty rather than null so AddPatient can call SearchText.Equals
            // without a null check.
            SearchText = string.Empty;
            SearchGuid = Guid.Empty;
            MergeClientCommand = new DelegateCommand(ExecuteMergeClient);
            UnlinkClientCommand = new DelegateCommand(ExecuteUnlinkClient);
            LinkClientCommand = new DelegateCommand(ExecuteLinkClient, CanExecuteLinkClient);
        }
        #endregion ctor

        #region Properties

        /// <summary>
        /// Null until the first fetch; DisplayCount and DisplayCountMessage guard against that.
        /// Replaced rather than refilled on each load.
        /// </summary>
        public ObservableCollection<IPatientBasePatient> PatientList { get; private set; }

        public string SearchText { get; set; }

        /// <summary>
        /// Holds the ID of a just-added patient so the next DoSearch passes it to the items
        /// provider; DoSearch resets it to Guid.Empty afterwards.
        /// </summary>
        public Guid SearchGuid { get; private set; }

        /// <summary>
        /// Same rule as CanEditPatient: a patient must be selected and must not be a linked child.
        /// </summary>
        public bool CanDeletePatient
        {
            get
            {
                return SelectedPatient != null && !SelectedPatient.HasParent;
            }
        }

        /// <summary>
        /// Read straight from the global root on each access; nothing here raises a change
        /// notification for it.
        /// </summary>
        public bool CanSelectPatientSession
        {
            get { return PatientBaseRoot.Instance.IsPatientBrowserSessionSelectionEnabled; }
        }

        public bool CanEditPatient
        {
            get
            {
                return SelectedPatient != null && !SelectedPatient.HasParent;
            }
        }

        /// <summary>
        /// True only while comments are still read-only, i.e. before editing starts;
        /// CanSavePatientComment is its mirror image.
        /// </summary>
        public bool CanEditPatientComment
        {
            get
            {
                return SelectedPatient != null && !SelectedPatient.HasParent && CommentsAreReadOnly;
            }
        }

        public bool CanSavePatientComment
        {
            get
            {
                return (!CommentsAreReadOnly && SelectedPatient != null && !SelectedPatient.HasParent);
            }
        }

        public Visibility ShowPatientDetails
        {
            get
            {
                if (SelectedPatient == null)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        public Visibility NoPatientMessageVisibility
        {
            get
            {
                if (SelectedPatient == null)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public ObservableCollection<IPatientBaseSession> PatientSessions { get; set; }

        /// <summary>
        /// Defaults to the "by name" message, which covers None and any mode other than Search and
        /// Recent. The count is formatted with the invariant culture.
        /// </summary>
        public string DisplayCountMessage
        {
            get
            {
                var msg = string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_DisplayingNumberOfPatientsByName),
                    PatientList == null ? 0 : PatientList.Count);
                if (_viewMode == ViewMode.Search)
                {
                    msg = string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_DisplayingNumberOfPatients),
                        PatientList == null ? 0 : PatientList.Count);
                } else if (_viewMode == ViewMode.Recent)
                {
                    msg = string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_DisplayingNumberOfRecentPatients),
                        PatientList == null ? 0 : PatientList.Count);
                }
                return msg;
            }
        }

        public int DisplayCount
        {
            get
            {
                return PatientList == null ? 0 : PatientList.Count;
            }
        }

        /// <summary>
        /// No equality check: assigning the same patient again reloads its details and sessions
        /// from the API.
        /// </summary>
        public IPatientBasePatient SelectedPatient
        {
            get
            {
                return _selectedPatient;
            }
            set
            {
                if (value != null)
                {
                    // The try/finally restores the wait cursor even when loading details or
                    // session headers throws.
                    try
                    {
                        ApplicationCursorManager.SetCursor(CursorType.Wait);
                        _selectedPatient = value;
                        // A newly selected patient always starts with read-only comments,
                        // discarding any half-started edit mode.
                        CommentsAreReadOnly = true;
                        // RefreshPatientDetails reads SelectedPatient, so the field must be
                        // assigned first.
                        RefreshPatientDetails();
                        PatientSessions = new ObservableCollection<IPatientBaseSession>(SelectedPatient.SessionHeaders);
                        SignalChangePropertiesOnSelectedPatientChange();
                    }
                    finally
                    {
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }
                } else
                {
                    _selectedPatient = value;
                    // Clearing the selection also clears details and sessions so the detail panel
                    // does not show the previous patient.
                    SelectedPatientDetails = null;
                    PatientSessions = new ObservableCollection<IPatientBaseSession>();
                    SignalChangePropertiesOnSelectedPatientChange();
                }
                
                ((DelegateCommand)LinkClientCommand).FireCanExecuteChanged();
            }
        }

        public IPatientBasePatientDataContainer SelectedPatientDetails
        {
            get { return _selectedPatientDetails; }
            private set
            {
                // Private setter: only RefreshPatientDetails and the null branch of
                // SelectedPatient change the details.
                SetProperty(ref _selectedPatientDetails, value, () => SelectedPatientDetails);
            }
        }

        public bool CommentsAreReadOnly
        {
            get { return _commentsAreReadOnly; }
            set
            {
                // Both derived flags depend on this value; raising them also wakes the Edit/Save
                // comment commands, which listen for those names.
                SetProperty(ref _commentsAreReadOnly, value, () => CommentsAreReadOnly);
                RaisePropertyChanged(() => CanEditPatientComment);
                RaisePropertyChanged(() => CanSavePatientComment);
            }
        }

        public ICommand MergeClientCommand { get; private set; }

        public ICommand UnlinkClientCommand { get; private set; }

        public ICommand LinkClientCommand { get; private set; }

        #endregion

        #region Widget Commands

        /// <summary>
        /// Unlike the other command properties, this one is created once and reused.
        /// </summary>
        public ICommand SelectPatientCommand
        {
            get { return _selectPatientCommand ?? (_selectPatientCommand = new SelectPatientCommandImpl(this)); }
        }

        /// <summary>
        /// Each read of this and the following command properties builds a fresh command object;
        /// the ones that subscribe to PropertyChanged do so in their constructor.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new CancelCommandImpl(this); }
        }

        public ICommand AddPatientCommand
        {
            get { return new AddPatientCommandImpl(this); }
        }

        public ICommand DeletePatientCommand
        {
            get { return new DeletePatientCommandImpl(this); }
        }

        public ICommand EditPatientCommand
        {
            get { return new EditPatientCommandImpl(this); }
        }

        public ICommand EditCommentCommand
        {
            get { return new EditCommentCommandImpl(this); }
        }

        public ICommand SaveCommentCommand
        {
            get { return new SaveCommentCommandImpl(this); }
        }

        public ViewMode ViewMode
        {
            get
            {
                return _viewMode;
            }
            set
            {
                // Only a real change reloads anything; assigning the current mode does nothing.
                if (_viewMode != value)
                {
                    // GetPatientsForList reads the ViewMode property to choose its provider, so
                    // the field must already hold the new value when the reloads below run.
                    SetProperty(ref _viewMode, value, () => ViewMode);

                    if (_viewMode == ViewMode.Search)
                    {
                        // If there's a search term, clear it
                        if (SearchText != string.Empty)
                        {
                            SearchText = string.Empty;
                            // When ShowAllPatients is true and the text was just cleared, no fetch
                            // happens here at all.
                            RaisePropertyChanged(() => SearchText);
                            // Avoid searching twice
                            if (ShowAllPatients == false)
                                DoSearch(string.Empty);
                        } else // If there's no search term, only hit API again if showing ALL patients
                        {
                            // Without show-all, DoSearch with empty text substitutes its no-result
                            // search text, so the list ends up empty.
                            if (ShowAllPatients)
                                GetPatientsForList(string.Empty, Guid.Empty);
                            else
                                DoSearch(string.Empty);
                        }
                        
                    } else
                    {
                        // Recent and None modes always reload with no search text and nothing
                        // preselected.
                        GetPatientsForList(string.Empty, Guid.Empty);
                    }

                }
            }
        }

        public ClientViewMode ClientViewMode
        {
            get
            {
                return _clientViewMode;
            }
            set
            {
                SetProperty(ref _clientViewMode, value, () => ClientViewMode);
            }
        }

        public string SearchGhostText
        {
            get
            {
                // Builds the hint from the user's short date pattern, widening a two-digit year to
                // four: "dd.MM.yy" becomes "dd.MM.yyyy", while "M/d/yyyy" is kept as is.
                var dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                if (!dateFormat.Contains("yyyy"))
                {
                    var firstYInDateFormat = dateFormat.IndexOf("y", 0, StringComparison.CurrentCulture);
                    // Inserting "yy" before the first 'y' turns "yy" into "yyyy".
                    dateFormat = dateFormat.Insert(firstYInDateFormat, "yy");
                }
                // The translated filter text takes the date pattern as its {0} argument.
                var dateExample = string.Format(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.Client_SearchFilterText), dateFormat);
                return dateExample;
            }
        }

        public bool ShowAllPatients
        {
            get
            {
                return _showAllPatients;
            }
            // No equality check: each assignment reruns the search or list load below.
            set
            {
                _showAllPatients = value;
                if (_showAllPatients)
                {
                    _searchMode = SearchMode.LocalizedKeyword;
                    // Blank text with show-all loads the whole list for the current view mode;
                    // non-blank text searches.
                    if (string.IsNullOrWhiteSpace(SearchText))
                        GetPatientsForList(string.Empty, Guid.Empty);
                    else
                        DoSearch(SearchText);
                } else
                {
                    _searchMode = SearchMode.Localized;
                    // Turning show-all off only reloads when the text is blank, which makes
                    // DoSearch fall back to its no-result text and empty the list; with text
                    // present the current list stays.
                    if (string.IsNullOrWhiteSpace(SearchText))
                        DoSearch(SearchText);
                }
                RaisePropertyChanged(() => ShowAllPatients);
                // SearchMode has no setter, so its change must be announced by hand here.
                RaisePropertyChanged(() => SearchMode);
            }
        }

        public SearchMode SearchMode
        {
            get
            {
                return _searchMode;
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Returns false after already showing a warning to the user, so callers only need to
        /// abort.
        /// </summary>
        public bool ValidateModuleId(int moduleIdFromAction)
        {
            //retrieve the moduleid from the launch info (derived from the file)
            var moduleIdFromFile = _patientBaseApi.GetLaunchInfo().ModuleId;

            if (moduleIdFromAction == moduleIdFromFile)
            {
                return true;
            }

            string title, message;
            // Example: file module ID 3 and action module ID 259 (3 + 256) takes the
            // dependent-payload branch; 260 would take the manufacturer branch.
            var moduleIdFromActionIsDependent = (moduleIdFromFile + 256) == moduleIdFromAction;
            if (moduleIdFromActionIsDependent)
            {
                title = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_BackupWarning);
                message = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_ConnectDependentPayload);
            }
            else
            {
                title = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_BackupFileWarning);

                // The manufacturer is looked up from the action's module ID, not the file's.
                var mfrInfo = ManufacturerInfos.Instance.GetByModuleID(moduleIdFromAction);

                var backupManufacturer = mfrInfo.ManufacturerName;
                if (string.IsNullOrEmpty(backupManufacturer))
                {
                    // Falls back to a generic error text when no manufacturer name is known for
                    // that module.
                    message = UITranslator.GetString(InspireStringKeys.TXT_Error_Unknown);
                }
                else
                {
                    // The format is given the manufacturer name twice, once for each placeholder
                    // in the translated message.
                    message = string.Format(CultureInfo.CurrentCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_ManufacturerBackupOnlyDialog), backupManufacturer, backupManufacturer);
                }
            }

            // Dialog is passed as owner so the warning stays on top of the browser window.
            SimpleCustomWpfMessageBox.Show(
                message,
                title,
                MessageBoxButtons.OK,
                CustomMessageBoxIcon.Warning
                , "ValidateModuleIdDialog"
                , Dialog
            );

            return false;
        }
        #endregion

        #region Link/Unlink/Merge

        private void ExecuteUnlinkClient(object commandParameter)
        {
            // The parameter is cast with 'as'; anything that is not a patient makes the command do
            // nothing.
            var client = commandParameter as IPatientBasePatient;

            if (client != null)
            {
                var result = SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_UnlinkClient),
                    PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TXT_UnlinkClient), MessageBoxButtons.YesNo,
                    CustomMessageBoxIcon.Question, "UnLinkDialog", Dialog);

                if (result == CustomMessageBoxResult.Yes)
                {
                    OnUnlinkClientConfirmed(client);
                }
            }
        }

        private void OnUnlinkClientConfirmed(IPatientBasePatient client)
        {
            // Usage tracking is recorded before the API call.
            PatientBaseRoot.Instance.DataTrackingManager.TrackClientAction("Unlink");
            _patientBaseApi.UnLinkClient(client.ID);
            // The list is only reloaded in show-all mode; the reload keeps the search text only in
            // Search view and passes the client's ID to the provider as the record to select.
            if (ShowAllPatients)
                GetPatientsForList(_viewMode == ViewMode.Search ? SearchText : string.Empty, client.ID);
        }

        private void ExecuteMergeClient(object commandParameter)
        {
            var client = commandParameter as IPatientBasePatient;

            if (client != null)
            {
                var result = SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_MergeClient),
                    PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TXT_MergeClient), MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question, "MergeClientDialog", Dialog);

                if (result == CustomMessageBoxResult.Yes)
                {
                    OnMergeClientConfirmed(client); // merge back to parent
                }
            }
        }

        private void OnMergeClientConfirmed(IPatientBasePatient client)
        {
            PatientBaseRoot.Instance.DataTrackingManager.TrackClientAction("Merge");
            // Merges the child (client.ID) into its parent (client.ParentId); the reload then
            // passes the parent's ID as the record to select.
            _patientBaseApi.MergeClient(client.ParentId, client.ID);
            if (ShowAllPatients)
                GetPatientsForList(_viewMode == ViewMode.Search ? SearchText : string.Empty, client.ParentId);
        }

        private void ExecuteLinkClient(object obj)
        {
            // Details are required because the link dialog is built from them.
            if (SelectedPatient != null && SelectedPatientDetails != null)
            {
                _linkClientViewModel = new LinkClientViewModel(_patientBaseApi, SelectedPatient, SelectedPatientDetails);

                ShowModalDialog(new LinkClientView(), _linkClientViewModel, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_LinkClients),
                                true, false);

                // Result is read after ShowModalDialog returns, i.e. after the user has closed the
                // link dialog.
                if (_linkClientViewModel.Result)
                {
                    OnLinkClientConfirmed();
                }
            }
        }

        private void OnLinkClientConfirmed()
        {
            // Tracking is recorded even when the checks below skip the link.
            PatientBaseRoot.Instance.DataTrackingManager.TrackClientAction("Link");
            if (SelectedPatient != null &&
                _linkClientViewModel != null && _linkClientViewModel.SelectedPatient != null &&
                SelectedPatient.ID != _linkClientViewModel.SelectedPatient.ID)
            {
                _patientBaseApi.LinkClients(SelectedPatient.ID, _linkClientViewModel.SelectedPatient.ID);
                if (ShowAllPatients)
                    GetPatientsForList(_viewMode == ViewMode.Search ? SearchText : string.Empty, SelectedPatient.ID);
            }
        }

        /// <summary>
        /// Re-evaluated whenever SelectedPatient is assigned, because its setter fires
        /// FireCanExecuteChanged.
        /// </summary>
        private bool CanExecuteLinkClient(object parameter)
        {
            return SelectedPatient != null && !SelectedPatient.HasParent;
        }

        #endregion

        /// <summary>
        /// Fetches every action of the header's group for the selected patient and returns the one
        /// with the same PersistenceID, or null when none matches. Requires SelectedPatient to be
        /// set.
        /// </summary>
        public IPatientBaseAction GetSessionActionWithBlobs(IPatientBaseAction actionHeader)
        {
            try
            {
                // A PatientBaseDataException yields null; any other exception still propagates to
                // the caller.
                return _patientBaseApi.GetActions(actionHeader.ActionGroup, SelectedPatient.ID).FirstOrDefault(
                    patientBaseAction => patientBaseAction.PersistenceID == actionHeader.PersistenceID);
            } catch (PatientBaseDataException)
            {
                //ignore
            }
            return null;
        }

        public void DoSearch(string searchText)
        {
            if (!ShowAllPatients && string.IsNullOrWhiteSpace(searchText))
                searchText = "!#%&(@$^*)"; // Funny text to do a search that gets no results
            // The mode is switched through the field, not the ViewMode setter, because the setter
            // would start its own reload and this method fetches right after.
            if (_viewMode != ViewMode.Search)
            {
                _viewMode = ViewMode.Search;
                RaisePropertyChanged(() => ViewMode);
            }

            // Any pending SearchGuid from AddPatient is passed on once and then reset, so later
            // searches do not preselect it again.
            GetPatientsForList(searchText, SearchGuid);
            SearchGuid = System.Guid.Empty;
        }

        private void GetPatientsForList(string searchText, Guid selectGuid)
        {
            IItemsProvider<IPatientBasePatient> provider;

            // None mode uses the searchable provider with empty text, ignoring the searchText
            // argument; any other mode besides Search uses the recent-patients provider.
            if (ViewMode == ViewMode.Search)
            {
                provider = new SearchablePatientItemsProvider(_patientBaseApi, searchText, selectGuid);
            } else if (ViewMode == ViewMode.None)
            {
                provider = new SearchablePatientItemsProvider(_patientBaseApi, string.Empty, selectGuid);
            } else 
            {
                provider = new RecentPatientItemsProvider(_patientBaseApi, selectGuid);
            }

            RefreshPatientList(provider);
        }

        private void RefreshPatientList(IItemsProvider<IPatientBasePatient> patientListProvider)
        {
            // The handler is detached from the old collection before it is replaced, so an old
            // list can no longer raise notifications here.
            if (PatientList != null)
            {
                PatientList.CollectionChanged -= PatientListCollectionChanged;
            }
            // The count is fetched first and the entire range 0..count is then loaded in one call;
            // a count of zero or less skips FetchRange and yields an empty list.
            var count = patientListProvider.FetchCount();
            if (count > 0)
            {
                PatientList = new ObservableCollection<IPatientBasePatient>(patientListProvider.FetchRange(0, count));
            }
            else
            {
                PatientList = new ObservableCollection<IPatientBasePatient>();
            }
            PatientList.CollectionChanged += PatientListCollectionChanged;
            // Bindings do not see a replaced collection on their own, hence the three explicit
            // notifications.
            RaisePropertyChanged(() => PatientList);
            RaisePropertyChanged(() => DisplayCount);
            RaisePropertyChanged(() => DisplayCountMessage);
        }

        /// <summary>
        /// Hands the selection to the API; does nothing when no patient is selected.
        /// </summary>
        public void SelectPatient()
        {
            if (SelectedPatient != null)
            {
                _patientBaseApi.SelectPatient(SelectedPatient);
            }
        }

        /// <summary>
        /// Keeps the count and message in step with in-place additions or removals on the current
        /// list.
        /// </summary>
        private void PatientListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => PatientList);
            RaisePropertyChanged(() => DisplayCount);
            RaisePropertyChanged(() => DisplayCountMessage);
        }

        private void EditPatient()
        {
            if (SelectedPatient != null)
            {
                IPatientBasePatientDataContainer patientData;
                // Data is reloaded from the API rather than taken from SelectedPatientDetails; a
                // null result means no dialog is shown.
                if ((patientData = _patientBaseApi.GetPatientData(SelectedPatient)) != null)
                {
                    var editPatientVM = new EditPatientViewModel(patientData);
                    ShowModalDialog(new PatientDetailsView(), editPatientVM, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_EditPatient), true, false);

                    // Only a confirmed dialog writes the data back and is tracked.
                    if (editPatientVM.Result)
                    {
                        PatientBaseRoot.Instance.DataTrackingManager.TrackClientAction("Edit");
                        _patientBaseApi.UpdatePatient(SelectedPatient, editPatientVM.PatientData);
                    }
                    // The reload and detail refresh run even when the dialog was cancelled. Unlike
                    // the link actions, this reload passes SearchText regardless of view mode.
                    if (ShowAllPatients)
                        GetPatientsForList(SearchText, SelectedPatient.ID);
                    RefreshPatientDetails();
                }
            }
        }

        private void AddPatient()
        {
            AddPatientViewModel addPatientViewModel = new AddPatientViewModel();
            ShowModalDialog(new PatientDetailsView(), addPatientViewModel, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_EditPatient), true, false);

            if (addPatientViewModel.Result)
            {
                PatientBaseRoot.Instance.DataTrackingManager.TrackClientAction("New");
                // The duplicate check only warns; the patient is still added below.
                if(CheckForPossibleDuplicatePatient(addPatientViewModel))
                    SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_WarningPatientExists)
                    , PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_Warning)
                    , MessageBoxButtons.OK
                    , CustomMessageBoxIcon.Exclamation
                    , "DuplicateWarningDialog"
                    , Dialog
                );
                // To make sure last name changes in lists, we set both to empty and then to the name.
                if (SearchText.Equals(addPatientViewModel.PatientData.LastName))
                {
                    // Example: searching "Smith" and adding another Smith clears the text and
                    // notifies first, so setting "Smith" again below is seen as a change by the
                    // bound view.
                    SearchGuid = Guid.Empty;
                    SearchText = string.Empty;
                    RaisePropertyChanged(() => SearchText);
                }
                // The new patient's ID is stored so the following DoSearch can pass it to the
                // provider; in show-all mode no DoSearch runs here and the ID waits for the next
                // one.
                SearchGuid = _patientBaseApi.AddNewPatient(addPatientViewModel.PatientData);
                SearchText = addPatientViewModel.PatientData.LastName;
                if (ShowAllPatients == false)
                    DoSearch(SearchText);
                RaisePropertyChanged(() => SearchText);
            }
        }

        /// <summary>
        /// Null and empty count as equal; otherwise comparison is ordinal and ignores case.
        /// Examples: "smith" vs "SMITH" is true, null vs "" is true, null vs "A" is false.
        /// </summary>
        private static bool NameAreEqual(string a, string b)
        {
            if (string.IsNullOrEmpty(a))
            {
                return string.IsNullOrEmpty(b);
            }
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Duplicate check against the first 1000 stored records.
        /// </summary>
        /// <param name="addPatientViewModel"></param>
        /// <returns></returns>
        private bool CheckForPossibleDuplicatePatient(AddPatientViewModel addPatientViewModel)
        {
            // The total count returned through the out parameter is discarded.
            int unused = 0;
            // A possible duplicate needs both first and last name to match the same stored record;
            // a match on one name alone does not count.
            return (_patientBaseApi.GetSearchPatientDataForRange(string.Empty, 0, 1000, out unused)).Any(
                patientBasePatient => (NameAreEqual(patientBasePatient.FirstName, addPatientViewModel.PatientData.FirstName) && NameAreEqual(patientBasePatient.LastName, addPatientViewModel.PatientData.LastName)));
        }

        private void UpdatePatientComments()
        {
            if (SelectedPatient != null)
            {
                IPatientBasePatientDataContainer patientData;
                // Fresh data is loaded and only Comments is copied from the edited details, so no
                // other field of the detail object is written back.
                if ((patientData = _patientBaseApi.GetPatientData(SelectedPatient)) != null)
                {
                    patientData.Comments = SelectedPatientDetails.Comments;
                    _patientBaseApi.UpdatePatient(SelectedPatient, patientData);
                }
            }
        }

        private void DeletePatient()
        {
            // Details are required because the confirmation message shows the patient's last and
            // first name.
            if (SelectedPatient != null && SelectedPatientDetails != null)
            {
                string caption = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.TXT_DeletePatient);
                if (SimpleCustomWpfMessageBox.Show(
                        string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.MSG_DeletePatient), SelectedPatientDetails.LastName, SelectedPatientDetails.FirstName),
                        caption, MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question, "DeletePatientDialog", Dialog) == CustomMessageBoxResult.Yes)
                {
                    DeactivateSelectedPatient();
                }
            }
        }

        private void DeactivateSelectedPatient()
        {
            // Tracking is recorded before the guard, even if nothing is deactivated.
            PatientBaseRoot.Instance.DataTrackingManager.TrackClientAction("Delete");
            if (_patientBaseApi != null && SelectedPatient != null)
            {
                _patientBaseApi.DeactivatePatient(SelectedPatient);
                // Clearing the selection first also clears details and sessions through the
                // setter; the reload then passes Guid.Empty so nothing is preselected.
                SelectedPatient = null;
                GetPatientsForList(_viewMode == ViewMode.Search ? SearchText : string.Empty, Guid.Empty);
            }
        }

        private void RefreshPatientDetails()
        {
            // With no selection, existing details are left untouched; the SelectedPatient setter
            // clears them itself.
            if (SelectedPatient != null)
            {
                SelectedPatientDetails = _patientBaseApi.GetPatientData(SelectedPatient);
            }
        }

        /// <summary>
        /// CanDeletePatient and CanEditPatient are raised here because the Delete and Edit commands
        /// listen for exactly those names; "SelectedPatient" drives the select command.
        /// </summary>
        private void SignalChangePropertiesOnSelectedPatientChange()
        {
            RaisePropertyChanged(() => PatientList);
            RaisePropertyChanged(() => SelectedPatient);
            RaisePropertyChanged(() => ShowPatientDetails);
            RaisePropertyChanged(() => NoPatientMessageVisibility);
            RaisePropertyChanged(() => PatientSessions);
            RaisePropertyChanged(() => CanDeletePatient);
            RaisePropertyChanged(() => CanEditPatient);
        }

        #region Command Classes

        /// <summary>
        /// Enabled only for a selected patient that is not a linked child, the same rule as
        /// linking.
        /// </summary>
        private sealed class SelectPatientCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            #region Ctor

            public SelectPatientCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
                // forces recalc on change
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }

            #endregion

            private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // The name string must match the property name exactly; renaming the property
                // without updating it leaves the command's enabled state stale.
                if (e.PropertyName == "SelectedPatient" && CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }

            public bool CanExecute(object parameter)
            {
                return _viewModel.SelectedPatient != null && !_viewModel.SelectedPatient.HasParent;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // The selection is handed to the API, the dialog is closed, and only then is the
                // patient made current.
                _viewModel.SelectPatient();
                _viewModel.Dialog.Close();
                if (_viewModel.SelectedPatient != null)
                {
                    _viewModel._patientBaseApi.SetCurrentPatient(_viewModel.SelectedPatient);
                }
            }
        }

        /// <summary>
        /// Always executable; it clears the selection before closing so details, sessions and the
        /// link command state are reset.
        /// </summary>
        private sealed class CancelCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            public CancelCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                _viewModel.SelectedPatient = null;
                _viewModel.Dialog.Close();
            }
        }

        private sealed class AddPatientCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            public AddPatientCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            /// <summary>
            /// Adding is always allowed, with or without a selection.
            /// </summary>
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                _viewModel.AddPatient();
            }
        }

        private sealed class EditPatientCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            public EditPatientCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
                // forces recalc on change
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }

            private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Listens for the exact string "CanEditPatient", which
                // SignalChangePropertiesOnSelectedPatientChange raises.
                if (e.PropertyName == "CanEditPatient" && CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }

            public bool CanExecute(object parameter)
            {
                return _viewModel.CanEditPatient;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                _viewModel.EditPatient();
            }
        }

        private sealed class DeletePatientCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            public DeletePatientCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
                // forces recalc on change
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }

            private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Listens for the exact string "CanDeletePatient", raised together with
                // CanEditPatient on each selection change.
                if (e.PropertyName == "CanDeletePatient" && CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }

            public bool CanExecute(object parameter)
            {
                return _viewModel.CanDeletePatient;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                _viewModel.DeletePatient();
            }
        }

        private sealed class EditCommentCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            public EditCommentCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
                // forces recalc on change
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }

            private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Fires when CommentsAreReadOnly changes, since that setter raises
                // CanEditPatientComment.
                if (e.PropertyName == "CanEditPatientComment" && CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }

            public bool CanExecute(object parameter)
            {
                return _viewModel.CanEditPatientComment;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // Leaving read-only mode disables this command and enables SaveCommentCommand
                // through the setter's notifications.
                _viewModel.CommentsAreReadOnly = false;
            }
        }

        private sealed class SaveCommentCommandImpl : ICommand
        {
            private readonly PatientBrowserViewModel _viewModel;

            public SaveCommentCommandImpl(PatientBrowserViewModel viewModel)
            {
                _viewModel = viewModel;
                // forces recalc on change
                _viewModel.PropertyChanged += ViewModelPropertyChanged;
            }

            private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "CanSavePatientComment" && CanExecuteChanged != null)
                {
                    CanExecuteChanged(this, EventArgs.Empty);
                }
            }

            public bool CanExecute(object parameter)
            {
                return _viewModel.CanSavePatientComment;
            }

            public event EventHandler CanExecuteChanged;

            public void Execute(object parameter)
            {
                // Comments are persisted first; switching back to read-only then re-enables
                // editing and disables saving.
                _viewModel.UpdatePatientComments();
                _viewModel.CommentsAreReadOnly = true;
            }
        }

        #endregion

    }
}
