/*
 * Backs the remote monitor panel by exposing the shared SubjectiveSpaceDataContext's bookmarks,
 * the selected memory label, and commands for saving, cancelling, returning home, clearing and
 * toggling help. Save and cancel are forwarded to the SubjectiveSpaceActiveState passed in, which
 * moves the wizard on. A one-second DispatcherTimer keeps a "running" text animating with trailing
 * dots. Events from the data context re-query the enabled state of the cached save and clear
 * commands, and Dispose detaches those handlers and stops the timer.
 */
using System;
using System.Text;
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.ComponentModel;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using System.Windows.Threading;
using System.Windows.Controls;

using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Cloud.Remoting;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    public class RemoteMonitorPanelViewModel : PropertyChangedViewModel, IDisposable
    {
        private ISubjectiveSpaceWizardManager _stageMgr;
        private SubjectiveSpaceActiveState _activeWizardState;
        private DispatcherTimer _spRunningTimer; 
        /// <summary>
        /// Dot count for the running text, kept in 0..3 and advanced by every read of
        /// SoundPointRunningText.
        /// </summary>
        private int _sprtCounter;
        
        private DelegateCommand _saveCommand;
        private bool _isHelpOpen = false;
        private DelegateCommand _clearAllCommand;

        public SubjectiveSpaceDataContext SubjectiveSpaceDataContext { get; private set; }

        public RemoteMonitorPanelViewModel(ISubjectiveSpaceWizardManager stateMgr, SubjectiveSpaceActiveState activeWizardState, SubjectiveSpaceDataContext ssdc)
        {
            _stageMgr = stateMgr;
            _activeWizardState = activeWizardState;
            this.SubjectiveSpaceDataContext = ssdc;

            // These subscriptions make the data context hold a reference to this view model until
            // Dispose removes them.
            this.SubjectiveSpaceDataContext.FavoritesExistChanged += new EventHandler(OnFavoritesExistChanged);
            this.SubjectiveSpaceDataContext.PropertyChanged += new PropertyChangedEventHandler(SubjectiveSpaceDataContext_PropertyChanged);

            _spRunningTimer = new DispatcherTimer();
            _spRunningTimer.Tick += new EventHandler(_spRunningTimer_Tick);
            // A DispatcherTimer created this way ticks on the creating thread's dispatcher, so
            // raising PropertyChanged in Tick needs no marshalling.
            _spRunningTimer.Interval = TimeSpan.FromSeconds(1.0);
            _spRunningTimer.Start();
        }


        void _spRunningTimer_Tick(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => SoundPointRunningText);
        }

        public string SoundPointRunningText
        {
            get
            {
                string runningText;
                // The getter changes state, so each read advances the cycle: starting from 0,
                // reads give 1, 2, 3 dots, then 4 > 3 resets to 0 dots, and any extra read by
                // another caller skips a step.
                if ( ++_sprtCounter > 3 ) { _sprtCounter = 0; }
                runningText = UITranslator.GetString( InspireStringKeys.RemoteMonitorRunning );
                for (int i = 0; i < _sprtCounter; i++)
                {
                    runningText += ".";
                }
                return runningText;
            }
        }




        private void SubjectiveSpaceDataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only HasBookmarks is handled, because that is the value ClearAllCommand's CanExecute
            // reads.
            if (e.PropertyName == "HasBookmarks")
            {
                ClearAllCommand.FireCanExecuteChanged();
            }
        }

        
        public void Dispose()
        {
            // A new delegate with the same target and method compares equal to the subscribed one,
            // so this removes the original handler.
            this.SubjectiveSpaceDataContext.FavoritesExistChanged -= new EventHandler(OnFavoritesExistChanged);
            this.SubjectiveSpaceDataContext.PropertyChanged -= new PropertyChangedEventHandler(SubjectiveSpaceDataContext_PropertyChanged);
            
            // After Dispose, Bookmarks, MemoryDisplayName and the command actions dereference
            // nulled fields, and so would a second Dispose, so it runs once, as the owning state's
            // Deactivate calls it.
            _stageMgr = null;
            this.SubjectiveSpaceDataContext = null;

            _spRunningTimer.Tick -= new EventHandler(_spRunningTimer_Tick);
            _spRunningTimer.Stop();
            _spRunningTimer = null;
        }

        private void OnFavoritesExistChanged(object sender, EventArgs e)
        {
            this.SaveCommand.FireCanExecuteChanged();
        }


        public ObservableCollection<BookmarkState> Bookmarks
        {
            get
            {
                return this.SubjectiveSpaceDataContext.Bookmarks;
            }
        }

        public string MemoryDisplayName
        {
            get
            {
                return _stageMgr.SelectedMemoryLabel;  
            }
        }

        public DelegateCommand SaveCommand
        {
            get
            {
                // Cached so that FireCanExecuteChanged in OnFavoritesExistChanged reaches the same
                // instance the view bound to; saving is enabled only while at least one favorite
                // exists.
                if (_saveCommand == null)
                {
                    _saveCommand = new DelegateCommand(
                        delegate(object o)
                        {
                            _activeWizardState.SavedByRemoteMonitor();
                        },
                        delegate(object o) { return (this.SubjectiveSpaceDataContext.FavoritesExist()); }
                    );
                }

                return _saveCommand;
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                // Built anew on each read; its CanExecute is constantly true, so no instance ever
                // needs a later CanExecuteChanged.
                return new DelegateCommand(
                    delegate(object o)
                    {
                        _activeWizardState.CancelledByRemoteMonitor();
                    },
                    delegate(object o) { return (true); }
                );
            }
        }

        public DelegateCommand HomeCommand
        {
            get
            {
                return new DelegateCommand(
                    delegate(object o)
                    {
                        this.SubjectiveSpaceDataContext.ResetToHomePosition();
                    },
                    delegate(object o) { return (true); }
                );
            }
        }

        public bool IsHelpOpen
        {
            get { return _isHelpOpen; }
            set
            {
                // PropertyChanged is raised on every set, even when the value is unchanged.
                _isHelpOpen = value;
                RaisePropertyChanged(() => this.IsHelpOpen);
            }
        }

        public void ToggleHelp()
        {
            // Same flip as HelpCommand; the code-behind's help button calls this method directly.
            IsHelpOpen = !IsHelpOpen;
        }

        public DelegateCommand HelpCommand
        {
            get
            {
                return new DelegateCommand(
                    delegate(object o)
                    {
                        IsHelpOpen = !IsHelpOpen;
                    },
                    delegate(object o) { return (true); }
                );
            }
        }

        public DelegateCommand ClearAllCommand
        {
            get
            {
                // Cached like SaveCommand and refreshed by
                // SubjectiveSpaceDataContext_PropertyChanged when HasBookmarks changes, so Clear
                // All stays disabled while there are no bookmarks.
                if (_clearAllCommand == null)
                {
                    _clearAllCommand = new DelegateCommand(
                        delegate(object o)
                        {
                            this.SubjectiveSpaceDataContext.ClearAll();
                        },
                        delegate(object o) { return (this.SubjectiveSpaceDataContext.HasBookmarks); }
                    );
                }

                return _clearAllCommand;
            }
        }


    }


}
