/*
 * Backs the top toolbar with bindable state and commands: it works out the enabled, visible and
 * tooltip values for the file, print, undo/redo, cloud and browser-launch buttons, and runs the
 * matching action when a button is pressed. The constructor wires up the commands and subscribes
 * to view changes, to the undo manager's stack and ignore-all events, to save-process state, to
 * cloud custom-memory events and to internet-connectivity changes. Each handler re-raises the
 * properties that depend on its source, and most of those properties are computed from shared
 * singletons when read. A fitting director must be passed to SetDirector; until then the
 * custom-memory handlers return early and InSessionInstrumentInfos is empty.
 */
using System;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.ListBoxBalloonWindow;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.GlobalViews.WPF.TopToolbar;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Printing;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Cloud.Data;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Toolbars
{
    using ICommand = System.Windows.Input.ICommand;
    public class TopToolbarViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// The new view cast to IFittingView, so it is null whenever the current view is not a
        /// fitting view. PrintButtonEnabled and SaveButtonEnabled treat that null case differently.
        /// </summary>
        private IFittingView _fittingView;
        /// <summary>
        /// The view most recently reported by the application controller, kept whatever its type so
        /// that PrintButtonEnabled can test it for HearingLossSimulatorView.
        /// </summary>
        private IView _currentView;
        /// <summary>
        /// Supplies the fitting proxy that creates the audiogram dialog, and is passed on to the
        /// audiogram view model.
        /// </summary>
        private CommunicationsViewModel _communicationsViewModel;
		private readonly IUndoManager _undoManager;
        private List<string> _recordings = new List<string>();
        /// <summary>
        /// Stays null unless the optional UI assembly is found in the config folder and yields a
        /// UserControl; the view reads it through PatientBaseSyncControl.
        /// </summary>
        private UserControl _patientBaseSyncControl;
        /// <summary>
        /// Backing field for IsCloudSaveAvailable. It is changed only through that property's
        /// setter so that the change notification fires.
        /// </summary>
        private bool _isCloudSaveAvailable;

        /// <summary>
        /// Static, so every instance of this view model shares one undo-history popup and its view
        /// model. Each click on the history button re-targets and refreshes them.
        /// </summary>
        private static UndoRedoHistoryPopupView _undoRedoPopupView = new UndoRedoHistoryPopupView();
        private static UndoRedoHistoryViewModel _undoHistoryViewModel = new UndoRedoHistoryViewModel(UndoRedoMode.Undo);

        /// <summary>
        /// Null until SetDirector is called and again after ClearDirector. The custom-memory
        /// handlers and InSessionInstrumentInfos check it before reading its State.
        /// </summary>
        private FittingDirector _director;

        /// <summary>
        /// Order matters in this constructor. FittingFormulaViewModel is created first because
        /// AppController_ViewChanged calls it. _undoManager is assigned before its events are
        /// subscribed. The final OnPropertyChanged(null) comes last, so bindings read values that
        /// already reflect the logo and the optional sync control.
        /// </summary>
        public TopToolbarViewModel(CommunicationsViewModel commViewModel)
        {

            FittingFormulaViewModel = new FittingFormulaToolbarViewModel();

            _communicationsViewModel = commViewModel;
            ClientCommand = new DelegateCommand(ExecuteClientCommand);
            AudiogramCommand = new DelegateCommand(ExecuteAudiogramCommand);
            FileNewCommand = new DelegateCommand(ExecuteFileNewCommand);
            FileOpenCommand = new DelegateCommand(ExecuteFileOpenCommand);
            FileSaveCommand = new DelegateCommand(ExecuteFileSaveCommand);
            PrintCommand = new DelegateCommand(ExecutePrintCommand);
            UndoCommand = new DelegateCommand(ExecuteUndoCommand);
            RedoCommand = new DelegateCommand(ExecuteRedoCommand);
            MediaPlayerCommand = new DelegateCommand(ExecuteMediaPlayerCommand);
            TeleHearCommand = new DelegateCommand(ExecuteTeleHearCommand);
            StarLinkCommand = new DelegateCommand(ExecuteStarLinkCommand);
            HelpCommand = new DelegateCommand(ExecuteHelpCommand);
            UndoHistoryMouseUpCommand = new DelegateCommand(ExecuteUndoHistoryMouseUpCommand);
            LogoDoubleClickCommand = new DelegateCommand(ExecuteLogoDoubleClickCommand);

            // Undo - Redo defaults
            UndoButtonIsAvailable = false;
            UndoHistoryButtonIsAvailable = false;
            RedoButtonIsAvailable = false;
            RedoHistoryButtonIsAvailable = false;

            // This assignment takes the undo manager from the global fitting data once. All the
            // undo and redo properties below read the stacks of this same instance.
            _undoManager = GlobalFittingData.Instance.UndoMgr;

            // These subscriptions are to singleton or static event sources, so they stay in place
            // as long as those sources hold this instance.
            AppController.Instance.ViewChanged += AppController_ViewChanged;
            _undoManager.UndoStackChanged += _UndoManager_UndoStackChanged;
            _undoManager.RedoStackChanged += _UndoManager_RedoStackChanged;
            _undoManager.IgnoreAllTransactionsChanged += _undoManager_IgnoreAllTransactionsChanged;
            
            // Both save-process events feed the New, Open and Save enabled states, which require
            // Enabled to be true and IsSaving to be false.
            SaveProcess.EnabledChanged += SaveProcess_EnabledChanged;
            SaveProcess.IsSavingChanged += SaveProcess_IsSavingChanged;

            // A load or unload of a custom memory toggles IsCloudSaveAvailable, but only while the
            // director's state is not a cloud fitting of either kind.
            InspireCloudServer.CustomMemoryLoadedIntoCurrentInstrument += InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument;
            InspireCloudServer.CustomMemoryUnloadedFromCurrentInstrument += InspireCloudServer_CustomMemoryUnloadedFromCurrentInstrument;
            WebHelper.ConnectedToInternetStateChanged += WebHelper_ConnectedToInternetStateChanged;

            // The skin resource key is built from a base name plus an optional suffix taken from
            // the target audience. The checks are tested in order, so an audience string that
            // matches both takes the first suffix, and one that matches neither uses the bare base
            // key.
            string logoName = "toolbarLogo";
            if (UITranslator.Context.targetAudience.Contains("Audigy"))
            {
                logoName += "AudigyGroup";
            }
            else if (UITranslator.Context.targetAudience.Contains("Start Hearing"))
            {
                logoName += "StartHearing";
            }

            // The key must exist in the current skin's resources and must hold a Brush. Otherwise
            // the cast fails here and the constructor throws.
            Logo = (Brush)SkinResources.CurrentSkinResources[logoName];

            // If this is running PatientBase, go ahead and set up the PatientBase widgets
            if (OfficeSystemRoot.Instance.OfficeSystemName == "PatientBase")
            {
                CreatePatientBaseUserControls();
            }

            // A null property name tells WPF bindings that every property has changed, so the
            // whole toolbar re-reads its state once all initialisation is done.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Creates any necessary PatientBase UI control and stores a reference to it for later 
        /// use in the toolbar while still keeping this view agnostic about PatientBase.
        /// </summary>
        private void CreatePatientBaseUserControls()
        {
            // This stays null if the file is missing, if loading throws (the empty catch swallows
            // the exception), or if the assembly has no type with that full name. In each of these
            // cases no control is created.
            Type typeSyncControl = null;
            
            try
            {
                string path = Path.Combine(AppSettings.ConfigPath, "Zenrovio.Inspire.OfficeSystem.PatientBase.UI.dll");

                // First check to see if the user has the necessary PatientBase.UI dll
                // in their Config folder.  PatientBase itself doesn't have this dll.
                if (File.Exists(path))
                {
                    // Assembly.LoadFile needs an absolute path. Path.Combine with the config
                    // folder supplies one when AppSettings.ConfigPath is itself absolute.
                    Assembly dll = Assembly.LoadFile(path);

                    typeSyncControl = dll.GetType("Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Widgets.PatientBaseSyncStatusControl");
                }
            }
            catch (Exception)
            {
            }

            // Activator.CreateInstance runs outside the try block and needs a public parameterless
            // constructor. The "as" cast leaves the field null if the type is not a UserControl.
            if (typeSyncControl != null)
            {
                UserControl instance = Activator.CreateInstance(typeSyncControl) as UserControl;

                _patientBaseSyncControl = instance;
            }
        }


        #region CloudFitting/TeleHear/IsCloudSaveAvailable

        /// <summary>
        /// The ignore-all flag is part of every undo and redo Enabled expression, so all ten
        /// dependent properties are re-raised, just as they are for stack changes.
        /// </summary>
        private void _undoManager_IgnoreAllTransactionsChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => UndoButtonEnabled);
            RaisePropertyChanged(() => UndoButtonIsAvailable);
            RaisePropertyChanged(() => UndoHistoryButtonEnabled);
            RaisePropertyChanged(() => UndoHistoryButtonIsAvailable);
            RaisePropertyChanged(() => UndoButtonTooltip);

            RaisePropertyChanged(() => RedoButtonEnabled);
            RaisePropertyChanged(() => RedoButtonIsAvailable);
            RaisePropertyChanged(() => RedoHistoryButtonEnabled);
            RaisePropertyChanged(() => RedoHistoryButtonIsAvailable);
            RaisePropertyChanged(() => RedoButtonTooltip);
        }

        /// <summary>
        /// Only the StarLink pair is refreshed here, although TeleHearButtonEnabled also reads
        /// WebHelper.IsConnectedToInternet. That property is re-read on view changes and on
        /// Refresh.
        /// </summary>
        private void WebHelper_ConnectedToInternetStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => StarLinkButtonIsAvailable);
            RaisePropertyChanged(() => StarLinkButtonEnabled);
        }
         
        /// <summary>
        /// Both fields are replaced on every view change. A non-fitting view sets _fittingView to
        /// null, which enables Save and, unless the other print conditions hold, disables Print.
        /// </summary>
        private void AppController_ViewChanged(object sender, ViewChangedEventArgs e)
        {
            _currentView = e.NewView;
            _fittingView = e.NewView as IFittingView;

            FittingFormulaViewModel.UpdateEnabledState();
            // This refreshes every bound property, because print, save and the fitting-formula
            // state all depend on the new view.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Called when the undo manager's redo stack has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _UndoManager_RedoStackChanged(object sender, EventArgs e)
        {
            // A change to either stack can alter both the undo and the redo values, for example
            // when an undo moves an entry onto the redo stack. So both groups are raised here and
            // in the undo-stack handler.
            RaisePropertyChanged(() => UndoButtonEnabled);
            RaisePropertyChanged(() => UndoButtonIsAvailable);
            RaisePropertyChanged(() => UndoHistoryButtonEnabled);
            RaisePropertyChanged(() => UndoHistoryButtonIsAvailable);
            RaisePropertyChanged(() => UndoButtonTooltip);

            RaisePropertyChanged(() => RedoButtonEnabled);
            RaisePropertyChanged(() => RedoButtonIsAvailable);
            RaisePropertyChanged(() => RedoHistoryButtonEnabled);
            RaisePropertyChanged(() => RedoHistoryButtonIsAvailable);
            RaisePropertyChanged(() => RedoButtonTooltip);

        }

        /// <summary>
        /// Called when the undo manager's undo stack has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _UndoManager_UndoStackChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => UndoButtonEnabled);
            RaisePropertyChanged(() => UndoButtonIsAvailable);
            RaisePropertyChanged(() => UndoHistoryButtonEnabled);
            RaisePropertyChanged(() => UndoHistoryButtonIsAvailable);
            RaisePropertyChanged(() => UndoButtonTooltip);

            RaisePropertyChanged(() => RedoButtonEnabled);
            RaisePropertyChanged(() => RedoButtonIsAvailable);
            RaisePropertyChanged(() => RedoHistoryButtonEnabled);
            RaisePropertyChanged(() => RedoHistoryButtonIsAvailable);
            RaisePropertyChanged(() => RedoButtonTooltip);
        }

        /// <summary>
        /// NewButtonEnabled, OpenButtonEnabled and SaveButtonEnabled all read SaveProcess.Enabled
        /// and SaveProcess.IsSaving, so this handler and the IsSaving handler raise the same three
        /// names.
        /// </summary>
        private void SaveProcess_EnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => NewButtonEnabled);
            RaisePropertyChanged(() => OpenButtonEnabled);
            RaisePropertyChanged(() => SaveButtonEnabled);
        }

        private void SaveProcess_IsSavingChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => NewButtonEnabled);
            RaisePropertyChanged(() => OpenButtonEnabled);
            RaisePropertyChanged(() => SaveButtonEnabled);
        }

        // Show Cloud Save button if Cloud fitting becomes available

        /// <summary>
        /// Called when a custom memory is loaded into the current instrument.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Zenrovio.Inspire.Framework.Remoting.CustomMemoryLoadedIntoCurrentInstrumentEventArgs"/> instance containing the event data.</param>
        private void InspireCloudServer_CustomMemoryLoadedIntoCurrentInstrument(object sender, CustomMemoryLoadedIntoCurrentInstrumentEventArgs e)
        {
            // Before SetDirector, or after ClearDirector, custom-memory events are ignored and
            // cloud-save availability keeps its last value.
            if (_director == null || _director.State == null)
            {
                return;
            }

            // During a cloud fitting or a synchronous cloud fitting, loading a custom memory does
            // not show cloud save. Outside those modes it does.
            if (!_director.State.IsCloudFitting && !_director.State.IsSynchronousCloudFitting)
            {
                IsCloudSaveAvailable = true;
            }
        }


        /// <summary>
        /// Called when a custom memory is unloaded from the current instrument.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void InspireCloudServer_CustomMemoryUnloadedFromCurrentInstrument(object sender, EventArgs e)
        {
            // This is the mirror of the load handler. With no director or state, nothing changes.
            if (_director == null || _director.State == null)
            {
                return;
            }

            // In a cloud fitting of either kind the flag is left as it is. Otherwise unloading
            // hides cloud save.
            if (!_director.State.IsCloudFitting && !_director.State.IsSynchronousCloudFitting)
            {
                IsCloudSaveAvailable = false;
            }
        }
#endregion

        #region View Models
        /// <summary>
        /// Both popup view models are singletons, so every binding to these properties shares the
        /// same state. ExecuteAudiogramCommand closes the audiogram popup through that shared
        /// instance.
        /// </summary>
        public PatientBaseClientPopupViewModel PatientBaseClientButtonViewModel
        {
            get
            {
                return PatientBaseClientPopupViewModel.Instance;
            }
        }

        public PatientBaseAudiogramPopupViewModel PatientBaseAudiogramButtonViewModel
        {
            get
            {
                return PatientBaseAudiogramPopupViewModel.Instance;
            }
        }

        public bool OfficeSystemSupportsSaving => OfficeSystemRoot.Instance.CanSave;

        /// <summary>
        /// The tooltip follows ClientButtonIsSupported. When the office system cannot switch
        /// clients, the label names the from-file variant instead.
        /// </summary>
        public string AudiogramButtonTooltip
        {
            get
            {
                if (ClientButtonIsSupported)
                {
                    return UITranslator.GetString(InspireStringKeys.Audiogram);
                }
                else
                {
                    return UITranslator.GetString(InspireStringKeys.AudiogramFromFile);
                }
            }

        }

        public bool InspireIsInFullMode=> AppController.Instance.InspireIsInFullMode;

        public bool AudiogramButtonIsSupported
        {
            get
            {
                return true;
            }
        }

        public bool AudiogramButtonEnabled
        {
            get
            {
                return true;
            }
        }

        public UserControl PatientBaseSyncControl => _patientBaseSyncControl;

        public bool ClientButtonIsSupported => OfficeSystemRoot.Instance.OfficeSystemSupportsSwitchingClients;

        /// <summary>
        /// Worked cases: if the hearing loss simulator view is showing, Print is enabled whatever
        /// the other values are. The same holds if there is a current client whose office system
        /// supports the audiogram report. Otherwise a fitting view enables Print unless it is a
        /// welcome view. A non-fitting view enables it only under the first two conditions.
        /// </summary>
        public bool PrintButtonEnabled
        {
            get
            {
                bool isAvailable = false;

                if (_currentView is HearingLossSimulatorView || (OfficeSystemRoot.Instance.HasCurrentClient && OfficeSystemRoot.Instance.SupportsAudiogramReport))
                {
                    isAvailable = true;
                }
                else
                {
                    if (_fittingView != null)
                    {
                        isAvailable = !(_fittingView is IWelcomeView); 
                    }
                }

                return isAvailable;
            }
        }

        /// <summary>
        /// Availability governs visibility, apart from enablement. It needs full mode and the
        /// printing UI configuration feature.
        /// </summary>
        public bool PrintButtonIsAvailable => InspireIsInFullMode && UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.Printing);

        public bool NewButtonEnabled => SaveProcess.Enabled && !SaveProcess.IsSaving;

        public bool OpenButtonEnabled => SaveProcess.Enabled && !SaveProcess.IsSaving;

        /// <summary>
        /// If the current view is not a fitting view, Save depends only on the save-process state.
        /// A fitting view must also support the fitting feature. For example, a fitting view
        /// without that feature keeps Save disabled even when SaveProcess is enabled and idle.
        /// </summary>
        public bool SaveButtonEnabled
        {
            get
            {
                return ((_fittingView == null) || _fittingView.SupportsFeature(FittingFeatures.FittingFeature)) && SaveProcess.Enabled && !SaveProcess.IsSaving;
            }
        }

        public bool IsCloudSaveAvailable
        {
            get { return _isCloudSaveAvailable; }
            private set
            {
                // A notification is raised only on a real change, so repeated loads or
                // SetCloudSaveVisible calls with the same value do not re-trigger bindings.
                if (_isCloudSaveAvailable != value)
                {
                    _isCloudSaveAvailable = value;
                    RaisePropertyChanged(() => IsCloudSaveAvailable);
                }
            }
        }

        /// <summary>
        /// These four auto-properties raise nothing when set. Bindings pick up new values only when
        /// one of the handlers above, a view change or Refresh raises them.
        /// </summary>
        public bool UndoButtonIsAvailable
        {
            get;
            private set;
        }

        public bool UndoHistoryButtonIsAvailable
        {
            get;
            private set;
        }

        public bool RedoButtonIsAvailable
        {
            get;
            private set;
        }

        public bool RedoHistoryButtonIsAvailable
        {
            get;
            private set;
        }
        
        /// <summary>
        /// Both conditions must hold: at least one undo entry exists and the manager is not
        /// ignoring transactions. The history button uses the same rule.
        /// </summary>
        public bool UndoButtonEnabled => _undoManager.UndoStack.Count() > 0 && !_undoManager.IgnoreAllTransactions;

		public bool UndoHistoryButtonEnabled => _undoManager.UndoStack.Count() > 0 && !_undoManager.IgnoreAllTransactions;
        
        public string UndoButtonTooltip
        {
            get
            {
                // An empty stack gives an empty tooltip and also protects Peek, which would fail
                // on an empty stack.
                if (_undoManager.UndoStack.Count() == 0)
                {
                    return String.Empty;
                }

                // The tooltip is the localized word followed by a space and the text of the top
                // entry. For example, a top entry with text "Gain" yields the translated Undo
                // word, a space and "Gain".
                return UITranslator.GetString(InspireStringKeys.Undo) + " " + _undoManager.UndoStack.Peek().UndoRedoText;
            }
        }

        public bool RedoButtonEnabled => _undoManager.RedoStack.Count() > 0 && !_undoManager.IgnoreAllTransactions;

        public bool RedoHistoryButtonEnabled => _undoManager.RedoStack.Count() > 0 && !_undoManager.IgnoreAllTransactions;

        public string RedoButtonTooltip
        {
            get
            {
                if (_undoManager.RedoStack.Count() == 0)
                {
                    return String.Empty;
                }

                // This mirrors the undo tooltip, using the newest entry on the redo stack.
                return UITranslator.GetString(InspireStringKeys.Redo) + " " + _undoManager.RedoStack.Peek().UndoRedoText;
            }
        }

        public string MediaPlayerButtonTooltip => UITranslator.GetString(InspireStringKeys.MediaPlayer);

        /// <summary>
        /// Availability comes from the cloud-fitting support setting, while enablement depends only
        /// on internet connectivity.
        /// </summary>
        public bool TeleHearButtonIsAvailable => CloudFittingFunctions.IsRemoteCloudProgrammingSupportedAndEnabled;

        public bool TeleHearButtonEnabled => WebHelper.IsConnectedToInternet;

        public bool StarLinkButtonIsAvailable => MenuManager.ShouldShowAudiologyOnDemand();

        public bool StarLinkButtonEnabled => WebHelper.IsConnectedToInternet;

        public FittingFormulaToolbarViewModel FittingFormulaViewModel
        {
            get;
            private set;
        }

        public Brush Logo { get; private set; }

        /// <summary>
        /// Produces one token per non-null instrument in the director's pair. Each token holds
        /// side, product family, style, circuit feature package, matrix output, matrix gain and the
        /// receiver type as an integer, joined by underscores. Tokens are joined by semicolons, so
        /// two instruments give "A_..._n;B_..._m". With no director the null-conditional chain
        /// falls back to an empty sequence, and the result is an empty string.
        /// </summary>
        public string InSessionInstrumentInfos
        {
            get
            {
                List<string> res = new List<string>();
                // Null entries are filtered out, so a one-sided fitting yields a single token with
                // no trailing separator.
                foreach(IAudiologyInstrument ai in _director?.State.GetGenericInstrumentPair().Where(ai => ai != null) ?? Enumerable.Empty<IAudiologyInstrument>())
                {
                    Hia.Audiology.Definition.AudiologyInstrumentConfig cfg = ai.Definition.AudiologyInstrumentConfig;
                    List<object> info = new List<object>
                    {
                        ai.Side,
                        cfg.ProductFamilyID,
                        cfg.StyleID,
                        cfg.CircuitFeaturePackageID,
                        cfg.Matrix.Output,
                        cfg.Matrix.Gain,
                        (int)cfg.RICReceiverType
                    };
                    res.Add(string.Join("_", info));
                }
                return string.Join(";", res);
            }
        }
        #endregion

        #region Commands

        public ICommand ClientCommand { get; private set; }

        public ICommand AudiogramCommand { get; private set; }

        public ICommand FileNewCommand { get; private set; }

        public ICommand FileOpenCommand { get; private set; }

        public ICommand FileSaveCommand { get; private set; }

        public ICommand PrintCommand { get; private set; }

        public ICommand UndoCommand { get; private set; }

        public ICommand RedoCommand { get; private set; }

        public ICommand MediaPlayerCommand { get; private set; }

        public ICommand FittingFormulaCommand { get; private set; }

        public ICommand TeleHearCommand { get; private set; }

        public ICommand StarLinkCommand { get; private set; }

        public ICommand HelpCommand { get; private set; }

        public ICommand UndoHistoryMouseUpCommand { get; private set; }

        public ICommand LogoDoubleClickCommand { get; private set; }
        
        /// <summary>
        /// Each menu-backed command logs the click under a fixed label and then runs the same
        /// action class that the menu uses. Toolbar and menu behaviour therefore stay identical.
        /// </summary>
        private void ExecuteClientCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Client");    // Track this event
            MenuItem_Zenrovio_Client menuItem = new MenuItem_Zenrovio_Client(); // Used to execute code directly
            menuItem.Action();
        }

        private void ExecuteAudiogramCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("View Audiogram");    // Track this event
            
            // The view, dialog and view model are created fresh on each click. The graphs are
            // handed to the view model and configurations detected before it becomes the
            // DataContext, so the first binding pass sees complete data.
            var audioView = new ViewAudiogramView();
            var dialog = _communicationsViewModel.FittingProxy.CreateWPFDialog(UITranslator.GetString(InspireStringKeys.FormTitle_Audiogram), false, audioView, "ViewAudiogramDialog");
            ViewAudiogramViewModel viewModel = new ViewAudiogramViewModel(_communicationsViewModel, dialog);
            viewModel.RightGraph = audioView.RightGraphControl;
            viewModel.LeftGraph = audioView.LeftGraphControl;
            viewModel.UpdateDetectedInstrumentConfigurations();
            audioView.DataContext = viewModel;
            
            // The audiogram popup is closed first so that it is not left open behind the modal
            // dialog. ShowDialog blocks until the user closes the dialog.
            if (PatientBaseAudiogramPopupViewModel.Instance.IsOpen)
            {
                PatientBaseAudiogramPopupViewModel.Instance.IsOpen = false;
            }
            dialog.ShowDialog();
        }

        private void ExecuteFileNewCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("New Session");    // Track this event
            MenuItem_Zenrovio_New menuItem = new MenuItem_Zenrovio_New(); // Used to execute code directly
            menuItem.Action();
        }

        private void ExecuteFileOpenCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Open Session");    // Track this event
            MenuItem_Zenrovio_Open menuItem = new MenuItem_Zenrovio_Open(); // Used to execute code directly
            menuItem.Action();
        }

        private void ExecuteFileSaveCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Save Session");  // Track this event

            MenuItem_Zenrovio_Save menuItem = new MenuItem_Zenrovio_Save(); // Used to execute code directly
            menuItem.Action();
        }

        private void ExecutePrintCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Print");    // Track this event

            MenuItem_Zenrovio_Print menuItem = new MenuItem_Zenrovio_Print(); // Used to execute code directly
            menuItem.Action();
        }

        private void ExecuteUndoCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Undo (Single)");    // Track this event

            // Single-step undo and redo pass 0 to the undo-redo manager. The history dropdown
            // handles multi-step selection through its own view model.
            UndoRedoManager.Undo(0);
        }

        private void ExecuteRedoCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Redo (Single)");    // Track this event

            UndoRedoManager.Redo(0);
        }

        private void ExecuteMediaPlayerCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Media Player");    // Track this event

            MenuItem_Tools_MediaPlayer menuItem = new MenuItem_Tools_MediaPlayer(); // Used to execute code directly
            menuItem.Action();

            // The tooltip is re-raised after the player action so the button re-reads its
            // localized text.
            RaisePropertyChanged(() => MediaPlayerButtonTooltip);
        }

        private void ExecuteTeleHearCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("TeleHear");    // Track this event
            DataTracking.TrackData.TeleHearLaunched(); // Track this event

            // The plain portal URL is the default for users who are not logged in.
            var telehearStringBuilder = new StringBuilder(CloudManager.Instance.ServiceProvider.TeleHearPortalUrl);
            var serviceProvider = CloudManager.Instance.ServiceProvider;

            if(CloudManager.Instance.IsUserLoggedIn)
            {
                // For single-sign-on users the whole URL is replaced by the one the service
                // provider builds. Otherwise the token is appended as a query value.
                if (serviceProvider.CurrentUser.IsHimsaSsoUser)
                {
                    telehearStringBuilder = new StringBuilder(serviceProvider.GetHimsaAuthenticatedTelehearPortalUrl(null, null));
                }
                else
                {
                    // The token is URI-escaped so that reserved characters cannot break the query
                    // string. A null token becomes an empty value.
                    telehearStringBuilder.Append($"/authenticate-user?authToken={Uri.EscapeDataString(serviceProvider.CurrentUser.AuthServiceToken ?? string.Empty)}");
                }
            }

            // The finished URL is handed to the shell, which opens it with the system's default
            // handler for that scheme.
            System.Diagnostics.Process.Start(telehearStringBuilder.ToString());
        }

        private void ExecuteStarLinkCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Audiology On Demand");    // Track this event
            DataTracking.TrackData.AudiologyOnDemandLaunched(); // Track this event

            var onDemandUserPreferencesFacade = new Framework.UserPreferencesLogicCore.OnDemandUserPreferencesFacade();
            WebHelper.LaunchDefaultBrowser(onDemandUserPreferencesFacade.OnDemandUrl);
        }

        private void ExecuteHelpCommand(object parameter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Help");    // Track this event

            // The help call needs a WinForms IWin32Window owner, so the controller's view is cast.
            // The cast throws if that view does not implement the interface.
            InspireHelp.DisplayHelp((System.Windows.Forms.IWin32Window)InspireController.Instance.View, HelpAccessMethod.Menu);
        }

        public TopToolbarView ToolbarView { get; set; }

        private void ExecuteUndoHistoryMouseUpCommand(object paramter)
        {
            DataTracking.TrackData.ToolbarItemClicked("Undo (History Dropdown)");    // Track this event

            // ToolbarView must be set by the view before this command runs, because its
            // UndoHistoryButton is the popup's anchor.
            _undoRedoPopupView.PlacementTarget = ToolbarView.UndoHistoryButton;
            _undoRedoPopupView.Placement = PlacementMode.Center;
            // Center placement centres the popup on the button. Adding half its height pushes its
            // top edge just below the button's centre. ActualHeight may still be 0 before the
            // first layout, so the Opened handler corrects the offset.
            _undoRedoPopupView.VerticalOffset = _undoRedoPopupView.ActualHeight / 2 + 14;
            _undoRedoPopupView.DataContext = _undoHistoryViewModel;
			_undoRedoPopupView.PerformFocus();

            // The stack contents and text are refreshed before IsOpen is set, so the popup opens
            // showing current entries.
            _undoHistoryViewModel.UpdateUndoRedoStack();
            _undoHistoryViewModel.UpdateText();
            // The handler is subscribed on each click and removes itself on the next Opened event,
            // so it runs once per opening.
            _undoRedoPopupView.Opened += this._undoRedoPopupView_Opened;
            _undoHistoryViewModel.IsOpen = true;
        }

        void _undoRedoPopupView_Opened(object sender, EventArgs e)
        {
            _undoRedoPopupView.Opened -= this._undoRedoPopupView_Opened;
            // This recomputes the offset from the measured layout root. For example, a 200-pixel
            // root gives 116, placing the top edge 16 pixels below the button's centre.
            _undoRedoPopupView.VerticalOffset = _undoRedoPopupView.layoutRoot.ActualHeight / 2 + 16;
        }

        private void ExecuteLogoDoubleClickCommand(object paramter)
        {
            // A double-click on the logo launches the debugging tool with no tracking call and no
            // state check.
            DebuggingToolLauncher.LaunchDebuggingTool();
        }
        
        #endregion

        /// <summary>
        /// This forces every binding to re-read its property, covering sources that have no event
        /// subscribed here, such as TeleHear availability.
        /// </summary>
        public void Refresh()
        {
            OnPropertyChanged(null);
        }

        /// <summary>
        /// The fitting-formula view model receives the same director, so both stay in step.
        /// Cloud-save handling and instrument info begin using it immediately.
        /// </summary>
        public void SetDirector(FittingDirector director) 
        {
            _director = director;
            FittingFormulaViewModel.SetDirector(director);
        }

        /// <summary>
        /// After this call custom-memory events are ignored and InSessionInstrumentInfos returns an
        /// empty string.
        /// </summary>
        public void ClearDirector() 
        {
            _director = null;
            FittingFormulaViewModel.ClearDirector();
        }

        private AudioFile GetAudioFileFromName(string name)
        {
            // Looks up the "List All" category by key and returns the first file whose display
            // name matches exactly, or null if none does.
            return MediaPlayerManager.Instance.Categories["List All"].AudioFiles.FirstOrDefault(a => a.DisplayName == name);
        }

        /// <summary>
        /// Toggles whether the undo-redo buttons are visible or not.
        /// </summary>
        public void SetUndoRedoVisibile(bool visible)
        {
            // All four buttons share one visibility. Because the auto-property setters raise
            // nothing, the change becomes visible at the next undo notification, view change or
            // Refresh.
            UndoButtonIsAvailable = visible;
            UndoHistoryButtonIsAvailable = visible;
            RedoButtonIsAvailable = visible;
            RedoHistoryButtonIsAvailable = visible;
        }

        /// <summary>
        /// Toggles whether the fitting formula buttons are visible.
        /// </summary>
        public void SetFittingFormulaVisible(bool visible, bool doAsync)
        {
            // The asynchronous path queues the update at Background priority on the calling
            // thread's dispatcher, so it runs after pending input and rendering work. The null
            // check is repeated inside the lambda because it runs later.
            if (doAsync == true)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        if (FittingFormulaViewModel != null)
                        {
                            FittingFormulaViewModel.SetVisible(visible);
                        }
                    }),
                    DispatcherPriority.Background, null);
            }
            else
            {
                if (FittingFormulaViewModel != null)
                {
                    FittingFormulaViewModel.SetVisible(visible);
                }
            }
        }

        /// <summary>
        /// Both drop-down helpers delegate directly to the fitting-formula view model. Callers can
        /// check CanFittingFormulaDropDownBeShown before calling ShowFittingFormulaDropDown.
        /// </summary>
        public bool CanFittingFormulaDropDownBeShown()
        {
            return FittingFormulaViewModel.CanDropDownBeShown();
        }

        public void ShowFittingFormulaDropDown()
        {
            FittingFormulaViewModel.ShowDropDown();
        }
        
        /// <summary>
        /// Toggles whether the cloud save button is visible or not.
        /// </summary>
        public void SetCloudSaveVisible(bool visible)
        {
            // This goes through the property setter, so a real change raises a notification. A
            // later custom-memory event can override the value unless a cloud fitting is active.
            IsCloudSaveAvailable = visible;
        }
        
    }
}
