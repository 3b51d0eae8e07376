/*
 * Backs a WPF dialog where the user chooses which detected programmers to use, keeping a combined
 * list and separate wired and wireless lists of view models in step with machine configuration
 * data. A refresh disables the refresh command, queues the search through _BeginInvoke at idle
 * priority, clears the lists and asks the derived class for handles through
 * GetAvailableProgrammers. The derived class passes the handles to
 * RefreshAvailableProgrammersCallback, which rebuilds the lists, applies selections and restores
 * the cursor, the searching flag and the refresh command. Selection changes pass through
 * programmer_SelectedChanged, which keeps certain programmers mutually exclusive. OK writes the
 * selection back through an overridable hook and, like Cancel, ends by raising
 * CancelCommandExecuted.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.RemoteProgrammerClient;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    /// <summary>
    /// Provides command and data providers for the 
    /// group of controls that provide communication services.
    /// </summary>
    public abstract class ProgrammerSelectionViewModelBase : INotifyPropertyChanged
    {
        #region Private Members

        private static readonly ILog _log = LogManager.GetLogger(typeof(ProgrammerSelectionViewModelBase));

        protected IBeginInvoke _BeginInvoke;

        protected IProgrammerSelectionUIProxy _UIProxy;

        /// <summary>
        /// Set by the constructor when it starts the automatic search. The base constructor body
        /// runs first, so the derived ProgrammerSelectionViewModel constructor sees this flag and
        /// skips its own selection pass, and SearchProgrammersIfNeeded does not search a second
        /// time.
        /// </summary>
        protected bool _autoSearchRequested = false;

        protected ICommunicationsController _CommunicationsController;

        private string _findProgrammerErrorText;

        /// <summary>
        /// Backing field for IsSearchingProgrammers. It is true from the start of a search until
        /// the callback's finally block runs, or until the failure path in
        /// RefreshAvailableProgrammersImpl resets it.
        /// </summary>
        private bool _IsSearchingProgrammers;

        /// <summary>
        /// Holds every accepted programmer view model. AddProgrammer also puts each one into
        /// exactly one of the wired or wireless collections below, so the three stay consistent
        /// only when they are changed through AddProgrammer and ClearProgrammers.
        /// </summary>
        protected ProgrammerCollection _Programmers;

        protected ProgrammerCollection _WiredProgrammers;
        protected ProgrammerCollection _WirelessProgrammers;

        DelegateCommand _RefreshProgrammersCommand;

        private ICommand _OKCommand;
        private ICommand _CancelCommand;

        /// <summary>
        /// GetAvailableProgrammers implementations must invoke this once they have handles. After
        /// GetAvailableProgrammers returns normally, only the callback restores the wait cursor,
        /// the searching flag and the refresh command, so canRefreshManually should be passed back
        /// unchanged.
        /// </summary>
        protected delegate void RefreshProgrammersCallback(string[] handles, bool canRefreshManually);

        /// <summary>
        /// Shared configuration. Its DetectedProgrammers supply the selection when the lists are
        /// rebuilt, and the refresh callback clears IsSelected on entries whose serial number was
        /// not found.
        /// </summary>
        protected IMachineConfigurationData MachineConfigurationData { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ProgrammerSelectionViewModelBase class.
        /// </summary>
        public ProgrammerSelectionViewModelBase(IBeginInvoke beginInvoke, ICommunicationsController communicationsController, IProgrammerSelectionUIProxy UIProxy, IMachineConfigurationData machineConfig)
        {
            _BeginInvoke = beginInvoke;
            // All three collections are built over the same configuration data.
            _Programmers = new ProgrammerCollection(machineConfig);
            _WiredProgrammers = new ProgrammerCollection(machineConfig);
            _WirelessProgrammers = new ProgrammerCollection(machineConfig);

            _CommunicationsController = communicationsController;

            _UIProxy = UIProxy;
            MachineConfigurationData = machineConfig;

            CancelCommand = new DelegateCommand(obj => { Cancel(); });
            // OK first lets the derived class persist the selection, then reuses Cancel, so the
            // same CancelCommandExecuted event closes the dialog in both cases. OK can execute
            // only while programmer management is enabled.
            OKCommand = new DelegateCommand(obj => { UpdateDetectedProgrammerConfigData(); CancelCommand.Execute(null); }, obj => IsManagementEnabled);
            // Refresh can execute only while CanRefreshManually and IsManagementEnabled are both
            // true.
            RefreshProgrammersCommand = new DelegateCommand(RefreshAvailableProgrammers, CanExecuteRefreshProgrammers);

            // The automatic search runs only when management is enabled. The command is created
            // above, so it exists when it is executed here.
            if (IsManagementEnabled)
            {
                // Only an explicit true setting disables the automatic search; a missing or false
                // setting leaves it on.
                bool disableAutoSearch = Hia.Audiology.SDKAppSettings.GetAppSettingBool("DisableProgrammerDialogAutoSearch") == true;

                if (!disableAutoSearch && !_autoSearchRequested)
                {
                    _autoSearchRequested = true;
                    // Execute reaches RefreshAvailableProgrammersImpl, which hands the search to
                    // _BeginInvoke at ApplicationIdle priority instead of calling
                    // GetAvailableProgrammers directly here, before the derived constructor has
                    // run.
                    RefreshProgrammersCommand.Execute(null);
                }
            }
        }

        #endregion
        #region Protected Properties

        protected IProgrammerSelectionUIProxy UIProxy
        {
            get { return _UIProxy; }
        }

        #endregion
        #region Private Abstract Methods

        /// <summary>
        /// Copies each view model's selection from the configuration entry with the same handle.
        /// The refresh callback calls this after rebuilding the lists in non-remote mode.
        /// </summary>
        protected virtual void SelectCurrentProgrammers()
        {
            foreach (DetectedProgrammerViewModel programmer in _WiredProgrammers.Programmers)
            {
                SelectIfSelectedInMachineConfig(programmer);
            }

            foreach (DetectedProgrammerViewModel programmer in _WirelessProgrammers.Programmers)
            {
                SelectIfSelectedInMachineConfig(programmer);
            }
        }
        private void SelectIfSelectedInMachineConfig(DetectedProgrammerViewModel dpvm)
        {
            // Handles are compared after StripVariableHandleProperties and lower-casing, so two
            // handles that differ only in the stripped parts or in letter case match. The first
            // matching entry wins.
            IDetectedProgrammer matchingConfigProg = MachineConfigurationData.DetectedProgrammers.FirstOrDefault(m => ProgrammerHandleParser.StripVariableHandleProperties(m.Handle).ToLowerInvariant()
                == ProgrammerHandleParser.StripVariableHandleProperties(dpvm.Handle).ToLowerInvariant());
            // With no matching entry, the view model keeps the selection it was created with.
            if (matchingConfigProg != null)
            {
                dpvm.IsSelected = matchingConfigProg.IsSelected;
            }
        }

        /// <summary>
        /// Update the detected programmers in the machine config data based on list of available programmers.
        /// Block Diagram 7.7.
        /// </summary>
        protected virtual void UpdateDetectedProgrammerConfigData()
        {
            // Does nothing here. OK calls it before closing, so a derived class can write the
            // selection back to configuration.
            return;
        }

        /// <summary>
        /// When this returns false, the refresh shows CannotGetAvailableProgrammersErrorMessage
        /// instead of searching. That message is read after this call, so an override may set it
        /// while checking.
        /// </summary>
        protected virtual bool CanGetAvailableProgrammers()
        {
            return true;
        }

        protected virtual string CannotGetAvailableProgrammersErrorMessage
        {
            get { return string.Empty; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Deselects every programmer in one list. In remote mode the callback calls this for both
        /// lists before marking the open programmer.
        /// </summary>
        public void UnselectAllWired()
        {
            foreach (DetectedProgrammerViewModel dpvm in _WiredProgrammers.Programmers)
            {
                dpvm.IsSelected = false;
            }
        }

        public void UnselectAllWireless()
        {
            foreach (DetectedProgrammerViewModel dpvm in _WirelessProgrammers.Programmers)
            {
                dpvm.IsSelected = false;
            }
        }

        /// <summary>
        /// Clear the lists of wired/wireless programmers and set selection to empty.
        /// </summary>
        protected void ClearProgrammers()
        {
            // Detaching the handler stops view models still referenced elsewhere from calling back
            // into this instance after the lists are cleared. Walking only the wired and wireless
            // lists covers _Programmers too, because AddProgrammer puts every item into one of
            // them.
            foreach (DetectedProgrammerViewModel programmer in _WiredProgrammers.Programmers)
            {
                programmer.IsSelected = false;
                programmer.SelectedChanged -= this.programmer_SelectedChanged;
            }

            foreach (DetectedProgrammerViewModel programmer in _WirelessProgrammers.Programmers)
            {
                programmer.IsSelected = false;
                programmer.SelectedChanged -= this.programmer_SelectedChanged;
            }

            // _Programmers is cleared as well, so the combined list never keeps items that the
            // split lists no longer hold.
            _Programmers.Clear();
            _WiredProgrammers.Clear();
            _WirelessProgrammers.Clear();
        }

        protected void AddProgrammer(string programmerHandle)
        {
            // The handle is parsed through DetectedProgrammer to get the type, serial number, port
            // and wired or wireless flag used below.
            DetectedProgrammer programmer = new DetectedProgrammer(programmerHandle);

            //Remote handles should be removed for non-remote machines, and local handles should be removed for remote machines.
            if (ProgrammerHandleParser.ParseHandle(programmerHandle).IsRemote != IsRemote)
            {
                // For example, when IsRemote is false, a handle that parses as remote is dropped
                // and never appears in any list.
                return;
            }

            DetectedProgrammerViewModel programmerViewModel = new DetectedProgrammerViewModel(
                programmer.Type, programmer.Name, programmer.SerialNumber, programmer.ComPort, programmer.Handle, programmer.IsHiPro, programmer.IsHiPro2, programmer.IsSelected, programmer.IsWireless);


            // Every added view model reports its selection changes, so the exclusivity rules in
            // programmer_SelectedChanged can run.
            programmerViewModel.SelectedChanged += this.programmer_SelectedChanged;



            if (programmer.IsWireless)
            {
                _WirelessProgrammers.Add(programmerViewModel);
            }
            else
            {
                _WiredProgrammers.Add(programmerViewModel);
            }

            // Each view model is added to the combined list as well as to its split list, because
            // the selection rules and HasSelected search the combined list.
            _Programmers.Add(programmerViewModel);
        }

        #endregion

        #region Private Methods

        void programmer_SelectedChanged(object sender, EventArgs e)
        {
            // The cast holds because this handler is attached only in AddProgrammer, to
            // DetectedProgrammerViewModel instances.
            DetectedProgrammerViewModel prog = (DetectedProgrammerViewModel)sender;
            // The rules apply only when a programmer becomes selected; a deselection just
            // refreshes HasSelected.
            if (prog.IsSelected)
            {
                //Toggle remote programmers since you can only have one selected at once.
                if (IsRemote &&
                    _Programmers.Programmers.Any(p => p.IsSelected && p != prog))
                {
                    // Only the first other selected programmer is cleared, which is enough while
                    // this rule keeps at most one selected. For example, selecting B while A is
                    // selected leaves only B selected.
                    _Programmers.Programmers.First(p => p.IsSelected && p != prog).IsSelected = false;
                }

                // Toggle DTE to make sure only one (or zero) is selected.
                switch (prog.ProgrammerType)
                {
                    case ProgrammerType.OtiAdvantageUSB:
                    case ProgrammerType.OticonGlideB:
                        // OtiAdvantageUSB and OticonGlideB form one group. Selecting an
                        // OticonGlideB while an OtiAdvantageUSB is selected deselects the
                        // OtiAdvantageUSB and leaves programmers of other types alone.
                        if (_Programmers.Programmers.Any(p => p.IsSelected && (p.ProgrammerType == ProgrammerType.OtiAdvantageUSB || p.ProgrammerType == ProgrammerType.OticonGlideB) && p != prog))
                        {
                            _Programmers.Programmers.First(p => p.IsSelected && (p.ProgrammerType == ProgrammerType.OtiAdvantageUSB || p.ProgrammerType == ProgrammerType.OticonGlideB) && p != prog).IsSelected = false;
                        }
                        break;
                    case ProgrammerType.ClassAHarmonyB:
                    case ProgrammerType.MicroclearFS:
                    case ProgrammerType.OticonGlideIP:
                    case ProgrammerType.OticonGlideBBLE:
                    case ProgrammerType.OticonGlideIPBLE:
                        // For these types, the conflicting programmer is any other selected one
                        // whose type IsBLEProgrammer reports, not only one from this case list.
                        if (_Programmers.Programmers.Any(p => p.IsSelected && p.ProgrammerType.IsBLEProgrammer() && p != prog))
                        {
                            _Programmers.Programmers.First(p => p.IsSelected && p.ProgrammerType.IsBLEProgrammer() && p != prog).IsSelected = false;
                        }
                        break;
                    // Other types have no exclusivity rule outside remote mode.
                    default:
                        break;
                }
            }

            // Raised for both selection and deselection, so bindings to HasSelected re-read it.
            OnPropertyChanged("HasSelected");
        }

        protected virtual bool SetProgrammerPassword()
        {
            return true;
        }

        /// <summary>
        /// Entry point for the refresh command. It captures the current refresh ability, disables
        /// the command at once so a second search cannot start, and queues the search at
        /// ApplicationIdle through _BeginInvoke, passing the captured value so it can be restored
        /// afterwards.
        /// </summary>
        public void RefreshAvailableProgrammersImpl()
        {
            bool savedCanRefreshManually = CanRefreshManually;
            UpdateCanRefreshManually(false);

            _BeginInvoke.BeginInvokeWithPriority(
                DispatcherPriority.ApplicationIdle,
                new Action(() => RefreshAvailableProgrammersImpl(savedCanRefreshManually)));
        }

        private void RefreshAvailableProgrammersImpl(bool savedCanRefreshManually)
        {
            // Log the method call
            BasicLogManager.GetLogger(typeof(ProgrammerSelectionViewModelBase)).Info("RefreshAvailableProgrammers method was called");


            bool restoreCursor = true;
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            IsSearchingProgrammers = true;
            // The lists are emptied before the capability check, so even a refused search leaves
            // them empty.
            ClearProgrammers();

            try
            {
                if (CanGetAvailableProgrammers())
                {
                    // Hide the programmer list text while searching
                    WiredProgrammers.HideTextDuringSearch = true;
                    WirelessProgrammers.HideTextDuringSearch = true;

                    FindProgrammerErrorText = string.Empty;

                    // Handles come back through RefreshAvailableProgrammersCallback, which may run
                    // during this call or later, depending on the derived class.
                    GetAvailableProgrammers(RefreshAvailableProgrammersCallback, savedCanRefreshManually);

                    // From here the callback owns the cursor and the searching flag; if
                    // GetAvailableProgrammers throws, the finally block below restores them.
                    restoreCursor = false; // RefreshAvailableProgrammersCallback restores the cursor instead
                }
                else
                {
                    FindProgrammerErrorText = CannotGetAvailableProgrammersErrorMessage;
                }
            }
            finally
            {
                // Still true only when no search was started, or when GetAvailableProgrammers
                // threw before returning.
                if (restoreCursor)
                {
                    ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    IsSearchingProgrammers = false;
                    UpdateCanRefreshManually(savedCanRefreshManually);
                }
            }
        }

        protected void RefreshAvailableProgrammers(object parameter)
        {
            RefreshAvailableProgrammersImpl();
        }

        protected bool CanExecuteRefreshProgrammers(object parameter)
        {
            return CanRefreshManually && IsManagementEnabled;
        }

        /// <summary>
        /// Implementations pass their handles to the callback. A null array adds nothing and sets
        /// no error text; an empty array shows the not-connected message.
        /// </summary>
        protected abstract void GetAvailableProgrammers(RefreshProgrammersCallback callback, bool canRefreshManually);

        /* <summary>
         * Processes the result list of application programmers and updates the view.
         * </summary>
         * <param name="handles">The programmer handles found when searching for programmers.</param>
         * <returns>No return value.</returns>
         */
        protected virtual void RefreshAvailableProgrammersCallback(string[] handles, bool canRefreshManually)
        {
            try
            {
                // With null handles the lists stay empty, no error text is set and HasSelected is
                // not raised, but the finally block still ends the search state.
                if (handles == null)
                {
                    return;
                }

                if (handles.Length > 0)
                {
                    FindProgrammerErrorText = string.Empty;

                    // Unselect non-discovered programmers
                    foreach (IDetectedProgrammer detectedProg in MachineConfigurationData.DetectedProgrammers)
                    {
                        // Matching is by parsed serial number. For example, configuration entries
                        // with serials A and B, and handles that parse only to A, leave A
                        // unchanged and set B's IsSelected to false, so configuration no longer
                        // marks an absent programmer as selected.
                        if (handles.FirstOrDefault((string handle) => ProgrammerHandleParser.ParseHandle(handle).SerialNumber == detectedProg.SerialNumber) == null)
                        {
                            detectedProg.IsSelected = false;
                        }
                    }

                    // Populate view models and machine config data
                    foreach (string handle in handles)
                    {
                        AddProgrammer(handle);
                        // Logging runs after AddProgrammer returns, so handles that AddProgrammer
                        // skips for a remote mismatch are still logged.
                        LogDetectedProgrammer(handle);
                    }
                }
                else
                {
                    // An empty result leaves the configuration selections untouched.
                    FindProgrammerErrorText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.COMProgrammerNotConnected);
                }

                // In remote mode the selection mirrors the programmer that the current manager has
                // open, matched by serial number and limited to view models available for use.
                // Otherwise the selections come from configuration.
                if (IsRemote)
                {
                    //Remote programmer respects what programmer is open.
                    UnselectAllWired();
                    UnselectAllWireless();
                    if (CommunicationsMgr.CurrentManagerInstance.IsProgrammerOpen())
                    {
                        ProgrammerHandleInfo currentHandle = ProgrammerHandleParser.ParseHandle(CommunicationsMgr.CurrentManagerInstance.ProgrammerHandle);
                        if (currentHandle != null)
                        {
                            foreach (DetectedProgrammerViewModel dpvm in _Programmers.Programmers)
                            {
                                if (dpvm.SerialNumber == currentHandle.SerialNumber && dpvm.AvailableForUse)
                                {
                                    dpvm.IsSelected = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    SelectCurrentProgrammers();
                }

                // Raised once after the rebuild and reselection, so bindings re-read the combined
                // selection.
                OnPropertyChanged("HasSelected");
            }
            finally
            {
                // Runs even if the rebuild throws, so the cursor, the searching flag and the
                // hidden list text are always reset.
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                IsSearchingProgrammers = false;
                WiredProgrammers.HideTextDuringSearch = false;
                WirelessProgrammers.HideTextDuringSearch = false;

                // Refresh ability returns to the value captured before the search. This is
                // deferred to ApplicationIdle on the current thread's dispatcher, so the button
                // stays disabled while the rebuilt lists settle.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,
                    new Action(() => UpdateCanRefreshManually(canRefreshManually)));
            }
        }

        /// <summary>
        /// Any failure while parsing or formatting is caught and logged as a generic message, so
        /// one bad handle cannot stop the callback's loop.
        /// </summary>
        private void LogDetectedProgrammer(string programmerHandle)
        {
            // Log the programmer handle
            try
            {
                ProgrammerHandleInfo phi = ProgrammerHandleParser.ParseHandle(programmerHandle);
                _log.Info(string.Format(CultureInfo.InvariantCulture, "Programmer Detected - {0}: {1};", phi.DisplayName, phi.Handle));
            }
            catch
            {
                _log.Info("Error logging detected programmer.");
            }
        }

        /// <summary>
        /// CanRefreshManually raises no PropertyChanged, so firing CanExecuteChanged here is what
        /// makes bound buttons re-query CanExecuteRefreshProgrammers.
        /// </summary>
        private void UpdateCanRefreshManually(bool canRefreshManually)
        {
            CanRefreshManually = canRefreshManually;
            RefreshProgrammersCommand.FireCanExecuteChanged();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// False here. An override makes AddProgrammer keep only remote handles, limits the
        /// selection to one programmer, and makes the callback select the open programmer.
        /// </summary>
        protected virtual bool IsRemote
        {
            get { return false; }
        }

        /// <summary>
        /// Computed from the lists on each read. The class raises PropertyChanged for HasSelected
        /// only, not for the wired and wireless variants.
        /// </summary>
        public bool HasSelected
        {
            get { return _Programmers.Programmers.Any(p => p.IsSelected); }
        }

        public bool HasSelectedWired
        {
            get { return _WiredProgrammers.Programmers.Any(p => p.IsSelected); }
        }

        public bool HasSelectedWireless
        {
            get { return _WirelessProgrammers.Programmers.Any(p => p.IsSelected); }
        }

        /// <summary>
        /// Gates the OK command, the refresh command and the constructor's automatic search.
        /// </summary>
        public bool IsManagementEnabled
        {
            get { return !MachineConfigurationData.DisableProgrammerManagementAndPersistence; }
        }

        /// <summary>
        /// Starts true. The constructor's automatic search switches it off until the callback
        /// restores it.
        /// </summary>
        private bool _CanRefreshManually = true;
        public bool CanRefreshManually
        {
            get
            {
                return _CanRefreshManually;
            }
            set
            {
                if (_CanRefreshManually != value)
                {
                    _CanRefreshManually = value;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the text actually changes.
        /// </summary>
        public string FindProgrammerErrorText
        {
            get
            {
                return _findProgrammerErrorText;
            }
            protected set
            {
                if (_findProgrammerErrorText != value)
                {
                    _findProgrammerErrorText = value;
                    OnPropertyChanged("FindProgrammerErrorText");
                }
            }
        }

        public bool IsSearchingProgrammers
        {
            get
            {
                return _IsSearchingProgrammers;
            }
            set
            {
                if (_IsSearchingProgrammers != value)
                {
                    _IsSearchingProgrammers = value;
                    OnPropertyChanged("IsSearchingProgrammers");
                }
            }
        }

        public ProgrammerCollection Programmers
        {
            get { return _Programmers; }
        }

        public ProgrammerCollection WiredProgrammers
        {
            get { return _WiredProgrammers; }
        }

        public ProgrammerCollection WirelessProgrammers
        {
            get { return _WirelessProgrammers; }
        }

        /// <summary>
        /// The setter raises no notification. The constructor assigns this command before it may
        /// run the automatic search.
        /// </summary>
        public DelegateCommand RefreshProgrammersCommand
        {
            get
            {
                return _RefreshProgrammersCommand;
            }
            set
            {
                if (_RefreshProgrammersCommand != value)
                {
                    _RefreshProgrammersCommand = value;
                }
            }
        }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return _OKCommand;
            }
            set
            {
                if (_OKCommand != value)
                {
                    _OKCommand = value;
                    OnPropertyChanged("OKCommand");
                }
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand;
            }
            private set
            {
                if (_CancelCommand != value)
                {
                    _CancelCommand = value;
                    OnPropertyChanged("CancelCommand");
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// OK also reaches this after the selection is saved, so listeners cannot tell the two
        /// apart from the event alone.
        /// </summary>
        public void Cancel()
        {
            FireCancelCommandExecuted();
        }

        public event EventHandler CancelCommandExecuted;

        private void FireCancelCommandExecuted()
        {
            if (CancelCommandExecuted != null)
                CancelCommandExecuted(this, EventArgs.Empty);
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
