using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// The generic Fitting Screen Sides Enabled view model.
    /// </summary>
    public class FittingViewModel : ViewModelBase
    {
        protected IFittingViewModelContext _FittingViewModelContext;
        private ICurrentSideProvider _CurrentSideProvider;
        private ICloudFitting _cloudFitting;

        #region Constructor
        /// <summary>
        /// The base receives only the activity service; side tracking starts in SetActive, not
        /// here.
        /// </summary>
        public FittingViewModel(IFittingViewModelContext context) : base(context.IsActiveService)
        {
            // Initailize member fields, if applicable
            _FittingViewModelContext = context;
            _CurrentSideProvider = context.CurrentSideProvider;
            _cloudFitting = context.CloudFitting;
            // This must come after the context field is set, because it reads the instruments from
            // that field.
            RefreshInstrumentInfoViewModels();
            MuteButtonsViewModel = new MuteButtonsViewModel(context);
        }
        public void RefreshInstrumentInfoViewModels()
        {
            RightGraphInstrumentInfo = new GraphInstrumentInfoViewModel(_FittingViewModelContext.RightInstrument);
            RaisePropertyChanged(() => RightGraphInstrumentInfo);

            LeftGraphInstrumentInfo = new GraphInstrumentInfoViewModel(_FittingViewModelContext.LeftInstrument);
            RaisePropertyChanged(() => LeftGraphInstrumentInfo);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Occurs when [side changed].
        /// </summary>
        public event EventHandler SideChanged;
        #endregion

        #region Sound Proccessing Logic

        #region Side Processing Logic

        /// <summary>
        /// Gets or sets the side.  If a view does not support a feature
        /// that is in this enum, then we will go back to a supported mode for the
        /// the view.
        /// </summary>
        public virtual Side CurrentSide
        {
            get {
                // Without a side provider the side reads as None and the setter does nothing, so
                // neither tracking nor notification happens.
                return  _CurrentSideProvider == null ? Side.None : _CurrentSideProvider.CurrentSide;
            }

            set {
                if (_CurrentSideProvider != null) {
                    _CurrentSideProvider.CurrentSide = value;
                    // The side is tracked before the change is raised. Side events from the
                    // provider also call CurrentSideProvider_CurrentSideChanged.
                    DataTracking.TrackData.TrackSideChanged(value.ToString());
                    RaisePropertyChanged(() => CurrentSide);
                }
            }
        }

        public virtual Side SupportedSide
        {
            get {
                // This assumes both fitting instruments exist; only the audiology instrument
                // inside each may be null. With both missing, the result is Right.
                if (_FittingViewModelContext.LeftInstrument.Instrument == null)
                    return Side.Right;

                if (_FittingViewModelContext.RightInstrument.Instrument == null)
                    return Side.Left;

                return Side.Binaural;
            }

            // This setter ignores the value so that derived classes can override SupportedSide
            // with a stored value.
            set
            {
            }
        }

        public virtual bool DisplayBinauralToggleButton
        {
            get {
                // This is false only when the transmitter side is CrosTransmitter and the fitting
                // is not binaural.
                return this.CrosTransmitterSide != Side.CrosTransmitter || this.SupportedSide == Side.Binaural;
            }
        }

        /// <summary>
        /// Is this instrument a NFMI CROS device that contains a wired receiver as well.
        /// 
        /// No sound is heard through this device which should relegate itself to a REM view
        /// or you simply want to know so you can use the view that displays data about this
        /// supported configuration.
        /// </summary>
        public virtual bool IsNFMICrosDevice
        {
            get {
                // The left instrument is preferred; the right one is checked only when the left is
                // absent.
                var ai = _FittingViewModelContext.LeftInstrument.Instrument;
                if(ai == null)
                {
                    ai = _FittingViewModelContext.RightInstrument.Instrument;
                    if (ai == null)
                    {
                        return false;
                    }
                }

                return ai.SupportsNFMIWiCros();
            }
        }

        /// <summary>
        /// Gets whether a binaural feature is supported, which is used to enable or disable 
        /// the binaural toggle button.
        /// </summary>
        public virtual bool IsBinauralSupported
        {
            get {
                return true;
            }
        }

        #endregion

        #region Acoustic Information Logic
        #region Common Graph Information
        /// <summary>
        /// Gets or sets the right graph instrument into.
        /// </summary>
        public GraphInstrumentInfoViewModel RightGraphInstrumentInfo { get; set; }

        /// <summary>
        /// Gets or sets the left graph instrument info.
        /// </summary>
        public GraphInstrumentInfoViewModel LeftGraphInstrumentInfo { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the mute buttons view model.
        /// </summary>
        public MuteButtonsViewModel MuteButtonsViewModel { get; set; }
        #endregion
        #endregion

        #region NFMI Cros Logic

        /// <summary>
        /// Gets the side of the CROS transmitter.  Without a current side provider this property returns
        /// the <see cref="Side.CrosTransmitter"/> value.
        /// </summary>
        public virtual Side CrosTransmitterSide
        {
            get {
                return _CurrentSideProvider == null ? Side.CrosTransmitter : _CurrentSideProvider.CrosTransmitterSide;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show transmitter data].
        /// </summary>
        /// <value><c>true</c> if [show transmitter data]; otherwise, <c>false</c>.</value>
        public virtual bool ShowCrosTransmitterData
        {
            get {
                return _CurrentSideProvider != null && _CurrentSideProvider.ShowCrosTransmitterData;
            }
        }

        public bool SideButtonControlCrosEnabledState
        {
            get {
                // This is true when there is no side provider, because CrosTransmitterSide then
                // returns CrosTransmitter.
                return CrosTransmitterSide == Side.CrosTransmitter || CrosTransmitterSide == Side.None;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether [show binaural sides].
        /// </summary>
        public virtual bool AllowSideChange
        {
            get {
                return false;
            }
        }

        #region Private Methods

        private void BindToCurrentSideChanged()
        {
            if (_CurrentSideProvider != null) {
                // Subscribed on activation and removed on deactivation, so inactive screens do not
                // react to side changes. A second SetActive without a SetInactive in between would
                // subscribe twice.
                _CurrentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
            }
        }

        private void UnBindFromCurrentSideChanged()
        {
            if (_CurrentSideProvider != null) {
                _CurrentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
            }
        }

        /// <summary>
        /// Handles the CurrentSideChanged event of the _currentSideProvider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("CurrentSide");
            this.OnSideChanged(EventArgs.Empty);
        }

        #region Processing Logic

        /// <summary>
        /// Raises the <see cref="E:SideChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnSideChanged(EventArgs e)
        {
            // The handler is copied first, so an unsubscribe between the null check and the call
            // cannot cause a null invocation.
            EventHandler temp = SideChanged;
            if (temp != null) {
                temp(this, e);
            }
        }
        #endregion
        #endregion

        #region Activate & Deactivate

        /// <summary>
        /// Events the active.
        /// </summary>
        protected override void SetActive()
        {
            BindToCurrentSideChanged();
            // The instrument info is rebuilt on each activation, so graphs pick up instruments
            // that changed while the screen was inactive.
            RefreshInstrumentInfoViewModels();
            RaisePropertyChanged(() => CurrentSide);
        }

        /// <summary>
        /// Events the inactive
        /// </summary>
        protected override void SetInactive()
        {
            UnBindFromCurrentSideChanged();
        }
        #endregion

        #region Instrument Logic

        /// <summary>
        /// Gets the instrument.
        /// </summary>
        /// <value>The instrument.</value>
        public IFittingViewModelContext ViewModelContext
        {
            get {
                return _FittingViewModelContext;
            }
        }

        /// <summary>
        /// Determines whether [is instrument active] [the specified fi].
        /// </summary>
        /// <param name="fi">The fi.</param>
        /// <returns>
        ///   <c>true</c> if [is instrument active] [the specified fi]; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsInstrumentActive(FittingInstrument fi)
        {
            // This will determine what the current side should be based on a potential CROS device
            // i.e. left, right, or both.
            SideHelper currentSideHelper = new SideHelper(CurrentSide);

            return currentSideHelper.IsSideIncluded(fi.Side);
        }

        #region Cloud Fitting 
        /// <summary>
        /// A missing cloud fitting service reads as not cloud fitting.
        /// </summary>
        public bool IsCloudFitting => _cloudFitting?.IsCloudFitting ?? false;
        public bool IsCloudFittingThatAllowsOnlyMemoryChanges => _cloudFitting?.IsCloudFittingThatAllowsOnlyMemoryChanges ?? false;
        public bool IsCloudFittingThatAllowsInstrumentWideChanges => _cloudFitting?.IsCloudFittingThatAllowsInstrumentWideChanges ?? false;
        #endregion

        #endregion
    }
}
