using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard;
using Zenrovio.Inspire.GlobalViews.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.WPFMessageBox;
using Zenrovio.Inspire.Main.Dialogs;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Framework;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Application = System.Windows.Application;
using Brushes = System.Windows.Media.Brushes;
using MessageBox = System.Windows.MessageBox;
using DialogResult = System.Windows.Forms.DialogResult;
using Thread = System.Threading.Thread;
using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// This class controls the SubjectiveSpaceWizard dialog which sets up the Subjective Space service.
    ///
    /// - call the ctor
    /// - set the "ConnectedRemoteName" property
    /// - call the "Show()" method
    /// </summary>
    public class SubjectiveSpacePanelDirector : FittingDirector, ISubjectiveSpaceService, ISubjectiveSpaceSoundService, ISubjectiveSpaceCalibrationService, ISubjectiveSpaceWizardManager
    {
        #region Private Member Data

        /// <summary>
        /// MEF Container for the Wizard States
        /// </summary>
        private CompositionContainer _container;

        /// <summary>
        /// View Model
        /// </summary>
        private SubjectiveSpaceViewModelContext _viewModel;

        /// <summary>
        /// List of WIzard States
        /// </summary>
        private List<ISubjectiveSpaceWizardState> _wizardStates;

        /// <summary>
        /// Current State
        /// </summary>
        private ISubjectiveSpaceWizardState _currentState;

        /// <summary>
        /// Service provider for the Left hearing aid
        /// </summary>
        private DataContextServiceProvider _LeftServiceProvider;

        /// <summary>
        /// Service provider for the Right hearing aid
        /// </summary>
        private DataContextServiceProvider _RightServiceProvider;

        /// <summary>
        /// DataContext for the Wizard -- keep it alive with a member variable.
        /// </summary>
        private SubjectiveSpaceDataContext _subjectiveSpaceDataContext;

        /// <summary>
        /// Selected memory label
        /// </summary>
        private string _selectedMemoryLabel;

        /// <summary>
        /// Just Cancelled For Memory
        /// </summary>
        private bool _justCancelledForMemory = false;

        /// <summary>
        /// Currently playing Audio File ID (substitution for checking isPlaying)
        /// </summary>
        private string _currentlyPlayingAudioFileID;
        #endregion

        #region public Member Data

        private WPFFittingDialog ParentForm
        {
            get;
            set;
        }

        /// <summary>
        /// What side(s) are supported for Subjective Space for this session.
        /// </summary>
        public SideHelper SubjectiveSpaceValidSides
        {
            get;
            private set;
        }

        #endregion public Member Data

        /// <summary>
        /// Stores the previous configuration of the hearing aid(s) so that they can
        /// be restored when the Subjective Space wizard finishes.
        /// </summary>
        private Dictionary<Side, HearingAidStateMemento> _hearingAidStatesToRestore = new Dictionary<Side, HearingAidStateMemento>(2);

        /// <summary>
        /// Selected Remote Index
        /// </summary>
        private int _selectedRemoteIndex = -1;

        /// <summary>
        /// Selected Memory Index
        /// </summary>
        private int _selectedMemoryIndex = -1;

        /// <summary>
        /// List of indices of memories which have ever been saved at any time during this sound point session.
        /// This will not track any earlier changes that were made during any previous sound point sessions!
        /// </summary>
        private List<int> _savedIndices = new List<int>();

        /// <summary>
        /// Memory Index of the program just saved during this wizard session.
        /// </summary>
        private int _justSavedForMemory = -1;

        /// <summary>
        /// Constructs a new instance of the <see cref="SubjectiveSpacePanelDirector"/> class.
        /// </summary>
        /// <param name="parentForm">Parent form.</param>
        /// <param name="fittingViewType">Wpf View Type String</param>
        public SubjectiveSpacePanelDirector(WPFFittingDialog parentForm, FittingViewType fittingViewType) : base(parentForm)
        {
            ParentForm = parentForm;

            // Need to capture key presses at the dialog level so the ISubjectiveSpaceWizardState objects can respond to them.
            ParentForm.PreviewKeyDown += OnPreviewKeyDown;
            ((Window) ParentForm).Closing += OnDialogClosing;

            // When bringing up subjective space, we will want to make sure
            // the media player is stop just for a fresh start
            MediaPlayerManager.Instance.Stop();

            DetermineValidSides();
            // This must run after DetermineValidSides, since it only loops over the supported
            // sides. It must also run before the data context is built, so the mute and link state
            // saved for restoring is the one from before the session.
            MuteAndUnlinkMemories();
            // CreateSubjectiveSpaceDataContext reads _viewModel, so the view model has to exist
            // first.
            CreateViewModel();
            // The data context is kept in a field so it stays alive for the whole session. Dispose
            // deactivates it and clears the field.
            _subjectiveSpaceDataContext = CreateSubjectiveSpaceDataContext();

            // Set up for MEF container for the states
            _container = Controller.CreateFittingChildContainer();

            // States need this object...
            _container.ComposeExportedValue(this as ISubjectiveSpaceWizardManager);

            // The states are built last because the MEF container must already hold this object as
            // ISubjectiveSpaceWizardManager, and their views read the view model and data context
            // created above. Any state not exported through the container cannot be reached by
            // TransitionToState.
            CreateAllWizardStates();
        }

        /// <summary>
        /// Makes the dialog visible.
        /// </summary>
        public override void Show()
        {
            if (IsShowing == false)
            {
                InitializeDirector();
                // The static field state decides the first screen. While it holds "p" the wizard
                // opens on memory selection; any other value opens on the iPad search state.
                if (state == "p")
                {
                    TransitionToState<SelectMemoryState>();
                }

                else
                {
                    TransitionToState<SearchingForiPadState>();

                }
                // A missing or differently typed active controller throws a NullReferenceException
                // or an InvalidCastException. That is swallowed, so auto-centering simply stays as
                // it was.
                try
                {
                    InspireFittingController controller = ((NavigationController) AppController.Instance).ActiveController as InspireFittingController;
                    controller.IsGraphAutoCenteringSuspended = true;
                }
                catch
                {
                }
                
                // we'd like to add event handler while subjective space is running specifically for the volume changed event
                MediaPlayerManager.Instance.PropertyChanged += MediaPlayerManager_PropertyChanged;
            }
            base.Show();
        }

        public override void Hide()
        {
            if (IsShowing)
            {
                // we don't need to send volume changes back to contained VM anymore
                MediaPlayerManager.Instance.PropertyChanged -= MediaPlayerManager_PropertyChanged;
            }

            base.Hide();
        }

        private void MediaPlayerManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(MediaPlayerManager.Volume))
            {
                VolumeChangedCallback?.Invoke(MediaPlayerManager.Instance.Volume);
            }
        }


        #region IDisposable

        /// <summary>
        /// When "Dispose" is called, restore any default states that might have been changed during Subjective Space.
        /// </summary>
        public override void Dispose()
        {
            // The base class is disposed first. After that the data context is turned off, and
            // then the saved aid state is written back.
            base.Dispose();

            // Disconnect event handlers from the main data context.

            _subjectiveSpaceDataContext.IsActive = false;
            _subjectiveSpaceDataContext.Dispose();
            _subjectiveSpaceDataContext = null;

            // Disconnect event handlers from the provider contexts.

            if (SubjectiveSpaceValidSides.IsSideIncluded(Side.Left) && _LeftServiceProvider != null)
            {
                _LeftServiceProvider.IsActive = false;
                _LeftServiceProvider = null;
            }

            if (SubjectiveSpaceValidSides.IsSideIncluded(Side.Right) && _RightServiceProvider != null)
            {
                _RightServiceProvider.IsActive = false;
                _RightServiceProvider = null;
            }

            // This should always be done regardless of whether they opted to use the earpiece positions
            // or not because mute and any linked memories are always cleared at the starting point.

            RestoreMuteAndLinkedMemories();

            _wizardStates = null;
            _currentState = null;

            if (_container != null)
            {
                _container.Dispose();
                _container = null;
            }
            // This undoes the suspension set in Show. Failures are swallowed for the same reasons
            // as there.
            try
            {
                InspireFittingController controller = ((NavigationController)AppController.Instance).ActiveController as InspireFittingController;
                controller.IsGraphAutoCenteringSuspended = false;
            }
            catch
            {
            }
        }

        #endregion IDisposable

        /// <summary>
        /// Construct the viewModel -- don't forget to call the "Dispose" method when done with this so
        /// the aid won't continue to attempt wireless adjustment from this dialog after it goes away.
        /// </summary>
        private void CreateViewModel()
        {
            _viewModel = new SubjectiveSpaceViewModelContext();

            // If a side is not valid for Subjective Space, it gets a dummy instrument with no
            // physical device attached. Memory changes made by the data context then never reach a
            // real aid on that side.
            _viewModel.LeftInstrument = SubjectiveSpaceValidSides.DoesSideIntersect(Side.Left) ? Controller.Model.FittingDataManager.GetInstrument(Side.Left) : CreateDummyFittingInstrument(Side.Left);
            _viewModel.RightInstrument = SubjectiveSpaceValidSides.DoesSideIntersect(Side.Right) ? Controller.Model.FittingDataManager.GetInstrument(Side.Right) : CreateDummyFittingInstrument(Side.Right);
        }

        /// <summary>
        /// Creates all wizard states exported through the MEF container.
        /// </summary>
        private void CreateAllWizardStates()
        {
            _wizardStates = new List<ISubjectiveSpaceWizardState>(_container.GetExportedValues<ISubjectiveSpaceWizardState>());
        }


        /// <summary>
        /// Builds one throwaway child container per side, each seeded with its own Side value, so
        /// every graph view model and service provider is composed for its own side. The containers
        /// are disposed on exit; the exported objects are kept.
        /// </summary>
        private SubjectiveSpaceDataContext CreateSubjectiveSpaceDataContext()
        {
            SubjectiveSpaceDataContext viewModel;

            SubjectiveSpaceGraphViewModel rightGraphViewModel = null;
            SubjectiveSpaceGraphViewModel leftGraphViewModel = null;

            // Build an inner IoC container off of the parent's IoC container in order to pick up those getting
            // composed through the parent.

            using (CompositionContainer rightFittingChildContainer = Controller.CreateFittingChildContainer())
            using (CompositionContainer leftFittingChildContainer = Controller.CreateFittingChildContainer())
            {
                rightFittingChildContainer.ComposeExportedValue(Side.Right);
                leftFittingChildContainer.ComposeExportedValue(Side.Left);

                // This is used to simulate current side changes on the graphs, so it is really a singleton for this dialog.

                _viewModel.CurrentSideProvider = rightFittingChildContainer.GetExportedValue<ICurrentSideProvider>();
                // The data context reads the cloud fitting service when it is constructed below.
                _viewModel.CloudFitting = rightFittingChildContainer.GetExportedValue<DataContextServiceProvider>();

                viewModel = new SubjectiveSpaceDataContext(
                        Convert.ToDouble(MachineConfigurationData.Instance.SubjectiveSpaceVolumeLevel, CultureInfo.InvariantCulture),
                        this as ISubjectiveSpaceService,
                        this as ISubjectiveSpaceSoundService,
                        this as ISubjectiveSpaceCalibrationService,
                        _viewModel,
                        Dispatcher.CurrentDispatcher);

                // The subjective space curve provider is shared among all graphs and sides.

                rightFittingChildContainer.ComposeExportedValue<ISubjectiveSpaceCurveProvider>(viewModel);
                leftFittingChildContainer.ComposeExportedValue<ISubjectiveSpaceCurveProvider>(viewModel);

                // Only grab the one(s) needed...

                if (Controller.FittingModel.SupportedSide.IsSideIncluded(Side.Right))
                {
                    rightGraphViewModel = rightFittingChildContainer.GetExportedValue<SubjectiveSpaceGraphViewModel>();
                    _RightServiceProvider = rightFittingChildContainer.GetExportedValue<DataContextServiceProvider>();
                    rightGraphViewModel.CurrentGraphTypeProvider = new DummyCurrentGraphTypeProvider();
                }

                if (Controller.FittingModel.SupportedSide.IsSideIncluded(Side.Left))
                {
                    leftGraphViewModel = leftFittingChildContainer.GetExportedValue<SubjectiveSpaceGraphViewModel>();
                    _LeftServiceProvider = leftFittingChildContainer.GetExportedValue<DataContextServiceProvider>();
                    leftGraphViewModel.CurrentGraphTypeProvider = new DummyCurrentGraphTypeProvider();
                }
            }

            // Link the other graph view models and make them active if the sides we just composed have been validated to be supportable.

            if (leftGraphViewModel != null && rightGraphViewModel != null)
            {
                rightGraphViewModel.OtherGraphViewModel = leftGraphViewModel;
                leftGraphViewModel.OtherGraphViewModel = rightGraphViewModel;
            }

            // This assumes every valid side was also a supported side above; otherwise the
            // provider is null here.
            if (SubjectiveSpaceValidSides.IsSideIncluded(Side.Left))
            {
                _LeftServiceProvider.IsActive = true;
            }

            if (SubjectiveSpaceValidSides.IsSideIncluded(Side.Right))
            {
                _RightServiceProvider.IsActive = true;
            }

            viewModel.RightGraphViewModel = rightGraphViewModel;
            viewModel.LeftGraphViewModel = leftGraphViewModel;

            // For a two-sided session a single-side selection is widened to Both, so adjustments
            // apply to both graphs.
            if (viewModel.SupportedSide == Side.Both)
            {
                if (Controller.Model.CurrentSide == Side.Left || Controller.Model.CurrentSide == Side.Right)
                {
                    Controller.Model.CurrentSide = Side.Both;
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Gets the wizard state object associated with the wizard state type
        /// specified.
        /// </summary>
        /// <param name="stateType"></param>
        /// <returns>the wizard state object</returns>
        private ISubjectiveSpaceWizardState GetWizardStateObject(Type stateType)
        {
            // The first state assignable to the type wins. A base type therefore matches whichever
            // derived state was exported first.
            foreach (ISubjectiveSpaceWizardState stateObject in _wizardStates)
            {
                if (stateType.IsInstanceOfType(stateObject))
                {
                    return stateObject;
                }
            }
            // Thrown when no exported state matches the requested type.
            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unknown Subjective Space Wizard State."));
        }

        /// <summary>
        /// Transitions the wizard to the state specified by the state type T provided.  Raises an exception
        /// if the wizard doesn't know about the state type specified.
        /// </summary>
        /// <typeparam name="T">the state type to transition to</typeparam>
        public void TransitionToState<T>() where T : ISubjectiveSpaceWizardState
        {
            // Transition to the target state.

            ISubjectiveSpaceWizardState nextState = GetWizardStateObject(typeof(T));

            // Remember the previous state so it has a chance to play an epilogue.

            ISubjectiveSpaceWizardState prevState = _currentState;

            // Deactivate (e.g., pause timers, turn off special key monitoring) on the previous state.

            if (prevState != null) prevState.Deactivate();

            // Assume the next state.

            _currentState = nextState;

            // Activate the state.

            FrameworkElement contentArea = _currentState.Activate(prevState);

            ((WPFDialog) Dialog).Content = contentArea;
        }

        #region ISubjectiveSpaceService methods

        /// <summary>
        /// Called by Wizard State ScoreSoundPoint UI to get a handle to the Parent Dialog to be used as an anchor for dialogs (e.g., warn of no detected hearing aids)
        /// IMPORTANT: Once created, placing any member variables on this object will cause
        ///            errors due to cross threading.
        /// </summary>
        /// <returns>a handle to the WPFDialog</returns>
        public TopMostDialog GetParent()
        {
            return ParentForm;
        }

        /// <summary>
        /// Called by Wizard State ScoreSoundPoint UI to close when the user chooses keep the memory selection
        /// </summary>
        public void SaveFavoriteAndCloseParentForm()
        {
            ParentForm.Close();
        }

        /// <summary>
        /// Called by Wizard State ScoreSoundPoint UI to display a dialog that gives the user the choice between selecting the
        /// memory they just looked at as the program they want as their favorite or to try again
        /// </summary>
        /// <returns>dialog result ie. (Yes or No)</returns>
        public DialogResult DisplayChooseAsFavoriteDlg()
        {
            var chooseAsFavoriteDlg = new WPFDialog
            {
                Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InfoSSDialog_KeepMemory_Title),
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                RequiresForceClose = true,
                ShowSystemMenu = false,
                Content = new WPFMessageBoxView()
            };

            // The translated message must keep a {0} placeholder for the memory label, or
            // string.Format will throw.
            var wpfMsgBoxViewModel = new WPFMessageBoxViewModel
            {
                Result = DialogResult.None,
                MessageText = string.Format(CultureInfo.InvariantCulture,
                                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.InfoSSDialog_KeepMemory_MsgText),
                                            SelectedMemoryLabel),

                // cont. Iff changing the strings above ^; remember to update the index that corresponds to the appropriate parameter

                ButtonList = new List<WPFMessageBoxButton>
                                 {
                                     new WPFMessageBoxButton
                                         {
                                             ButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InfoSSDialog_KeepMemory_IWantThisMemory),
                                             ButtonReturnValue = DialogResult.Yes,
                                             IsDefault = true,
                                             ButtonAutomationId = "Button_Yes"
                                         },
                                     new WPFMessageBoxButton
                                         {
                                             ButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.InfoSSDialog_KeepMemory_ScoreSomeOthers),
                                             ButtonReturnValue = DialogResult.No,
                                            ButtonAutomationId = "Button_No"
                                         }
                                 },
                WPFMessageBoxIcon = MessageBoxImage.None
            };

            // The dialog has RequiresForceClose set, so a normal close is refused. The command
            // must call ForceClose to end ShowDialog.
            wpfMsgBoxViewModel.CloseCommandExecuted += delegate (object s,
                                                       EventArgs e)
            {
                chooseAsFavoriteDlg.ForceClose();
            };

            chooseAsFavoriteDlg.DataContext = wpfMsgBoxViewModel;
            chooseAsFavoriteDlg.ShowDialog();

            // This stays None if the dialog closes without a button being pressed.
            return (DialogResult)((WPFMessageBoxViewModel)chooseAsFavoriteDlg.DataContext).Result;
        }

        /// <summary>
        /// Close the sound point dialog - may not be used
        /// </summary>
        public void CloseSoundPointWizardDialog()
        {
            DeactivateDataContextAndDisconnectRemote();

            ParentForm.Close();
        }

        /// <summary>
        /// Gets the subjective space data context.
        /// </summary>
        /// <returns>subjective space data context</returns>
        public SubjectiveSpaceDataContext GetSubjectiveSpaceDataContext()
        {
            return _subjectiveSpaceDataContext;
        }

        /// <summary>
        /// Launch Splash Screen Exe to be used while Loading SoundPoint
        /// </summary>
        /// <returns>Process started by executing Splash Screen</returns>
        public Process LaunchSplashScreen()
        {
            // Write the title and message for the splash screen exe to pick up.

            try
            {
                // The splash executable picks up the title and message from this file. Writing it
                // can fail, and the splash still starts.
                using (FileStream fs = File.Create(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Zenrovio Laboratories\InspireOS" + @"\SplashScreenStrings.txt")))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(UITranslator.GetString("SoundSpace_WaitSplashScreen_Title"));
                        sw.WriteLine(UITranslator.GetString("SoundSpace_WaitSplashScreen_Message"));
                        sw.Close();
                    }
                }
            }
            catch (Exception)
            {
                Logger.LogDebugEntry("It is O.K. if this gets eaten because it is a message pump to the other side of the splash screen for SoundSpace and is non-vital to app functioning");
            }

            string splashExeName = Path.Combine(AppSettings.ConfigPath, "Zenrovio.Inspire.Framework.WaitSplashScreen.exe");

            ProcessStartInfo psi = new ProcessStartInfo(splashExeName);
            psi.WindowStyle = ProcessWindowStyle.Normal;
            // The theme name is quoted so that names containing spaces reach the splash as one
            // argument.
            psi.Arguments =
               string.Format(CultureInfo.InvariantCulture, "\"{0}\"", ThemeDataManager.Instance.ThemeBaseName);

            // The caller owns the returned process and must end it when loading is done.
            return Process.Start(psi);
        }

        /// <summary>
        /// Gets the instruments object as a GenericPair to the ISubjectiveSpaceService user
        /// </summary>
        /// <returns>instruments as a generic pair object</returns>
        public GenericPair<FittingInstrument> GetInstruments()
        {
            return new GenericPair<FittingInstrument>(State.LeftFittingInstrument, State.RightFittingInstrument);
        }

        /// <summary>
        /// Gets the valid side var to the ISubjectiveSpaceService user
        /// </summary>
        /// <returns>valid side enum</returns>
        public Side GetValidSide()
        {
            return SubjectiveSpaceValidSides.Side;
        }

        #region Selected remote, memory information

        public int SelectedRemoteIndex
        {
            get { return _selectedRemoteIndex; }
            set { _selectedRemoteIndex = value; }
        }

        public int SelectedMemoryIndex
        {
            get { return _selectedMemoryIndex; }
            set { _selectedMemoryIndex = value; }
        }

        public string SelectedMemoryLabel
        {
            get { return _selectedMemoryLabel; }
            set { _selectedMemoryLabel = value; }
        }

        /// <summary>
        /// Records the memory index once in the saved list. Setting JustSavedMemoryIndex also
        /// clears the just-cancelled flag.
        /// </summary>
        public void SetJustSavedMemoryIndex(int idx)
        {
            if (!_savedIndices.Contains(idx))
            {
                _savedIndices.Add(idx);
            }

            JustSavedMemoryIndex = idx;
        }

        public void AddSavedMemoryIndex(int idx)
        {
            if (!_savedIndices.Contains(idx))
            {
                _savedIndices.Add(idx);
            }
        }

        /// <summary>
        /// This returns the live list, not a copy, so changes made by callers affect this session's
        /// record.
        /// </summary>
        public List<int> GetSavedMemoryIndices()
        {
            return _savedIndices;
        }

        public bool JustCancelledForMemory
        {
            get
            {
                return _justCancelledForMemory;
            }

            set
            {
                _justCancelledForMemory = value;

                // Setting this to true clears the saved index. Setting it to false leaves the
                // index alone.
                if (value)
                {
                    // One or the other, but never both.

                    _justSavedForMemory = -1;
                }
            }
        }

        public int JustSavedMemoryIndex
        {
            get
            {
                return _justSavedForMemory;
            }

            set
            {
                _justSavedForMemory = value;

                // Any index other than -1 clears the cancelled flag. Setting -1 leaves that flag
                // unchanged.
                if (value != -1)
                {
                    // One or the other, but never both.

                    _justCancelledForMemory = false;
                }
            }
        }

        public bool CopyToAllHasOccurred { get; set; }

        public int IdxCopyToAllSourceMemory { get; set; }

        #endregion Selected remote, memory information

        #region IBinauralSpacePanelService members

        public string ConnectedRemoteName { get; set; }

        #endregion

        #region ISubjectiveSpaceWizardManager methods

        public bool IsTinnitusSoundPoint
        {
            get
            {
                return IsTinnitus;
            }

            set
            {
                IsTinnitus = value;
            }
        }
        /// <summary>
        /// This is static, so the tinnitus mode carries over to every director instance until it is
        /// reset. DetermineValidSides reads it during construction.
        /// </summary>
        public static bool IsTinnitus { set; get; }

        #endregion

        /// <summary>
        /// Figure out what sides are supported for Subjective Space for this fitting session.
        /// </summary>
        private void DetermineValidSides()
        {
            // Populate the Side State

            SubjectiveSpaceValidSides = new SideHelper();
            foreach (Side side in new SideHelper(Controller.Model.SupportedSide).SingleSideIterator)
            {
                var fittingInstrument = Controller.Model.FittingDataManager.GetInstrument(side);
                // Tinnitus sessions require a different feature than regular sessions, so a side
                // can be valid in one mode and not in the other.
                AudiologyFeature requiredSSAudiologyFeature = this.IsTinnitusSoundPoint? AudiologyFeature.SoundPointTinnitus : AudiologyFeature.SoundPoint;
                if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(requiredSSAudiologyFeature))
                {
                    SubjectiveSpaceValidSides.Add(fittingInstrument.Side);
                }
            }
        }

        /// <summary>
        /// Mutes and unlinks all memories, saving the previous state off so that the dialog can put back the aid(s) the way
        /// they were when the dialog completes.
        /// </summary>
        private void MuteAndUnlinkMemories()
        {
            foreach (Side side in SubjectiveSpaceValidSides.SingleSideIterator)
            {
                FittingInstrument fitInst = Controller.Model.FittingDataManager.GetInstrument(side);

                // Dictionary.Add throws on a duplicate side. This relies on the iterator yielding
                // each single side only once and on this being called only once.
                _hearingAidStatesToRestore.Add(
                    side,
                    new HearingAidStateMemento
                    {
                        Muted = fitInst.MuteSideManager.MuteActive,
                        LinkedMemoryIndices = fitInst.Instrument.Memories.LinkedMemories.Select(memory => memory.MemoryIndex).ToArray()
                    }
                );

                fitInst.MuteSideManager.SetMuteState(false, true);

                fitInst.Instrument.Memories.LinkedMemories.Clear();
            }

        }

        /// <summary>
        /// Restores mute and linked memories to a state indicated that was saved off when the dialog initialized.
        /// </summary>
        private void RestoreMuteAndLinkedMemories()
        {
            // Only the sides that were muted and unlinked at startup are restored. For each one,
            // the mute state is set first and then the saved links are added back.
            foreach (Side side in _hearingAidStatesToRestore.Keys)
            {
                FittingInstrument fitInst = Controller.Model.FittingDataManager.GetInstrument(side);
                HearingAidStateMemento hearingAidStateMemento = _hearingAidStatesToRestore[side];

                // This will reinstate the original mute setting.

                fitInst.MuteSideManager.SetMuteState(hearingAidStateMemento.Muted, true);

                foreach (int memoryIndex in hearingAidStateMemento.LinkedMemoryIndices)
                {
                    // Links are added back in their saved order. This assumes the list is still
                    // empty from startup; any links added during the session are kept, not
                    // replaced.
                    fitInst.Instrument.Memories.LinkedMemories.Add(fitInst.Instrument.GetMemory(memoryIndex));
                }
            }
        }

        /// <summary>
        /// Handler to capture key presses so the current wizard state can respond to them, because that can only
        /// happen at the dialog level.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">key press parameters</param>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // This assumes a state is always current. A key press before the first
            // TransitionToState would throw.
            _currentState.OnKeypress(
                e.Key,
                ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control),
                ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift));
        }

        /// <summary>
        /// Handler to capture attempts to close the dialog by the done tick or the OS close button so the wizard has
        /// a chance to respond.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">cancel events parameters.</param>
        private void OnDialogClosing(object sender, CancelEventArgs e)
        {
            // The other data context service providers used during the SelectMemoryState will get terminated when either complete
            // because their responsibility is done at that point, but this one is active for the entire process, so it must be
            // done here when they decide to close the dialog without actually scoring a memory.

            if (typeof(SelectMemoryState).IsInstanceOfType(_currentState))
            {
                DeactivateDataContextAndDisconnectRemote();
            }

            // Ask the current state whether closing should be cancelled.

            bool continueClosing;
            _currentState.OnDialogCloseAttempted(out continueClosing);
            // The out value is passed straight to e.Cancel, so a true from the state stops the
            // dialog from closing.
            e.Cancel = continueClosing;
        }

        /// <summary>
        /// Deactivates the data context and disconnects from the remote so it no longer broadcasts adjustments
        /// while the dialog is open.
        /// </summary>
        private void DeactivateDataContextAndDisconnectRemote()
        {
            // Deactivate the data context.

            _subjectiveSpaceDataContext.Deactivate(true);

            // Disconnect - no longer use remote control to adjust the aid.

            _subjectiveSpaceDataContext.DisconnectRemote();
        }

        /// <summary>
        /// It is possible for the dialog to open with only one side selected, but they might want to run
        /// Sound Space on one side that wasn't active when the dialog was open.  Go create a dummy
        /// FittingInstrument with a virtual instrument so the one connected to the remote can be
        /// associated correctly so when the data context makes memory changes, the ones not attached
        /// can be virtual, so it doesn't try to make memory changes on real instruments.
        /// </summary>
        /// <param name="side">side indicating which of the instrument(s) is absent.</param>
        /// <returns>a dummy fitting instrument.</returns>
        private FittingInstrument CreateDummyFittingInstrument(Side side)
        {
            // Borrows the real side's target manager and comm services, but the instrument itself
            // stays virtual, so adjustments do not reach a physical aid.
            return new FittingInstrument(
                 side,
                 Controller.Model.FittingDataManager.GetInstrument(side).ModelAndTargetParameters.TargetManager,
                 Controller.Model.FittingDataManager.CommServices,
                 null,
                 AppController.Instance.BeginInvoke);
        }

       
        /// <summary>
        /// Restore hearing aids to their previous state in SubjectiveSpace
        /// </summary>
        public void RestoreTCValues()
        {
            // Tinnitus sessions never change time constants, so there is nothing to restore.
            if (!IsTinnitusSoundPoint)
            {
                Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.RestoreAidFromSubjectiveSpaceTimeConstants();
            }
        }

        /// <summary>
        /// Read RAM blocks from hearing aids on successful end of SubjectiveSpace sound point
        /// </summary>
        public void DoSoundPointMemoryRead()
        {
            Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.ReadRAMMemoryBlocksForSoundPoint(IsTinnitusSoundPoint);
        }

        /// <summary>
        /// Set hearing aids to the altered SubjectiveSpace time constant setting
        /// </summary>
        public void SetTimeConstantsToAlteredSubjectiveSpaceSettings()
        {
            if (!IsTinnitusSoundPoint)
            {
                Side side = this.SubjectiveSpaceValidSides.Side;
                // For two-sided sessions the right aid's current memory index is sent. This
                // assumes both sides are on the same memory.
                side = side == Side.Both ? Side.Right : side;
                Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.SetAidToSubjectiveSpaceTimeConstants(Controller.Model.FittingDataManager.GetInstrument(side).CurrentMemoryIndex);
            }
        }
        /// <summary>
        /// Only in tinnitus mode: fitting-data change events are ignored for every valid side until
        /// ResumeInstrumentWritesForTinnitus is called. Calls must be paired.
        /// </summary>
        public void SuspendInstrumentWritesForTinnitus()
        {
            if (IsTinnitusSoundPoint)
            {
                foreach (Side side in SubjectiveSpaceValidSides.SingleSideIterator)
                {
                    Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.GetInstrumentConnectionData(side).IgnoreFittingDataChangedEvent = true;
                }
            }
        }

        public void ResumeInstrumentWritesForTinnitus()
        {
            if (IsTinnitusSoundPoint)
            {
                foreach (Side side in SubjectiveSpaceValidSides.SingleSideIterator)
                {
                    Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.GetInstrumentConnectionData(side).IgnoreFittingDataChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Activate SubjectiveSpace Program for hearing aids
        /// </summary>
        public void InitiateProgramForActiveSides()
        {

            // Passing true starts the regular program; passing false, as in
            // InitiateInterpolatorProgramForActiveSides, starts the interpolator variant.
            if (!IsTinnitusSoundPoint)
            {
                Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.InitiateSubjectiveSpaceProgramForActiveSides(true);
            }
            else
            {
                Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.InitiateSubjectiveSpaceTinnitusProgramForActiveSides(true);
            }
        }

        public void InitiateInterpolatorProgramForActiveSides() 
        {
            if (!IsTinnitusSoundPoint)
            {
                Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.InitiateSubjectiveSpaceProgramForActiveSides(false);
            }
            else
            {
                Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.InitiateSubjectiveSpaceTinnitusProgramForActiveSides(false);
            }
        }

        /// <summary>
        /// This is static and public, so it is shared by all instances and decides the first state
        /// in Show.
        /// </summary>
        public static string state = "p";

        /// <summary>
        /// The Locale used to play the Introduction Audio file
        /// </summary>
        public string Locale => Zenrovio.Translation.TranslationManager.Locale; 
        public void SetSoundLevel(double level)
        {
            // Level is in the 0 to 1 range. It is saved with the invariant culture so the
            // constructor can parse it back.
            MachineConfigurationData.Instance.SubjectiveSpaceVolumeLevel = Convert.ToString(level, CultureInfo.InvariantCulture);
            MediaPlayerManager.Instance.Volume = GetVolumeFromLevel(level);
        }

        public int GetVolumeFromLevel(double level)
        {
            // Casting to int truncates rather than rounds: a level of 0.756 gives a volume of 75.
            // GetLevelFromVolume then turns 75 back into 0.75.
            return (int)(level * 100.0);
        }
        public double GetLevelFromVolume(int volume)
        {
            return (double)volume / 100.0;
        }

        public void Play(string audioFileID)
        {
            // this is useful as we don't want to call stop on an already stopped media player...
            if (audioFileID != this._currentlyPlayingAudioFileID)
            {
                this.Stop();
            }

            MediaPlayerManager.Instance.PlayFromSoundPoint(audioFileID);
            this._currentlyPlayingAudioFileID = audioFileID;
        }

        public void Pause()
        {
            MediaPlayerManager.Instance.Pause();
        }

        public void Stop()
        {
            // This where we clear the tracking variable
            this._currentlyPlayingAudioFileID = string.Empty;

            MediaPlayerManager.Instance.Stop();
        }

        public ObservableCollection<IMediaPlayerAudioFileDisplayItem> AllAudioFiles => MediaPlayerManager.Instance.SoundPointAudioFiles;

        public Action<int> VolumeChangedCallback { get; set; }
        #endregion

        #region Inspire GA

        public bool IsFittingSimulated
        {
            get
            {
                // This is true when either side has an instrument whose source is Simulated.
                return (((Controller.FittingModel.FittingDataManager.GetInstrument(Side.Left).Instrument != null) &&
                        (Controller.FittingModel.FittingDataManager.GetInstrument(Side.Left).Source ==
                         FittingInstrumentSource.ChosenFromSimulation)) ||
                        ((Controller.FittingModel.FittingDataManager.GetInstrument(Side.Right).Instrument != null) &&
                        (Controller.FittingModel.FittingDataManager.GetInstrument(Side.Right).Source ==
                         FittingInstrumentSource.ChosenFromSimulation)));
            }
        }

        void RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
        {
            if (RealTimeDataAvailable != null)
            {
                RealTimeDataAvailable(this, new EventArgs());
            }
        }

        /// <summary>
        /// Fast time constants are set on every supported side except in calibration mode.
        /// Real-time calibration sampling starts only for instruments that are not simulated.
        /// </summary>
        public void StartRealTime(Inspire.FittingViews.WPF.SubjectiveSpaceRealTimeMode realTimeMode)
        {
            Controller.Model.FittingDataManager.RealTimeManager.RealTimeDataAvailable += RealTimeManager_RealTimeDataAvailable;

            foreach (Side side in new SideHelper(Controller.Model.SupportedSide).SingleSideIterator)
            {
                if (realTimeMode != SubjectiveSpaceRealTimeMode.BeforeSpaceStarted)
                {
                    Controller.CommServices.GetInterface<ITimeConstantsServices>().SetAidToFastTimeConstants(side);
                }

                if (Controller.Model.FittingDataManager.GetInstrument(side).Source != FittingInstrumentSource.ChosenFromSimulation)
                {
                    Controller.Model.FittingDataManager.RealTimeManager.StartRealTimeForSoundCalibration(side);
                }
            }
        }

        public void StopRealTime()
        {
            Controller.Model.FittingDataManager.RealTimeManager.RealTimeDataAvailable -= RealTimeManager_RealTimeDataAvailable;

            foreach (Side side in new SideHelper(Controller.Model.SupportedSide).SingleSideIterator)
            {
                // Original time constants are restored on every side, even when calibration mode
                // never changed them.
                Controller.CommServices.GetInterface<ITimeConstantsServices>().RestoreAidToOriginalTimeConstants(side);

                if (Controller.Model.FittingDataManager.GetInstrument(side).Source != FittingInstrumentSource.ChosenFromSimulation)
                {
                    Controller.Model.FittingDataManager.RealTimeManager.StopRealTimeForSoundCalibration(side);
                }
            }
        }

        public event EventHandler RealTimeDataAvailable;
        #endregion
        public double GetLastReportedInputLevel(Side side)
        {
            if (Controller.FittingModel.FittingDataManager.RealTimeManager != null)
            {
                IRealTimeData data = Controller.FittingModel.FittingDataManager.RealTimeManager.GetLastReadDataPoints(side);
                if (data != null)
                {
                    return data.InputLevelInDbSpl;
                }
            }
            // Returns 0 when there is no real-time manager or no reading yet, so 0 cannot be told
            // apart from a real 0 dB SPL reading.
            return 0;
        }
    }
}
