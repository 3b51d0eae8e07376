/*
 * Presents the custom memories stored in the cloud for the fitted hearing aids, and loads the
 * chosen one into both sides. When the view becomes active, it subscribes to cloud server and
 * adjustment events and copies the currently loaded memory into SelectedCustomMemory. If remote
 * programming is enabled and no cloud data is held yet, it also starts a background pull. When the
 * pull completes, ProcessCloudData is posted to the synchronization context captured in the
 * constructor; it checks login and patient association, validates the pulled data, and either
 * fills CustomMemories or sets a validation message. Choosing an entry goes through
 * SelectedCustomMemory into LoadCustomMemoryIntoAids, which asks other listeners for permission,
 * snapshots each side, loads the memory and restores the snapshots if the load throws.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.Memories
{
    /// <summary>
    /// _validInstruments is filled once in the constructor and is the set every cloud step acts on.
    /// HasCloudData makes sure the memory list is built at most once per instance.
    /// </summary>
    public class CustomMemoryViewModel : AdjustmentFittingViewModel
    {
        private bool _isSelected;
        private DelegateCommand _selectMemoryCommand;

        private string _selectedCustomMemory;

        /// <summary>
        /// Each key is a memory identifier written as invariant-culture text and each value is its
        /// display name; the key text is what SelectedCustomMemory receives and parses back.
        /// </summary>
        private ObservableCollection<KeyValuePair<string, string>> _customMemories = new ObservableCollection<KeyValuePair<string, string>>();
        private bool _dataPullRunning = false;
        private DelegateCommand _retryDataPullCommand;
        /// <summary>
        /// Becomes true after a completed pull while logged in, or after successful processing in
        /// ProcessCloudData.
        /// </summary>
        private bool _hasInitialDataPullCompleted;

        private readonly ICurrentMemoryIndexProvider _currentMemoryIndexProvider;
        private List<FittingInstrument> _validInstruments;
        private bool _hasCloudData;
        private bool _hasValidationError;
        private string _validationErrorMessage;
        /// <summary>
        /// Captured in the constructor, so ProcessCloudData later runs on the context of whichever
        /// thread created this view model; cloud callbacks post to it rather than setting bound
        /// properties themselves.
        /// </summary>
        private readonly SynchronizationContext _uiSyncContext;

        public CustomMemoryViewModel(
            ICurrentMemoryIndexProvider currentMemoryIndexProvider,
            IFittingViewModelContext context)
            : base(context)
        {
            _currentMemoryIndexProvider = currentMemoryIndexProvider;
            // Only sides that are present are kept, left before right, so index 0 is the left
            // instrument whenever one exists; ProcessCloudData reads the memory list from that
            // first entry.
            _validInstruments = new List<FittingInstrument>();
            if (HasLeftDevice)
            {
                _validInstruments.Add(_LeftFI);
            }
            if (HasRightDevice)
            {
                _validInstruments.Add(_RightFI);
            }
            _uiSyncContext = SynchronizationContext.Current;
        }

        #region Properties

        public string Name => "☁";

        public int MemoryIndex => 4;

        public bool IsCustomMemory => true;

        /// <summary>
        /// Recomputed in RefreshAdjustmentViewModels by comparing the provider's current index with
        /// MemoryIndex; the setter raises a change only when the value differs.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        public ICommand SelectMemoryCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return _selectMemoryCommand ?? (_selectMemoryCommand = new DelegateCommand(ExecuteSelectMemory));
            }
        }

        /// <summary>
        /// The provider is written only when its index differs, so selecting the memory that is
        /// already current causes no provider update.
        /// </summary>
        private void ExecuteSelectMemory(object parameter)
        {
            if (_currentMemoryIndexProvider.CurrentMemoryIndex != MemoryIndex)
            {
                _currentMemoryIndexProvider.CurrentMemoryIndex = MemoryIndex;
            }
        }

        /// <summary>
        /// Replacing the collection raises a change for CustomMemories only; HasCustomMemories is
        /// raised separately where the list is filled.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> CustomMemories
        {
            get => _customMemories;
            set
            {
                _customMemories = value;
                RaisePropertyChanged(() => CustomMemories);
            }
        }

        public bool HasCustomMemories => CustomMemories.Count > 0;

        /// <summary>
        /// Null or empty text means leaving custom memory and is stored without loading anything. A
        /// numeric value is stored only if LoadCustomMemoryIntoAids succeeds. In every case both
        /// changes are raised, so after a refusal or failure a bound selector that already shows
        /// the new choice snaps back to the stored value.
        /// </summary>
        public string SelectedCustomMemory
        {
            get => _selectedCustomMemory;
            set
            {
                if (_selectedCustomMemory != value)
                {
                    string oldMemoryString = _selectedCustomMemory;
                    // The old text is parsed too, so the permission event and the loaded event
                    // receive both identifiers; moving from "7" to "12" passes 12 as new and 7 as
                    // old.
                    int newMemory = ConvertCustomMemoryStringToIndex(value);

                    if (newMemory != FittingInstrumentCloudInformation.INVALID_CUSTOM_MEMORY_IDENTIFIER)
                    {
                        if (LoadCustomMemoryIntoAids(newMemory, ConvertCustomMemoryStringToIndex(oldMemoryString)))
                        {
                            _selectedCustomMemory = value;
                        }
                    }
                    else // switching back to normal memory
                    {
                        _selectedCustomMemory = value;
                    }

                    RaisePropertyChanged(() => SelectedCustomMemory);
                    RaisePropertyChanged(() => HasSelectedCustomMemory);
                }
            }
        }

        private int SelectedCustomMemoryIdentifier => ConvertCustomMemoryStringToIndex(_selectedCustomMemory);

        /// <summary>
        /// Null or empty text maps to the invalid identifier. Any other text must be an integer in
        /// invariant format, or int.Parse throws FormatException out of the setter. Keys built in
        /// ProcessCloudData come from integers and always parse.
        /// </summary>
        private int ConvertCustomMemoryStringToIndex(string customMemoryString)
        {
            if (!string.IsNullOrEmpty(customMemoryString))
            {
                return int.Parse(customMemoryString, CultureInfo.InvariantCulture);
            }

            return FittingInstrumentCloudInformation.INVALID_CUSTOM_MEMORY_IDENTIFIER;
        }

        /// <summary>
        /// Returns false with nothing changed when a listener refuses, and false after restoring
        /// both sides when loading throws. Returns true on success, and also when the new
        /// identifier is the invalid one, in which case nothing is done.
        /// </summary>
        private bool LoadCustomMemoryIntoAids(int customMemoryIdentifier, int oldCustomMemoryIdentifier)
        {
            if (customMemoryIdentifier != FittingInstrumentCloudInformation.INVALID_CUSTOM_MEMORY_IDENTIFIER)
            {
                // ask permission
                if (!AllowedToChangeCustomMemory(oldCustomMemoryIdentifier, customMemoryIdentifier))
                {
                    // Lets bound controls re-read the unchanged selection.
                    RaisePropertyChanged(() => SelectedCustomMemory);
                    return false;
                }

                // Read before the setter assigns the field, so this is still the previous
                // selection; it is used to put the field back on failure.
                string oldMemoryString = _selectedCustomMemory;

                // store locally for backup in case we need to restore
                byte[] oldLeftCustomMemoryMarkupData = null;
                byte[] oldRightCustomMemoryMarkupData = null;

                // store is custom memory loaded with user settings before attempt
                bool wasLeftCustomMemoryLoadedWithUserSettings = false;
                bool wasRightCustomMemoryLoadedWithUserSettings = false;

                // store local cloud information
                FittingInstrumentCloudInformation oldLeftCloudInformation = null;
                FittingInstrumentCloudInformation oldRightCloudInformation = null;

                try
                {
                    // capture left state
                    wasLeftCustomMemoryLoadedWithUserSettings = _LeftFI.Instrument?.GetCustomMemory()?.IsCustomMemoryLoadedWithUserSettings ?? false;
                    oldLeftCloudInformation = _LeftFI.CloudInformation.Clone();
                    oldLeftCustomMemoryMarkupData = _LeftFI.Instrument?.SerializeForUndo();

                    // capture right state
                    wasRightCustomMemoryLoadedWithUserSettings = _RightFI.Instrument?.GetCustomMemory()?.IsCustomMemoryLoadedWithUserSettings ?? false;
                    oldRightCloudInformation = _RightFI.CloudInformation.Clone();
                    oldRightCustomMemoryMarkupData = _RightFI.Instrument?.SerializeForUndo();

                    // attempt load
                    CloudFittingFunctions.LoadCustomMemoryIntoFittingInstrument(customMemoryIdentifier, _LeftFI);
                    CloudFittingFunctions.LoadCustomMemoryIntoFittingInstrument(customMemoryIdentifier, _RightFI);

                    // notify other plugins
                    InspireCloudServer.OnCustomMemoryLoadedIntoCurrentInstrument(
                        new CustomMemoryLoadedIntoCurrentInstrumentEventArgs(oldCustomMemoryIdentifier, customMemoryIdentifier));
                }
                catch (Exception)
                {
                    // attempted load of custom memory when offline should throw
                    // error and restore to default state

                    // put everything back
                    if (oldLeftCustomMemoryMarkupData != null && _LeftFI.Instrument != null)
                    {
                        // The restored clone takes over the current
                        // SynchronousRemoteProgrammingContext, so the cloud data is rolled back
                        // while the context object in use stays in place.
                        oldLeftCloudInformation.SynchronousRemoteProgrammingContext = _LeftFI.CloudInformation.SynchronousRemoteProgrammingContext;
                        _LeftFI.Instrument.DeserializeIntoForUndo(oldLeftCustomMemoryMarkupData);
                        _LeftFI.CloudInformation = oldLeftCloudInformation;
                        _LeftFI.Instrument.GetCustomMemory().IsCustomMemoryLoadedWithUserSettings = wasLeftCustomMemoryLoadedWithUserSettings;
                    }
                    if (oldRightCustomMemoryMarkupData != null && _RightFI.Instrument != null)
                    {
                        oldRightCloudInformation.SynchronousRemoteProgrammingContext = _RightFI.CloudInformation.SynchronousRemoteProgrammingContext;
                        _RightFI.Instrument.DeserializeIntoForUndo(oldRightCustomMemoryMarkupData);
                        _RightFI.CloudInformation = oldRightCloudInformation;
                        _RightFI.Instrument.GetCustomMemory().IsCustomMemoryLoadedWithUserSettings = wasRightCustomMemoryLoadedWithUserSettings;
                    }

                    // The field is put back and bindings are notified before the blocking error
                    // box is shown.
                    _selectedCustomMemory = oldMemoryString;
                    this.RaisePropertyChanged(() => this.SelectedCustomMemory);
                    SimpleCustomWpfMessageBox.Show(
                        UITranslator.GetString(InspireStringKeys.RemoteProgrammingAttemptOfflineCustomMemoryLoad),
                        "Error",
                        MessageBoxButtons.OK,
                        CustomMessageBoxIcon.Error);
                    return false;
                }

                // clear undo stack as switching out of and back into custom memory is a true undo enemy.
                // i.e. you make a change, switch custom memory and then undo here will restore you to custom state but in a confused way
                GlobalFittingData.Instance.UndoMgr.ClearStacks();
            }

            return true;
        }

        /// <summary>
        /// Returns whatever the listeners leave in AllowedToChangeMemory on the event args; the
        /// identifiers are passed as old, then new.
        /// </summary>
        private bool AllowedToChangeCustomMemory(int oldCustomMemoryIdentifier, int newCustomMemoryIdentifier)
        {
            // give others permission to stop custom memory change
            return InspireCloudServer.OnAttemptingToChangeCustomMemory(oldCustomMemoryIdentifier, newCustomMemoryIdentifier).AllowedToChangeMemory;
        }

        /// <summary>
        /// False when the stored text is null, empty, or parses to the invalid identifier.
        /// </summary>
        public bool HasSelectedCustomMemory => SelectedCustomMemoryIdentifier != FittingInstrumentCloudInformation.INVALID_CUSTOM_MEMORY_IDENTIFIER;

        public ICommand RetryDataPullCommand
        {
            get
            {
                // CanExecute follows DataPullRunning, which fires CanExecuteChanged whenever it
                // flips, so the retry control is disabled while a pull is in progress.
                return _retryDataPullCommand ?? (_retryDataPullCommand = new DelegateCommand(ExecuteRetryDataPull, CanExecuteRetryDataPull));
            }
        }

        /// <summary>
        /// Clears the cloud information of every present side, then goes through the same
        /// preconditions as the first load.
        /// </summary>
        private void ExecuteRetryDataPull(object parameter)
        {
            foreach (var instrument in _validInstruments)
            {
                instrument.CloudInformation.Clear();
            }

            StartCloudDataLoad();
        }

        private bool CanExecuteRetryDataPull(object obj) => !DataPullRunning;

        /// <summary>
        /// Private and raises no PropertyChanged; besides storing the value, its only effect is to
        /// refresh the retry command's enabled state.
        /// </summary>
        private bool DataPullRunning
        {
            get { return _dataPullRunning; }
            set
            {
                if (_dataPullRunning != value)
                {
                    _dataPullRunning = value;
                    _retryDataPullCommand?.FireCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// True only if every side of SupportedSide has a Live or Cloud source; in a binaural
        /// fitting where one side is Live and the other has any other source, the result is false.
        /// </summary>
        public bool IsLiveOrCloudFitting
        {
            get
            {
                foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
                {
                    var instrumentSource = GetInstrument(side).Source;
                    if (instrumentSource != FittingInstrumentSource.Live && instrumentSource != FittingInstrumentSource.Cloud)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// A side whose Instrument is null counts as enabled through "?? true"; the result is false
        /// only when some present instrument lacks the RemoteProgramming feature.
        /// </summary>
        public bool IsRemoteProgrammingEnabled
        {
            get
            {
                foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
                {
                    if (!(GetInstrument(side).Instrument?.Has(Hia.Audiology.Definition.AudiologyFeature.RemoteProgramming) ?? true))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public bool IsTeleHearLoggedIn => CloudService.Instance.IsLoggedIn;

        public bool HasInitialDataPullCompleted
        {
            get => _hasInitialDataPullCompleted;
            set
            {
                if (_hasInitialDataPullCompleted != value)
                {
                    _hasInitialDataPullCompleted = value;
                    RaisePropertyChanged(() => HasInitialDataPullCompleted);
                }
            }
        }

        /// <summary>
        /// Set only by ProcessCloudData after the memory list is built. Once true,
        /// ProcessCloudData, the login handler and SetActive skip further loading.
        /// </summary>
        public bool HasCloudData
        {
            get => _hasCloudData;
            private set
            {
                if (_hasCloudData != value)
                {
                    _hasCloudData = value;
                    RaisePropertyChanged(() => HasCloudData);
                }
            }
        }

        public bool HasValidationError
        {
            get => _hasValidationError;
            set
            {
                if (_hasValidationError != value)
                {
                    _hasValidationError = value;
                    RaisePropertyChanged(() => HasValidationError);
                }
            }
        }

        /// <summary>
        /// ProcessCloudData assigns this before setting HasValidationError, so the text is in place
        /// when the flag turns true.
        /// </summary>
        public string ValidationErrorMessage
        {
            get => _validationErrorMessage;
            set
            {
                if (_validationErrorMessage != value)
                {
                    _validationErrorMessage = value;
                    RaisePropertyChanged(() => ValidationErrorMessage);
                }
            }
        }
        #endregion

        #region Private methods
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            // Runs after the base refresh and derives IsSelected from the shared memory index.
            IsSelected = _currentMemoryIndexProvider.CurrentMemoryIndex == MemoryIndex;
        }

        protected override void SetActive()
        {
            base.SetActive();

            // make sure we hear everything related to custom memory switch
            InspireCloudServer.LoginStatusChanged += InspireCloudServer_LoginStatusChanged;
            InspireCloudServer.CustomMemoryUnloadedFromCurrentInstrument += InspireCloudServer_CustomMemoryUnloadedFromCurrentInstrument;

            // listen to remote programming enabled adjustment to monitor changes
            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                var adjustment = GetInstrument(side).Instrument.Adjustments["CloudRemoteProgrammingEnabled"];

                if (adjustment != null)
                {
                    (adjustment as Hia.Audiology.Instrument.IPositionAdjustment).PositionChangeAttempted += remoteProgrammingEnabled_PositionChangeAttempted;
                }
            }
            // Refreshed on activation, since no change events were heard while the view was
            // inactive.
            RaisePropertyChanged(() => IsRemoteProgrammingEnabled);

            // Uses the left side's loaded identifier when a left instrument exists, and otherwise
            // the right side's.
            var loadedCustomMemory = _LeftFI?.Instrument != null ?
                                        _LeftFI.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier :
                                        _RightFI.CloudInformation.CurrentlyLoadedCustomMemoryIdentifier;
            
            // When the identifier equals the invalid constant, its text parses back to that
            // constant and the setter just stores it. A valid identifier that differs from the
            // current selection goes through LoadCustomMemoryIntoAids, including the permission
            // event and the clearing of undo stacks.
            SelectedCustomMemory = loadedCustomMemory.ToString(CultureInfo.InvariantCulture);
            
            // Once HasCloudData is true, reactivating the view does not pull again.
            if (IsRemoteProgrammingEnabled && !HasCloudData)
            {
                StartCloudDataLoad();
            }
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            InspireCloudServer.LoginStatusChanged -= InspireCloudServer_LoginStatusChanged;
            InspireCloudServer.CustomMemoryUnloadedFromCurrentInstrument -= InspireCloudServer_CustomMemoryUnloadedFromCurrentInstrument;

            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                var adjustment = GetInstrument(side).Instrument.Adjustments["CloudRemoteProgrammingEnabled"];

                if (adjustment != null)
                {
                    (adjustment as Hia.Audiology.Instrument.IPositionAdjustment).PositionChangeAttempted -= remoteProgrammingEnabled_PositionChangeAttempted;
                }
            }
        }

        /// <summary>
        /// Fires on attempted position changes, not only completed ones, and only makes bindings
        /// re-read IsRemoteProgrammingEnabled.
        /// </summary>
        private void remoteProgrammingEnabled_PositionChangeAttempted(object sender, Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RaisePropertyChanged(() => IsRemoteProgrammingEnabled);
        }

        private void StartCloudDataLoad()
        {
            // precondition: live or cloud and RP ready to pull
            // things could have updated before this tab was displayed
            if (!IsLiveOrCloudFitting) { return; }
            if (!IsRemoteProgrammingEnabled) { return; }

            // When every present side already reports Ready, the data is processed at once without
            // a pull.
            if (CloudDataReadyToProcess)
            {
                ProcessCloudDataOnUIThread();
                return;
            }

            // Disables retry, and attaches the completion handler before the asynchronous pull
            // begins; the handler detaches itself when it is called.
            DataPullRunning = true;

            // pull in background while they read this page
            InspireCloudServer.CloudDataPullAttemptedForCurrentSession += InspireCloudServer_CloudDataPullAttemptedForCurrentSession;
            CloudFittingFunctions.PullDataForHearingAidsAsync(_validInstruments);
        }

        private void InspireCloudServer_LoginStatusChanged(object sender, LoginStatusChangedEventArgs args)
        {
            // Bindings re-read the login state on every change, even when cloud data is already
            // held.
            RaisePropertyChanged(() => IsTeleHearLoggedIn);

            if (HasCloudData) { return; }

            // if now logged in and no cloud data - retry
            if (args.IsNowLoggedIn && !HasCloudData)
            {
                StartCloudDataLoad();
            }
        }

        private void InspireCloudServer_CustomMemoryUnloadedFromCurrentInstrument(object sender, EventArgs args)
        {
            // Empty text parses to the invalid identifier, so the setter just stores it and no
            // load is attempted. The raises that follow refresh bindings even when the setter saw
            // no change.
            SelectedCustomMemory = string.Empty;
            RaisePropertyChanged(() => SelectedCustomMemory);
            RaisePropertyChanged(() => HasSelectedCustomMemory);
        }

        /// <summary>
        /// True only when every present side is Ready; with no present sides, All returns true.
        /// </summary>
        private bool CloudDataReadyToProcess => _validInstruments.All(x => x.CloudInformation.DataStatus == CloudDataStatus.Ready);

        private void InspireCloudServer_CloudDataPullAttemptedForCurrentSession(object sender, EventArgs e)
        {   
            // whatever happens, at this point things are done
            InspireCloudServer.CloudDataPullAttemptedForCurrentSession -= InspireCloudServer_CloudDataPullAttemptedForCurrentSession;

            // Post queues ProcessCloudData, so the flags below are set without waiting for it.
            ProcessCloudDataOnUIThread();

            // done either way
            DataPullRunning = false;

            // logged in and connected to the internet at least
            if (IsTeleHearLoggedIn)
            {
                HasInitialDataPullCompleted = true;
            }
        }

        private void ProcessCloudDataOnUIThread()
        {
            _uiSyncContext.Post(o => ProcessCloudData(), null);
        }

        /// <summary>
        /// Reached from StartCloudDataLoad when the data is already ready, and from the
        /// pull-completed handler. Checks run in this order: login, patient association, then
        /// validation and list building when every side is Ready, or a patient error when any side
        /// FailedToPull. If data is neither ready nor failed, nothing is changed.
        /// </summary>
        private void ProcessCloudData()
        {
            // can be called more than one way
            if (HasCloudData) { return; }

            if (!IsTeleHearLoggedIn)
            {
                ValidationErrorMessage = UITranslator.GetString(InspireStringKeys.RemoteProgrammingCustomMemoryValidationMustBeLoggedIn);
                HasValidationError = true;
                return;
            }
            // Add client in case office system patient doesn't exist on cloud
            if (_validInstruments.Any(x => x.CloudInformation.AssociatedPatient == null))
            {
                // A patient is looked up only when the office system root is a cloud root; for
                // other roots the missing association is left as it is and processing continues.
                if (OfficeSystemManager.CurrentRoot is ICloudOfficeSystemRoot cloudOfficeSystemRoot)
                {
                    var connectedPatient = CloudServiceFunctions.GetPatientFromCurrentlySelectedOfficeSystemClient(CloudManager.Instance.ServiceProvider, cloudOfficeSystemRoot);

                    if (connectedPatient == null)
                    {
                        ValidationErrorMessage = UITranslator.GetString(InspireStringKeys.RemoteProgrammingCustomMemoryValidationFailedPatient);
                        HasValidationError = true;
                        return;
                    }

                    // Every present side gets a new patient object, including sides that already
                    // had one; it combines the cloud patient's ID with the office client's names.
                    _validInstruments.ForEach(x => x.CloudInformation.AssociatedPatient = new Hia.Cloud.Data.Firebase.FirebasePatient
                    {
                        PatientID = connectedPatient.PatientID,
                        FirstName = cloudOfficeSystemRoot.CurrentClient.FirstName,
                        LastName = cloudOfficeSystemRoot.CurrentClient.LastName
                    });
                }
            }

            if (CloudDataReadyToProcess)
            {
                var translatedProgrammer = UITranslator.GetString(InspireStringKeys.TeleHear);
                // Validation runs over the cloud data of all present sides together.
                var result = CloudFittingFunctions.IsCustomMemoryDataValid(_validInstruments.Select(x => x.CloudInformation.CloudHearingAidData));

                if (result != CustomMemoryValidationResult.Valid)
                {
                    // Every result other than Valid, whether named here or not, produces the same
                    // formatted message with the translated programmer name.
                    switch (result)
                    {
                        case CustomMemoryValidationResult.NoLiveInstrument:
                        case CustomMemoryValidationResult.ServerSideModelVersionMismatch:
                        default:
                            ValidationErrorMessage = string.Format(CultureInfo.InvariantCulture,
                                                               UITranslator.GetString(InspireStringKeys.RemoteProgrammingCustomMemoryValidationFailed),
                                                               translatedProgrammer);
                            break;
                    }

                    HasValidationError = true;
                    return;
                }

                if (_validInstruments.Any(x => x.CloudInformation.CloudHearingAidData == null))
                {
                    ValidationErrorMessage = string.Format(CultureInfo.InvariantCulture,
                        UITranslator.GetString(InspireStringKeys.RemoteProgrammingCustomMemoryValidationFailed),
                        translatedProgrammer);
                    HasValidationError = true;
                    return;
                }

                // Only the first present side's memories are listed, sorted by name and appended
                // to the existing collection. For example, "Quiet" with id 12 and "Music" with id
                // 7 become ("7", "Music") followed by ("12", "Quiet").
                foreach (var memory in _validInstruments[0].CloudInformation.CloudHearingAidData.CustomMemories.OrderBy(x => x.Name))
                {
                    CustomMemories.Add(new KeyValuePair<string, string>(memory.MemoryIdentifier.ToString(CultureInfo.InvariantCulture), memory.Name));
                }

                // Adding items already notifies through the collection; these raises also update
                // HasCustomMemories, which is computed.
                RaisePropertyChanged(() => CustomMemories);
                RaisePropertyChanged(() => HasCustomMemories);

                // Copies the memory loaded on the first present side into the selection, which
                // goes through the setter like any user choice.
                SelectedCustomMemory = _validInstruments[0].CloudInformation.CurrentlyLoadedCustomMemoryIdentifier.ToString(CultureInfo.InvariantCulture);

                HasCloudData = true;
                HasInitialDataPullCompleted = true;
                return;
            }

            // Reached only when not every side is Ready; the patient failure message is reused
            // when a pull failed.
            if (_validInstruments.Any(x => x.CloudInformation.DataStatus == CloudDataStatus.FailedToPull))
            {
                ValidationErrorMessage = UITranslator.GetString(InspireStringKeys.RemoteProgrammingCustomMemoryValidationFailedPatient);
                HasValidationError = true;
                return;
            }
        }
        #endregion
    }
}
