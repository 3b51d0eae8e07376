/*
 * Holds the sound view's real-time display settings and keeps them in step with the fitting data
 * and stored user preferences. Curve visibility flags start from preferences, and each change
 * raises SoundViewDisplayOptionsChanged and marks the state dirty. Initialize binds a fitting data
 * manager and subscribes to events that make the view mode be recomputed from hardware-loop
 * support on the display side. Dirty settings are written back when real time for fitting is no
 * longer requested for that side, or on Dispose. DisplayOptionAdapter is an abstract base for a
 * checkable, enableable option with change events.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    public class RealTimeDisplayManager : IDisposable
    {
        /// <summary>
        /// UpdateViewMode picks InputAndOutput when the display side supports real time over the
        /// hardware loop, and OutputOnly otherwise; OutputOnly also forces capture to output data.
        /// </summary>
        public enum SupportedViewMode
        {
            OutputOnly,
            InputAndOutput
        }
        /// <summary>
        /// The chosen value's name, such as "Bars", is passed to data tracking whenever
        /// DisplayStyle changes.
        /// </summary>
        public enum SoundViewDisplayStyle
        {
            Bars,
            Lines,
            Cylinders            
        }

        #region Member Variables

        /// <summary>
        /// Starts as None, so UpdateViewMode does nothing until a concrete capture side is
        /// assigned.
        /// </summary>
        Side _DisplaySide = Side.None;
        SupportedViewMode _ViewMode = SupportedViewMode.InputAndOutput;
        SoundViewDisplayStyle _DisplayStyle = SoundViewDisplayStyle.Bars;
        bool _RealTimePaused = false;

        /// <summary>
        /// The user's own curve choices, seeded from preferences in the constructor;
        /// SyncToUserPrefs saves these raw values, not the override-adjusted getters.
        /// </summary>
        bool _showMaxOutputCurves;
        bool _showAudiometricThresholdCurves;
        bool _showSoftTargetResponseCurves;
        bool _showAverageTargetResponseCurves;
        bool _showLoudTargetResponseCurves;

        /// <summary>
        /// While one of these is set, the matching Show property reads true without changing the
        /// user's stored choice.
        /// </summary>
        bool _OverrideShowSoftOn = false;
        bool _OverrideShowAverageOn = false;
        bool _OverrideShowLoudOn = false;
        bool _OverrideShowMaxOutputOn = false;

        FittingDataManager _FittingDataManager;
        SoundViewTabUserPreferencesFacade _UserPrefs;
        TargetTabUserPreferencesFacade _TargetUserPrefs;

        WeakMulticastDelegate<EventHandler> _SupportedViewModeChanged;
        WeakMulticastDelegate<EventHandler> _SoundViewDisplayStyleChanged;
        WeakMulticastDelegate<EventHandler> _SoundViewDisplayOptionsChanged;

        /// <summary>
        /// Set by every display-option change and cleared by SyncToUserPrefs; it decides whether a
        /// save is needed when real time for fitting is released or on Dispose.
        /// </summary>
        bool _HaveDisplayOptionsChangedSinceLastUserPrefResync = false;
        #endregion Member Variables

        #region Construction and Finalization
        /// <summary>
        /// Only preferences are read here; no fitting data is bound until Initialize, so the
        /// capture and real-time manager properties would dereference a null field before then.
        /// </summary>
        public RealTimeDisplayManager()
        {
            _UserPrefs = new SoundViewTabUserPreferencesFacade();
            _showAudiometricThresholdCurves = _UserPrefs.DisplayAudiometricThresholds;
            _showMaxOutputCurves = _UserPrefs.DisplayMaxOutput;
            _showSoftTargetResponseCurves = _UserPrefs.DisplaySoftTargetResponse;
            _showAverageTargetResponseCurves = _UserPrefs.DisplayAverageTargetResponse;
            _showLoudTargetResponseCurves = _UserPrefs.DisplayLoudTargetResponse;

            // If the target window levels turn on or off, take care of the show target properly
            _TargetUserPrefs = new TargetTabUserPreferencesFacade();
            _TargetUserPrefs.TargetLevelSoftChanged += _TargetUserPrefs_TargetLevelSoftChanged;
            _TargetUserPrefs.TargetLevelMediumChanged += _TargetUserPrefs_TargetLevelMediumChanged;
            _TargetUserPrefs.TargetLevelLoudChanged += _TargetUserPrefs_TargetLevelLoudChanged;
        }
        #endregion Construction and Finalization


        #region Methods\Functions
        /// <summary>
        /// May be called again with a new fitting data manager; handlers are first removed from the
        /// old one so events are not handled twice. The argument must not be null, since its events
        /// are subscribed at once.
        /// </summary>
        public void Initialize(FittingDataManager fittingDataManager)
        {
            if (_FittingDataManager != null)
            {
                // deregister delegates from old instance
                _FittingDataManager.LeftInstrumentChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                _FittingDataManager.RightInstrumentChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                // These go through the properties, which still reach the old manager because
                // _FittingDataManager is reassigned only afterwards.
                RealTimeManager.RealTimeForFittingRequestChanged -= new EventHandler(RealTimeManager_RealTimeForFittingRequestChanged);
                RealTimeCaptureManager.CaptureSideChanged -= new RealTimeCaptureManager.CaptureSideChangedEventHandler(RealTimeCaptureManager_CaptureSideChanged);

                // take advantage of instruments persisting longer than FM when we're checking all RT communication:
                _FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                _FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
            }

            _FittingDataManager = fittingDataManager;
            _FittingDataManager.LeftInstrumentChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
            _FittingDataManager.RightInstrumentChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
            RealTimeManager.RealTimeForFittingRequestChanged += new EventHandler(RealTimeManager_RealTimeForFittingRequestChanged);
            RealTimeCaptureManager.CaptureSideChanged += new RealTimeCaptureManager.CaptureSideChangedEventHandler(RealTimeCaptureManager_CaptureSideChanged);

            // take advantage of instruments persisting longer than FM when we're checking all RT communication:
            _FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
            _FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged += new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);

            // Brings the view mode in line with the new data at once instead of waiting for the
            // first event.
            UpdateViewMode();
        }
        #endregion Methods


        #region Properties

        public Side DisplaySide
        {
            get { return _DisplaySide; }
            // Only a real change recomputes the view mode, so repeated notifications for the same
            // side do nothing.
            set
            {
                if (_DisplaySide == value)
                {
                    return;
                }

                _DisplaySide = value;
                UpdateViewMode();
            }
        }
        public SupportedViewMode ViewMode
        {
            get { return _ViewMode; }
            set
            {
                if (_ViewMode == value)
                {
                    return;
                }
                _ViewMode = value;
                
                // Switching to OutputOnly forces the capture manager to output data; switching
                // back to InputAndOutput leaves the capture mode as it was. Listeners are notified
                // after the capture mode is updated.
                if (_ViewMode == SupportedViewMode.OutputOnly)
                {
                    RealTimeCaptureManager.DataCaptureMode = RealTimeDataType.Output;
                }

                if(_SupportedViewModeChanged != null)
                    _SupportedViewModeChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public SoundViewDisplayStyle DisplayStyle
        {
            get { return _DisplayStyle; }
            set
            {
                if (_DisplayStyle == value)
                {
                    return;
                }

                _DisplayStyle = value;

                // Listeners hear of the new style before it is tracked; an unchanged value returns
                // early and is neither raised nor tracked.
                if(_SoundViewDisplayStyleChanged != null)
                    _SoundViewDisplayStyleChanged.Invoke(this, EventArgs.Empty);

                Zenrovio.DataTracking.TrackData.TrackSpeechMappingViewChanged(_DisplayStyle.ToString());
            }
        }

        internal bool RealTimePaused
        {
            get { return _RealTimePaused; }
            set
            {
                _RealTimePaused = value;
            }
        }

        /// <summary>
        /// The Show getters for max output and for soft, average and loud curves return true while
        /// the matching override is on; their setters change only the user's choice and raise the
        /// options event only on an actual change.
        /// </summary>
        public bool ShowMaxOutputCurves
        {
            get
            {
                if (OverrideShowMaxOutputOn)
                {
                    return true;
                }

                return _showMaxOutputCurves;
            }
            set
            {
                if (_showMaxOutputCurves != value)
                {
                    _showMaxOutputCurves = value;
                    OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Has no override, so the getter returns the stored choice as is.
        /// </summary>
        public bool ShowAudiometricThreasholdCurves
        {
            get { return _showAudiometricThresholdCurves; }
            set
            {
                if (_showAudiometricThresholdCurves != value)
                {
                    _showAudiometricThresholdCurves = value;
                    OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
                }
            }
        }

        public bool ShowSoftTargetsAndResponseCurves
        {
            get
            {
                if (OverrideShowSoftOn)
                {
                    return true;
                }

                return _showSoftTargetResponseCurves;
            }
            set
            {
                if (_showSoftTargetResponseCurves != value)
                {
                    _showSoftTargetResponseCurves = value;
                    OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
                }
            }
        }
        public bool ShowAverageTargetsAndResponseCurves
        {
            get
            {
                if (OverrideShowAverageOn)
                {
                    return true;
                }

                return _showAverageTargetResponseCurves;
            }
            set
            {
                if (_showAverageTargetResponseCurves != value)
                {
                    _showAverageTargetResponseCurves = value;
                    OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
                }
            }
        }
        public bool ShowLoudTargetsAndResponseCurves
        {
            get
            {
                if (OverrideShowLoudOn)
                {
                    return true;
                }

                return _showLoudTargetResponseCurves; 
            }
            set
            {
                if (_showLoudTargetResponseCurves != value)
                {
                    _showLoudTargetResponseCurves = value;
                    OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Override setters raise SoundViewDisplayOptionsChanged and set the dirty flag even when
        /// the value is unchanged.
        /// </summary>
        public bool OverrideShowSoftOn
        {
            get { return _OverrideShowSoftOn; }
            set
            {
                _OverrideShowSoftOn = value;
                OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
            }
        }
        public bool OverrideShowAverageOn
        {
            get { return _OverrideShowAverageOn; }
            set
            {
                _OverrideShowAverageOn = value;
                OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
            }
        }
        public bool OverrideShowLoudOn
        {
            get { return _OverrideShowLoudOn; }
            set
            {
                _OverrideShowLoudOn = value;
                OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
            }
        }
        public bool OverrideShowMaxOutputOn
        {
            get { return _OverrideShowMaxOutputOn; }
            set
            {
                _OverrideShowMaxOutputOn = value;
                OnSoundViewDisplayOptionsChanged(EventArgs.Empty);
            }
        }


        /// <summary>
        /// Both read through _FittingDataManager, so they are usable only after Initialize.
        /// </summary>
        internal RealTimeCaptureManager RealTimeCaptureManager { get { return _FittingDataManager.RealTimeCaptureManager; } }
        internal RealTimeManager RealTimeManager { get { return _FittingDataManager.RealTimeManager; } }

        #endregion Properties

        /// <summary>
        /// Recomputes the view mode for the display side; skipped until a fitting data manager is
        /// bound and a concrete side is set.
        /// </summary>
        internal void UpdateViewMode()
        {
            if ((_FittingDataManager == null) ||
                (_DisplaySide == Side.Undefined)||
                (_DisplaySide == Side.None))
            {
                return;
            }

            // For example, if the right side reports hardware-loop support, ViewMode becomes
            // InputAndOutput; if not, it becomes OutputOnly and the ViewMode setter switches
            // capture to output data.
            bool realTimeSupported = RealTimeManager.IsRealTimeSupported(_DisplaySide, RealTimeSupport.HardwareLoop, false);
            ViewMode = (realTimeSupported ? SupportedViewMode.InputAndOutput : SupportedViewMode.OutputOnly);
        }

        /// <summary>
        /// Follows the capture manager's side, and through the DisplaySide setter also re-evaluates
        /// the view mode.
        /// </summary>
        void RealTimeCaptureManager_CaptureSideChanged()
        {
            DisplaySide = RealTimeCaptureManager.CaptureSide;
        }
        /// <summary>
        /// Shared handler for left or right instrument replacement and for
        /// same-instrument-connected changes, any of which can alter real-time support.
        /// </summary>
        void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            UpdateViewMode();
        }

        /// <summary>
        /// Saves display options only once real time for fitting is no longer requested for the
        /// display side, and only if something changed since the last save.
        /// </summary>
        private void RealTimeManager_RealTimeForFittingRequestChanged(object sender, EventArgs e)
        {
            if ((RealTimeManager.IsRealTimeForFittingRequested(DisplaySide) == false) &&
                (_HaveDisplayOptionsChangedSinceLastUserPrefResync) )
            {
                SyncToUserPrefs();
            }
        }

        /// <summary>
        /// Copies the user's raw choices, not override-forced values, into the preferences facade,
        /// commits pending preference updates, then clears the dirty flag. An override that forces
        /// soft curves on therefore never stores soft curves as on.
        /// </summary>
        internal void SyncToUserPrefs()
        {
            _UserPrefs.DisplayAudiometricThresholds = ShowAudiometricThreasholdCurves;
            _UserPrefs.DisplayMaxOutput = _showMaxOutputCurves;
            _UserPrefs.DisplaySoftTargetResponse = _showSoftTargetResponseCurves;
            _UserPrefs.DisplayAverageTargetResponse = _showAverageTargetResponseCurves;
            _UserPrefs.DisplayLoudTargetResponse = _showLoudTargetResponseCurves;

            UserPreferencesManagerProxy.Manager.CommitPendingUpdates(true);
            _HaveDisplayOptionsChangedSinceLastUserPrefResync = false;
        }


        #region Events
        [WeakEvent("_SupportedViewModeChanged")]
        public event EventHandler SupportedViewModeChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _SupportedViewModeChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _SupportedViewModeChanged, value); }
        }
        [WeakEvent("_SoundViewDisplayStyleChanged")]
        public event EventHandler SoundViewDisplayStyleChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _SoundViewDisplayStyleChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _SoundViewDisplayStyleChanged, value); }
        }
        [WeakEvent("_SoundViewDisplayOptionsChanged")]
        public event EventHandler SoundViewDisplayOptionsChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _SoundViewDisplayOptionsChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _SoundViewDisplayOptionsChanged, value); }
        }

        /// <summary>
        /// Every option change passes through here, so the dirty flag is set even when no listener
        /// is attached.
        /// </summary>
        protected virtual void OnSoundViewDisplayOptionsChanged(EventArgs e)
        {
            _HaveDisplayOptionsChangedSinceLastUserPrefResync = true;
            if (_SoundViewDisplayOptionsChanged != null)
            {
                _SoundViewDisplayOptionsChanged.Invoke(this, e);
            }
        }
        #endregion Events
        /// <summary>
        /// Each target-level handler turns its curves off when that target level goes negative; a
        /// non-negative level leaves the user's choice untouched, so curves turned off this way are
        /// not turned back on here.
        /// </summary>
        void _TargetUserPrefs_TargetLevelLoudChanged()
        {
            if (_TargetUserPrefs.TargetLevelLoud < 0)
            {
                ShowLoudTargetsAndResponseCurves = false;
            }
           
        }

        void _TargetUserPrefs_TargetLevelMediumChanged()
        {
            if (_TargetUserPrefs.TargetLevelMedium < 0)
            {
                ShowAverageTargetsAndResponseCurves = false;
            }
        }

        void _TargetUserPrefs_TargetLevelSoftChanged()
        {
            if (_TargetUserPrefs.TargetLevelSoft < 0)
            {
                ShowSoftTargetsAndResponseCurves = false;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Saves pending option changes first, then removes the real-time, capture-side and
        /// per-instrument handlers if a fitting data manager was bound.
        /// </summary>
        public void Dispose()
        {
            if (_HaveDisplayOptionsChangedSinceLastUserPrefResync)
            {
                SyncToUserPrefs();
            }
            if (_FittingDataManager != null) 
            {
                RealTimeManager.RealTimeForFittingRequestChanged -= new EventHandler(RealTimeManager_RealTimeForFittingRequestChanged);
                RealTimeCaptureManager.CaptureSideChanged -= new RealTimeCaptureManager.CaptureSideChangedEventHandler(RealTimeCaptureManager_CaptureSideChanged);
                _FittingDataManager.GetInstrument(Side.Right).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
                _FittingDataManager.GetInstrument(Side.Left).SameInstrumentConnectedChanged -= new EventHandler(FittingInstrument_SameInstrumentConnectedChanged);
            }
        }
        #endregion
    }

    /// <summary>
    /// Abstract base for a display option exposing enabled and checked state, legend graphics and
    /// text; subclasses raise EnabledChanged and CheckedChanged through the protected helpers.
    /// </summary>
    public abstract class DisplayOptionAdapter : IDisposable
    {
        WeakMulticastDelegate<EventHandler> _EnabledChangedEvent;
        WeakMulticastDelegate<EventHandler> _CheckedChangedEvent;

        abstract public bool Enabled { get; }
        abstract public bool Checked { get; set; }
        abstract public LegendGraphicsHelper LegendGraphicsHelper { get; }
        abstract public string Text { get; }

        public DisplayOptionAdapter()
        {
        }

        [WeakEvent("_EnabledChangedEvent")]
        public event EventHandler EnabledChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _EnabledChangedEvent, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _EnabledChangedEvent, value); }
        }
        [WeakEvent("_CheckedChangedEvent")]
        public event EventHandler CheckedChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _CheckedChangedEvent, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _CheckedChangedEvent, value); }
        }

        /// <summary>
        /// Skips the call while no handler list has been created.
        /// </summary>
        protected void OnCheckedChanged()
        {
            if (_CheckedChangedEvent != null)
            {
                _CheckedChangedEvent.Invoke(this, EventArgs.Empty);
            }
        }

        protected void OnEnabledChanged()
        {
            if (_EnabledChangedEvent != null)
            {
                _EnabledChangedEvent.Invoke(this, EventArgs.Empty);
            }
        }

        abstract public void Dispose();
    }
}
