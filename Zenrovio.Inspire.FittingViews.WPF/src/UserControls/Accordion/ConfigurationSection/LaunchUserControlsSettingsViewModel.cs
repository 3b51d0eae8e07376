namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using Hia.Audiology;
    using Hia.Audiology.Definition;
    using AdjustmentBinding;
    using Framework.FittingLogicCore;
    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// A view model to launch user controls settings
    /// </summary>
    /// <inheritdoc cref="AdjustmentFittingViewModel" />
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LaunchUserControlsSettingsViewModel
        : AdjustmentFittingViewModel
    {
        #region Data Members

        /// <summary>
        /// The internal show push button command
        /// </summary>
        private DelegateCommand _ShowPushButtonOptionsCommand;

        /// <summary>
        /// A flag to show push button configuration
        /// </summary>
        private bool _IsUserControlsAvailable;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LaunchUserControlsSettingsViewModel"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        [ImportingConstructor]
        public LaunchUserControlsSettingsViewModel(IFittingViewModelContext context)
            : base(context)
        {
            // The availability flag is computed once during construction, so it is set before any
            // view binds to it.
            RefreshAdjustmentViewModels();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user controls available.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is user controls available; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserControlsAvailable
        {
            get { return _IsUserControlsAvailable; }
            private set
            {
                // The change notification is raised only on a real change, which avoids extra
                // refreshes through the OnPropertyChanged override below.
                if (_IsUserControlsAvailable != value)
                {
                    _IsUserControlsAvailable = value;
                    OnPropertyChanged("IsUserControlsAvailable");
                }
            }
        }

        #endregion

        /// <summary>
        /// These overrides only forward to the base class and add no behaviour of their own.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
        }

        protected override void SetInactive()
        {
            base.SetInactive();
        }

        #region Refresh

        /// <summary>
        /// Refreshes the adjustment view models.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            // The push-button state is recomputed after the base refresh, on every refresh of the
            // adjustment view models.
            RefreshPushButtonAdjustments();
        }

        /// <summary>
        /// Refresh the on screen control
        /// </summary>
        /// <param name="propertyName">The notified property</param>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // A change of side alters which instruments count, so availability is recomputed;
            // other properties are ignored.
            if (propertyName == nameof(CurrentSide))
            {
                RefreshPushButtonAdjustments();
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute show push button options] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c> if this instance [can execute show push button options] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        protected bool CanExecuteShowUserControlOptions(object parameter)
        {
            // All three conditions must hold: the view is active, an instrument supports user
            // controls, and navigation itself allows it.
            return IsActive && IsUserControlsAvailable &&
                   GetNavigationCommand(commands => commands.NavigateToUserControls).CanExecute(parameter);
        }

        /// <summary>
        /// Executes the command to show the push button options.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        protected void ExecuteShowPushButtonOptions(object parameter)
        {
            GetNavigationCommand(commands => commands.NavigateToUserControls).Execute(parameter);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets the show push button options command.
        /// </summary>
        /// <value>
        /// The show push button options command.
        /// </value>
        public ICommand ShowPushButtonOptions
        {
            get
            {
                // The command is created lazily, so the FireCanExecuteChanged call in the refresh
                // is skipped until something has read this property.
                if (_ShowPushButtonOptionsCommand == null)
                {
                    _ShowPushButtonOptionsCommand = new DelegateCommand(ExecuteShowPushButtonOptions, CanExecuteShowUserControlOptions);
                }
                return _ShowPushButtonOptionsCommand;
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the push button adjustments.
        /// </summary>
        private void RefreshPushButtonAdjustments()
        {
            // Availability is false unless at least one instrument on the current side or sides
            // supports capability level 1.
            bool supportsUserControls = false;

            foreach (var side in new SideHelper(CurrentSide).SingleSideIterator)
            {
                FittingInstrument fittingInstrument = GetInstrument(side);
                // A side with no instrument is skipped rather than treated as an error.
                if (fittingInstrument.Instrument != null &&
                    fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UserControlCapabilityLevel1))
                {
                    supportsUserControls = true;
                }
            }

            IsUserControlsAvailable = supportsUserControls;
            // Command state is re-queried even when the flag did not change, because IsActive is
            // also part of CanExecute.
            _ShowPushButtonOptionsCommand?.FireCanExecuteChanged();
        }
    }
}
