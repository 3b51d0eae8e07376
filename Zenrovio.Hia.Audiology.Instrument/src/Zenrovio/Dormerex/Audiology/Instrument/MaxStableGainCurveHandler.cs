using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework.Logging;
using InspireStringEnums;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Shared logic for calculation of Max Stable Gain or Target Knee Curves.
    /// </summary>
    public class MaxStableGainCurveHandler : IMaxStableGainCurveHandler
    {
        /// <summary>
        /// Count of program memories taken at construction; it sizes the per-memory cache array, so
        /// CurrentMemoryIndex must stay below it.
        /// </summary>
        private int _totalMemoryCount;
        private int _currentMemoryIndex;

        private Curve _tkCurve;
        private readonly IAudiologyInstrument _boundInstrument;
        private List<FeedbackBand> _bandsWithPotentialFeedback;
        private Dictionary<Coupler, Curve> _fogCurves = new Dictionary<Coupler, Curve>(2);
        private IMaxStableGainDataProviderFeatureTemplate _maxStableGainDataProviderFeatureTemplate;
        /// <summary>
        /// One slot per memory, filled lazily by FilteredMSGCurveWithHighestFeedbackPotential and
        /// cleared only by ResetConstrainedMSGCurves.
        /// </summary>
        private Curve[] _filteredMSGCurveWithHighestFeedbackPotentialPerMemory;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="audiologyInstrument">Audiology instrument to use for calculations</param>
        public MaxStableGainCurveHandler(IAudiologyInstrument audiologyInstrument)
        {
            _boundInstrument = audiologyInstrument;
            _totalMemoryCount = audiologyInstrument.GetAllMemories().Count();
            _filteredMSGCurveWithHighestFeedbackPotentialPerMemory = new Curve[_totalMemoryCount];
        }

        /// <summary>
        /// Current memory index
        /// </summary>
        public int CurrentMemoryIndex
        {
            get { return _currentMemoryIndex; }
            // Switching memory drops every cache that depends on the current memory, so the next
            // read rebuilds TK curve, feedback bands and provider state for the new index.
            set
            {
                _currentMemoryIndex = value;
                ResetTKCurve();
                ResetBandsWithPotentialFeedback();
                // Goes through the property getter, so a provider is created first if none exists
                // yet and then reset.
                ResetMaxStableGainDataProviderFeatureTemplate();
            }
        }

        private SortedList<int, Curve> ConstrainedMSGCurves { get; set; }

        /// <summary>
        /// Returns true if memory is enabled and has bands with feedback potential
        /// </summary>
        public bool DoesFeedbackPotentialExistForCurrentMemory
        {
            get
            {
                // Feedback potential is reported only for an enabled memory that has a microphone
                // path. A phone memory with no mic, or tinnitus on with the mic muted, never
                // reports potential even when bands exceed MSG.
                IMemory memory = _boundInstrument.GetMemory(CurrentMemoryIndex);
                IAdjustment tinnitus = memory.Adjustments["TinnitusEnabled"];
                IAdjustment tinnitusMute = memory.Adjustments["TinnitusMuteMicEnabled"];
                // Tinnitus counts as on only when both adjustments are at position 1; a missing
                // mute adjustment compares null to 1, which is false.
                bool tinnitusOn = tinnitus != null && tinnitus.Enabled && tinnitus.Position == 1 && (tinnitusMute?.Position == 1);
                bool isMemoryEnabled = IsMemoryEnabled && !memory.IsPhoneRelatedMemoryWithNoMic() && !tinnitusOn;
                return isMemoryEnabled && BandsWithPotentialFeedback?.Count > 0;
            }
        }

        /// <summary>
        /// Determines whether turning ON Mid Frequency Management will reduce the feedback potential for the current memory
        /// </summary>
        public bool DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory
        {
            get
            {
                // Returns false unless the instrument supports mid frequency management, the
                // setting exists, it is currently Off, and at least one band has feedback
                // potential. The question is only whether turning it On would help.
                if (!_boundInstrument.Has(AudiologyFeature.AudiologyFeedbackCancellationMidFrequencyManagement) || 
                    !IsMidFrequencyManagementEnabled.HasValue || IsMidFrequencyManagementEnabled.Value || 
                    BandsWithPotentialFeedback == null || BandsWithPotentialFeedback.Count == 0)
                {
                    return false;
                }

                Dictionary<(MSGCurveIdentifer, bool), Curve> msgCurves = new Dictionary<(MSGCurveIdentifer, bool), Curve>();
                IList<MSGCurveIdentifer> applicableIdentifiers = GetApplicableMSGIdentifiers();
                foreach (MSGCurveIdentifer applicableIdentifier in applicableIdentifiers)
                {
                    Curve identifiedMSGOffCurve = GetMSGCurve(applicableIdentifier, true, Coupler.Occluded, false);
                    Curve identifiedMSGOnCurve = GetMSGCurve(applicableIdentifier, true, Coupler.Occluded, true);

                    // On and Off curves are stored only as a pair, so each identifier has both
                    // entries or neither.
                    if (identifiedMSGOffCurve != null && identifiedMSGOnCurve != null)
                    {
                        msgCurves.Add((applicableIdentifier, false), identifiedMSGOffCurve);
                        msgCurves.Add((applicableIdentifier, true), identifiedMSGOnCurve);
                    }
                }

                IDictionary<(MSGCurveIdentifer, bool), Curve> feedbackPotentials = MaxStableGainFunctions.GetCurvesWithFeedbackPotential(
                    MaxStableGainDataProviderFeatureTemplate,
                    _boundInstrument,
                    CurrentMemoryIndex,
                    TKCurve,
                    msgCurves);

                // Only the mid frequency management range is compared, because that is the only
                // range the setting changes.
                var (lowFrequencyManagementFreq, highFrequenceyManagementFreq) = _boundInstrument.GetMemory(CurrentMemoryIndex).GetMidFrequencyManagementFrequencyRange();
                foreach (MSGCurveIdentifer msgCurveIdentifer in applicableIdentifiers)
                {
                    double[] onValues = feedbackPotentials[(msgCurveIdentifer, true)].GetValuesInFrequencyRange(lowFrequencyManagementFreq, highFrequenceyManagementFreq);
                    double[] offValues = feedbackPotentials[(msgCurveIdentifer, false)].GetValuesInFrequencyRange(lowFrequencyManagementFreq, highFrequenceyManagementFreq);

                    // The first identifier that improves is enough; one improving directionality
                    // mode makes the answer true.
                    bool changingToOnWillReduceFeedbackPotential = CanMidFrequencyManagementChangeToOnReduceFeedback(onValues, offValues);
                    if (changingToOnWillReduceFeedbackPotential)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Determines whether the feedback potential exists only in the mid frequencies across either the omni or directional MSGs for the current memory
        /// </summary>
        public bool DoesFeedbackPotentialOnlyExistInMidFrequenciesForCurrentMemory
        {
            get
            {
                if (!_boundInstrument.Has(AudiologyFeature.AudiologyFeedbackCancellationMidFrequencyManagement))
                {
                    return false;
                }

                List<int> bandIndexesWithPotentialFeedback = BandsWithPotentialFeedback.Select(b => b.Band.BandIndex).ToList();
                // Band indexes 3 and 4 are treated as the 1600 to 5000 Hz region, and every other
                // index as outside it. An empty band list gives false because no mid band is
                // found.
                bool anyBandsLessThan1600Hz = bandIndexesWithPotentialFeedback.Any(b => b != 3 && b != 4);
                bool anyBandsBetween1600HzAnd5000Hz = bandIndexesWithPotentialFeedback.Any(b => b == 3 || b == 4);
                return anyBandsBetween1600HzAnd5000Hz && !anyBandsLessThan1600Hz;
            }
        }

        /// <summary>
        /// Determines whether changing Mid Frequency Management to On will entirely eliminate all feedback potential between 1600 and 5000 Hz for the current memory
        /// </summary>
        public bool CanMidFrequencyManagementResolveAllFeedbackPotentialInMidFrequenciesForCurrentMemory
        {
            // Same preconditions as
            // DoesAMidFrequencyManagementChangeReduceFeedbackPotentialForCurrentMemory.
            get
            {
                if (!_boundInstrument.Has(AudiologyFeature.AudiologyFeedbackCancellationMidFrequencyManagement) ||
                    !IsMidFrequencyManagementEnabled.HasValue || IsMidFrequencyManagementEnabled.Value ||
                    BandsWithPotentialFeedback == null || BandsWithPotentialFeedback.Count == 0)
                {
                    return false;
                }

                Dictionary<(MSGCurveIdentifer, bool), Curve> msgCurves = new Dictionary<(MSGCurveIdentifer, bool), Curve>();
                IList<MSGCurveIdentifer> applicableIdentifiers = GetApplicableMSGIdentifiers();
                foreach (MSGCurveIdentifer applicableIdentifier in applicableIdentifiers)
                {
                    msgCurves.Add((applicableIdentifier, false), GetMSGCurve(applicableIdentifier, true, Coupler.Occluded, false));
                    msgCurves.Add((applicableIdentifier, true), GetMSGCurve(applicableIdentifier, true, Coupler.Occluded, true));
                }

                IDictionary<(MSGCurveIdentifer, bool), Curve> feedbackPotentials = MaxStableGainFunctions.GetCurvesWithFeedbackPotential(
                    MaxStableGainDataProviderFeatureTemplate,
                    _boundInstrument,
                    CurrentMemoryIndex,
                    TKCurve,
                    msgCurves);

                var (lowFrequencyManagementFreq, highFrequenceyManagementFreq) = _boundInstrument.GetMemory(CurrentMemoryIndex).GetMidFrequencyManagementFrequencyRange();
                bool fullGainRestoredInMidFreqs = false;
                // Each identifier whose potential improves overwrites the result, so the last
                // improving identifier in Omni, Directional, HF Directional order decides the
                // answer.
                foreach (MSGCurveIdentifer msgCurveIdentifer in applicableIdentifiers)
                {
                    double[] onValues = feedbackPotentials[(msgCurveIdentifer, true)].GetValuesInFrequencyRange(lowFrequencyManagementFreq, highFrequenceyManagementFreq);
                    double[] offValues = feedbackPotentials[(msgCurveIdentifer, false)].GetValuesInFrequencyRange(lowFrequencyManagementFreq, highFrequenceyManagementFreq);

                    bool changingToOnWillReduceFeedbackPotential = CanMidFrequencyManagementChangeToOnReduceFeedback(onValues, offValues);
                    if (changingToOnWillReduceFeedbackPotential)
                    {
                        fullGainRestoredInMidFreqs = CanMidFrequencyManagementReduceAllFeedback(onValues);
                    }
                }

                return fullGainRestoredInMidFreqs;
            }
        }

        /// <summary>
        /// Feedback potential of 0.5 or less counts as resolved. For example, on values {0.2, 0.5}
        /// pass and {0.6} does not.
        /// </summary>
        private static bool CanMidFrequencyManagementReduceAllFeedback(double[] onValues)
        {
            return !onValues.Any(v => v > 0.5);
        }

        /// <summary>
        /// On must beat Off in total over the range, and Off must actually have a value above 0.5.
        /// For example, off {1.0, 0.0} and on {0.4, 0.0} gives true; off {0.3, 0.3} gives false
        /// whatever on is.
        /// </summary>
        private static bool CanMidFrequencyManagementChangeToOnReduceFeedback(double[] onValues, double[] offValues)
        {
            return onValues != null && 
                   offValues != null && 
                   offValues.Any(v => v > 0.5) &&
                   onValues.Sum() < offValues.Sum();
        }

        /// <summary>
        /// Returns true if memory is uncustomized and visible if memoriesController has Simultaneous table or if memory is customized
        /// </summary>
        public bool IsMemoryEnabled
        {
            // A memory is enabled if it is visible in the memory table or, on instruments with
            // automatic custom memories, is a custom memory. A Phone environment memory is never
            // enabled.
            get 
            {
                if (_boundInstrument != null)
                {
                    bool isSimultaneous = _boundInstrument.Memories.ContainsVisibleMemoryIndex(CurrentMemoryIndex);
                    bool isCustomMemory = _boundInstrument.Has(AudiologyFeature.AudiologyAutomaticCustomMemories) ? (_boundInstrument.GetMemory(CurrentMemoryIndex)?.IsCustomMemory ?? false) : false;
                    if (isSimultaneous || isCustomMemory)
                    {
                        return _boundInstrument.GetMemory(CurrentMemoryIndex).MemoryEnvironment != MemoryEnvironment.Phone;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Resets the stored constrained MaxStableGainDataProvider curve
        /// </summary>
        public void ResetConstrainedMSGCurves()
        {
            // Clears the interpolated-curve cache for all memories and the per-memory filtered
            // curve array together, so the two caches never disagree.
            ConstrainedMSGCurves = null;
            _filteredMSGCurveWithHighestFeedbackPotentialPerMemory = new Curve[_totalMemoryCount];
        }

        /// <summary>
        /// Resets the list of bands with feedback potential
        /// </summary>
        public void ResetBandsWithPotentialFeedback()
        {
            _bandsWithPotentialFeedback = null;
        }

        /// <summary>
        /// Resets TkSoft
        /// </summary>
        public void ResetTKCurve()
        {
            _tkCurve = null;
        }

        /// <summary>
        /// Resets FOG curves
        /// </summary>
        public void ResetFOGCurve()
        {
            // FOG curves are cached per coupler and survive memory changes; only this method
            // empties them.
            _fogCurves.Clear();
        }

        /// <summary>
        /// Resets MaxStableGainDataProviderFeatureTemplate
        /// </summary>
        public void ResetMaxStableGainDataProviderFeatureTemplate()
        {
            MaxStableGainDataProviderFeatureTemplate.Reset();
        }

        /// <summary>
        /// Gets identified MSG curve either limited or unlimited to the FOG of the instrument
        /// </summary>
        /// <param name="msgCurveID">Max stable gain curve identifier</param>
        /// <param name="limitToFOG">True to limit to FOG, false to not</param>
        /// <param name="coupler">Coupler measurement curves are generated for</param>
        public Curve GetMSGCurve(MSGCurveIdentifer msgCurveID, bool limitToFOG, Coupler coupler, bool? midFrequencyManagementEnabled)
        {
            // Returns null when the instrument is missing or has no MSG curves, so callers must
            // handle null.
            if (_boundInstrument?.AreMSGCurvesAvailable() != true)
            {
                return null;
            }

            if (ConstrainedMSGCurves == null)
            {
                ConstrainedMSGCurves = new SortedList<int, Curve>();
            }

            // The cache holds only FOG-limited curves, so an unlimited request is always
            // recomputed.
            if (ConstrainedMSGCurves.ContainsKey(GetMSGCurveCacheID(msgCurveID, coupler, midFrequencyManagementEnabled)) && limitToFOG)
            {
                return ConstrainedMSGCurves[GetMSGCurveCacheID(msgCurveID, coupler, midFrequencyManagementEnabled)];
            }

            return GetMSGCurveInterpolated(msgCurveID, MaxStableGainDataProviderFeatureTemplate.MaxStableGainMarginOfError, limitToFOG, coupler, midFrequencyManagementEnabled);
        }

        /// <summary>
        /// Moves feedback bands below MSG
        /// </summary>
        public void MoveFeedbackBandsBelowMSG()
        {
            var log = BasicLogManager.GetLogger(GetType());
            // All gain steps happen inside one adjustment transaction and one model-changed scope,
            // so listeners see a single change once the loop ends.
            using (_boundInstrument.BeginAdjustmentChangeTransaction())
            using (new ModelChangedSentry(_boundInstrument))
            {
                // Cached TK curve and bands are dropped so the starting list reflects the current
                // gains.
                _tkCurve = null;
                _bandsWithPotentialFeedback = null;
                List<FeedbackBand> bandsWithPotentialFeedback = BandsWithPotentialFeedback;

                // A user should never see a scenario where changing Mid FBC Management will move
                // gains different than what is calculated within FeedbackPotentialHandler.
                // Given this, Mid FBC Management configured devices will use their Mid FBC Management
                // value to determine whether they will move the curves by Mid FBC Management
                if (_boundInstrument.Has(AudiologyFeature.AudiologyFeedbackCancellationMidFrequencyManagement) &&
                    _boundInstrument.GetMemory(CurrentMemoryIndex).ReduceFeedbackUsingFBCMidFrequencyManagement())
                {
                    // Recomputing here keeps the list in line with what the feedback potential
                    // view shows after mid frequency management reduces feedback.
                    _bandsWithPotentialFeedback = null;
                    bandsWithPotentialFeedback = BandsWithPotentialFeedback;
                }

                // Bands whose adjustment is missing, disabled or already at minimum are dropped.
                // Without this, the loop would pick the same band every time and spin to the
                // iteration cap.
                bandsWithPotentialFeedback = FilterOutBandsThatCannotMoveGainDown(bandsWithPotentialFeedback);

                // Prevent a hang while we are statically moving gain down
                int counter = 0;
                // Hard cap of 1000 steps keeps the loop finite if feedback never clears. The final
                // count is logged.
                for (; counter < 1000; counter++)
                {
                    if (bandsWithPotentialFeedback.Count == 0)
                    {
                        break;
                    }

                    // The band with the largest feedback potential is moved first; on a tie the
                    // first in list order wins.
                    double highestMSGValue = bandsWithPotentialFeedback.Max(b => b.FeedbackPotential);
                    FeedbackBand bandToMove = bandsWithPotentialFeedback.Where(b => b.FeedbackPotential == highestMSGValue).First();
                    IChannel channel = MaxStableGainFunctions.GetChannelContainingBand(_boundInstrument.GetMemory(CurrentMemoryIndex), bandToMove.Band);
                    // Newer product families step the channel's soft fine-tuning adjustment. Older
                    // ones step every band inside that channel, so all bands of the channel move
                    // together by one position.
                    if (_boundInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
                    {
                        channel.SoftFineTuningAdjustment.Position += 1;
                    }
                    else
                    {
                        foreach (Band band in _boundInstrument.GetMemory(CurrentMemoryIndex).Bands)
                        {
                            if (MaxStableGainFunctions.CheckBandInChannel(band, channel))
                            {
                                band.Adjustment.Position += 1;
                            }
                        }
                    }

                    // Gains changed, so the TK curve and bands must be rebuilt before the next
                    // choice. A stale cache would move the same band forever.
                    _tkCurve = null;
                    _bandsWithPotentialFeedback = null;
                    bandsWithPotentialFeedback = BandsWithPotentialFeedback;
                    bandsWithPotentialFeedback = FilterOutBandsThatCannotMoveGainDown(bandsWithPotentialFeedback);
                }

                log.Info("MSG TK counter = " + counter.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// A null or empty input is returned unchanged, not replaced by a new list.
        /// </summary>
        private List<FeedbackBand> FilterOutBandsThatCannotMoveGainDown(List<FeedbackBand> bandsToMove)
        {
            if (bandsToMove == null || bandsToMove.Count == 0)
            {
                return bandsToMove;
            }

            return bandsToMove.Where(b =>
                    b?.Band?.Adjustment != null &&
                    b.Band.Adjustment.Enabled &&
                    !b.Band.Adjustment.IsMin)
                .ToList();
        }

        /// <summary>
        /// The list of bands that are in the Feedback Potential Range. 
        /// </summary>
        public List<FeedbackBand> BandsWithPotentialFeedback
        {
            get
            {
                if (_bandsWithPotentialFeedback == null)
                {
                    // Computed once and cached until a reset, a memory change or
                    // MoveFeedbackBandsBelowMSG clears it.
                    _bandsWithPotentialFeedback = MaxStableGainFunctions.GetBandsWithPotentialFeedback(
                        MaxStableGainDataProviderFeatureTemplate,
                        _boundInstrument,
                        CurrentMemoryIndex,
                        TKCurve,
                        GetApplicableMSGCurves());
                }

                return _bandsWithPotentialFeedback;
            }
        }

        /// <summary>
        /// TK Curve to use in calculations of feedback potential.
        /// </summary>
        public Curve TKCurve
        {
            get
            {
                if ((object) _tkCurve == null)
                {
                    if (_boundInstrument != null)
                    {
                        // With no provider, an empty curve is returned without caching, so each
                        // read tries again.
                        if (MaxStableGainDataProviderFeatureTemplate == null)
                        {
                            // This is due to MSGDATA file is missing for this instrument
                            // This also can be because MSG Data file returned from InstrumentModel.FittingFile is wrong or corrupted
                            return new Curve();
                        }
                        // Degressiveness has no impact here, because we are reconstructing the Tk Curve from the current gains
                        using (new ModelChangedSentry(_boundInstrument))
                        {
                            // The model-changed scope wraps the read from the provider.
                            _tkCurve = MaxStableGainDataProviderFeatureTemplate.GetTKCurve(CurrentMemoryIndex);
                        }
                    }
                    else
                    {
                        _tkCurve = new Curve();
                    }
                }

                return _tkCurve;
            }
        }

        /// <summary>
        /// Gets the FOG Curve
        /// </summary>
        public Curve GetFOGCurve(Coupler coupler)
        {
            if (_boundInstrument == null)
            {
                return new Curve();
            }

            // One entry per coupler. The model-changed scope is given the coupler so the read is
            // taken for that coupler.
            if (!_fogCurves.ContainsKey(coupler))
            {
                using (new ModelChangedSentry(_boundInstrument, coupler))
                {
                    _fogCurves[coupler] = _boundInstrument.Model.GetFOGSoftCurveFromInstrumentForMemoryZero();
                }
            }

            return _fogCurves[coupler];
        }

        /// <summary>
        /// Generic method to return the filtered MSG curve associated with the currently loaded memory
        /// </summary>
        public Curve GetOmniCurve(Coupler coupler)
        {
            // The On curve is used unless FeedbackCancellation is at position 0. A memory without
            // that adjustment uses the On curve.
            if (!UseOnCurve)
            {
                return GetOmniOffCurve(coupler);
            }

            return GetOmniOnCurve(coupler);
        }

        /// <summary>
        /// Method to return the filtered Omni MSG On curve associated with the currently loaded memory
        /// </summary>
        public Curve GetOmniOnCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveOmniOn, true, coupler, IsMidFrequencyManagementEnabled);

        /// <summary>
        /// Method to return the filtered Omni MSG Off curve associated with the currently loaded memory
        /// </summary>
        public Curve GetOmniOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveOmniOff, true, coupler, null);

        /// <summary>
        /// Generic method to return the filtered MSG curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetOmniFOGLimitOffCurve(Coupler coupler)
        {
            if (!UseOnCurve)
            {
                return GetOmniOffFOGLimitOffCurve(coupler);
            }

            return GetOmniOnFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Method to return the filtered Omni MSG On curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetOmniOnFOGLimitOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveOmniOn, false, coupler, IsMidFrequencyManagementEnabled);

        /// <summary>
        /// Method to return the filtered Omni MSG Off curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetOmniOffFOGLimitOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveOmniOff, false, coupler, null);


        /// <summary>
        /// Generic method to return the filtered MSG curve associated with the currently loaded memory
        /// </summary>
        public Curve GetDirectionalCurve(Coupler coupler)
        {
            if (!UseOnCurve)
            {
                return GetDirectionalOffCurve(coupler);
            }

            return GetDirectionalOnCurve(coupler);
        }

        /// <summary>
        /// Method to return the filtered Directional MSG On curve associated with the currently loaded memory
        /// </summary>
        public Curve GetDirectionalOnCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveDirectionalOn, true, coupler, IsMidFrequencyManagementEnabled);

        /// <summary>
        /// Method to return the filtered Directional MSG Off curve associated with the currently loaded memory
        /// </summary>
        public Curve GetDirectionalOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveDirectionalOff, true, coupler, null);

        /// <summary>
        /// Generic method to return the filtered MSG curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetDirectionalFOGLimitOffCurve(Coupler coupler)
        {
            if (!UseOnCurve)
            {
                return GetDirectionalOffFOGLimitOffCurve(coupler);
            }

            return GetDirectionalOnFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Method to return the filtered Directional MSG On curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetDirectionalOnFOGLimitOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveDirectionalOn, false, coupler, IsMidFrequencyManagementEnabled);

        /// <summary>
        /// Method to return the filtered Directional MSG Off curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetDirectionalOffFOGLimitOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveDirectionalOff, false, coupler, null);


        /// <summary>
        /// Generic method to return the filtered MSG curve associated with the currently loaded memory
        /// </summary>
        public Curve GetHFDirectionalCurve(Coupler coupler)
        {
            if (!UseOnCurve)
            {
                return GetHFDirectionalOffCurve(coupler);
            }

            return GetHFDirectionalOnCurve(coupler);
        }

        /// <summary>
        /// Method to return the filtered Directional MSG On curve associated with the currently loaded memory
        /// </summary>
        public Curve GetHFDirectionalOnCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveHFDirectionalOn, true, coupler, IsMidFrequencyManagementEnabled);

        /// <summary>
        /// Method to return the filtered Directional MSG Off curve associated with the currently loaded memory
        /// </summary>
        public Curve GetHFDirectionalOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveHFDirectionalOff, true, coupler, null);

        /// <summary>
        /// Generic method to return the filtered MSG curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetHFDirectionalFOGLimitOffCurve(Coupler coupler)
        {
            if (!UseOnCurve)
            {
                return GetHFDirectionalOffFOGLimitOffCurve(coupler);
            }

            return GetHFDirectionalOnFOGLimitOffCurve(coupler);
        }

        /// <summary>
        /// Method to return the filtered Directional MSG On curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetHFDirectionalOnFOGLimitOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveHFDirectionalOn, false, coupler, IsMidFrequencyManagementEnabled);

        /// <summary>
        /// Method to return the filtered Directional MSG Off curve not limited to the FOG associated with the currently loaded memory
        /// </summary>
        public Curve GetHFDirectionalOffFOGLimitOffCurve(Coupler coupler) => GetMSGCurve(MSGCurveIdentifer.MSGCurveHFDirectionalOff, false, coupler, null);

        /// <summary>
        /// Returns the feedback filtered MSG curve with the most feedback potential
        /// </summary>
        public Curve FilteredMSGCurveWithHighestFeedbackPotential
        {
            get
            {
                // Cached per memory index; the filtered curve is built once per memory until
                // ResetConstrainedMSGCurves.
                Curve currentMemoryMSGCurve = _filteredMSGCurveWithHighestFeedbackPotentialPerMemory[CurrentMemoryIndex];
                if (currentMemoryMSGCurve == null)
                {
                    Curve maxStableGainCurve = GetMSGCurveWithMostFeedbackPotential();
                    currentMemoryMSGCurve = FilterMaxStableGainCurveToBandFrequencies(maxStableGainCurve);
                    _filteredMSGCurveWithHighestFeedbackPotentialPerMemory[CurrentMemoryIndex] = currentMemoryMSGCurve;
                }

                return currentMemoryMSGCurve;
            }
        }

        /// <summary>
        /// Return the applicable directionality MSG curve with the most feedback potential
        /// </summary>
        public Curve GetMSGCurveWithMostFeedbackPotential()
        {
            return GetMSGCurveWithMostFeedbackPotential(Coupler.Occluded);
        }

        /// <summary>
        /// Return the applicable directionality MSG curve with the most feedback potential
        /// </summary>
        public Curve GetMSGCurveWithMostFeedbackPotential(Coupler coupler)
        {
            // We look at up to 3 MSG curves.  For the specified memory, not all curves are applicable - so we don't want to
            // get the max of curves that aren't applicable.  We will eventually call the maximum of the maximums.
            Dictionary<MaxStableGainDirectionalityMode, double> maximumFeedbackPotentialList = new Dictionary<MaxStableGainDirectionalityMode, double>();
            // Only modes valid for the current directionality are scored, so an inactive mode can
            // never be chosen.
            IEnumerable<MaxStableGainDirectionalityMode> applicableModes = MaxStableGainFunctions.GetPossibleMSGDirectionalityModes(IsOmniActive(CurrentDirectionalityMode), IsHFDirectionalActive, IsDirectionalActive(CurrentDirectionalityMode));

            // Since we are getting the values from a dictionary, we are guaranteed to iterate through them in the order they were added (OmniOn, OmniOff, DirectionalOn)
            // This is important to preserve as we are prioritizing Omni over Directional
            foreach (var mode in applicableModes)
            {
                double modeMaximum = double.MinValue;
                Curve msgCurveToConsider = GetMSGCurveForMode(mode, coupler);
                foreach (int frequency in msgCurveToConsider.Keys)
                {
                    if (TKCurve.ContainsKey(frequency))
                    {
                        // Feedback potential at a frequency is TK gain minus MSG plus the margin.
                        // For example, TK 40, MSG 35 and margin 3 give 8. Frequencies missing from
                        // the TK curve are skipped.
                        double currentFrequencyFeedbackPotential = TKCurve[frequency] - msgCurveToConsider[frequency] + MaxStableGainDataProviderFeatureTemplate.MaxStableGainMarginOfError;
                        if (currentFrequencyFeedbackPotential > modeMaximum)
                        {
                            // Store the maximum at that mode
                            modeMaximum = currentFrequencyFeedbackPotential;
                        }
                    }
                }

                // Store that maximum in our list
                maximumFeedbackPotentialList.Add(mode, modeMaximum);
            }

            // No applicable mode gives null instead of a curve.
            if (maximumFeedbackPotentialList.Count == 0)
            {
                return null;
            }

            // Now store the maxmimum curve difference of all of our applicable modes (if tie - Omni wins due to being enumerated first)
            MaxStableGainDirectionalityMode modeMax = maximumFeedbackPotentialList.OrderByDescending(x => x.Value).First().Key;

            // Finally use our modeMax to return our corresponding curve for the mode we previously stored
            return GetMSGCurveForMode(modeMax, coupler);
        }

        /// <summary>
        /// True if Frequency translation is on for the current memory
        /// </summary>
        public bool IsFrequencyTranslationOn
        {
            get
            {
                return (_boundInstrument != null && _boundInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudiologyFOGFrequencyTranslation))
                       ? _boundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["FrequencyTranslationEnabled"]?.Position == 1
                       : false;
            }
        }

        /// <summary>
        /// True if Spatial Hearing is enabled for the current memory
        /// </summary>
        public bool IsSpatialHearingOn
        {
            get
            {
                return (_boundInstrument != null && _boundInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudiologySpatialHearingEnhancements))
                       ? _boundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["SpatialHearingEnabled"]?.Position == 1
                       : false;
            }
        }

        /// <summary>
        /// Provider of the max stable gain data for the bound instrument
        /// </summary>
        public IMaxStableGainDataProviderFeatureTemplate MaxStableGainDataProviderFeatureTemplate
        {
            get
            {
                // Lazily chosen by product family support and kept until replaced through the
                // setter.
                if (_maxStableGainDataProviderFeatureTemplate == null && _boundInstrument != null)
                {
                    if (_boundInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AudiologyMaxStableGainBasedOnProductFamily))
                    {
                        _maxStableGainDataProviderFeatureTemplate = new MaxStableGainDataProviderAdvancedFeatureTemplate(_boundInstrument);
                    }
                    else
                    {
                        _maxStableGainDataProviderFeatureTemplate = new MaxStableGainDataProviderBasicFeatureTemplate(_boundInstrument);
                    }
                }

                return _maxStableGainDataProviderFeatureTemplate;
            }
            set
            {
                _maxStableGainDataProviderFeatureTemplate = value;
            }
        }

        private DirectionalityMode? CurrentDirectionalityMode => GetDirectionalityModeForMemory(CurrentMemoryIndex);

        /// <summary>
        /// Gets directionality mode for memory with given index
        /// </summary>
        /// <param name="memoryIndex">Memory index for which to get directionality mode</param>
        /// <returns>Directionality mode for memory</returns>
        public DirectionalityMode? GetDirectionalityModeForMemory(int memoryIndex)
        {
            // A memory without a Directionality adjustment is reported as Disabled, never null.
            if (_boundInstrument.GetMemory(memoryIndex).Adjustments["Directionality"] == null)
            {
                return DirectionalityMode.Disabled;
            }

            // Older instruments are read by matching the translated performance string; newer ones
            // read the adjustment position as the enum value directly.
            if (!_boundInstrument.IsTeslaOrNewer())
            {
                return GetDirectionalityModeFromPerformanceString(memoryIndex);
            }
            IAdjustment directionality = _boundInstrument.GetMemory(memoryIndex).Adjustments["Directionality"];
            return (DirectionalityMode)directionality.Position;
        }

        /// <summary>
        /// Gets directionality mode from performance string via matching current performance string with list of known performanse strings (InspireStringEnum.AudiologyStringKeys.strDisabled and so on)
        /// </summary>
        /// <param name="memoryIndex">Index of the memory</param>
        /// <returns>Directionality mode that corresponds to the performance string</returns>
        private DirectionalityMode? GetDirectionalityModeFromPerformanceString(int memoryIndex)
        {
            IAdjustment directionalityAdjustment = _boundInstrument.GetMemory(memoryIndex).Adjustments["Directionality"];
            string performanceString = directionalityAdjustment.PerformanceString;

            if (performanceString == AudiologyTranslator.GetString(AudiologyStringKeys.strDisabled))
            {
                return DirectionalityMode.Disabled;
            }
            if (performanceString == AudiologyTranslator.GetString(AudiologyStringKeys.strDirectional))
            {
                return DirectionalityMode.Directional;
            }
            if (performanceString == AudiologyTranslator.GetString(AudiologyStringKeys.strOmni))
            {
                return DirectionalityMode.Omni;
            }
            if (performanceString == AudiologyTranslator.GetString(AudiologyStringKeys.strHFDirectional))
            {
                return DirectionalityMode.HFDirectional;
            }
            // An unrecognised performance string gives null, which makes both IsOmniActive and the
            // mode checks treat the memory as neither omni nor a known mode.
            return null;
        }

        private bool UseOnCurve => _boundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["FeedbackCancellation"]?.Position != 0;

        /// <summary>
        /// Null means the memory has no mid frequency management adjustment; true means position 1;
        /// any other position is false.
        /// </summary>
        private bool? IsMidFrequencyManagementEnabled
        {
            get
            {
                if (_boundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["FeedbackCancellationMidFrequencyManagement"] == null)
                {
                    return null;
                }

                return _boundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["FeedbackCancellationMidFrequencyManagement"].Position == 1;
            }
        }

        /// <summary>
        /// Method to take in input msg curve and filter it to just the corresponding band frequencies
        /// </summary>
        /// <param name="msgCurve">Max Stable Gain Curve to filter to band frequencies</param>
        /// <returns>Filtered curve to band frequencies only</returns>
        private Curve FilterMaxStableGainCurveToBandFrequencies(Curve msgCurve)
        {
            if (msgCurve.Count == 0)
                return msgCurve;

            // Large enough that no band is cut off unless frequency translation or spatial hearing
            // sets a lower threshold. Frequency translation takes priority when both are on.
            double maxFreqForCalc = 100000;

            // Limit any calculation of MSG by the bands to be limited to Freq Tran or SH Stop Max.
            if (IsFrequencyTranslationOn)
            {
                maxFreqForCalc = _boundInstrument.Model.FrequencySetProvider.FrequencyTranslationThreshold;
            }
            else if (IsSpatialHearingOn)
            {
                maxFreqForCalc = _boundInstrument.Model.FrequencySetProvider.SpatialHearingThreshold;
            }

            Dictionary<int, double> retVal = new Dictionary<int, double>();
            foreach (Band band in MaxStableGainFunctions.GetBands(_boundInstrument, CurrentMemoryIndex))
            {
                double maxStableGainForBand = double.MinValue;
                int bandDisplayFrequency = band.DisplayFrequency;

                // If the band frequency is completely above the max frequency, then just insert 0.0
                // We do this because otherwise we will return the last msg calculation for this memory (incorrectly) because nothing
                // in msgCurve is below maxFreqforCalc
                if (band.LowFrequency >= maxFreqForCalc)
                {
                    maxStableGainForBand = 0.0;
                }
                else
                {
                    int bandLowFrequency = band.LowFrequency;
                    int bandHighFrequency = band.HighFrequency;
                    // Relies on ascending curve keys. The loop stops at the first frequency past
                    // the band's high edge.
                    foreach (int curFreq in msgCurve)
                    {
                        if (curFreq >= bandLowFrequency && curFreq <= bandHighFrequency && curFreq <= maxFreqForCalc)
                        {
                            maxStableGainForBand = Math.Max(maxStableGainForBand, msgCurve[curFreq]);
                        }

                        if (curFreq > bandHighFrequency)
                        {
                            break;
                        }
                    }
                }

                // Each band is keyed by its display frequency and rounded half away from zero, so
                // 12.5 becomes 13 and -12.5 becomes -13.
                retVal.Add(bandDisplayFrequency, Math.Round(maxStableGainForBand, 0, MidpointRounding.AwayFromZero));
            }

            return new Curve(retVal);
        }

        /// <summary>
        /// Return the max stable gain curve for the current memory index for the given directionality mode and corresponding to the on or off adjustment
        /// </summary>
        /// <param name="mode">Current directionality mode of the memory</param>
        /// <returns>The corresponding max stable gain curve</returns>
        public Curve GetMSGCurveForMode(MaxStableGainDirectionalityMode mode, Coupler coupler = Coupler.Occluded)
        {
            switch (mode)
            {
                case MaxStableGainDirectionalityMode.Omni:
                    // With HF directional active, the omni slot uses the HF directional curve.
                    return IsHFDirectionalActive ? GetHFDirectionalCurve(coupler) : GetOmniCurve(coupler);

                case MaxStableGainDirectionalityMode.Directional:
                    return GetDirectionalCurve(coupler);
                    // Impossible case.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Packs identifier, coupler and mid frequency management state into distinct integer
        /// ranges. With T identifier values and identifier k: false/occluded k, false/unoccluded
        /// k+T, true/occluded k+2T, true/unoccluded k+3T, null/occluded k+4T, null/unoccluded k+5T.
        /// These ranges do not overlap, so no two combinations share a key.
        /// </summary>
        private int GetMSGCurveCacheID(MSGCurveIdentifer msgCurveID, Coupler coupler, bool? midFrequencyManagementEnabled)
        {
            int cacheID = (int)msgCurveID;
            int totalMSGTypes = Enum.GetValues(typeof(MSGCurveIdentifer)).Length;
            if (coupler == Coupler.Unoccluded)
            {
                cacheID += totalMSGTypes;
            }

            if (midFrequencyManagementEnabled.HasValue)
            {
                if (midFrequencyManagementEnabled.Value)
                {
                    cacheID += 2 * totalMSGTypes;
                }
            }
            else
            {
                cacheID += totalMSGTypes * 4;
            }

            return cacheID;
        }

        /// <summary>
        /// Gets the MSG curve apporiate for Mid FBC management that accounts for FBC Mid FM and MSG HF Plus
        /// </summary>
        /// <param name="msgCurveID">ID for the MSG curve that was requested (e.g. Omni On, Omni Off, or Directional On)</param>
        /// <param name="limitToFOG">Whether or not to limit the MSG curve to the FOG</param>
        /// <param name="coupler">Coupler that the curve is representative of</param>
        /// <param name="midFrequencyManagementEnabled">True if mid frequency management is enabled, false otherwise</param>
        /// <returns>Requested curve</returns>
        private Curve GetMidFrequencyManagementMaxStableGainCurve(MSGCurveIdentifer msgCurveID, bool limitToFOG, Coupler coupler, bool midFrequencyManagementEnabled)
        {
            // Only On identifiers are accepted, because the merge below takes both the On curve
            // and its matching Off curve.
            if (msgCurveID == MSGCurveIdentifer.MSGCurveOmniOff || 
                msgCurveID == MSGCurveIdentifer.MSGCurveDirectionalOff || 
                msgCurveID == MSGCurveIdentifer.MSGCurveHFDirectionalOff)
            {
                // This method is only for On curves
                throw new InvalidOperationException($"MSG identifier {msgCurveID} not valid for this method");
            }

            bool isOmni = msgCurveID == MSGCurveIdentifer.MSGCurveOmniOn;
            bool isDirectional = msgCurveID == MSGCurveIdentifer.MSGCurveDirectionalOn;
            bool isHFDirectional = msgCurveID == MSGCurveIdentifer.MSGCurveHFDirectionalOn;

            MSGCurveIdentifer onCurveID;
            MSGCurveIdentifer offCurveID;
            if (isOmni)
            {
                onCurveID = MSGCurveIdentifer.MSGCurveOmniOn;
                offCurveID = MSGCurveIdentifer.MSGCurveOmniOff;
            }
            else if (isDirectional)
            {
                onCurveID = MSGCurveIdentifer.MSGCurveDirectionalOn;
                offCurveID = MSGCurveIdentifer.MSGCurveDirectionalOff;
            }
            else if (isHFDirectional)
            {
                onCurveID = MSGCurveIdentifer.MSGCurveHFDirectionalOn;
                offCurveID = MSGCurveIdentifer.MSGCurveHFDirectionalOff;
            }
            else
            {
                throw new InvalidOperationException($"MSG identifier {msgCurveID} not supported");
            }

            // Both source curves are fetched with null state so they take the plain interpolation
            // path and do not recurse back here.
            Curve onCurve = GetMSGCurveInterpolated(onCurveID, MaxStableGainDataProviderFeatureTemplate.MaxStableGainMarginOfError, limitToFOG, coupler, null);
            Curve offCurve = GetMSGCurveInterpolated(offCurveID, MaxStableGainDataProviderFeatureTemplate.MaxStableGainMarginOfError, limitToFOG, coupler, null);

            if (onCurve == null || offCurve == null)
            {
                return null;
            }

            // Given when FBC is On or Off, different channels "switch over" we need
            // to account for this by merging the correct channels across the different identified
            // max stable gain curves (each identified curve has thier own on and off channels).
            // To start with, the low frequency's coresponding high frequency edge is logically 
            // the fbc mid fm frequency threshold (i.e. 1600Hz for Iago at the maximum Mid FBC Management 
            // setting on iago) because FBC ON channels stops operating at that frequency 
            // and the FBC OFF channels kept operating at this frequency.  Thus, we use the FBC Mid FM 
            // constant and the high frequency edge of FBC ON to pick the low frequencies
            IList<int> onFrequencies = onCurve.Keys;
            // Find the high frequency edge of FBC On (i.e. find the channel that corresponds to the FBC On Gain Table)
            int fbcOnningtRestartFrequency = midFrequencyManagementEnabled ? 2 : 4;
            int fbcOnChannelHighFrequency = _boundInstrument.GetMemory(CurrentMemoryIndex).Channels[fbcOnningtRestartFrequency].HighFrequency;
            // We look for the frequency on the MSG that contains the FBC On high channel, and count the number of those frequencies
            int lowFreqCount = onFrequencies.Where(f => f <= fbcOnChannelHighFrequency).Count();
            int highFreqCount = onFrequencies.Count - lowFreqCount;
            // The values for the curve should the be non FBC Channel values of the off curve then the FBC channel values of the on curve
            double[] values = offCurve.Values.Take(lowFreqCount).Concat(onCurve.Values.Skip(lowFreqCount).Take(highFreqCount)).ToArray();

            // The merged curve takes the On curve's frequencies.
            return new Curve(onCurve.Keys.ToArray(), values);
        }

        /// <summary>
        /// Gets identified MSG curve either limited or unlimited to the FOG generated 
        /// by manual interpolation of all known max stable gain curves
        /// </summary>
        /// <param name="msgCurveID">Identifier for the MSG curve to get</param>
        /// <param name="limitToFOG">True to limit to FOG, false to not</param>
        /// <param name="coupler">Coupler measurement curves are generated for</param>
        /// <param name="maxStableGainMarginOfError">Max stable gain offset for KH in Hz when dealing with normal fit and HF bands</param>
        private Curve GetMSGCurveInterpolated(MSGCurveIdentifer msgCurveID, int maxStableGainMarginOfError, bool limitToFOG, Coupler coupler, bool? midFrequencyManagementEnabled)
        {
            if (_boundInstrument?.Model?.MSGCurves[(int)msgCurveID] == null)
            {
                return null;
            }

            bool isOnCurve = msgCurveID == MSGCurveIdentifer.MSGCurveOmniOn || msgCurveID == MSGCurveIdentifer.MSGCurveDirectionalOn || msgCurveID == MSGCurveIdentifer.MSGCurveHFDirectionalOn;
            // On curves with a known management state on supporting instruments go to the merged
            // curve. Only a FOG-limited result is cached, under the state-specific key.
            if (_boundInstrument.Has(AudiologyFeature.AudiologyFeedbackCancellationMidFrequencyManagement) &&
                midFrequencyManagementEnabled.HasValue &&
                isOnCurve)
            {
                Curve midFrequencyGainManagementSpecificOnCurve = GetMidFrequencyManagementMaxStableGainCurve(msgCurveID, limitToFOG, coupler, midFrequencyManagementEnabled.Value);
                if (limitToFOG && midFrequencyGainManagementSpecificOnCurve != null)
                {
                    ConstrainedMSGCurves[GetMSGCurveCacheID(msgCurveID, coupler, midFrequencyManagementEnabled)] = midFrequencyGainManagementSpecificOnCurve;
                }

                return midFrequencyGainManagementSpecificOnCurve;
            }
            // Working on a clone keeps the model's stored curve unchanged by the adjustments
            // below.
            Curve msgCurve = _boundInstrument.Model.MSGCurves[(int)msgCurveID].CloneCurve();
            if (msgCurve == null || msgCurve.Count == 0)
            {
                return null;
            }

            Curve upperLimitAdjAlt = GetUpperLimitCurve(msgCurveID);
            Curve fogCurve = GetFOGCurve(coupler);
            // The result is sampled at the union of FOG and MSG frequencies, in ascending order.
            int[] curveFrequencies = fogCurve.Keys.Union(msgCurve.Keys).OrderBy(i => i).ToArray();

            Curve msgCurveVals = new Curve();

            IMemoryAdjustment spatialHearingAdj = _boundInstrument.GetMemory(CurrentMemoryIndex).Adjustments["SpatialHearingEnabled"];
            bool isSpatialHearingEnabled = spatialHearingAdj != null && spatialHearingAdj.Position == 1;
            Curve spatialHearingOffsets = null;
            if (isSpatialHearingEnabled)
            {
                CurveData data = new CurveData();
                spatialHearingOffsets = data.GetSpatialHearingOffsets(_boundInstrument.Model.GetAudiologyMetadata(), curveFrequencies);
            }
                

            // Order matters: spatial hearing offset first, then the upper-limit floor, then the
            // FOG clamp. Reordering would let the floor lift a value above the FOG limit.
            for (int i = 0; i < curveFrequencies.Length; i++)
            {
                int frequency = curveFrequencies[i];
                double msgVal = msgCurve.InterpolateToFrequency(frequency);
                if (isSpatialHearingEnabled && spatialHearingOffsets != null)
                {
                    msgVal += spatialHearingOffsets.InterpolateToFrequency(frequency);
                }
                if (upperLimitAdjAlt != null)
                {
                    // Upper Limit should be driven by both a "light" version and "full" version, using whichever allows higher gain.
                    // The current upperLimitAdjAlt curve being used represents a "light" version of the HF Upper Limit.  If we are
                    // applying dangerously high HF gain, we want to apply a limit based on the HF UL and if we are attenuating HF's we
                    // don't want that term to apply.

                    double hfUpperLimitValue = upperLimitAdjAlt.InterpolateToFrequency(frequency);
                    msgVal = Math.Max(msgVal, hfUpperLimitValue);
                }

                double fogVal = fogCurve.InterpolateToFrequency(frequency);
                // Clamped to the band from the margin up to FOG plus margin. With margin 5 and FOG
                // 20, an MSG of 30 becomes 25 and an MSG of 3 becomes 5. An MSG of 22 stays 22.
                if (limitToFOG)
                {
                    if (msgVal - maxStableGainMarginOfError > fogVal)
                    {
                        msgVal = fogVal + maxStableGainMarginOfError;
                    }
                    // Secondary Limitaiton - msgVal cannot go below the maxStableGainMarginOfError
                    else if (msgVal < maxStableGainMarginOfError)
                    {
                        msgVal = maxStableGainMarginOfError;
                    }
                }

                msgCurveVals.Add(frequency, msgVal);
            }

            // Unlimited curves are never cached, matching the lookup in GetMSGCurve.
            if (limitToFOG)
            {
                ConstrainedMSGCurves[GetMSGCurveCacheID(msgCurveID, coupler, midFrequencyManagementEnabled)] = msgCurveVals;
            }

            return msgCurveVals;
        }

        /// <summary>
        /// Method to take in the applicable MSG curve with the Ul curve being applicable
        /// </summary>
        /// <param name="curveToLimitID">Current MSG curve identifer</param>
        /// <returns>The Ul curve to get responsible for the provided MSG curve</returns>
        private Curve GetUpperLimitCurve(MSGCurveIdentifer curveToLimitID)
        {
            // DO NOT use the model providers GetMSG curves for this -> overwrites the MSG curves data requiring a reset instead of just this method
            if (curveToLimitID == MSGCurveIdentifer.MSGCurveDirectionalOn)
            {
                return _boundInstrument.Model.MSGCurves[(int)MSGCurveIdentifer.MSGCurveDirectionalOff];
            }
            if (curveToLimitID == MSGCurveIdentifer.MSGCurveOmniOn)
            {
                return _boundInstrument.Model.MSGCurves[(int)MSGCurveIdentifer.MSGCurveOmniOff];
            }
            if (curveToLimitID == MSGCurveIdentifer.MSGCurveHFDirectionalOn)
            {
                return _boundInstrument.Model.MSGCurves[(int)MSGCurveIdentifer.MSGCurveHFDirectionalOff];
            }

            // No need to calculate the alt HF gain limit if there's no HF UL
            return null;
        }

        /// <summary>
        /// Method for returning the curves applicable to the instrument and memory
        /// </summary>
        /// <returns>Gets applicable MSG curves</returns>
        private IEnumerable<Curve> GetApplicableMSGCurves()
        {
            // Omni is skipped while HF directional is active because HF directional replaces it.
            // Empty or missing curves are never yielded.
            if (IsOmniActive(CurrentDirectionalityMode) && !IsHFDirectionalActive)
            {
                Curve omniMaxStableGainCurve = GetOmniCurve(Coupler.Occluded);
                if (omniMaxStableGainCurve != null && omniMaxStableGainCurve.Count > 0)
                {
                    yield return omniMaxStableGainCurve;
                }
            }

            if (IsDirectionalActive(CurrentDirectionalityMode))
            {
                Curve directionalMaxStableGainCurve = GetDirectionalCurve(Coupler.Occluded);
                if (directionalMaxStableGainCurve != null && directionalMaxStableGainCurve.Count > 0)
                {
                    yield return directionalMaxStableGainCurve;
                }
            }
            
            if (IsHFDirectionalActive)
            {
                Curve hfDirectionalMaxStableGainCurve = GetHFDirectionalCurve(Coupler.Occluded);
                if (hfDirectionalMaxStableGainCurve != null && hfDirectionalMaxStableGainCurve.Count > 0)
                {
                    yield return hfDirectionalMaxStableGainCurve;
                }
            }
        }

        /// <summary>
        /// Method for returning the curve identifiers applicable to the instrument and memory
        /// </summary>
        /// <returns>Gets applicable MSG identifiers</returns>
        private IList<MSGCurveIdentifer> GetApplicableMSGIdentifiers()
        {
            // Mirrors GetApplicableMSGCurves in order and conditions, but lists only On
            // identifiers.
            List<MSGCurveIdentifer> applicableCurveIdentifiers = new List<MSGCurveIdentifer>();
            if (IsOmniActive(CurrentDirectionalityMode) && !IsHFDirectionalActive)
            {
                applicableCurveIdentifiers.Add(MSGCurveIdentifer.MSGCurveOmniOn);
            }

            if (IsDirectionalActive(CurrentDirectionalityMode))
            {
                applicableCurveIdentifiers.Add(MSGCurveIdentifer.MSGCurveDirectionalOn);
            }

            if (IsHFDirectionalActive)
            {
                applicableCurveIdentifiers.Add(MSGCurveIdentifer.MSGCurveHFDirectionalOn);
            }

            return applicableCurveIdentifiers;
        }

        /// <summary>
        /// True if the given directionality mode has omni active.
        /// </summary>
        public bool IsOmniActive(DirectionalityMode? CurrentDirectionalityMode)
        {
            return (CurrentDirectionalityMode != null) && CurrentDirectionalityMode.Value.IsOmniActive();
        }

        /// <summary>
        /// True if current memory directionality mode is Directional
        /// </summary>
        public bool IsDirectionalActive(DirectionalityMode? CurrentDirectionalityMode)
        {
            IAdjustment directionalityAdjustment = _boundInstrument?.GetMemory(CurrentMemoryIndex)?.Adjustments["Directionality"];

            // With a known mode the mode decides. Only when the mode is null does the
            // directional-mode performance string decide.
            if (CurrentDirectionalityMode != null)
                return CurrentDirectionalityMode.Value.IsDirectionalActive();
            return directionalityAdjustment != null && directionalityAdjustment.PerformanceString == AudiologyTranslator.GetString(AudiologyStringKeys.strDirectionalMode);
        }

        /// <summary>
        /// True if current memory directional mode is HF Directional. False for all other instruments.
        /// </summary>
        public bool IsHFDirectionalActive
        {
            get
            {
                IMemory memory = _boundInstrument?.GetMemory(CurrentMemoryIndex);
                if (memory == null)
                {
                    return false;
                }

                // HF directional means the natural ear setting is on and the memory has a
                // microphone path.
                return memory.DirectionalityManager.IsNaturalEarActive && !memory.IsPhoneRelatedMemoryWithNoMic();
            }
        }

        /// <summary>
        /// Method to decide whether the gain margin curve qualifies as low sensitivity.  This
        /// occurs if every value of the gain margin curve filtered to the bands has a magnitude of at least 25.
        /// </summary>
        /// <returns>
        /// True if the instrument's fog gain margin at the current memory qualifies for low sensitivity; false otherwise.
        /// </returns>
        public bool DoesGainMarginCurveQualifyForLowSensitivity()
        {
            // Only an explicit false from AreMSGCurvesAvailable returns early.
            if (_boundInstrument?.AreMSGCurvesAvailable() == false)
            {
                return false;
            }

            Curve gainMarginCurve = GetGainMarginCurveWithHighestFeedbackPotential();
            Curve gainMarginCurvePerBand = FilterMaxStableGainCurveToBandFrequencies(gainMarginCurve);
            // Every band's margin must be at least 25 in magnitude. For example, {-30, 26}
            // qualifies and {-30, 24} does not.
            return gainMarginCurvePerBand.Values.All(x => Math.Abs(x) >= 25.0);
        }

        /// <summary>
        /// Return the gain margin curve with the highest max stable gain
        /// </summary>
        private Curve GetGainMarginCurveWithHighestFeedbackPotential()
        {
            IEnumerable<MaxStableGainDirectionalityMode> possibleModes = MaxStableGainFunctions.GetPossibleMSGDirectionalityModes(IsOmniActive(CurrentDirectionalityMode), IsHFDirectionalActive, IsDirectionalActive(CurrentDirectionalityMode));
            Dictionary<MaxStableGainDirectionalityMode, Curve> gainMarginCurveDict = new Dictionary<MaxStableGainDirectionalityMode, Curve>();
            Dictionary<MaxStableGainDirectionalityMode, double> maxGainMarginDict = new Dictionary<MaxStableGainDirectionalityMode, double>();
            foreach (MaxStableGainDirectionalityMode mode in possibleModes)
            {
                Curve maxStableGainCurve = GetMSGCurveForMode(mode);
                Curve gainMarginCurve =
                    MaxStableGainFunctions.GetGainMarginCurve(TKCurve, maxStableGainCurve, MaxStableGainDataProviderFeatureTemplate.MaxStableGainMarginOfError);
                double maxGain = gainMarginCurve.Values.Max();
                gainMarginCurveDict.Add(mode, gainMarginCurve);
                maxGainMarginDict.Add(mode, maxGain);
            }

            // Picks the mode with the largest single gain margin value; on a tie the first
            // enumerated mode wins.
            MaxStableGainDirectionalityMode modeWithHighestGainMargin =
                maxGainMarginDict.OrderByDescending(x => x.Value).First().Key;
            return gainMarginCurveDict[modeWithHighestGainMargin];
        }
    }
}
