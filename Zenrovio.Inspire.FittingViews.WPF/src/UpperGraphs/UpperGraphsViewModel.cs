using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Controls.General.WPF;
using System.Linq;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    /// <summary>
    /// A new instance is made for each import, so each view gets its own state and event
    /// subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class UpperGraphsViewModel : AdjustmentFittingViewModel
    {
        private INavigationCommands _NavigationCommands;
        private IRealEarProvider _realEarProvider;
        private IViewChanged _ViewChanged;
        private IReceiverChangeCompletedProvider _rccProvider;

        // Member Variables
        private RealTimeControlViewModel _realTimeControlViewModel;
        private BestFitControlViewModel _bestFitControlViewModel;

        private AutoRealEarTabUserPreferencesFacade _autoRealEarTabUserPreferencesFacade = new AutoRealEarTabUserPreferencesFacade();

        private bool _isAutoStreamingMemoryButtonExplicitlyDisabled = false;
        private bool _isCustomMemoryButtonExplicitlyDisabled = false;

        private DelegateCommand _navToRealEarMeasurementCommand = null;
        /// <summary>
        /// Binaural means no side is disabled explicitly; the sides that are actually enabled come
        /// from intersecting this with CurrentSide.
        /// </summary>
        private Side _MemoryButtonsExplicitlyEnabledSide = Side.Binaural; // Buttons ARE enabled by default.

        [ImportingConstructor]
        public UpperGraphsViewModel(BestFitControlViewModel bestFitControlViewModel, 
                                    RealTimeControlViewModel realTimeControlViewModel, 
                                    INavigationCommands navigationCommands,
                                    IRealEarProvider realEarProvider,
                                    IViewChanged viewChanged,
                                    IDisplayServices displayServices,
                                    ICurrentMemoryIndexProvider currentMemoryIndexProvider,
                                    IBinauralTransactionManager binauralTransactionManager,
                                    IFittingViewModelContext context,
                                    IReceiverChangeCompletedProvider rccProvider)
            : base(context)
        {
            _NavigationCommands = navigationCommands;
            _realEarProvider = realEarProvider;
            _ViewChanged = viewChanged;
            _rccProvider = rccProvider;

            this.DisplayServices = displayServices;
            this.CurrentMemoryIndexProvider = currentMemoryIndexProvider;
            this.BestFitControlViewModel = bestFitControlViewModel;
            this.RealTimeControlViewModel = realTimeControlViewModel;
        }

        public IDisplayServices DisplayServices { get; set; }
        public FittingGraphViewModel LeftGraphViewModel { get; set; }
        public FittingGraphViewModel RightGraphViewModel { get; set; }

        [Import]
        public LaunchAcousticOptionsViewModel LaunchAcousticOptionsViewModel { get; set; }

        [Import]
        public MemoryBarViewModel MemoryBarViewModel { get; set; }

        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }
        #region ViewModel Overrides
        /// <summary>
        /// Outside events are subscribed only while active and removed in SetInactive, so an
        /// inactive view is not refreshed and does not keep stale handlers.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            _ViewChanged.ViewChanged += OnViewChanged;
            _rccProvider.ReceiverChangeCompleted += _rccProvider_ReceiverChangeCompleted;
            _autoRealEarTabUserPreferencesFacade.ScanNetworkForVerifitsChanged += _autoRealEarTabUserPreferencesFacade_ScanNetworkForVerifitsChanged;
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            _ViewChanged.ViewChanged -= OnViewChanged;
            _rccProvider.ReceiverChangeCompleted -= _rccProvider_ReceiverChangeCompleted;
            _autoRealEarTabUserPreferencesFacade.ScanNetworkForVerifitsChanged -= _autoRealEarTabUserPreferencesFacade_ScanNetworkForVerifitsChanged;
        }


        #endregion

        /// <summary>
        /// The scan-network preference changes both real-ear support flags and whether navigation
        /// is allowed.
        /// </summary>
        private void _autoRealEarTabUserPreferencesFacade_ScanNetworkForVerifitsChanged()
        {
            NavToRealEarMeasurementCommand.FireCanExecuteChanged();
            this.RaisePropertyChanged(() => this.IsRealEarSupported);
            this.RaisePropertyChanged(() => this.IsAutoRealEarSupported);
        }

        /// <summary>
        /// Auto real-ear support does not follow view changes here, so only the basic flag and the
        /// command are refreshed.
        /// </summary>
        protected void OnViewChanged(object o, EventArgs e)
        {
            NavToRealEarMeasurementCommand.FireCanExecuteChanged();
            this.RaisePropertyChanged(() => this.IsRealEarSupported);
        }

        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            NavToRealEarMeasurementCommand.FireCanExecuteChanged();
            this.RaisePropertyChanged(() => this.IsRealEarSupported);
        }

        /// <summary>
        /// After a receiver change the instrument info is rebuilt.
        /// </summary>
        private void _rccProvider_ReceiverChangeCompleted(object sender, EventArgs e)
        {
            this.RefreshInstrumentInfoViewModels();
        }

        #region Public Properties
        /// <summary>
        /// This property exists for special-case control over the position of the MemoryButtonsControl UserControl.
        /// In cases where the timer at the bottom of the application is visible, the memory button control needs to
        /// be shifted upwards because:
        ///     1. It would otherwise be partially obscured
        ///     2. Overhang behavior doesn't tell it exactly how to go behind the timer
        /// This is the ONLY thing this member variable should be used for. Anything else will have adverse affects on
        /// the UI layer, data binding, etc.
        /// </summary>
        public double RequiredMemoryButtonBottomOffset
        {
            get
            {
                // Margin stores the value minus one, so the getter adds one back; setting 30
                // stores a bottom margin of 29 and reads back 30.
                return this.Margin.Bottom + 1;
            }
            set
            {
                this.Margin = new System.Windows.Thickness(0, 0, 0, value - 1);
                // Raises Margin, not this property, so bindings to
                // RequiredMemoryButtonBottomOffset are not told of the change.
                OnPropertyChanged("Margin");
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // MemoryButtonsEnabledSide depends on CurrentSide, so a side change must also announce
            // it.
            if (propertyName == "CurrentSide")
            {
                OnPropertyChanged("MemoryButtonsEnabledSide");
            }
        }

        /// <summary>
        /// This property controls whether the memory buttons (left, right, or binaural) should be enabled.
        /// It will default to being fully enabled (Binaural) if the ViewModel has not been told to disable
        /// certain buttons. Clients should use the MemoryButtonsEnabledSide property instead, which is
        /// read only and calculated based upon CurrentSide (as determined by the Binaural Control) and the
        /// value of this property.
        /// </summary>
        public Side MemoryButtonsExplicitlyEnabledSide
        {
            get
            {
                return _MemoryButtonsExplicitlyEnabledSide;
            }
            set
            {
                if (_MemoryButtonsExplicitlyEnabledSide != value)
                {
                    _MemoryButtonsExplicitlyEnabledSide = value;
                    // Only the computed property is raised; bindings to this property itself get
                    // no notice.
                    OnPropertyChanged("MemoryButtonsEnabledSide");
                }
            }
        }

        public RealTimeControlViewModel RealTimeControlViewModel
        {
            get
            {
                return _realTimeControlViewModel;
            }
            set
            {
                _realTimeControlViewModel = value;
                OnPropertyChanged("RealTimeControlViewModel");
            }
        }

        public BestFitControlViewModel BestFitControlViewModel
        {
            get
            {
                return _bestFitControlViewModel;
            }
            set
            {
                _bestFitControlViewModel = value;
                OnPropertyChanged("BestFitControlViewModel");
            }
        }

        /// <summary>
        /// This property will determine whether the memory buttons are enabled by calculating
        /// the MemoryButtonsExplicitlyEnabledSide's value against CurrentSide.
        /// </summary>
        public Side MemoryButtonsEnabledSide
        {
            get
            {
                // Example: explicitly enabled Left intersected with a CurrentSide of Binaural
                // gives Left.
                return new SideHelper(this._MemoryButtonsExplicitlyEnabledSide).GetIntersection(CurrentSide);
            }
        }

        public bool IsAutoStreamingMemoryButtonExplicitlyDisabled 
        {
            get
            {
                return _isAutoStreamingMemoryButtonExplicitlyDisabled;
            }
            set
            {
                if (_isAutoStreamingMemoryButtonExplicitlyDisabled != value)
                {
                    _isAutoStreamingMemoryButtonExplicitlyDisabled = value;
                    this.RaisePropertyChanged(() => this.IsAutoStreamingMemoryButtonExplicitlyDisabled);
                }
            }
        }

        public bool IsCustomMemoryButtonExplicitlyDisabled 
        {
            get
            {
                return _isCustomMemoryButtonExplicitlyDisabled;
            }
            set
            {
                if (_isCustomMemoryButtonExplicitlyDisabled != value)
                {
                    _isCustomMemoryButtonExplicitlyDisabled = value;
                    this.RaisePropertyChanged(() => this.IsCustomMemoryButtonExplicitlyDisabled);
                }
            }
        }

        public System.Windows.Thickness Margin { get; private set; }

        #endregion

        public DelegateCommand NavToRealEarMeasurementCommand
        {
            get
            {
                // Built lazily on first use and kept, so CanExecute refreshes reach the same
                // instance.
                if (_navToRealEarMeasurementCommand == null)
                {
                    _navToRealEarMeasurementCommand = new DelegateCommand((param) =>
                    {
                        _NavigationCommands.NavigateToRealEarMeasurement.Execute(param);
                    }, (param) =>
                    {
                      // The unsupported-instrument flag does not affect whether the command may
                      // run.
                      bool isUnsupportedInstrument;
                      return _realEarProvider.ActiveViewSupportsRealEarFeature(out isUnsupportedInstrument);
                    });
                }

                return _navToRealEarMeasurementCommand;
            }
        }

        public Boolean IsRealEarSupported
        {
            get
            {
                bool isUnsupportedInstrument;
                bool isSupported = _realEarProvider.ActiveViewSupportsRealEarFeature(out isUnsupportedInstrument);

                //We don't want to have visibility tied to the above decision
                //If it's a scan network verifit instrument, we want to push Real Ear to the side regardless.
                if (isUnsupportedInstrument)
                {
                    return false;
                }
                return isSupported;
            }
        }

        public Boolean IsAutoRealEarSupported
        {
            get
            {
                return _realEarProvider.ActiveViewSupportsAutoRealEarFeature;
            }
        }

        public Boolean IsNotLiveLocalFitting
        {
            get
            {
                // Checks each single side covered by SupportedSide; the first simulated or remote
                // side gives true.
                foreach (FittingInstrument fi in new SideHelper(this.SupportedSide).SingleSideIterator.Select(s => this.GetInstrument(s)))
                {
                    FittingInstrumentSource fis = fi.Source;
                    if (fis != FittingInstrumentSource.Actual)
                    {
                        return true;    //When using simulator we should not be able to navigate away
                    }
                    var commServices = fi.SideCommServices;
                    // Assumes every actual instrument exposes connection status services.
                    ISideConnectionStatusServices connectionStatus = commServices.GetInterface<ISideConnectionStatusServices>();
                    var isLocalFitting = connectionStatus.IsLocalFitting;
                    if (!isLocalFitting)
                    {
                        return true;    //When using remote fitting we should not be able to navigate away
                    }
                }
                // True only when no side is simulated or remote; with no sides at all this is
                // false.
                return false;
            }
        }
    }
}
