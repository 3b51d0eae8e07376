using System;
using Zenrovio.Inspire.Main.RealTimeCapture;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    /// <summary>
    /// Decides whether the live speech-mapping view may be shown and keeps instrument measurement
    /// running only while that view is presented, not paused, and auto start/stop is enabled.
    /// </summary>
    public class RealTimePresentationMediator : IDisposable
    {
        private FittingModel _Model;
        private InspireFittingController _Controller;
        private RealTimeDisplayManager _RealTimeDisplayManager;
        private bool _IsRealTimePresentationAvailable;
        private bool _IsRealTimeViewPresented;
        private bool _IsRealTimeViewReporting;
        // When true the real time view has been paused by the user (through the balloon to the right of the graph)
        private bool _RealTimeViewPaused;
        // When true the contents of the real time controlls will be ignored
        private bool _IsRealTimeIgnored;
        private WeakMulticastDelegate<EventHandler> _RealTimePresentationAvailableChanged;
        private WeakMulticastDelegate<EventHandler> _RealTimeViewPresentedChanged;
        private WeakMulticastDelegate<EventHandler> _RealTimeIgnoredChanged;
        private WeakMulticastDelegate<EventHandler> _AutoStartStopEnabledChanged;
        private WeakMulticastDelegate<EventHandler> _RealTimeViewPausedChanged;

        // When true real time collection will start and stop according to the rules
        // as described by the static Enable / Disable member calls.
        private bool _IsAutoStartStopEnabled = true;
        // This counter keeps track of how many numbers of times the Disable function was called
        // the Enable function can be called as many times as we have called Disable and after that
        // AutoStartStop functionality will be triggered.
        private int _AutoStartStopDisabledCounter;

        public RealTimePresentationMediator()
        {
            _RealTimeDisplayManager = new RealTimeDisplayManager();
        }

        public void Initialize(InspireFittingController controller)
        {
            // Unbinding first lets Initialize be called again with another controller without
            // leaving handlers on the previous model.
            UnbindFromController();
            UnbindFromModel();

            _Controller = controller;
            _Model = controller.Model;

            Model.SideChanged += new EventHandler(Model_SideChanged);
            Model.CurrentMemoryEnabledChanged += Model_CurrentMemoryEnabledChanged;
            Model.MemoryChanged += Model_MemoryChanged;

            // The display manager has to be bound to the fitting data before the rules are
            // evaluated below.
            _RealTimeDisplayManager.Initialize(_Model.FittingDataManager);

            RefreshPresentationRules();
        }        
      
        private void UnbindFromModel()
        {
            if (Model != null)
            {
                Model.SideChanged -= new EventHandler(Model_SideChanged);
                Model.CurrentMemoryEnabledChanged -= Model_CurrentMemoryEnabledChanged;
                Model.MemoryChanged -= Model_MemoryChanged;
            }
        }

        private void UnbindFromController()
        {
        }

        private FittingModel Model
        {
            get { return _Model; }
        }

        private InspireFittingController Controller
        {
            get { return _Controller; }
        }

        public int CaptureCurveCount
        {
            // Throws when the model has no fitting data manager, because the capture manager
            // getter then returns null.
            get { return RealTimeCaptureManager.CompositeDataCollection.Count; }
        }

        private RealTimeManager RealTimeManager
        {
            get 
            {
                if ( Model.FittingDataManager == null )
                {
                    return null;
                }
                return Model.FittingDataManager.RealTimeManager; 
            }
        }

        private RealTimeCaptureManager RealTimeCaptureManager
        { 
            get 
            {
                if (Model.FittingDataManager == null)
                {
                    return null;
                }
                return Model.FittingDataManager.RealTimeCaptureManager;
            }
        }

        public RealTimeDisplayManager RealTimeDisplayManager
        {
            get { return _RealTimeDisplayManager; }
        }

        public bool IsRealTimePresentationAvailable
        {
            get { return _IsRealTimePresentationAvailable; }
            private set 
            {
                if (_IsRealTimePresentationAvailable != value)
                {
                    _IsRealTimePresentationAvailable = value;
                    if (_RealTimePresentationAvailableChanged != null)
                    {
                        _RealTimePresentationAvailableChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsRealTimeViewPresented
        {
            get { return _IsRealTimeViewPresented; }
            set
            {
                if (_IsRealTimeViewPresented != value)
                {
                    // The field is set before notifying and resyncing so that listeners and
                    // ResyncRealTime see the new value.
                    _IsRealTimeViewPresented = value;
                    if (_RealTimeViewPresentedChanged != null)
                    {
                        _RealTimeViewPresentedChanged.Invoke(this, EventArgs.Empty);
                    }

					// Unpause automatically when the user switches to the speech mapping view
					if (_IsRealTimeViewPresented)
					{
						// Clearing the pause before the resync is what lets ResyncRealTime start
						// measurement right away when the view opens.
						RealTimeViewPaused = false;
					}
					ResyncRealTime();
                    if(_IsRealTimeViewPresented)
                    {
                        // Usage is tracked only on the transition to presented, never when the
                        // view is hidden.
                        TrackData.SpeechMappingTurnedOn(InspireController.Instance.ActiveView.GetViewDescription());
                        TrackData.TrackSpeechMappingConfig(GetSpeechMappingConfigData());
                    }
                }
            }
        }

        public bool IsRealTimeViewReporting
        {
            get { return _IsRealTimeViewReporting; }
            set 
            {
                _IsRealTimeViewReporting = value;
            }
        }

        public bool RealTimeViewPaused
        {
            get { return _RealTimeViewPaused; }
            set 
            {
                if ( _RealTimeViewPaused != value )
                {
                    _RealTimeViewPaused = value;
                    // The display manager is told about the pause before the resync so the graph
                    // and the instruments agree.
                    RealTimeDisplayManager.RealTimePaused = value;
                    ResyncRealTime();
                    if (_RealTimeViewPausedChanged != null)
                    {
                        _RealTimeViewPausedChanged.Invoke(this, EventArgs.Empty);
                    }                    
                }
            }
        }
        
        public bool IsRealTimeIgnored
        {
            get { return _IsRealTimeIgnored; }
            set
            {
                if ( _IsRealTimeIgnored != value )
                {
                    _IsRealTimeIgnored = value;
                    if ( _RealTimeIgnoredChanged != null )
                    {
                        _RealTimeIgnoredChanged.Invoke( this, EventArgs.Empty );
                    }
                }
            }
        }

        [WeakEvent("_RealTimePresentationAvailableChanged")]
        public event EventHandler RealTimePresentationAvailableChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _RealTimePresentationAvailableChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _RealTimePresentationAvailableChanged, value); }
        }

        [WeakEvent("_RealTimeViewPresentedChanged")]
        public event EventHandler RealTimeViewPresentedChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _RealTimeViewPresentedChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _RealTimeViewPresentedChanged, value); }
        }

        [WeakEvent("_RealTimeIgnoredChanged")]
        public event EventHandler RealTimeIgnoredChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _RealTimeIgnoredChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _RealTimeIgnoredChanged, value); }
        }

        [WeakEvent("_AutoStartStopEnabledChanged")]
        public event EventHandler AutoStartStopEnabledChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _AutoStartStopEnabledChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _AutoStartStopEnabledChanged, value); }
        }

        [WeakEvent("_RealTimeViewPausedChanged")]
        public event EventHandler RealTimeViewPausedChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _RealTimeViewPausedChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _RealTimeViewPausedChanged, value); }
        }

        public void RefreshPresentationRules()
        {
            RefreshPresentationRules(AppController.Instance.ActiveView as IFittingView);
        }

        public void RefreshPresentationRules(IFittingView currentFittingView)
        {
            // Determine if the current view supports speech mapping, the speech mapping view
            // should not be presented over certain fitting views 

            bool currentViewSupportsSpeechMapping = false;
            if (currentFittingView != null && !FittingController.ViewTypeIsDataLog(currentFittingView.ViewType))
            {
                currentViewSupportsSpeechMapping = currentFittingView.SupportsFeature(FittingFeatures.SpeechMapping);
            }

            RefreshPresentationRules(currentViewSupportsSpeechMapping);
        }

        /// <summary>
        /// Order matters: presentation is withdrawn before availability is published, so listeners
        /// never see the view presented while it is unavailable.
        /// </summary>
        public void RefreshPresentationRules(bool currentViewSupportsSpeechMapping)
        {
            // By RTA's and SLM view logic we should not only have real time capture saved in our data but also satisfy the RTA's curve kind 
            bool isRealTimePresentationAvailable = (RealTimeManager.IsRealTimeSupported(Model.CurrentSide)  || RealTimeCaptureManager.DoRealTimeCapturesExist(Model.CurrentSide)) && currentViewSupportsSpeechMapping;
            if ( !isRealTimePresentationAvailable )
            {
                IsRealTimeViewPresented = false;
            }
            IsRealTimePresentationAvailable = isRealTimePresentationAvailable;
            
            // Are we currently in the realtime view, force it to start up
            if (isRealTimePresentationAvailable && AppController.Instance.ActiveView.IsViewType(FittingViewType.RealTime))
            {
                IsRealTimeViewPresented = true;
            }

            
            // Content is ignored when presentation is unavailable or when the current memory is
            // disabled on any fitted side.
            IsRealTimeIgnored = !isRealTimePresentationAvailable || !IsMemoryEnabled(Model.CurrentSide);
            IsRealTimeViewReporting = false;

            // The resync runs again at the end because the setters above only resync when their
            // value actually changes.
            ResyncRealTime();
        }

        /// <summary>
        /// Returns false if any single side's instrument has the current memory as a visible memory
        /// and that memory is disabled.
        /// </summary>
        private bool IsMemoryEnabled(Side side)
        {
            // For Both, each ear is checked separately. A side with no instrument, or without that
            // visible memory, does not block.
            foreach ( Side actualSide in new SideHelper( side ).SingleSideIterator )
            {
                IAudiologyInstrument instrument = _Model.FittingDataManager.GetInstrument( actualSide ).Instrument;
                if ( instrument != null )
                {
                    if ( instrument.Memories.ContainsVisibleMemoryIndex( _Model.CurrentMemoryIndex ) )
                    {
                        if ( !instrument.GetMemory( _Model.CurrentMemoryIndex ).Enabled )
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        void Model_CurrentMemoryEnabledChanged(object sender, EventArgs e)
        {
            RefreshPresentationRules();
        }

        private void Model_SideChanged(object sender, EventArgs e)
        {
            RefreshPresentationRules();
        }

        /// <summary>
        /// Any memory switch re-evaluates the rules because the new memory may be disabled.
        /// </summary>
        private void Model_MemoryChanged(int memoryIndex, Side side)
        {
            RefreshPresentationRules();
        }

        // Used for one liners that turn this on or off
        public bool IsAutoStartStopEnabled
        {
            get { return _IsAutoStartStopEnabled; }
            private set 
            {
                if ( _IsAutoStartStopEnabled != value )
                {
                    _IsAutoStartStopEnabled = value;
                    // Only re-enabling triggers a resync. Disabling leaves measurement in whatever
                    // state it already has.
                    if ( _IsAutoStartStopEnabled )
                    {
                        // Resyncs the auto start stop behavior if we are reenabling auto starting and stopping
                        ResyncRealTime();
                    }
                    if ( _AutoStartStopEnabledChanged != null )
                    {
                        _AutoStartStopEnabledChanged.Invoke( this, EventArgs.Empty );
                    }
                }
            }
        }

        /// <summary>
        /// Calls must be paired with EnableAutoStartStop. After two disables, one enable still
        /// leaves the counter at 1, so auto start/stop stays off.
        /// </summary>
        public void DisableAutoStartStop()
        {
            //Because this is called by several different portions of the code with multiple times
            //we need to keep a counter, otherwise it was impossible to know if the user was portraying
            //intent for the auto start stop, or if different portions of the code have requested it be released.
            //If there are any one-liners lurking around they will mess up the state, they should all be rebuilt accordingly.

            _AutoStartStopDisabledCounter++;
            // Once any caller has disabled, this is always false.
            IsAutoStartStopEnabled = _AutoStartStopDisabledCounter == 0;

        }

        public void EnableAutoStartStop()
        {
            //See DisableAutoStartStop comment, we are now using counter decrementing.

            _AutoStartStopDisabledCounter--;
            // The counter is not clamped. An unpaired enable drives it below zero, and then the
            // next disable only brings it back to zero and turns the feature on.
            IsAutoStartStopEnabled = _AutoStartStopDisabledCounter == 0;
        }

        
        /// <summary>
        /// This function should be called, and will start or stop real time based on the
        /// whether or not the view is currently presentation, and being paused by the user.
        /// </summary>
        private void ResyncRealTime()
        {
            // While disabled, measurement is left untouched; the resync that follows re-enabling
            // catches up with the current state.
            if ( !IsAutoStartStopEnabled )
            {
                return;
            }

            if (IsRealTimeViewPresented && !RealTimeViewPaused)
            {
                StartRealTime();
            }
            else
            {
                StopRealTime();
            }
        }

        private void StartRealTime()
        {
            if ( !IsAutoStartStopEnabled )
            {
                return;
            }

            // For a single side the opposite ear is stopped, so switching from Left to Right moves
            // measurement across. For Both, each ear starts only if it has an instrument, a valid
            // source and real time support.
            switch (Model.CurrentSide)
            {
                case Side.Both:
                    if (Model.LeftContext.Instrument != null && RealTimeManager.IsInstrumentSourceValidForRealTime(Side.Left) && RealTimeManager.IsRealTimeSupported(Side.Left))
                    {
                        RealTimeManager.StartRealTimeForFitting(Side.Left);
                    }
                    if (Model.RightContext.Instrument != null && RealTimeManager.IsInstrumentSourceValidForRealTime(Side.Right) && RealTimeManager.IsRealTimeSupported(Side.Right))
                    {
                        RealTimeManager.StartRealTimeForFitting(Side.Right);
                    }
                    break;
                case Side.Left:
                    RealTimeManager.StartRealTimeForFitting(Side.Left);
                    RealTimeManager.StopRealTimeForFitting(Side.Right);
                    break;
                case Side.Right:
                    RealTimeManager.StartRealTimeForFitting(Side.Right);
                    RealTimeManager.StopRealTimeForFitting(Side.Left);
                    break;
                default:
                    break;
            }
        }

        private void StopRealTime()
        {            
            if ( !IsAutoStartStopEnabled )
            {
                return;
            }

            // Nothing is stopped unless fitting measurement was requested on some side.
            if (RealTimeManager.IsRealTimeForFittingRequested(Side.Both))
            {
                //Stop Both in case both were does not mean that the source was setup for both by the driver,
                //we simply need to make sure we stopped whatever was request.
                RealTimeManager.StopRealTimeForFitting(Side.Left);
                RealTimeManager.StopRealTimeForFitting(Side.Right);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Handlers are removed before the display manager is disposed, so model events can no
            // longer reach it afterwards.
            UnbindFromModel();
            UnbindFromController();
            _RealTimeDisplayManager.Dispose();
        }

        private SpeechMappingConfigData GetSpeechMappingConfigData()
        {
            SpeechMappingConfigData speechMappingConfigData = new SpeechMappingConfigData();
            speechMappingConfigData.ViewMode = RealTimeDisplayManager.ViewMode.ToString();
            speechMappingConfigData.DisplayStyle = RealTimeDisplayManager.DisplayStyle.ToString();
            speechMappingConfigData.ShowAudiometricThresholdCurves = RealTimeDisplayManager.ShowAudiometricThreasholdCurves;
            speechMappingConfigData.ShowSoftTargetsAndResponseCurves = RealTimeDisplayManager.ShowSoftTargetsAndResponseCurves;
            speechMappingConfigData.ShowAverageTargetsAndResponseCurves = RealTimeDisplayManager.ShowAverageTargetsAndResponseCurves;
            speechMappingConfigData.ShowLoudTargetsAndResponseCurves = RealTimeDisplayManager.ShowLoudTargetsAndResponseCurves;
            speechMappingConfigData.ShowMaxOutputCurves = RealTimeDisplayManager.ShowMaxOutputCurves;
            return speechMappingConfigData;
        }
        #endregion
    }
}
