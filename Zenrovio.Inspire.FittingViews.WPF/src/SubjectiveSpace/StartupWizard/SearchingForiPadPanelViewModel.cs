namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.StartupWizard
{
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Globalization;
    using System.Windows.Threading;

    /// <summary>
    /// View model that supports binding to searching for ipad panel
    /// </summary>
    public class SearchingForiPadPanelViewModel : PropertyChangedViewModel, IDisposable
    {
        /// <summary>
        /// State manager. Directly referenced by code in the code behind of the searching for ipad panel
        /// </summary>
        private ISubjectiveSpaceWizardManager _stateMgr;

        /// <summary>
        /// Kept local rather than referenced through the private _stateMgr because not all methods are part of the interface, 
        /// This way we don't have to cast or have two separate references
        /// </summary>
        private SubjectiveSpaceDataContext _ssdc;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchingForiPadPanelViewModel"/> class.
        /// </summary>
        /// <param name="stateMgr">State Manager which holds all the data and animates the panels</param>
        /// <param name="ssdc">The subjective space data context</param>
        /// <param name="dispatcher">The Dispatcher of the SoundPointWizard, will be the application dispatcher for SSOM1 and higher</param>
        public SearchingForiPadPanelViewModel(ISubjectiveSpaceWizardManager stateMgr, SubjectiveSpaceDataContext ssdc, Dispatcher dispatcher)
        {
            _stateMgr = stateMgr;
            _ssdc = ssdc;
            // The remote control lives on the shared data context, so it is created only once and
            // later view models reuse the same instance.
            if (_ssdc.RemoteControl == null)
            {
                // The dispatcher passed here is the one the remote control is built with; a remote
                // control that already exists keeps its own.
                _ssdc.CreateRemoteControl(dispatcher);
            }
        }

        /// <summary>
        /// Clear any resources held by this ViewModel
        /// </summary>
        public void Dispose()
        {
            // After Dispose every command and the RemoteControl property dereference these fields
            // and would throw, so the panel must not be used again.
            _stateMgr = null;
            _ssdc = null;
        }

        /// <summary>
        /// Gets the remote control object
        /// </summary>
        public IRemoteControlAdapter RemoteControl
        {
            get { return this._ssdc.RemoteControl; }
        }

        /// <summary>
        /// Gets the command to handle when a remote is selected
        /// </summary>
        public DelegateCommand SelectRemoteCommand
        {
            get
            {
                // A new command object is built on each get, so bindings that read the property
                // more than once hold separate instances.
                return new DelegateCommand((o) =>
                {

                    // The command parameter must be a RemoteService from DiscoveredRemotes; any
                    // other type makes this cast throw.
                    RemoteService rs = (RemoteService)o;
                    // If the service is no longer in DiscoveredRemotes, IndexOf returns -1 and
                    // that index is passed on unchanged.
                    RemoteControl.SetSelectedRemoteIndex(RemoteControl.DiscoveredRemotes.IndexOf(rs), () =>
                    {
                        // The selection callback may run off the UI thread, so the message box and
                        // the state transition are marshalled to the data context dispatcher.
                        SubjectiveSpaceDataContext ssdc = this._ssdc;
                        if (ssdc == null)
                        {
                            return;
                        }

                        ssdc.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            ISubjectiveSpaceWizardManager stateMgr = this._stateMgr;
                            if (stateMgr == null)
                            {
                                return;
                            }

                            // A remote with an unsupported protocol version leaves the wizard on
                            // this panel and only shows a warning.
                            if (rs.SupportsProtocolVersion == false)
                            {
                                Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(
                                string.Format(
                                CultureInfo.InvariantCulture,
                                Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteStartupWizardBadVersionBody),
                                rs.ServiceName),
                                Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteStartupWizardBadVersionTitle),
                                System.Windows.Forms.MessageBoxButtons.OK,
                                Framework.CustomMessageCore.CustomMessageBoxIcon.Warning);
                            }
                            else
                            {
                                // The connected name is stored before the transition so the next
                                // state can read it.
                                stateMgr.ConnectedRemoteName = rs.ServiceName;
                                stateMgr.TransitionToState<SelectMemoryState>();
                            }
                        }));
                    });
                }, (o) => true);

            }
        }

        /// <summary>
        /// Gets the command for the back button
        /// </summary>
        public DelegateCommand BackCommand
        {
            get
            {
                return new DelegateCommand((o) =>
                {
                    // Back always returns to platform selection, whatever remote was chosen.
                    this._stateMgr.TransitionToState<SelectPlatformState>();
                }, (o) => true);
            }
        }
    }

}  // end namespace
