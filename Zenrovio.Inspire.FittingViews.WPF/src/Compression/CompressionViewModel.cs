/*
 * Drives the compression fitting view: it builds binaural up/down and option view models for
 * threshold kneepoint, compression ratio, threshold shape and time constants, and it supplies the
 * modeling grid with values for each frequency range. Static delegates map a memory and a channel
 * index to the underlying adjustments, and the refresh methods pass them to the base class's
 * RefreshAdjustmentViewModel helpers. The threshold shape source and the set of modeling factories
 * both depend on whether the current side's instrument definition supports dual compression
 * ratios. While the view is active, it subscribes to the tie adjustment on the ipsilateral and
 * contralateral sides, so any attempted move triggers a full modeling refresh. SetInactive
 * disposes the cached threshold-preset proxies.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using System.Windows;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Windows.Forms;

namespace Zenrovio.Inspire.FittingViews.WPF.Compression
{
    /// <summary>
    /// A view model for the Compression fitting view.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CompressionViewModel : FrequencyRangeFittingViewModel
    {
        /// <summary>
        /// Returns the active adjustment for the kneepoint up/down control for a given instrument and frequency channel.
        /// </summary>
        public static GetUpDownAdjustmentByIndex GetThresholdKneepointAdjustment = (IMemory mem, int index) =>
        {
            // Looks up the per-channel adjustment named "LowThreshold". ThresholdKneepointFactory
            // calls this with range.Index as the channel position within the current memory.
            return mem.Channels[index].Adjustments["LowThreshold"];
        };

        /// <summary>
        /// Returns the active compression ratio adjustment for the compression ratio up/down control for a given instrument and frequency channel.
        /// </summary>
        public static GetUpDownAdjustmentByIndex GetCompressionRatioAdjustment = (IMemory mem, int index) =>
        {
            // Uses the channel's own CompressionRatioAdjustment property rather than a lookup by
            // name, so no adjustment key is involved.
            return mem.Channels[index].CompressionRatioAdjustment;
        };

        /// <summary>
        /// Returns the active adjustment for the Time Constants control for a given instrument.
        /// </summary>
        public static GetMemoryAdjustment GetTimeConstantsAdjustment = (IMemory mem) =>
        {
            // Reads from the parent instrument, not from the memory, so every memory of one
            // instrument yields the same adjustment. The constructor also uses this lookup to set
            // SupportsTimeConstantsAdjustment.
            return mem.ParentInstrument.Adjustments["CompressionAttackRelease"];
        };

        /// <summary>
        /// Returns the active adjustment for the Threshold Shape control for a given instrument.
        /// </summary>
        public static GetMemoryAdjustment GetThresholdPresetsActiveAdjustment =
            (IMemory mem) => { return mem.Adjustments["LowThresholdPresetsActive"]; };

        /// <summary>
        /// Factories for instruments without dual compression: one modeling item comes from the
        /// threshold kneepoint adjustment and one from the channel compression ratio. These shared
        /// static instances are returned by ModelingDataFactories.
        /// </summary>
        private static IModelingDataFactory[] _ModelingData_Standard = new IModelingDataFactory[] {
            new ThresholdKneepointFactory(),
            new CompressionRatioFactory()};

        /// <summary>
        /// Single-factory set used when the instrument supports dual compression ratios, so the
        /// modeling grid then shows only the channel compression threshold and no ratio item.
        /// </summary>
        private static IModelingDataFactory[] _ModelingData_DualCompressionTKOnly = new IModelingDataFactory[] {
            new DualCompressionThresholdKneepointFactory() };

        /// <summary>
        /// A proxy for the "TieGSoftAndGAvgTogether" adjustment, which displays the threshold as interpreted by dual compression.
        /// </summary>
        public class TieGSoftAndGAvgTogetherProxy : UpDownAdjustmentProxy
        {
            /// <summary>
            /// Wraps the tie adjustment and inverts its direction: every step, every limit flag and
            /// every limit-changed event is routed to the opposite member of the wrapped
            /// adjustment.
            /// </summary>
            public TieGSoftAndGAvgTogetherProxy(IUpDownAdjustment adj) : base(adj)
            {
            }

            /// <summary>
            /// Decrementing the proxy increments the wrapped adjustment, so a control bound here
            /// moves the tie adjustment the other way.
            /// </summary>
            public override void Decrement()
            {
                base.Increment();
            }

            public override void Increment()
            {
                base.Decrement();
            }

            /// <summary>
            /// Reports the wrapped adjustment's minimum as this proxy's maximum, so IsMax is true
            /// exactly when Increment, which calls base.Decrement, can move no further.
            /// </summary>
            public override bool IsMax
            {
                get
                {
                    return base.IsMin;
                }
            }

            public override bool IsMin
            {
                get
                {
                    return base.IsMax;
                }
            }

            /// <summary>
            /// Handlers added to IsMaxChanged are attached to the wrapped IsMinChanged, which
            /// matches the swapped IsMax getter, so notifications fire when the value IsMax reports
            /// can change.
            /// </summary>
            public override event EventHandler IsMaxChanged
            {
                add
                {
                    base.IsMinChanged += value;
                }
                remove
                {
                    base.IsMinChanged -= value;
                }
            }

            /// <summary>
            /// Mirror of IsMaxChanged: handlers go to the wrapped IsMaxChanged because IsMin
            /// reports base.IsMax.
            /// </summary>
            public override event EventHandler IsMinChanged
            {
                add
                {
                    base.IsMaxChanged += value;
                }
                remove
                {
                    base.IsMaxChanged -= value;
                }
            }
        }

        /// <summary>
        /// Contains modeling data for the "Low" modeling graph item.
        /// </summary>
        private class ThresholdKneepointFactory : IModelingDataFactory
        {
            public bool IsActive
            {
                get
                {
                    return true;
                }
            }

            public FrequencyRangeSelectionGridViewModel.TextAndToolTip TextAndToolTip
            {
                get
                {
                    return new FrequencyRangeSelectionGridViewModel.TextAndToolTip()
                    {
                        Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10588),
                        ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10400)
                    };
                    
                }
            }
            public ModelingData CreateModelingData(
                FittingInstrument fi,
                FrequencyRange range)
            {
                // Takes the kneepoint adjustment of the channel at range.Index in the current
                // memory. The casts require it to be both an IAdjustment and an IUpDownAdjustment
                // and throw InvalidCastException otherwise.
                IAdjustment loud = (IAdjustment)GetThresholdKneepointAdjustment(fi.CurrentMemory, range.Index);
                // The value is shown with format "##0", which rounds to a whole number (for
                // example, 42.6 shows as 43). The second argument carries whether the adjustment
                // is at its maximum, and the memory's Enabled flag is passed through.
                return new ModelingData(
                    loud.Value,
                    ((IUpDownAdjustment)loud).IsMax,
                    "##0",
                    fi.CurrentMemory.Enabled,
                    false);
            }
        }

        /// <summary>
        /// Contains modeling data for the "Compression Threshold" modeling graph item.
        /// </summary>
        private class DualCompressionThresholdKneepointFactory : IModelingDataFactory
        {
            public bool IsActive
            {
                get
                {
                    return true;
                }
            }

            public FrequencyRangeSelectionGridViewModel.TextAndToolTip TextAndToolTip
            {
                get
                {
                    return new FrequencyRangeSelectionGridViewModel.TextAndToolTip()
                    {
                        Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10588),
                        ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10400)
                    };

                }
            }
            public ModelingData CreateModelingData(
                FittingInstrument fi,
                FrequencyRange range)
            {
                IMemory mem = fi.CurrentMemory;
                int index = range.Index;
                // The cast requires the channel to implement IDualCompressionChannel.
                // ModelingDataFactories returns this factory only when the instrument supports
                // dual compression ratios.
                IDualCompressionChannel channel = (IDualCompressionChannel)mem.Channels[index];
                double compressionThresholdAdjustmentValue = channel.CompressionThreshold;

                // Unlike the standard kneepoint item, the at-maximum flag is always false here,
                // because the value is read from the channel rather than from an up/down
                // adjustment.
                return new ModelingData(
                    compressionThresholdAdjustmentValue,
                    false,
                    "##0",
                    fi.CurrentMemory.Enabled,
                    false);
            }
        }

        /// <summary>
        /// Contains modeling data for the "Compression Ratio" modeling graph item.
        /// </summary>
        private class CompressionRatioFactory : IModelingDataFactory
        {
            public bool IsActive
            {
                get
                {
                    return true;
                }
            }
            public FrequencyRangeSelectionGridViewModel.TextAndToolTip TextAndToolTip
            {
                get
                {
                    return new FrequencyRangeSelectionGridViewModel.TextAndToolTip()
                    {
                        Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10589),
                        ToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys._10404)
                    };
                }
            }
            public ModelingData CreateModelingData(
                FittingInstrument fi,
                FrequencyRange range)
            {
                // Reads the channel's CompressionRatio value directly and formats it with one
                // decimal, so a ratio of 2 shows as "2.0". The at-maximum flag is always false.
                return new ModelingData(
                    fi.CurrentMemory.Channels[range.Index].CompressionRatio,
                    false,
                    "0.0",
                    fi.CurrentMemory.Enabled,
                    false);
            }
        }

        /// <summary>
        /// Caches one threshold-preset proxy per memory, filled on first use by
        /// GetThresholdShapeAdjustment. A memory without a "LowThresholdPresets" adjustment is
        /// cached with a null value, so its lookup is not repeated. SetInactive disposes the
        /// non-null proxies and empties the cache.
        /// </summary>
        private Dictionary<IMemory, LowThresholdPresetsAdjustmentProxy> _LowThresholdPresetsAdjustmentProxies = new Dictionary<IMemory, LowThresholdPresetsAdjustmentProxy>();
        /// <summary>
        /// Hold the tie adjustments currently subscribed on the ipsilateral side (left field) and
        /// the contralateral side (right field), so RefreshAdjustmentViewModels can detach its
        /// handler before subscribing again.
        /// </summary>
        private IAdjustment _leftMostRecentTieSATogether = null;
        private IAdjustment _rightMostRecentTieSATogether = null;

        /// <summary>
        /// Initializes an instance of a CompressionViewModel.
        /// </summary>
        /// <param name="visualCuesMediatorService">Subscribes/Unsubscribes visual cues event handlers for entire application.</param>
        /// <param name="context">Used to share information between different fittingviewmodels</param>
        [ImportingConstructor]
        public CompressionViewModel(IVisualCuesMediatorService visualCuesMediatorService, IFittingViewModelContext context)
            : base(visualCuesMediatorService, context)
        {
            // Computed once from whichever fitting instrument GetACurrentFittingInstrument
            // returns, and not recalculated on later refreshes.
            SupportsTimeConstantsAdjustment = GetTimeConstantsAdjustment(GetACurrentFittingInstrument().CurrentMemory) != null;
        }


        /// <summary>
        /// Perform any refreshes necessary based on the fact that the frequency range selection has changed.
        /// </summary>
        protected override void RefreshFrequencyRangeDependentAdjustmentContexts()
        {
            // Rebuilds both range-dependent view models for the current selection, passing the
            // previous view model and the per-channel getter to the base helper.
            var range = GetSelectedFrequencyRangeIndices();
            ThresholdKneepointAdjustment = RefreshAdjustmentViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys._10590), ThresholdKneepointAdjustment, GetThresholdKneepointAdjustment, range);
            CompressionRatioAdjustment = RefreshAdjustmentViewModel(UITranslator.GetString(InspireStringEnums.InspireStringKeys._10591), CompressionRatioAdjustment, GetCompressionRatioAdjustment, range);
        }
        /// <summary>
        /// Instantiates the adjustment view models.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            // Range-dependent view models are refreshed first, then the memory-level ones.
            RefreshFrequencyRangeDependentAdjustmentContexts();

            // With dual compression, the threshold shape options come straight from the memory's
            // "TieGSoftAndGAvgTogether" adjustment. Otherwise they come from the cached preset
            // proxy, which is null for memories without presets.
            if (this.SupportsDualCompression)
            {
                ThresholdShapeAdjustment = RefreshAdjustmentViewModel(ThresholdShapeAdjustment, new OptionAdjustmentViewModelFactory(), GetDualCompressionThresholdShapeAdjustment);
            }
            else
            {
                ThresholdShapeAdjustment = RefreshAdjustmentViewModel(ThresholdShapeAdjustment, new OptionAdjustmentViewModelFactory(), GetThresholdShapeAdjustment);
            }
            TimeConstantsAdjustment = RefreshAdjustmentViewModel(TimeConstantsAdjustment, new OptionAdjustmentViewModelFactory(), GetTimeConstantsAdjustment);
            // Built from the direction-inverting proxy. The getter yields null when the memory has
            // no "TieGSoftAndGAvgTogether" adjustment.
            DualCompressionThresholdKneepointAdjustment = RefreshAdjustmentViewModel(DualCompressionThresholdKneepointAdjustment,
                GetDualCompressionThresholdKneepointAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys._10590), true);

            // Handlers from the previous refresh are removed before new ones are added. Without
            // this, repeated refreshes would attach the same handler several times, and
            // adjustments of memories that are no longer current would keep triggering modeling
            // refreshes.
            if (_leftMostRecentTieSATogether != null)
            {
                ((IPositionAdjustment)_leftMostRecentTieSATogether).PositionChangeAttempted -= OnTieSATogether_PositionChangeAttempted;
                _leftMostRecentTieSATogether = null;
            }

            if (_rightMostRecentTieSATogether != null)
            {
                ((IPositionAdjustment)_rightMostRecentTieSATogether).PositionChangeAttempted -= OnTieSATogether_PositionChangeAttempted;
                _rightMostRecentTieSATogether = null;
            }

            // Subscriptions are made only while the view is active, so after a refresh while
            // inactive both fields stay null and no handler is attached.
            if(IsActive == true)
            {
                if(CurrentSide.IsSideIncluded(Side.Ipsilateral))
                {
                    FittingInstrument fi = GetInstrument(Side.Ipsilateral);
                    if (fi.CurrentMemory.Adjustments.ContainsKey("TieGSoftAndGAvgTogether"))
                    {
                        _leftMostRecentTieSATogether = fi.CurrentMemory.Adjustments["TieGSoftAndGAvgTogether"];
                        ((IPositionAdjustment)_leftMostRecentTieSATogether).PositionChangeAttempted += OnTieSATogether_PositionChangeAttempted;
                    }
                }

                if (CurrentSide.IsSideIncluded(Side.Contralateral))
                {
                    FittingInstrument fi = GetInstrument(Side.Contralateral);
                    if (fi.CurrentMemory.Adjustments.ContainsKey("TieGSoftAndGAvgTogether"))
                    {
                        _rightMostRecentTieSATogether = fi.CurrentMemory.Adjustments["TieGSoftAndGAvgTogether"];
                        ((IPositionAdjustment)_rightMostRecentTieSATogether).PositionChangeAttempted += OnTieSATogether_PositionChangeAttempted;
                    }
                }
            }
        }

        /// <summary>
        /// Listens for the positions to change
        /// </summary>
        private void OnTieSATogether_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Any attempted move of a tie adjustment on either side recomputes every modeling
            // item, whether or not the position actually changed.
            RefreshAllModeling();
        }

        private IUpDownAdjustment GetDualCompressionThresholdKneepointAdjustment(IMemory mem)
        {
            if(mem.Adjustments.ContainsKey("TieGSoftAndGAvgTogether"))
            {
                // A new proxy is created on every call, unlike the threshold-preset proxies, which
                // are cached per memory.
                return new TieGSoftAndGAvgTogetherProxy(mem.Adjustments["TieGSoftAndGAvgTogether"]);
            }
            else
            {
                return null;
            }
            
        }

        /// <summary>
        /// True only when the side's fitting instrument and its Instrument are non-null and its
        /// Memories collection contains the given memory. A missing instrument gives false instead
        /// of an exception.
        /// </summary>
        private bool MemBelongsToSide(IMemory memory, Side side)
        {
            FittingInstrument fi = GetInstrument(side);
            return (fi != null && fi.Instrument != null && fi.Instrument.Memories.Contains(memory));
        }

        /// <summary>
        /// Returns whether we should apply ganged changes to both instruments.
        /// </summary>
        protected override bool ShouldApplyChangesBinaurally()
        {
            // Because this is false, an adjustment made on one side in this view stays on that
            // side.
            return false;
        }
        
        /// <summary>
        /// Contains a view on the CompressionRatioAdjustment collection by adjustment context name.
        /// </summary>
        protected override Dictionary<string, UpDownBinauralAdjustmentViewModel> UpDownContextDictionary
        {
            get
            {
                // A new dictionary is built on each read, so it reflects the current view models.
                // "GSoft" maps to the compression ratio view model and "GLoud" to the threshold
                // kneepoint one.
                return new Dictionary<string, UpDownBinauralAdjustmentViewModel>()
                {
                    {"GSoft", CompressionRatioAdjustment},
                    {"GLoud", ThresholdKneepointAdjustment}
                };
            }
        }

        /// <summary>
        /// Perform any setup needed to set this view as active.
        /// </summary>
        protected override void SetActive()
        {
            // This is set on the type, not on an instance, before base.SetActive runs. SetInactive
            // does not reset it, so the value persists until something sets it again.
            FrequencyRangeSelectionGridViewModel.DontDisplaySelectedState = this.SupportsDualCompression; 
            this._VisualCuesServiceProvider.SetFullyHighlightedCurves(CurveInputLevel.SaturationSound);
            base.SetActive();
        }

        /// <summary>
        /// Perform any cleanup needed to be done to set this view to inactive.
        /// </summary>
        protected override void SetInactive()
        {
            // Null entries, cached for memories without presets, are skipped. Every non-null proxy
            // is disposed before the cache is cleared, so the next activation creates fresh
            // proxies.
            foreach(var v in _LowThresholdPresetsAdjustmentProxies.Values)
            {
                if(v != null)
                {
                    v.Dispose();
                }
            }

            _LowThresholdPresetsAdjustmentProxies.Clear();

            base.SetInactive();
        }

        private IAdjustment GetThresholdShapeAdjustment(IMemory mem)
        {
            // On the first request for a memory, a proxy is built only if the memory has
            // "LowThresholdPresets", and it also takes that memory's "LowThresholdPresetsActive"
            // adjustment. The result, possibly null, is cached and returned on later calls.
            if (!_LowThresholdPresetsAdjustmentProxies.ContainsKey(mem))
            {
                LowThresholdPresetsAdjustmentProxy proxy = null;

                if(mem.Adjustments.ContainsKey("LowThresholdPresets"))
                {
                    proxy = new LowThresholdPresetsAdjustmentProxy(mem.Adjustments["LowThresholdPresets"], mem.Adjustments["LowThresholdPresetsActive"]);
                }

                _LowThresholdPresetsAdjustmentProxies.Add(mem, proxy);
            }

            return _LowThresholdPresetsAdjustmentProxies[mem];
        }

        private IAdjustment GetDualCompressionThresholdShapeAdjustment(IMemory mem)
        {
            // Returns the raw adjustment, not the inverting proxy used for the kneepoint control.
            return mem.Adjustments["TieGSoftAndGAvgTogether"];
        }

        /// <summary>
        /// Gets a value indicating whether the current model supports Time Constants adjustment.
        /// </summary>
        public bool SupportsTimeConstantsAdjustment { get; private set; }

        /// <summary>
        /// A view onto the ThresholdKneepointAdjustment binauralized adjustment pair.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel ThresholdKneepointAdjustment
        {
            get
            {
                return _ThresholdKneepointAdjustment;
            }

            private set
            {
                _ThresholdKneepointAdjustment = value;
                // Raises change notification on every assignment, even when the same view model is
                // set again, so bindings re-read after each refresh. The other view-model
                // properties below follow the same pattern.
                OnPropertyChanged("ThresholdKneepointAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _ThresholdKneepointAdjustment;

        /// <summary>
        /// Kneepoint control for dual compression, built in RefreshAdjustmentViewModels from
        /// TieGSoftAndGAvgTogetherProxy.
        /// </summary>
        public  UpDownBinauralAdjustmentViewModel DualCompressionThresholdKneepointAdjustment
        {
            get
            {
                return _dualCompressionThresholdKneepointAdjustment;
            }

            private set
            {
                _dualCompressionThresholdKneepointAdjustment = value;
                OnPropertyChanged("DualCompressionThresholdKneepointAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _dualCompressionThresholdKneepointAdjustment;

        /// <summary>
        /// A view onto the CompressionRatioAdjustment binauralized adjustment pair.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel CompressionRatioAdjustment
        {
            get
            {
                return _CompressionRatioAdjustment;
            }

            private set
            {
                _CompressionRatioAdjustment = value;
                OnPropertyChanged("CompressionRatioAdjustment");
            }
        }
        private UpDownBinauralAdjustmentViewModel _CompressionRatioAdjustment;

        /// <summary>
        /// A view onto the ThresholdShapeAdjustment binauralized adjustment pair.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel ThresholdShapeAdjustment
        {
            get
            {
                return _ThresholdShapeAdjustment;
            }

            private set
            {
                _ThresholdShapeAdjustment = value;
                OnPropertyChanged("ThresholdShapeAdjustment");
            }
        }
        private BinauralOptionAdjustmentCompositeViewModel _ThresholdShapeAdjustment;

        /// <summary>
        /// A view onto the TimeConstantsAdjustment binauralized adjustment pair.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel TimeConstantsAdjustment
        {
            get
            {
                return _TimeConstantsAdjustment;
            }

            private set
            {
                _TimeConstantsAdjustment = value;
                OnPropertyChanged("TimeConstantsAdjustment");
            }
        }
        private BinauralOptionAdjustmentCompositeViewModel _TimeConstantsAdjustment;

        public bool SupportsDualCompression
        {
            get
            {
                // Evaluated afresh on each read from the current side's instrument definition, so
                // it follows changes of side and instrument. SetActive and
                // RefreshAdjustmentViewModels both read it.
                return GetInstrument(CurrentSide).Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios);
            }
        }

        /// <summary>
        /// Gets the modeling data factories for use in internal helper methods and InitializeModelingData.
        /// </summary>
        protected override IEnumerable<IModelingDataFactory> ModelingDataFactories
        {
            get
            {
                 FittingInstrument fi = GetInstrument(CurrentSide);

                // When the fitting instrument has no Instrument, the standard two-item set is
                // returned.
                if (fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios))
                {
                    return _ModelingData_DualCompressionTKOnly;
                }

                return _ModelingData_Standard;

            }
        }


    }
}
