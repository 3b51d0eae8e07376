/*
 * Builds the outline of a hatched region on a fitting graph for one side, from a per-frequency
 * curve supplied by that instrument's MaxStableGainDataProvider. While active, it subscribes to
 * the showing-gain, coupler, showing-device-gain, curve, current-memory-index, memory-environment
 * and adjustment change events, and each handler recomputes the outline through RefreshPoints.
 * SetActive must run first, because it assigns the provider that RefreshPoints and SetInactive
 * read. SetInactive detaches the same handlers from the editable memories it finds at that time.
 * The view binds Points for the shape and IsVisible, which mirrors ShowingDeviceGain, for
 * visibility.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Displays the "feedback curve" hatched area on the fitting graph
    /// </summary>
    [Export]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public class DeviceGainRegionViewModel : BinauralFittingViewModel
    {
        #region Member Variables

        /// <summary>
        /// Copied from ShowingDeviceGainService on activation and again on each of its change
        /// notifications.
        /// </summary>
        private bool _showingDeviceGain;

        /// <summary>
        /// Stays null until the first RefreshPoints call. After that it always holds a freshly
        /// built collection, which is empty when there is nothing to draw.
        /// </summary>
        private PointCollection _points;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for DeviceGainRegionViewModel
        /// </summary>
        /// <param name="vmContext">The FittingViewModelContext</param>
        /// <param name="currentMemoryIndexProvider">The current memory index provider</param>
        [ImportingConstructor]
        public DeviceGainRegionViewModel( IFittingViewModelContext vmContext, ICurrentMemoryIndexProvider currentMemoryIndexProvider )
            : base( vmContext )
        {
            // Used to subscribe to memory index changes and to filter memory environment changes
            // down to the current memory.
            this.CurrentMemoryIndexProvider = currentMemoryIndexProvider;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Read-only and assigned only by the constructor.
        /// </summary>
        private ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; }

        /// <summary>
        /// Null until SetActive fetches it from the instrument for Side. IsUsingMaxStableGain copes
        /// with null, but RefreshPoints and SetInactive need it to be assigned.
        /// </summary>
        private MaxStableGainDataProvider MaxStableGainDataProvider { get; set; }

        /// <summary>
        /// Mapped to the side of this instance
        /// </summary>
        [Import]
        public Side Side { get; set; }

        /// <summary>
        /// Tracks the global setting for whether we're showing the device gain
        /// </summary>
        [Import]
        private IShowingDeviceGain ShowingDeviceGainService { get; set; }

        /// <summary>
        /// Tracks the global setting for whether we're showing the gain
        /// </summary>
        [Import]
        private IShowingGain ShowingGainService { get; set; }

        /// <summary>
        /// Tracks global changes to the coupler
        /// </summary>
        [Import]
        private ICouplerChanged CouplerChangedService { get; set; }

        /// <summary>
        /// Gets or sets whether we're showing device gain.  The hatched area
        /// will only be shown if the signal is processing and the instrument
        /// is in a position to process feedback.
        /// </summary>
        public bool ShowingDeviceGain
        {
            // The setter raises notifications even when the value is unchanged.
            get { return _showingDeviceGain; }
            set
            {
                _showingDeviceGain = value;
                RaisePropertyChanged( () => ShowingDeviceGain );
                // IsVisible is computed from ShowingDeviceGain, so bindings to it would go stale
                // without this second notification.
                RaisePropertyChanged( () => IsVisible );
            }
        }

        /// <summary>
        /// Gets or sets the FittingGraphViewModel
        /// </summary>
        public FittingGraphViewModel FittingGraphViewModel { get; set; }

        /// <summary>
        /// Gets or sets the points that make up the outline of the device feedback region
        /// </summary>
        public PointCollection Points
        {
            get
            {
                return _points;
            }
            private set
            {
                // This is a reference comparison. RefreshPoints always passes a new collection, so
                // every refresh raises a notification even when the contents are identical.
                if( _points != value )
                {
                    _points = value;

                    RaisePropertyChanged( () => Points );
                }
            }
        }

        /// <summary>
        /// Delegates to ShowingDeviceGain
        /// </summary>
        public bool IsVisible
        {
            // Holds no state of its own; its notifications come from the ShowingDeviceGain setter.
            get { return this.ShowingDeviceGain; }
        }

        /// <summary>
        /// False before SetActive, because the provider is still null. It is re-announced when the
        /// provider is assigned and when the MSG curves change.
        /// </summary>
        public bool IsUsingMaxStableGain => MaxStableGainDataProvider?.AreMSGCurvesAvailable ?? false;

        #endregion

        #region Overridden Methods

        protected override void SetActive()
        {
            base.SetActive();
            
            ShowingGainService.ShowingGainChanged += ShowingGainService_ShowingGainChanged;
            this.CouplerChangedService.CouplerChanged += CouplerChangedService_CouplerChanged;

            // Seeding the flag before the handlers are attached and before the final RefreshPoints
            // lets the first refresh use the current global setting.
            this.ShowingDeviceGain = ShowingDeviceGainService.ShowingDeviceGain;
            ShowingDeviceGainService.ShowingDeviceGainChanged += ShowingDeviceGainService_ShowingDeviceGainChanged;

            // The provider is fetched once per activation. It decides which curve RefreshPoints
            // reads.
            MaxStableGainDataProvider = GetInstrument(Side).MaxStableGainDataProvider;
            // Availability may differ from the previous (or null) provider, so bindings are told
            // to re-read it.
            RaisePropertyChanged(()=>IsUsingMaxStableGain);
            MaxStableGainDataProvider.MaxStableGainCurvesChanged += MaxStableGainDataProvider_MaxStableGainCurvesChanged;
            MaxStableGainDataProvider.FOGCurveChanged += MaxStableGainDataProvider_FOGCurveChanged;

            this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged += CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;
            
            // Handlers are attached to every editable memory, not just the current one.
            // Memory_MemoryEnvironmentChanged later ignores the memories that are not current.
            foreach( IMemory memory in GetInstrument(Side).GetAllEditableMemories() )
            {
                memory.MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;

                // Each of these four named lookups can yield null, so every subscription below is
                // guarded. A memory without an adjustment simply gets no handler for it.
                var directionality = memory.Adjustments[ "Directionality" ];
                var feedbackCancellation = memory.Adjustments[ "FeedbackCancellation" ];
                var feedbackCancellationMFM = memory.Adjustments[ "FeedbackCancellationMidFrequencyManagement" ];
                var isNaturalVentEnabled = memory.Adjustments[ "NaturalEarEnabled" ];
                if( directionality != null )
                {
                    directionality.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
                }
                if( feedbackCancellation != null )
                {
                    feedbackCancellation.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
                }
                // Only this adjustment is cast to IPositionAdjustment before its
                // PositionChangeAttempted event is used.
                if( feedbackCancellationMFM != null )
                {
                    ( (IPositionAdjustment)feedbackCancellationMFM ).PositionChangeAttempted += Adjustment_PositionChangeAttempted;
                }
                if( isNaturalVentEnabled != null )
                {
                    isNaturalVentEnabled.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
                }
            }

            // The outline is computed once only after all handlers are attached.
            RefreshPoints();
        }

        protected override void SetInactive()
        {
            // Handlers come off before base.SetInactive, which mirrors SetActive calling base
            // first.
            ShowingGainService.ShowingGainChanged -= ShowingGainService_ShowingGainChanged;
            this.CouplerChangedService.CouplerChanged -= CouplerChangedService_CouplerChanged;
            ShowingDeviceGainService.ShowingDeviceGainChanged -= ShowingDeviceGainService_ShowingDeviceGainChanged;
            MaxStableGainDataProvider.MaxStableGainCurvesChanged -= MaxStableGainDataProvider_MaxStableGainCurvesChanged;
            MaxStableGainDataProvider.FOGCurveChanged -= MaxStableGainDataProvider_FOGCurveChanged;
            this.CurrentMemoryIndexProvider.CurrentMemoryIndexChanged -= CurrentMemoryIndexProvider_CurrentMemoryIndexChanged;

            // The editable memories are enumerated again here. Handlers are removed only from the
            // memories returned at this moment.
            foreach (IMemory memory in GetInstrument(Side).GetAllEditableMemories())
            {
                memory.MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;

                var directionality = memory.Adjustments["Directionality"];
                var isNaturalVentEnabled = memory.Adjustments["NaturalEarEnabled"];
                var feedbackCancellationMFM = memory.Adjustments["FeedbackCancellationMidFrequencyManagement"];
                var feedbackCancellation = memory.Adjustments["FeedbackCancellation"];

                if (directionality != null)
                {
                    directionality.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                }

                if (isNaturalVentEnabled != null)
                {
                    isNaturalVentEnabled.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                }

                if( feedbackCancellationMFM != null)
                {
                    ( (IPositionAdjustment)feedbackCancellationMFM ).PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                }

                if (feedbackCancellation != null)
                {
                    feedbackCancellation.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
                }
            }

            // The base class is deactivated last.
            base.SetInactive();
        }

        #endregion

        #region Event Handlers

        private void ShowingGainService_ShowingGainChanged( object sender, EventArgs e )
        {
            RefreshPoints();
        }

        private void CouplerChangedService_CouplerChanged( object sender, EventArgs e )
        {
            RefreshPoints();
        }

        private void ShowingDeviceGainService_ShowingDeviceGainChanged( object sender, EventArgs e )
        {
            // The flag is copied before the refresh, because RefreshPoints returns early when
            // ShowingDeviceGain is false.
            this.ShowingDeviceGain = this.ShowingDeviceGainService.ShowingDeviceGain;
            RefreshPoints();
        }

        private void MaxStableGainDataProvider_FOGCurveChanged(object sender, EventArgs e)
        {
            RefreshPoints();
        }

        private void MaxStableGainDataProvider_MaxStableGainCurvesChanged(object sender, EventArgs e)
        {
            RefreshPoints();
            // Raised after the refresh, because curve availability both changes this property and
            // chooses the curve that RefreshPoints reads.
            RaisePropertyChanged(() => IsUsingMaxStableGain);
        }

        private void CurrentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            RefreshPoints();
        }

        private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // Only the current memory's environment shapes the region. For example, a change to
            // memory 2 while memory 0 is current is ignored.
            if (this.CurrentMemoryIndexProvider.CurrentMemoryIndex == memory.MemoryIndex)
            {
                RefreshPoints();
            }
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The event args are not inspected, so every attempted position change triggers a
            // refresh, whatever its outcome.
            RefreshPoints();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Refreshes the points that define the hatched area
        /// </summary>
        private void RefreshPoints()
        {
            // A new collection is built each time and assigned only at the end, so bindings never
            // see a half-filled list.
            var points = new PointCollection();

            // When the region is hidden, it is cleared with an empty collection rather than null.
            if( !ShowingDeviceGain )
            {
                this.Points = points;
                return;
            }

            var binauralInstrument = GetInstrument(this.Side);
            var instrument = binauralInstrument.Instrument;
            var currentMemory = binauralInstrument.CurrentMemory;

            // A disabled current memory also produces an empty region.
            if (currentMemory.Enabled == false)
            {
                this.Points = points;
                return;
            }

            // When MSG curves are available, the MSG curve with the most feedback potential is
            // used; otherwise the FOG curve is used. Both are looked up for the instrument model's
            // coupler.
            var FOGCurve = MaxStableGainDataProvider.AreMSGCurvesAvailable
                ? MaxStableGainDataProvider.GetMSGCurveWithMostFeedbackPotential(instrument.Model.Coupler)
                : MaxStableGainDataProvider.GetFOGCurve(instrument.Model.Coupler);
            // A missing curve leaves the region empty instead of failing.
            if( FOGCurve == null )
            {
                this.Points = points;
                return;
            }
            

            // Frequencies become x values and curve values become y values, in the curve's key
            // enumeration order.
            foreach( var freq in FOGCurve.Keys )
            {
                points.Add( new Point( freq, FOGCurve[ freq ] ) );
            }

            // The outline is closed across the top. For example, the curve {250: 40, 1000: 35,
            // 4000: 30} yields (250,40), (1000,35), (4000,30), (10000,90), (0,90).
            points.Add( new Point( 10000, 90 ) );
            points.Add( new Point( 0, 90 ) );

            this.Points = points;
        }

        #endregion
    }
}
