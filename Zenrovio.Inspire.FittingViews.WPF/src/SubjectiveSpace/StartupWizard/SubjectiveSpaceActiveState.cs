/*
 * Wizard state for the working sound-point session. Activate sets the starting sound level, builds
 * the SubjectiveSpacePanel on the shared data context, launches the splash screen, sizes the
 * context from the surface, and overlays the remote monitor panel when a remote is connected.
 * Three paths lead on to SelectMemoryState: the remote monitor's save, its cancel, or a dialog
 * close attempt made without a remote. Deactivate keeps the sound level for next time, saves or
 * discards the data according to _saveSoundPointData, and records the outcome on the wizard
 * manager for SelectMemoryState.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ISubjectiveSpaceWizardState))]
    public class SubjectiveSpaceActiveState : ISubjectiveSpaceWizardState
    {
        /// <summary>
        /// Static, so the last non-tinnitus level carries over across instances; it starts at 0.1
        /// and is overwritten by each non-tinnitus Deactivate.
        /// </summary>
        public static double _soundLevelForSoundPointAmplification = 0.1;

        private SubjectiveSpacePanel _subjectiveSpacePanel = null;
        private SubjectiveSpaceDataContext _ssdc = null;
        private ISubjectiveSpaceWizardManager _stateMgr;
        /// <summary>
        /// Set by whichever path leads out of this state and read by Deactivate; it stays false
        /// unless a save path sets it.
        /// </summary>
        private bool _saveSoundPointData;

        private RemoteMonitorPanel RemoteMonitorPanel { get; set; }
        private RemoteMonitorPanelViewModel RemoteMonitorPanelViewModel { get; set; }

        [ImportingConstructor]
        public SubjectiveSpaceActiveState(ISubjectiveSpaceWizardManager context)
        {
            _stateMgr = context;
        }

        public FrameworkElement Activate(ISubjectiveSpaceWizardState previousState)
        {
            _ssdc = _stateMgr.GetSubjectiveSpaceDataContext();
            // Mute the tinnitus stimulus first so that its initial level is not uncomfortably high.
            if (_ssdc.IsTinnitusSoundPoint)
            {
                _ssdc.SoundController.Stop();
                _ssdc.SoundController.IsPlaying = true;
                _ssdc.SoundController.Level = 0;
                _ssdc.SoundController.IsPlaying = false;
            }
            else
            {
                _ssdc.SoundController.Level = _soundLevelForSoundPointAmplification;
            }

            _subjectiveSpacePanel = new SubjectiveSpacePanel() { DataContext = _ssdc };

            _ssdc.SplashScreenProcess = _stateMgr.LaunchSplashScreen();
            // The context is sized from the surface's NativeWidth and NativeHeight, so the panel
            // must exist before Initialize.
            _ssdc.Initialize(_subjectiveSpacePanel.MainSpaceSurface.NativeWidth, _subjectiveSpacePanel.MainSpaceSurface.NativeHeight);
            _ssdc.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged_SubjectiveSpaceDataContext);
            _ssdc.InitializeComplete += new EventHandler(SubjectiveSpaceDataContext_InitializeComplete);

            if (_ssdc.IsRemoteConnected)
            {
                RemoteMonitorPanelViewModel = new RemoteMonitorPanelViewModel(_stateMgr, this, _ssdc);
                RemoteMonitorPanel = new RemoteMonitorPanel() { DataContext = RemoteMonitorPanelViewModel };
                // The path resolves against the monitor panel's DataContext, the
                // RemoteMonitorPanelViewModel, so the overlay shows or hides as the context's
                // IsRemoteConnected changes.
                RemoteMonitorPanel.SetBinding(Border.VisibilityProperty, new Binding()
                { 
                    Converter = new Zenrovio.Shared.Controls.WPF.BooleanToVisibilityConverter(),
                    Path = new PropertyPath("SubjectiveSpaceDataContext.IsRemoteConnected")
                });

                // The monitor panel is added only if a remote is connected at activation; a remote
                // that connects later gets no panel from this state.
                _subjectiveSpacePanel._outerGrid.Children.Add(RemoteMonitorPanel);
            }

            return _subjectiveSpacePanel;
        }

        private void OnPropertyChanged_SubjectiveSpaceDataContext(object sender, PropertyChangedEventArgs e)
        {
        }

        internal void CancelledByRemoteMonitor()
        { 
            // Deactivate reads this flag to choose between discarding and saving, so it is set
            // before the transition.
            _saveSoundPointData = false;
            _stateMgr.TransitionToState<SelectMemoryState>();
        }

        internal void SavedByRemoteMonitor()
        {
            _saveSoundPointData = true;
            _stateMgr.TransitionToState<SelectMemoryState>();
        }

        public void Deactivate()
        {
            if (!_ssdc.IsTinnitusSoundPoint)
            {
                // Read before _ssdc is cleared at the end; tinnitus sessions, which start muted,
                // never overwrite the stored level.
                _soundLevelForSoundPointAmplification = _ssdc.SoundController.Level;
            }

            if (RemoteMonitorPanelViewModel != null)
            {
                RemoteMonitorPanelViewModel.Dispose();
            }
            
            RemoteMonitorPanelViewModel = null;
            RemoteMonitorPanel = null;

            _subjectiveSpacePanel = null;
            _ssdc.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged_SubjectiveSpaceDataContext);
            _ssdc.InitializeComplete -= new EventHandler(SubjectiveSpaceDataContext_InitializeComplete);

            // On cancel, the data is discarded and JustCancelledForMemory is raised. On save, the
            // data is kept and the selected memory index becomes the just-saved index, which
            // SelectMemoryState marks and later resets to -1.
            if (!_saveSoundPointData)
            {
                _ssdc.Deactivate(false);
                _stateMgr.JustCancelledForMemory = true;
            }
            else
            {
                _ssdc.Deactivate(true);
                _stateMgr.SetJustSavedMemoryIndex(_stateMgr.SelectedMemoryIndex);
            }
            _ssdc = null;
        }

        public void OnDialogCloseAttempted(out bool cancelClose)
        {
            // Closing is always vetoed here; when leaving is allowed, the state moves on to memory
            // selection instead of closing the dialog.
            cancelClose = true;

            if (_ssdc.IsRemoteConnected)
            {
                //no saving or cancelling from the working (active) state when there is a remote connected
                return;
            }

            // With favorites, the data is saved. Without favorites, the user is asked: declining
            // keeps the session open, and agreeing discards the data.
            if (!_ssdc.FavoritesExist())
            {
                if (!_ssdc.UserWantsToCloseWithNoFavorite())
                {
                    return;
                }
                else
                {
                    _saveSoundPointData = false;
                }
            }
            else
            {
                _saveSoundPointData = true;
            }
            _stateMgr.TransitionToState<SelectMemoryState>();
        }

        public void OnKeypress(Key k, bool bCtrl, bool bShift)
        {
            // Keyboard shortcuts work only while no remote is connected.
            if (!_ssdc.IsRemoteConnected)
            {
                switch (k)
                {
                    case Key.Insert:
                        // Only Ctrl+Shift+Insert toggles the info panel; Insert alone does
                        // nothing.
                        if (bCtrl && bShift)
                            _subjectiveSpacePanel.ToggleInfoPanel();
                        break;
                    case Key.Space:  // space bar
                        _ssdc.ToggleInterpolationCommand.Execute(null);
                        break;
                    case Key.Back: // Backspace
                        _ssdc.ClearAll();
                        break;
                    case Key.Cancel: // Ctrl-Break or Pause
                    case Key.Pause:
                        _ssdc.PauseSound();
                        break;
                    case Key.BrowserForward:
                    case Key.BrowserHome:
                    case Key.Play:
                        _ssdc.PlaySound();
                        break;
                    case Key.P:
                        // Ctrl+P flips IsPlaying directly on the sound controller rather than
                        // going through PlaySound or PauseSound.
                        if (bCtrl)
                            _ssdc.SoundController.IsPlaying = !_ssdc.SoundController.IsPlaying;
                        break;
                }
            }
        }

        private void SubjectiveSpaceDataContext_InitializeComplete(object sender, EventArgs e)
        {
            bool isRemoteConnected = _ssdc.IsRemoteConnected;
        }

    }
}
