/*
 * Builds and owns the tinnitus adjustments of one instrument memory. These are an enabled switch,
 * a modulation rate and one locked adjustment per tinnitus band definition, plus a mute-mic switch
 * and a stimulus shape when their taper lookups are given. Each adjustment gets the memory as its
 * parent, is added to the memory's adjustment collection under its name, and is reached through a
 * LockedAdjustment. That wrapper's PositionChangeAttempted event is routed to a handler that
 * broadcasts a state-change event carrying the memory index. SyncMemoryAdjustments later pulls
 * every present adjustment's position from the memory parameters, and UpdateTinnitusBandsForMemory
 * reloads the band maxima from the instrument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.EventBus;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.TaperLookup;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    internal class TinnitusProviderMemoryHelper<I>
        where I : TatraInstrument
    {
        private I Instrument { get; set; }

        /// <summary>
        /// Read once from the memory in the constructor; every broadcast state-change event reports
        /// this value.
        /// </summary>
        private int MemoryIndex { get; set; }

        public TinnitusProviderMemoryHelper(I instrument,
                                           ITaperLookup<HIATinnitusMuteMicEnabledAdjustment> muteMicEnabledTaperLookup,
                                           ITaperLookup<HIATinnitusEnabledAdjustment> enabledAdjustmentTaperLookup,
                                           ITaperLookup<HIATinnitusModulationRateAdjustment> modulationRateTaperLookup,
                                           ITaperLookup<HIATinnitusStimulusShapeAdjustment> stimulusShapeTaperLookup,
                                           TinnitusBandAdjustmentTaperLookup<I> bandTaperLookup,
                                           IMemory memory,
                                           IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> muteMicEnabledStateChangeBroadcaster,
                                           IFeatureEventBusBroadcaster<TinnitusStateChange> tinnitusStateChangeBroadcaster,
                                           IFeatureEventBusBroadcaster<FluctuationStateChange> fluctuationStateChangeBroadcaster,
                                           IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange> stimulusShapeStateChangeBroadcaster,
                                           double[] tinnitusBandMaxValues,
                                           Action<TinnitusBandEventArgs> bandEnabledEventHandler)
        {
            Instrument = instrument;
            // The broadcasters are stored before any adjustment is created, because the handlers
            // attached during initialization read them whenever an event fires.
            MemoryIndex = memory.MemoryIndex;
            MuteMicEnabledStateChangeBroadcaster = muteMicEnabledStateChangeBroadcaster;
            TinnitusStateChangeBroadcaster = tinnitusStateChangeBroadcaster;
            FluctuationStateChangeBroadcaster = fluctuationStateChangeBroadcaster;
            StimulusShapeStateChangeBroadcaster = stimulusShapeStateChangeBroadcaster;

            // The enabled and modulation-rate adjustments are always created, so their Sync
            // methods need no null check. The mute-mic and stimulus-shape adjustments exist only
            // when their lookups are non-null; otherwise their properties stay null.
            this.InitializeEnabledMemoryLogic(memory, enabledAdjustmentTaperLookup);
            if (muteMicEnabledTaperLookup != null)
            {
                this.InitializeMuteMicEnabledAdjustmentLogic(memory, muteMicEnabledTaperLookup);
            }
            if (stimulusShapeTaperLookup != null)
            {
                this.InitializeStimulusShapeMemoryLogic(memory, stimulusShapeTaperLookup);
            }
            this.InitializeFluctuationMemoryLogic(memory, modulationRateTaperLookup);
            // The band definitions come from the instrument model's frequency set provider, so the
            // bands built here follow that instrument's band layout.
            this.InitializeBandMemoryLogic(memory, Instrument.Model.FrequencySetProvider.TinnitusBands, bandTaperLookup, tinnitusBandMaxValues, bandEnabledEventHandler);
        }

        #region Memory
        /// <summary>
        /// The initial empty dictionary is replaced at construction by the one that
        /// CreateTinnitusBandsForMemory returns.
        /// </summary>
        public Dictionary<int, TinnitusBandContainer> TinnitusBands = new Dictionary<int, TinnitusBandContainer>(16);

        private void InitializeBandMemoryLogic(IMemory memory, IEnumerable<TinnitusBandDefinition> tinnitusBandDefinitions, TinnitusBandAdjustmentTaperLookup<I> bandTaperLookup, Double[] tinnitusBandMaxValues, Action<TinnitusBandEventArgs> bandEnabledChangedNotification)
        {
            TinnitusBands = CreateTinnitusBandsForMemory(bandTaperLookup, memory, tinnitusBandDefinitions, tinnitusBandMaxValues, bandEnabledChangedNotification);
        }

        /// <summary>
        /// Band position attempts share the TinnitusStateChange event with the enabled switch, so
        /// listeners cannot tell which of the two triggered it.
        /// </summary>
        private void HandleExternalTinnitusBandChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.TinnitusStateChangeBroadcaster.SendFeatureEvent(new TinnitusStateChange
            {
                MemoryIndex = this.MemoryIndex
            });
        }

        /// <summary>
        /// Works in two passes. First it builds one container per definition, keyed by band index,
        /// where a repeated index makes Dictionary.Add throw ArgumentException. Then it registers
        /// each band adjustment with the memory and configures it.
        /// </summary>
        private Dictionary<int, TinnitusBandContainer> CreateTinnitusBandsForMemory(TinnitusBandAdjustmentTaperLookup<I> bandTaperLookup, IMemory memory, IEnumerable<TinnitusBandDefinition> tinnitusBandDefinitions, IEnumerable<Double> tinnitusBandMaxValues, Action<TinnitusBandEventArgs> bandEnabledChangedNotification)
        {
            var bands = new Dictionary<int, TinnitusBandContainer>();

            foreach (TinnitusBandDefinition tbd in tinnitusBandDefinitions)
            {
                bands.Add(tbd.Index,
                    new TinnitusBandContainer
                    {
                        TinnitusBand = new TinnitusBand(tbd.Index, tbd.HighFrequency,
                            tbd.LowFrequency, tbd.DisplayFrequency),
                        TinnitusBandAdjustment =
                            new LockedAdjustment<HIATinnitusBandAdjustment>(
                                new HIATinnitusBandAdjustment(tbd.Index, tbd.DisplayFrequency, bandTaperLookup)),
                        TinnitusBandEnabledEvent = bandEnabledChangedNotification
                    });
            }

            foreach (var pair in bands)
            {
                var tbc = pair.Value;
                // Registration also sets the parent memory, which the EnabledChanged handler below
                // reads to report the memory index.
                AddMemoryBandAdjustments(tbc.TinnitusBandAdjustment, memory, memory.Adjustments, HandleExternalTinnitusBandChanged);
                // set band and band values onto tinnitus adjustment object
                tbc.TinnitusBandAdjustment.RawAdjustment.SetBand(tbc.TinnitusBand);
                // Each band receives the whole list of maxima along with its own band index.
                // ToArray produces a fresh array for every band.
                tbc.TinnitusBandAdjustment.RawAdjustment.SetMaxBandValues(tinnitusBandMaxValues.ToArray(), tbc.TinnitusBand.BandIndex);
                if (tbc.TinnitusBandEnabledEvent != null)
                {
                    // The lambda captures this band's container, so each event reports its own
                    // band index. The inner check rereads the settable TinnitusBandEnabledEvent
                    // when the event fires rather than when it was subscribed.
                    tbc.TinnitusBandAdjustment.RawAdjustment.EnabledChanged += (o, e) =>
                    {
                        if (tbc.TinnitusBandEnabledEvent != null)
                        {
                            tbc.TinnitusBandEnabledEvent.Invoke(
                                new TinnitusBandEventArgs(tbc.TinnitusBandAdjustment.RawAdjustment.ParentMemory.MemoryIndex,
                                    tbc.TinnitusBand.BandIndex));
                        }
                    };
                }
            }

            return bands;
        }

        /// <summary>
        /// Picks the source of the band maxima by shell code. Custom_DME reads the limits from the
        /// curve data using the instrument config and acoustic plumbing item, while every other
        /// shell reads the product catalog parameter "TinnitusTherapySubBandShaping".
        /// </summary>
        internal static double[] GetTinnitusBandMaxValues(HIAInstrument audInst)
        {
            double[] result;

            if (audInst.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.Custom_DME)
            {
                // custom products (1500,4500) store a different list of tinnitus maxes, need to read from a different place
                result = new CurveData().GetTinnitusLimits(audInst.Definition.AudiologyInstrumentConfig, audInst.Model.AcousticPlumbingItem);
            }
            else
            {
                result = CommonAdjustmentFunctions.GetMemoryParameterValuesFromPC(audInst, "TinnitusTherapySubBandShaping");
            }

            // A null or empty result throws AudiologyException with the instrument config in the
            // message, so callers never receive an empty array.
            if (result == null || result.Count() < 1)
            {
                throw new AudiologyException("No tinnitus band shaping data found in the product catalog for this instrument " + Environment.NewLine + audInst.Definition.AudiologyInstrumentConfig);
            }

            return result;
        }

        /// <summary>
        /// Matches the signature of the HandleExternal… methods so they can be passed to the two
        /// registration helpers.
        /// </summary>
        private delegate void PositionChangeAttemptToFittingEvent(object o, AdjustmentPositionChangeAttemptedEventArgs e);

        /// <summary>
        /// Adding an Memory Additional Adjustments
        /// </summary>
        /// <param name="memAdjustment">The adjustment to be added</param>
        /// <param name="mem">Memory to add to </param>
        /// <param name="memAdjustments">Memory's adjustments</param>
        /// <param name="eventHandler">Event Handler for Position Change Attempt</param>
        private LockedAdjustment<T> AddMemoryAdjustment<T>(T memAdjustment, HIAMemory mem, MemoryAdjustments memAdjustments, PositionChangeAttemptToFittingEvent eventHandler)
            where T : HIAMemoryAdjustmentBase
        {
            // Registers the adjustment with the memory, then returns a new LockedAdjustment
            // wrapper with the handler attached to the wrapper's event, not to the raw adjustment.
            // A null adjustment adds nothing and returns null.
            if (memAdjustment != null)
            {
                memAdjustment.SetParentMemory(mem);
                memAdjustments.Add(memAdjustment.Name, memAdjustment);
                var lockedAdjustment = new LockedAdjustment<T>(memAdjustment);
                lockedAdjustment.PositionChangeAttempted += eventHandler.Invoke;
                return lockedAdjustment;
            }

            return null;
        }
        /// <summary>
        /// Add's an Memory Additional Adjustment
        /// </summary>
        /// <param name="memAdjustment">The adjustment to be added</param>
        /// <param name="mem">Memory to add to </param>
        /// <param name="memAdjustments">Memory's adjustments</param>
        /// <param name="eventHandler">Event Handler for Position Change Attempt</param>
        private void AddMemoryBandAdjustments<T>(T memAdjustment, IMemory mem, MemoryAdjustments memAdjustments, PositionChangeAttemptToFittingEvent eventHandler)
            where T : LockedAdjustment<HIATinnitusBandAdjustment>
        {
            // Unlike AddMemoryAdjustment, the band adjustment arrives already wrapped, so the
            // handler goes on the existing wrapper and nothing is returned.
            if (memAdjustment != null)
            {
                memAdjustment.RawAdjustment.SetParentMemory(mem);
                memAdjustments.Add(memAdjustment.RawAdjustment.Name, memAdjustment.RawAdjustment);
                memAdjustment.PositionChangeAttempted += eventHandler.Invoke;
            }
        }

        /// <summary>
        /// Each band syncs through its locked wrapper, passing the trusted flag through unchanged.
        /// </summary>
        private void SyncBandAdjustments(bool trusted)
        {
            foreach (TinnitusBandContainer bandContainer in this.TinnitusBands.Values)
            {
                bandContainer.TinnitusBandAdjustment.LockedSyncPositionWithParameters(trusted);
            }
        }

        /// <summary>
        /// Began to update the band values when the products memory changes internally
        /// </summary>
        public void UpdateTinnitusBandsForMemory()
        {
            // This throws before any band is touched when the instrument has no shaping data, so a
            // failed read leaves all bands unchanged.
            Double[] tinnitusBandMaxValues = GetTinnitusBandMaxValues(Instrument);

            foreach (TinnitusBandContainer tbc in TinnitusBands.Values)
            {
                tbc.TinnitusBandAdjustment.RawAdjustment.SetMaxBandValues(tinnitusBandMaxValues, tbc.TinnitusBand.BandIndex);
                // The current position is written back after the new maxima are set, so the
                // position is applied with the updated maxima already in place.
                tbc.TinnitusBandAdjustment.RawAdjustment.SetPositionInternally(tbc.TinnitusBandAdjustment.RawAdjustment.Position);
            }
        }
        #endregion

        #region Stimulus Shape
        /// <summary>
        /// Stays null when the constructor gets no stimulus shape lookup.
        /// </summary>
        public LockedAdjustment<HIATinnitusStimulusShapeAdjustment> TinnitusStimulusShapeAdjustment { get; private set; }
        private IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange> StimulusShapeStateChangeBroadcaster { get; set; }
        public void InitializeStimulusShapeMemoryLogic(IMemory memory, ITaperLookup<HIATinnitusStimulusShapeAdjustment> StimulusShapeTaperLookup)
        {
            // The cast requires the memory to be an HIAMemory; any other IMemory makes it throw
            // InvalidCastException.
            TinnitusStimulusShapeAdjustment = AddMemoryAdjustment(new HIATinnitusStimulusShapeAdjustment(StimulusShapeTaperLookup), (HIAMemory) memory, memory.Adjustments, HandleExternalTinnitusStimulusShapeChanged);
        }
        private void HandleExternalTinnitusStimulusShapeChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.StimulusShapeStateChangeBroadcaster.SendFeatureEvent(new TinnitusStimulusShapeStateChange
            {
                MemoryIndex = this.MemoryIndex
            });
        }

        private void SyncStimulusShapeAdjustment(bool trusted)
        {
            // The null-conditional call skips the sync when no stimulus shape adjustment was
            // created.
            TinnitusStimulusShapeAdjustment?.LockedSyncPositionWithParameters(trusted);
        }
        #endregion


        #region Fluctation
        public LockedAdjustment<HIATinnitusModulationRateAdjustment> TinnitusModulationRateAdjustment { get; private set; }
        private IFeatureEventBusBroadcaster<FluctuationStateChange> FluctuationStateChangeBroadcaster { get; set; }
        public void InitializeFluctuationMemoryLogic(IMemory memory, ITaperLookup<HIATinnitusModulationRateAdjustment> modulationRateTaperLookup)
        {
            // The second constructor argument is passed as false for every memory built here.
            TinnitusModulationRateAdjustment = AddMemoryAdjustment(new HIATinnitusModulationRateAdjustment(modulationRateTaperLookup, false), (HIAMemory)memory, memory.Adjustments, HandleExternalTinnitusFluctuationChanged);
        }
        private void HandleExternalTinnitusFluctuationChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.FluctuationStateChangeBroadcaster.SendFeatureEvent(new FluctuationStateChange
            {
                MemoryIndex = this.MemoryIndex
            });
        }
        private void SyncFluctuationAdjustment(bool trusted)
        {
            this.TinnitusModulationRateAdjustment.LockedSyncPositionWithParameters(trusted);
        }
        #endregion

        #region MuteMicEnabled
        /// <summary>
        /// Stays null when the constructor gets no mute-mic lookup, which is why its sync uses a
        /// null-conditional call.
        /// </summary>
        public LockedAdjustment<HIATinnitusMuteMicEnabledAdjustment> TinnitusMuteMicEnabledAdjustment { get; private set; }
        private IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged> MuteMicEnabledStateChangeBroadcaster { get; set; }
        public void InitializeMuteMicEnabledAdjustmentLogic(IMemory memory, ITaperLookup<HIATinnitusMuteMicEnabledAdjustment> taperLookup)
        {
            var tinnitusMuteMicEnabledAdjustment = new HIATinnitusMuteMicEnabledAdjustment(taperLookup);

            TinnitusMuteMicEnabledAdjustment = AddMemoryAdjustment(tinnitusMuteMicEnabledAdjustment, 
                (HIAMemory) memory, 
                memory.Adjustments,
                HandleExternalTinnitusMuteMicEnabledChanged);
        }
        private void HandleExternalTinnitusMuteMicEnabledChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.MuteMicEnabledStateChangeBroadcaster.SendFeatureEvent(new TinnitusMuteMicEnabledStateChanged
            {
                MemoryIndex = this.MemoryIndex
            });
        }
        private void SyncMuteMicEnabledAdjustment(bool trusted)
        {
            this.TinnitusMuteMicEnabledAdjustment?.LockedSyncPositionWithParameters(trusted);
        }
        #endregion

        #region Enabled
        public LockedAdjustment<HIATinnitusEnabledAdjustment> TinnitusEnabledAdjustment { get; private set; }

        private void InitializeEnabledMemoryLogic(IMemory memory, ITaperLookup<HIATinnitusEnabledAdjustment> enabledAdjustmentTaperLookup)
        {
            TinnitusEnabledAdjustment = AddMemoryAdjustment(new HIATinnitusEnabledAdjustment(enabledAdjustmentTaperLookup), (HIAMemory)memory, memory.Adjustments, HandleExternalTinnitusEnabledChanged);
        }
        private void HandleExternalTinnitusEnabledChanged(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.TinnitusStateChangeBroadcaster.SendFeatureEvent(new TinnitusStateChange
                                                                           {
                                                                               MemoryIndex = this.MemoryIndex
                                                                           });
        }

        /// <summary>
        /// True only when the switch position is above zero and the adjustment is enabled. Position
        /// 1 with Enabled false gives false, and position 0 gives false whatever Enabled is.
        /// </summary>
        public bool IsTinnitusStimulusEnabled
        {
            get { return (this.TinnitusEnabledAdjustment.Position > 0 && this.TinnitusEnabledAdjustment.Enabled); }
        }

        private void SyncEnabledAdjustment(bool trusted)
        {
            this.TinnitusEnabledAdjustment.LockedSyncPositionWithParameters(trusted);
        }
        #endregion

        /// <summary>
        /// Shared by the enabled switch and every band handler.
        /// </summary>
        private IFeatureEventBusBroadcaster<TinnitusStateChange> TinnitusStateChangeBroadcaster { get; set; }

        /// <summary>
        /// Sync Adjustment's using the values of memory
        /// </summary>
        /// <param name="trusted">Are we in the IoC loop up or is the value trusted because of an IoC Error</param>
        public void SyncMemoryAdjustments(bool trusted)
        {
            // The sync order is enabled, mute mic, fluctuation, bands, then stimulus shape. The
            // mute-mic and stimulus-shape steps do nothing when those adjustments were not
            // created.
            this.SyncEnabledAdjustment(trusted);
            this.SyncMuteMicEnabledAdjustment(trusted);
            this.SyncFluctuationAdjustment(trusted);
            this.SyncBandAdjustments(trusted);
            this.SyncStimulusShapeAdjustment(trusted);
        }
    }
}
