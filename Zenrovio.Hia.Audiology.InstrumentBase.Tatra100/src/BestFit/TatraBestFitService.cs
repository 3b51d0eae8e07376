/*
 * Tunes a hearing instrument memory toward prescriptive target curves and then applies rule-based
 * defaults to many instrument and memory adjustments. BestFitMemory drives a run: it saves target
 * and model state, holds Experience Manager at a working level, builds ModelCalculationForRMS, and
 * calls the subclass's MatchResponseToTarget inside one adjustment transaction. It then restores
 * state and runs the rule methods. The tuning helpers (TatraCoarseTune, TatraFineTune,
 * TatraFineTuneMaxOutput, ApplyGainLimitsPerBand) share the cached model results and the RMS
 * frequency window kept in fields, so CacheModelResult must run before cached curves are read.
 * Directionality and expansion positions saved while matching are put back by
 * ExecuteTargetFitRules or dropped by ClearAdjustmentPreviousPositionCache, and the
 * SaveAndTurnOff/Compare pairs hold back change events during simulated moves and raise one event
 * per changed adjustment afterward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Linq;
using log4net;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.NonAcoustic;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.BestFit
{
    /// <summary>
    /// Subclasses supply MatchResponseToTarget and call the protected tuning helpers from it; the
    /// instance fields below carry state between those helpers within one run, so one service
    /// instance should not run two fits at the same time.
    /// </summary>
    public abstract class TatraBestFitService : BestFitBase
    {
        #region Protected Variables
        /// <summary>
        /// Per-channel model evaluation frequencies, filled lazily by
        /// GetModelFrequenciesForChannel. Once an entry exists for a channel index, later calls
        /// return it whatever memory or maxHighFrequency they pass, and no code here removes
        /// entries, so the first memory seen fixes the lists for this instance.
        /// </summary>
        protected readonly Dictionary<int, int[]> m_frequenciesForChannel;

        /// <summary>
        /// Serves both as the starting size of m_maxOutputOCLValues and, in TatraFineTune, as the
        /// channel count that marks a memory whose channel 15 is not tuned on its own but derived
        /// from channel 14 after each pass.
        /// </summary>
        private const int MAX_OCL_COUNT = 16;
        
        // Suppress change events for simulated internal adjustments
        private const bool m_suppressAdjustmentChanges = true;
        /// <summary>
        /// Upper frequency bound for target matching; InitializeTargetMatchFrequencyRange replaces
        /// the 8000 with the model center frequency of the fitted memory's last channel early in
        /// BestFitMemory.
        /// </summary>
        protected int _maxHighFrequencyForTargetMatch = 8000;

        /// <summary>
        /// Default soft, average and loud input levels, in that order;
        /// GetInputLevelsToUseForTargetMatch returns them, Swapfit sets them on the source model,
        /// and ModelCalculationForRMS uses them as its first three levels with the model's
        /// HeadRoomInputLevel as the fourth.
        /// </summary>
        protected const int DEFAULT_SOFT_INPUT_LEVEL = 50;
        protected const int DEFAULT_AVERAGE_INPUT_LEVEL = 65;
        protected const int DEFAULT_LOUD_INPUT_LEVEL = 80;

        /// <summary>
        /// Consumer type handed to every ModelCalculation and to the acoustic gain and output
        /// requests in Swapfit, so a subclass can change which consumer the model computes for by
        /// setting this one field.
        /// </summary>
        protected ModelConsumerType m_targetMatchingConsumerType = ModelConsumerType.BestFit;
        #endregion Protected Variables

        /// <summary>
        /// Private variables 
        /// </summary>
        private const int INITIAL_BAND_CHANNEL_POSITION = 12;
        /// <summary>
        /// Shared log for begin/end markers, best-fit preferences, target dumps and the final RMS
        /// summary line.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(TatraBestFitService));
        /// <summary>
        /// Reset to 0 at the start of BestFitMemory and written as the AdjustmentsMade column of
        /// the summary log line at the end of the run.
        /// </summary>
        private int m_adjustmentsMade;
        /// <summary>
        /// Inclusive frequency window that CalculateRMSError uses for every RMS here. Both start at
        /// 0, so until SetFrequencyRangeForRMSMatching sets them only a point at frequency 0 could
        /// count, and each RMS would come back as -1.
        /// </summary>
        protected int m_lowFreqForRMS;
        protected int m_highFreqForRMS;
        /// <summary>
        /// OCL threshold values per DSP channel, read from firmware parameters before max output is
        /// raised and written back by RestoreMaxOutputAdjustments; each save replaces the array
        /// with one sized to the memory's DSPChannelCount, so the initial size of 16 only holds
        /// until the first save.
        /// </summary>
        protected double[] m_maxOutputOCLValues = new double[MAX_OCL_COUNT];
        /// <summary>
        /// Positions of the directionality adjustments and of expansion taken before they are
        /// turned off for matching; null means nothing was saved. ExecuteTargetFitRules puts each
        /// non-null value back once and nulls it, and ClearAdjustmentPreviousPositionCache drops
        /// all four.
        /// </summary>
        private int? m_directionalityPreviousPosition;
        private int? m_directionalityPlusPreviousPosition;
        private int? m_directionalityRollOffPreviousPosition;
        private int? m_expansionPreviousPosition;
        /// <summary>
        /// Set in BestFitMemory to true only when the model both uses measured RECD and has
        /// measured RECD data available.
        /// </summary>
        private bool m_usingMeasuredRECD;
        /// <summary>
        /// Defines what GetModelCurve's index means: index i reads the cached result for this
        /// calculation's InputLevels[i]. BestFitMemory and Swapfit each build a new one per run.
        /// </summary>
        private ModelCalculation m_modelCalculationForRMS;
        /// <summary>
        /// Results of the last CacheModelResult keyed by input level. UpdateCachedModel copies
        /// fresh values into these entries instead of replacing them, and TatraFineTune sets the
        /// field to null when it finishes.
        /// </summary>
        private Dictionary<int, CurveCalculation> m_cachedModelResults;
        /// <summary>
        /// Debug text buffer; DebugCachedModel and DebugAdjustments append only while it is
        /// non-null, and SaveDebugString writes it out once and drops it.
        /// </summary>
        StringBuilder m_debugString;
        private static readonly object m_bestFitParameterSetCache_Lock = new object();
        /// <summary>
        /// Best-fit parameter strings per configuration key, static so that every service instance
        /// shares one cache; entries are only added, under m_bestFitParameterSetCache_Lock, in
        /// LoadBestFitParameters.
        /// </summary>
        private static readonly Dictionary<string, string[]> m_bestFitParameterSetCache = new Dictionary<string, string[]>();

        #region Constructor
        protected TatraBestFitService()
        {
            m_frequenciesForChannel = new Dictionary<int, int[]>();
        }
        #endregion Constructor

        /// <summary>
        /// Ties the upper match frequency to the memory being fitted; it needs at least one channel
        /// because Last() throws on an empty sequence.
        /// </summary>
        private void InitializeTargetMatchFrequencyRange(IMemory memory)
        {
            _maxHighFrequencyForTargetMatch = memory.Channels.Last().ModelCenterFrequency;
        }

        /// <summary>
        /// Selects what the fine-tune passes move and score: MaxOutOnly moves MaxOutput and scores
        /// only the max-level RMS, GainsOnly moves gains and scores soft, average and loud.
        /// AdjustCurvesToOptimal throws AudiologyException for MaxOutAndGains and for any other
        /// value.
        /// </summary>
        protected enum AdjustmentsToUse { MaxOutOnly, GainsOnly, MaxOutAndGains };
        #region Abstract Methods
        /// <summary>
        /// Each subclass moves the memory's adjustments until the model response fits targetCurves.
        /// BestFitMemory calls it with the target's linearity, the current reserve gain and the
        /// music-memory flag; Swapfit calls it with a null target, zero user gain, no audiogram and
        /// isSwapFit true.
        /// </summary>
        protected abstract void MatchResponseToTarget(bool isLinearTarget, Target target, BestFitPreferences bestFitPref, IAudiologyInstrument instrument, int memory, Curve[] targetCurves, double userGain, AudiogramCurve otherSideACAudiogramCurve, bool use2CCGainTargetToMatch, bool isSwapFit = false);
        #endregion Abstract Methods

        /// <summary>
        /// Root mean square of target minus response over the frequencies that lie inside
        /// lowFreqForRMS..highFreqForRMS inclusive and exist as keys in both curves. Example:
        /// points 500 and 1000 with targets 20 and 30 and responses 18 and 34 give squared errors 4
        /// and 16, a mean of 10, and a result of about 3.16. When no frequency qualifies the out
        /// value stays -1, not 0.
        /// </summary>
        public static void CalculateRMSError(IEnumerable<int> frequencies, Curve responseCurve, Curve targetCurve, int lowFreqForRMS, int highFreqForRMS, out double fullSpectrumRMS)
        {
            fullSpectrumRMS = -1;
            int count = 0;
            double valueSum = 0;
            foreach (var frequency in frequencies)
            {
                if ((frequency >= lowFreqForRMS) && (frequency <= highFreqForRMS))
                {
                    if (targetCurve.ContainsKey(frequency) && responseCurve.ContainsKey(frequency))
                    {
                        valueSum += Math.Pow((targetCurve[frequency] - responseCurve[frequency]), 2);
                        count++; 
                    }
                }
            }
            if (count > 0)
            {
                fullSpectrumRMS = Math.Sqrt(valueSum / count); 
            }
        }

        /// <summary>
        /// Reads the cached result for ModelCalculationForRMS.InputLevels[index]. With the
        /// calculations built in BestFitMemory and Swapfit, indices 0 to 3 are the levels 50, 65
        /// and 80 and the model's HeadRoomInputLevel. m_cachedModelResults must have been filled by
        /// CacheModelResult, or the lookup fails.
        /// </summary>
        protected Curve GetModelCurve(int index)
        {
            return m_cachedModelResults[ModelCalculationForRMS.InputLevels[index]].GetResult();
        }

        protected ModelCalculation ModelCalculationForRMS
        {
            get { return m_modelCalculationForRMS; }
            set { m_modelCalculationForRMS = value; }
        }

        /// <summary>
        /// Sets both frequency sets on ModelCalculationForRMS and replaces the whole result cache;
        /// UpdateCachedModel later writes into these entries, so this call has to start each tuning
        /// pass and the final RMS report.
        /// </summary>
        protected void CacheModelResult(int[] frequencies, int[] outputFrequencies)
        {
            ModelCalculationForRMS.Frequencies = frequencies;
            ModelCalculationForRMS.OutputFrequencies = outputFrequencies;
            m_cachedModelResults = ModelCalculationForRMS.Calculate();
        }

        /// <summary>
        /// Debugs the cached model. 
        /// Can use in watch windows and immediate window by adding "this." before the method name
        /// </summary>
        /// <returns>A string representing all the cached model results.</returns>
        [System.Diagnostics.Conditional("DEBUG")]
        void DebugCachedModel()
        {
            // The Conditional attribute removes calls to this method from builds without DEBUG,
            // and even in debug builds nothing is written unless m_debugString has been set; the
            // four lines list the cached curves at indices 0 to 3.
            if (m_debugString != null)
            {
                m_debugString.AppendLine("ModelCalculation");
                m_debugString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\tSoft={0}{1}", GetCurveString(GetModelCurve(0)), Environment.NewLine);
                m_debugString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\tAverage={0}{1}", GetCurveString(GetModelCurve(1)), Environment.NewLine);
                m_debugString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\tLoud={0}{1}", GetCurveString(GetModelCurve(2)), Environment.NewLine);
                m_debugString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\tMax={0}{1}", GetCurveString(GetModelCurve(3)), Environment.NewLine);
            }
        }

        /// <summary>
        /// Debugs the adjustments. 
        /// Can use in watch windows and immediate window by adding "this." before the method name
        /// </summary>
        /// <param name="memory">The memory.</param>
        /// <returns>A string representing all  the adjustments</returns>
        [System.Diagnostics.Conditional("DEBUG")]
        void DebugAdjustments(IMemory memory)
        {
            if (m_debugString != null) 
            {
                // One line per channel with GSoft, the band at the channel's index, GLoud and
                // MaxOutput positions joined by slashes, for example "Ch2 Adjustments =
                // 5/12/7/20"; every channel needs a band with the same index and all four
                // adjustments present.
                var adjustmentsByChannel =
                    from c in memory.Channels
                    select string.Format(System.Globalization.CultureInfo.InvariantCulture, "\tCh{0} Adjustments = {1}{2}",
                        c.ChannelIndex,
                        string.Join("/", (new IAdjustment[]{c.Adjustments["GSoft"],
                                                        memory.Bands[c.ChannelIndex].Adjustment,
                                                        c.Adjustments["GLoud"],
                                                        c.Adjustments["MaxOutput"]}).Select(adj => ((IPositionAdjustment)adj).Position.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()),
                                        string.Empty);

                m_debugString.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "Adjustments:{0}{1}{0}", System.Environment.NewLine,
                                                              string.Join(System.Environment.NewLine, adjustmentsByChannel.ToArray()));
            }
        }

        private void SaveDebugString()
        {
            if (m_debugString != null)
            {
                // Writes bestfit.log to the user's desktop folder, replacing any earlier file,
                // then clears the buffer so later calls write nothing until a new buffer is
                // assigned.
                File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), @"bestfit.log"), m_debugString.ToString());
                m_debugString = null;
            }
        }

        string GetCurveString(Curve curve)
        {
            // Each value is formatted with "###.#", so 12.34 becomes "12.3", and 0 becomes an
            // empty string between two commas.
            return string.Join(",", curve.Values.Select(d => d.ToString("###.#", System.Globalization.CultureInfo.InvariantCulture)).ToArray());
        }

        /// <summary>
        /// Re-evaluates the model at the channel's own frequencies through UpdateCachedModel, then
        /// returns the four level errors separately; AdjustCurvesToOptimal calls it after each move
        /// so its comparison sees the new position.
        /// </summary>
        private void GetRMS(int[] frequencies, out double softRMS, out double avgRMS, out double loudRMS, out double maxRMS, Curve[] targetCurves)
        {
            UpdateCachedModel(frequencies);

            CalculateRMSError(frequencies, GetModelCurve(0), targetCurves[Constants.SOFT_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out softRMS);
            CalculateRMSError(frequencies, GetModelCurve(1), targetCurves[Constants.AVERAGE_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out avgRMS);
            CalculateRMSError(frequencies, GetModelCurve(2), targetCurves[Constants.LOUD_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out loudRMS);
            CalculateRMSError(frequencies, GetModelCurve(3), targetCurves[Constants.MAX_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out maxRMS);
        }

        /// <summary>
        /// Evaluates ModelCalculationForRMS at the given frequencies and copies each result into
        /// the CurveCalculation already cached under the same input-level key rather than replacing
        /// the entry. Every key the calculation returns must already be in the cache, so
        /// CacheModelResult has to run first with the same input levels.
        /// </summary>
        protected void UpdateCachedModel(int[] frequencies)
        {
	        ModelCalculationForRMS.Frequencies = frequencies;

            var targetResults = ModelCalculationForRMS.Calculate();
            foreach (var item in targetResults) { m_cachedModelResults[item.Key].CopyValuesFrom(item.Value.GetResult());}
        }

        /// <summary>
        /// Combines the four level errors into one score without re-running the model, so it
        /// reflects whatever the cache holds at the time; TatraFineTune calls it right after
        /// CacheModelResult and after each full pass, and BestFitMemory calls it for its final log
        /// line.
        /// </summary>
        private double GetRMS(int[] frequencies, bool includeSoftRMS, bool includeAvgRMS, bool includeLoudRMS, bool includeMaxRMS, Curve[] targetCurves)
        {
            double softRMS = 0;
            double avgRMS = 0;
            double loudRMS = 0;
            double maxRMS = 0;

            CalculateRMSError(frequencies, GetModelCurve(0), targetCurves[Constants.SOFT_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out softRMS);
            CalculateRMSError(frequencies, GetModelCurve(1), targetCurves[Constants.AVERAGE_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out avgRMS);
            CalculateRMSError(frequencies, GetModelCurve(2), targetCurves[Constants.LOUD_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out loudRMS);
            CalculateRMSError(frequencies, GetModelCurve(3), targetCurves[Constants.MAX_LEVEL_INDEX], m_lowFreqForRMS, m_highFreqForRMS, out maxRMS);

            return CalculateRMS(includeSoftRMS, includeAvgRMS, includeLoudRMS, includeMaxRMS, softRMS, avgRMS, loudRMS, maxRMS);
        }

        /// <summary>
        /// Builds a 100-step frequency list for one channel. The start is the channel's
        /// LowFrequency cut down to a whole hundred plus 100; the end is the smaller of
        /// HighFrequency and maxHighFrequency cut down to a whole hundred, and an end above 7700
        /// becomes 8000. Example: a channel from 1150 to 1580 gives 1200, 1300, 1400, 1500. The
        /// result is cached per channel index on the first call.
        /// </summary>
        protected virtual int[] GetModelFrequenciesForChannel(IMemory memory, int channelIndex, int maxHighFrequency = 8000)
        {
            if (!m_frequenciesForChannel.ContainsKey(channelIndex))
            {
                List<int> frequencies = new List<int>();
                int start = memory.Channels[channelIndex].LowFrequency;
                int end = Math.Min(memory.Channels[channelIndex].HighFrequency, maxHighFrequency);
                if (end > 7700) { end = 8000; }
                else { end = (end / 100) * 100; }

                start = ((start / 100) * 100) + 100;
                // Channel 0 always starts at 100 and reaches at least 300, so it yields at least
                // 100, 200 and 300; channel 1 starts at 200 when its computed start is below 300,
                // for example a LowFrequency of 150 gives 200.
                if (channelIndex == 0)
                {
                    start = 100;
                    end = end < 300 ? 300 : end;
                }
                else if (channelIndex == 1)
                {
                    start = start < 300 ? 200 : start;
                }

                // The start is always added, so a channel whose end falls below its start still
                // yields a one-entry list.
                frequencies.Add(start);

                // The initializer advances start by 100 and uses that as the first loop value, so
                // the start frequency added above is not added twice.
                for (int frequency = start += 100; frequency <= end; frequency += 100)
                {
                    frequencies.Add(frequency);
                }

                m_frequenciesForChannel.Add(channelIndex, frequencies.ToArray());
            }
            return m_frequenciesForChannel[channelIndex];
        }

        /// <summary>
        /// Coarse placement of the bands before fine tuning. One model run at the average input
        /// level gives the response, the average target is subtracted from it, and each band moves
        /// by half the mean difference over the range from max(LowFrequency, 200) to HighFrequency,
        /// rounded away from zero. Example: differences 6, 7 and 9 average 7.33, half is 3.67, so
        /// the band position rises by 4; a mean of -3 halves to -1.5 and moves the band by -2.
        /// </summary>
        protected void TatraCoarseTune(IAudiologyInstrument instrument, Curve[] targetCurves, int memoryIndex, bool isLinear, Target target, bool isSwapFit)
        {
            #region Tatra Match Method

            IMemory mem = instrument.GetMemory(memoryIndex);

            var averageResponseCurve = new ModelCalculation(instrument.Model, ModelCalculationForRMS.CalculationType, m_targetMatchingConsumerType, mem.MemoryIndex, new int[] { instrument.Model.AverageInputLevel }) { AllowCurveCaching = true }.CalculateSingleResult().GetResult();
            Curve targetMatchLowFrequencyCorrection = averageResponseCurve.SubtractCurve(targetCurves[Constants.AVERAGE_LEVEL_INDEX]);
            targetMatchLowFrequencyCorrection.InteroplateMissing();

            // Enforcement of adjacent-channel constraints is suspended while the bands move one by
            // one; ApplyAdjacentChannelConstraint runs once after the scope closes, so the
            // constraint is applied to the finished set rather than to each intermediate state.
            using (mem.ParentInstrument.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope())
            {
                foreach (Band band in mem.Bands)
                {
                    // Each band needs at least one curve point in this range, because the average
                    // below divides by the number of values.
                    double[] values = targetMatchLowFrequencyCorrection.GetValuesInFrequencyRange(Math.Max(band.LowFrequency, 200), band.HighFrequency);
                    double sum = 0;
                    foreach (var value in values) { sum += value; }
                    int avg = Convert.ToInt32(Math.Round((sum / values.Length) / 2, 0, MidpointRounding.AwayFromZero));
                    PerformAdjustment(band.Adjustment, ((IPositionAdjustment)band.Adjustment).Position + avg, null);
                }
            }

            #endregion

            mem.ApplyAdjacentChannelConstraint();
        }

        /// <summary>
        /// Raises band positions so none sits below a limit position derived from distortion tables
        /// and, where they apply, CROS tables. The low-frequency hook always runs first. On the
        /// newer-firmware branch, non-acoustic and music environments stop after that hook, and the
        /// noise limits come from the frequency-translation table when translation is expected to
        /// be on. The older branch uses the distortion tables. Each channel takes the largest limit
        /// among its DSP channels, and its band is set to at least that position.
        /// </summary>
        protected void ApplyGainLimitsPerBand(IAudiologyInstrument instrument, int memoryIndex, BestFitPreferences bestFitPreferences, Curve audiogram, AudiogramCurve otherSideACAudiogramCurve)
        {
            // Low Frequency "AC" gain limits
            ApplyLowFrequencyGainLimits(instrument, memoryIndex);

            IMemory memory = instrument.GetMemory(memoryIndex);
            // One slot per DSP channel, filled by index from the conversion helpers; an all-zero
            // result means no limit applies and the method returns before any band is touched.
            int[] maxDistortionGainLimit = new int[((HIAMemory)memory).DSPChannelCount];
                
                // Produce DSP level Gaim Distortion Limits by Channel
                if (instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Napa))
                {
                    if (memory.MemoryEnvironment.IsNonAcousticEnvironment() || memory.MemoryEnvironment.IsMusicMECOEnvironment())
                    {
                        return;
                    }
                    if (WillFrequencyTranslationBeTurnedOn(instrument, memoryIndex, bestFitPreferences, audiogram, otherSideACAudiogramCurve))
                    {
                        // as Frequency Translation is ON, use GainLimitWithFT_Distortion
                        double[] FT_Distortions = new CurveData().GetFrequencyTranslationOn_NoiseGainLimits(instrument.Definition.AudiologyInstrumentConfig, instrument.Model.AcousticPlumbingItem);
                        // The conversion runs only when the table has a non-zero entry; otherwise
                        // the slots stay at 0 and, unless CROS limits add something, the method
                        // ends at the zero check below.
                        if (FT_Distortions.Max() != 0)
                        {
                            maxDistortionGainLimit = ConvertGainAcousticValueLimitsToChannelBandPosition(instrument, memoryIndex, FT_Distortions);
                        }
                    }
                    else
                    {
                        // FT OFF case: use m_GainLimitDistortion
                        #region Napa & later FW code for distortion and CROS
                        double[] distortions = new CurveData().GetNoiseGainPositionLimit(instrument.Definition.AudiologyInstrumentConfig, instrument.Model.AcousticPlumbingItem);
                        if (distortions.Any(x => x != 0))
                        {
                            maxDistortionGainLimit = ConvertGainAcousticValueLimitsToChannelBandPosition(instrument, memoryIndex, distortions);
                        }
                        #endregion
                    }
                    

                    // Check CROS
                    if (ShouldCrosGainLimitsBeApplied(instrument, audiogram))
                    {
                        // The CROS limits use the digital-gain conversion rather than the acoustic
                        // one, and they merge with the distortion limits by keeping the larger
                        // position per DSP channel. Example: a distortion position of 2 and a CROS
                        // position of 4 leave 4.
                        double[] crosGainLimits = new CurveData().GetCrosGainLimits(instrument.Definition.AudiologyInstrumentConfig, instrument.Model.AcousticPlumbingItem);
                        int[] distortionGainLimitsCPINCrosGainLimits = ConvertGainLimitsToChannelBandPosition(instrument, memoryIndex, crosGainLimits);
                        for (int index = 0; index < distortionGainLimitsCPINCrosGainLimits.Length; index++)
                        {
                            maxDistortionGainLimit[index] = Math.Max(distortionGainLimitsCPINCrosGainLimits[index], maxDistortionGainLimit[index]);
                        }
                    }
                }
                else
                {
                    // Produce DSP level Gaim Distortion Limits by Channel
                    if (WillFrequencyTranslationBeTurnedOn(instrument, memoryIndex, bestFitPreferences, audiogram, otherSideACAudiogramCurve))
                    {
                        // as Frequency Translation is ON, use GainLimitWithFT_Distortion
                        double[] FT_Distortions = new CurveData().GetFrequencyTranslationOn_GainDistortionLimits(instrument.Definition.AudiologyInstrumentConfig, instrument.Model.AcousticPlumbingItem);
                        if (FT_Distortions.Max() == 0) { return; } // all 8 channels are 0
                        maxDistortionGainLimit = ConvertGainAcousticValueLimitsToChannelBandPosition(instrument, memoryIndex, FT_Distortions);
                    }
                    else
                    {
                        #region Paris FW code for distortion only
                        double[] distortions = new CurveData().GetDistortionGainPositionLimit(instrument.Definition.AudiologyInstrumentConfig, instrument.Model.AcousticPlumbingItem);
                        // On the older-firmware branch the distortion table is always converted
                        // without first checking for an all-zero table; the zero check below then
                        // decides whether anything is applied.
                        maxDistortionGainLimit = ConvertGainLimitsToChannelBandPosition(instrument, memoryIndex, distortions);
                        #endregion
                    }
                }

                // No Gain Limits to be applied
                if (maxDistortionGainLimit.Max() == 0) { return; }

                // cap Digital Input and Twin Mic module per channel position base on the GainDistortionLimit
                foreach (IChannel chan in memory.Channels)
                {
                    int bandIndex = chan.ChannelIndex;
                    HIAChannel hiaChan = (HIAChannel)chan;
                    int maxPosition = 0;
                    // find the max position between 2 DACs
                    foreach (HIAChannelFrequency dspChan in hiaChan.DSPChannels)
                    {
                        // Example: a channel whose DSP channels have limits 3 and 5 uses 5; a band
                        // currently at 4 moves to 5, while a band at 7 stays at 7, because the
                        // position is only ever raised here.
                        maxPosition = Math.Max(maxPosition, maxDistortionGainLimit[dspChan.ChannelIndex]);
                    }
                    // Cap the gain limit at a higher position compareoto the original position
                    Band curBand = memory.Bands[bandIndex];
                    PerformAdjustment(curBand.Adjustment, Math.Max(((IPositionAdjustment)curBand.Adjustment).Position, maxPosition));
                }
        }

        /// <summary>
        /// CROS limits apply only when this or the other side is a CROS device and the vent is not
        /// occluded, and then only when every remaining audiogram value from 0 to 2000 is at most
        /// 20 after the points at 125, 250 and 750 are removed. Example: values of 15 at 500, 20 at
        /// 1000 and 25 at 2000 give false because of the value at 2000.
        /// </summary>
        private bool ShouldCrosGainLimitsBeApplied(IAudiologyInstrument instrument, Curve audiogram)
        {
            if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros || instrument.GetOtherSideInstrument()?.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
            {
                if (!instrument.Model.VentIsOccluded())
                {
                    // The points are removed from a clone, so the caller's audiogram keeps them.
                    var localAudiogram = audiogram.CloneCurve();
                    localAudiogram.Remove(125);
                    localAudiogram.Remove(250);
                    localAudiogram.Remove(750);
                    return localAudiogram.GetValuesInFrequencyRange(0, 2000).All(hl => hl <= 20);
                }
            }
            return false;
        }

        /// <summary>
        /// Hook for subclasses; the base version does nothing. ApplyGainLimitsPerBand calls it
        /// before the environment check, so its limits apply even in the environments where the
        /// rest of that method is skipped.
        /// </summary>
        protected virtual void ApplyLowFrequencyGainLimits(IAudiologyInstrument instrument, int memoryIndex)
        {
        }

        /// <summary>
        /// Predicts whether frequency translation will be on without changing it. Only an
        /// instrument whose acoustic option with vent is open and which supports the feature can
        /// qualify. A target fit trusts the memory's current FrequencyTranslationEnabled position
        /// and treats 1 as on; a best fit asks the borderline-candidate rule with both sides'
        /// fitting formulas, using this side's formula for the other side when none is found.
        /// </summary>
        private static bool WillFrequencyTranslationBeTurnedOn(IAudiologyInstrument instrument, int memoryIndex, BestFitPreferences bestFitPreferences, Curve audiogram, AudiogramCurve otherSideACAudiogramCurve)
        {
            if (instrument.Model.AcousticOptionWithVent != null && instrument.Model.AcousticOptionWithVent.IsOpen)
            {
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation))
                {
                    IAdjustment FT_Enable = instrument.GetMemory(memoryIndex).Adjustments["FrequencyTranslationEnabled"];
                    if (bestFitPreferences.TargetFit)
                    {
                        if (((IPositionAdjustment)FT_Enable).Position == 1)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Note that this code requires that subsides of the device can correctly determine the other instrument
                        // If the device is a part of a tact pair that is external to the instrument, this will not work
                        IAudiologyInstrument otherSide = instrument.GetOtherSideInstrument();
                        FittingFormula FF_This = ((IFittingMdaV1)instrument.FittingMDA).FittingFormula;
                        FittingFormula FF_Other = otherSide != null ? ((IFittingMdaV1)otherSide.FittingMDA).FittingFormula : FF_This;
                        if (Instrument.FrequencyTranslation.IsBorderlineBestFitCandidate(audiogram, bestFitPreferences.PediatricGroup, otherSideACAudiogramCurve, FF_This, FF_Other))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Converts acoustic gain limits per DSP channel to band positions. Each limit is
        /// translated to a digital value; bandGain is the channel's MaxDigitalGain minus the VC
        /// gain at its highest enabled position, and the position is (digital minus bandGain) times
        /// -1 over 2, rounded away from zero. Example: MaxDigitalGain 40 and VC maximum 10 give
        /// bandGain 30, and a converted limit of 24 gives 3. The list follows channel order then
        /// DSP order, while callers index it by DSP ChannelIndex, so the two orders must agree.
        /// </summary>
        private static int[] ConvertGainAcousticValueLimitsToChannelBandPosition(IAudiologyInstrument ai, int memoryIndex, double[] acousticGainLimits)
        {
            IAcousticParameterTranslator acousticTranslator = ((HIAInstrument)ai).EngineeringInstrument.AcousticParameterTranslator;
            IMemory memory = ai.GetMemory(memoryIndex);
            IAdjustment GMaxAdjustment = ai.VolumeControlManager.GainAdjustment;
            double vcApplicationMaxGain = 0d;
            // Without a VC gain adjustment the VC contributes 0 dB of headroom to the subtraction.
            if (GMaxAdjustment != null) vcApplicationMaxGain = GMaxAdjustment.Taper[GMaxAdjustment.MaxEnabledPosition];

            List<int> distortionGainLimit = new List<int>();
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
            foreach (HIAChannel channel in memory.Channels)
            {
                double bandGain = channel.MaxDigitalGain - vcApplicationMaxGain;
                foreach (HIAChannelFrequency dspChannel in channel.DSPChannels)
                {
                    double dsDistortionLimt = acousticGainLimits[dspChannel.ChannelIndex];
                    
                    int bandGainLimitPosition = 0;

                    // An entry of -32767 is skipped and yields position 0, as does a limit whose
                    // digital conversion comes out as exactly 0.
                    if (dsDistortionLimt != -32767)
                    {
                        int dspChannelIndex = dspChannel.ChannelIndex;
                        double limitChannelBandGain = acousticTranslator.ConvertAcousticToDigital(firmwareMemory, ParamIdentifierAcoustic.TB_LIST_MAX_COMPRESSION, dsDistortionLimt, dspChannelIndex);
                        
                        if (limitChannelBandGain != 0)
                        {
                            bandGainLimitPosition = (int)Math.Round(((limitChannelBandGain - bandGain) * (-1)) / 2, MidpointRounding.AwayFromZero);
                        }
                    }

                    distortionGainLimit.Add(bandGainLimitPosition);
                }
            }
            return distortionGainLimit.ToArray();
        }

        /// <summary>
        /// Raises each channel's MaxOutput position by a step derived from how far the max output
        /// curve lies above the UCL. The UCL curve is converted to the max output curve's
        /// frequencies, the UCL is subtracted, and each channel averages only the positive
        /// differences in its range, halves that, and rounds up for a normal fit or to nearest for
        /// a swap fit. Example: differences 4, -2 and 6 average 5 and halve to 2.5, so a normal fit
        /// adds 3 and a swap fit adds 2, because Math.Round rounds 2.5 to the even 2.
        /// </summary>
        protected void TatraFineTuneMaxOutput(IAudiologyInstrument instrument, Curve uclCurve, int memory, bool isSwapFit)
        {
            // The coupler in use on entry is saved here; the closing block reinstates it only for
            // swap fits, which are the only case that switches it.
            Coupler targetCoupler = instrument.Model.Coupler;

            if(isSwapFit)
            {
                instrument.Model.SetCouplerWithOutEvents(Coupler.HA2);
            }

            #region Tatra Match Method

            // Convert the UCL Curve to the right coupler
            Curve maxOutVal = instrument.Model.GetMaxOutputOCLCurve(memory);
            Curve convertedUCL = Curve.SpectralConvert(uclCurve.CloneCurve(), maxOutVal.Keys.ToArray(), ExtensionMethod.MirrorScale);
            Curve maxOutDiff = maxOutVal.CloneCurve().SubtractCurve(convertedUCL);

            // Now iterate through the 4 Bands in each DAC and adjust the MaxOut for that band
            foreach (IChannel chan in instrument.GetMemory(memory).Channels)
            {
                // Get the array of correction values
                var corrections = maxOutDiff.GetValuesInFrequencyRange(chan.LowFrequency, chan.HighFrequency);

                // average the positive corrections and halve the result
                double pos = 0;
                int posCnt = 0;
                foreach (var correction in corrections) { if (correction > 0.0d) { pos += correction; posCnt++; } }
                // A channel with no positive difference gets 0, so its MaxOutput position stays
                // where it is.
                double avg = (posCnt > 0 ? pos / posCnt : 0.0d) / 2;
                avg = isSwapFit == false ? Math.Ceiling(avg) : Math.Round(avg);
                int result = Convert.ToInt32(avg);

                // set the Bands MaxOut adjustment to the new Value.
                IChannelAdjustment maxOutAdj = chan.Adjustments["MaxOutput"];
                int newMaxOutPosition = ((IPositionAdjustment)maxOutAdj).Position + result;
                if (instrument.Has(AudiologyFeature.OclTuning) || instrument.Has(AudiologyFeature.OclTuningV2))
                {
                    // With either OCL tuning feature the new position is kept at least one above
                    // MaxEnabledPosition. Example: MaxEnabledPosition 20 and a computed 18 give
                    // 21.
                    newMaxOutPosition = Math.Max(((IMaxOutputAdjustment)maxOutAdj).MaxEnabledPosition + 1, newMaxOutPosition);
                }
               PerformAdjustment(maxOutAdj, newMaxOutPosition);
            }
            #endregion
            
            // Now because we changed Coupler again (above) we need to fix it again for AFTER target match to be correct, or
            // we will be off by the difference between the 2CC and the DMC couplers!
            if(isSwapFit)
            {
                instrument.Model.SetCouplerWithOutEvents(targetCoupler);
            }

        }

        /// <summary>
        /// Iterative hill climb over the whole memory. The model is cached at the input resolution,
        /// the starting RMS is scored, and passes repeat while the drop in RMS over a pass rounds
        /// to a positive whole number. Example: 5.2 falling to 4.6 is a drop of 0.6, which rounds
        /// to 1, so another pass runs; a later fall to 4.3 rounds to 0 and ends the loop. Each pass
        /// tunes channels from the top down, and outside swap fits retunes channels 1 and 0 and
        /// derives channel 15 from channel 14.
        /// </summary>
        protected void TatraFineTune(IAudiologyInstrument ai, Curve[] targetCurves, int memoryIndex, AdjustmentsToUse adjustmentsToUse, bool linearTargets, bool isSwapfit)
        {
            bool useSoftRMS = false, useAvgRMS = false, useLoudRMS = false, useMaxRMS = false;
            if (adjustmentsToUse == AdjustmentsToUse.MaxOutOnly)
            {
                useSoftRMS = useAvgRMS = useLoudRMS = false;
                useMaxRMS = true;
            }
            else if (adjustmentsToUse == AdjustmentsToUse.GainsOnly)
            {
                useSoftRMS = useAvgRMS = useLoudRMS = true;
                useMaxRMS = false;
            }

            try
            {
                int[] originalOutputResolution = ai.Model.GetInputResolutionCurve().Keys.ToArray();
                int[] frequenciesToCompare = ai.Model.GetDisplayResolutionCurve().Keys.ToArray();

                IMemory memory = ai.GetMemory(memoryIndex);
                m_log.Info("TatraFineTune - Begin");
                CacheModelResult(originalOutputResolution, frequenciesToCompare);
                double lastOverallRMS = GetRMS(originalOutputResolution, useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS, targetCurves);
                // Starting one above the first score makes the loop condition true once, so at
                // least one pass always runs.
                double prevOverallRMS = lastOverallRMS + 1;

                while ((Math.Round(prevOverallRMS - lastOverallRMS, 0, MidpointRounding.AwayFromZero) > 0) )
                {
                    prevOverallRMS = lastOverallRMS;

                    var channelCount = memory.Channels.Count;
                    // With 16 channels the first index is 14, so channel 15 is never tuned here
                    // and is derived from channel 14 after the pass; with any other count every
                    // channel from the last down to 0 is visited, for example 7 down to 0 for 8
                    // channels.
                    for (int i = channelCount == MAX_OCL_COUNT ? channelCount - 2 : channelCount - 1; i > -1; i--) // Start from the top and work down
                    {
                        IChannel channel = memory.Channels[i];
                        AdjustCurvesToOptimal(channel, memory, targetCurves, adjustmentsToUse, linearTargets, useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS);
                        
                    }

                    // Normal fits visit channels 1 and 0 a second time after the higher channels
                    // have moved; swap fits skip both this and the channel 15 derivation.
                    if (isSwapfit == false)
                    {
                        IChannel chan = memory.Channels[1];
                        AdjustCurvesToOptimal(chan, memory, targetCurves, adjustmentsToUse, linearTargets, useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS);


                        chan = memory.Channels[0];
                        AdjustCurvesToOptimal(chan, memory, targetCurves, adjustmentsToUse, linearTargets, useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS);

                        if (memory.Channels.Count == MAX_OCL_COUNT)
                        {
                            ((IPositionAdjustment)memory.Channels[15].Adjustments["GLoud"]).Position = ((IPositionAdjustment)memory.Channels[14].Adjustments["GLoud"]).Position;

                           ((IPositionAdjustment)memory.Channels[15].Adjustments["GSoft"]).Position = ((IPositionAdjustment)memory.Channels[14].Adjustments["GSoft"]).Position;
                            
                            ((IPositionAdjustment)memory.Channels[15].Adjustments["GLoud"]).Position = ((IPositionAdjustment)memory.Channels[14].Adjustments["GLoud"]).Position;

                           ((IPositionAdjustment)memory.Channels[15].Adjustments["GSoft"]).Position = ((IPositionAdjustment)memory.Channels[14].Adjustments["GSoft"]).Position;

                            var channel14MaxOutput = ((IMaxOutputAdjustment)memory.Channels[14].Adjustments["MaxOutput"]);
                            var channel15MaxOutput = ((IMaxOutputAdjustment)memory.Channels[15].Adjustments["MaxOutput"]);
                            //In NAPA each MaxOut channel is individually tunable.
                            //Setting MO15 to MO14 only mattered in Bondi and Whisper C.
                            //move the maxout position of channel 14 down by the same offset as the gain adjustment position.
                            var positionOffset14 = channel14MaxOutput.Position - channel14MaxOutput.MaxOCLPosition;
                            // Example: channel 14 at position 10 with MaxOCLPosition 7 gives an
                            // offset of 3, so channel 15 at 8 is proposed as 11; Math.Max then
                            // keeps 11 unless channel 15's MaxEnabledPosition is higher.
                            var nextCh15Position = channel15MaxOutput.Position + positionOffset14;

                            //If the max position of channel 15 is not set to the channel 15 OCL, increase the MaxOut position.
                            channel15MaxOutput.Position = Math.Max(channel15MaxOutput.MaxEnabledPosition, nextCh15Position);
                        }
                    }

                    // Scored over the full input resolution again, the same set as the starting
                    // score, so successive passes are compared on equal terms.
                    lastOverallRMS = GetRMS(originalOutputResolution, useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS, targetCurves);
                }
            }
            finally
            {
                m_log.Info("TatraFineTune - End");
                // After this, GetModelCurve and the boolean GetRMS overload need a fresh
                // CacheModelResult before further use; BestFitMemory calls CacheModelResult again
                // before its final RMS log.
                m_cachedModelResults = null;
                SaveDebugString();
            }
        }

        /// <summary>
        /// Tunes one channel by stepping each listed adjustment one position at a time and keeping
        /// moves that do not raise the channel's RMS over its own frequencies. A linear gains fit
        /// tries only the band, moving down first; a nonlinear gains fit alternates GLoud upward
        /// and GSoft downward, twice each; MaxOutOnly tries MaxOutput upward. Each adjustment stops
        /// after two reversals, caused either by a worse score or by a move that left the position
        /// unchanged.
        /// </summary>
        private void AdjustCurvesToOptimal(IChannel channel, IMemory memory, Curve[] targetCurves,
            AdjustmentsToUse adjustmentsToUse, bool linearTargets,
            bool useSoftRMS, bool useAvgRMS, bool useLoudRMS, bool useMaxRMS)
        {
            bool isCachedRMSStillValid = false;
            double cachedSoftRMS = 0, cachedAverageRMS = 0, cachedLoudRMS = 0, cachedMaxOutRMS = 0;
            IAdjustment softAdjustment = channel.Adjustments["GSoft"];
            IAdjustment loudAdjustment = channel.Adjustments["GLoud"];
            IAdjustment maxOutAdjustment = channel.Adjustments["MaxOutput"];
            IAdjustment bandAdjustment = memory.Bands[channel.ChannelIndex].Adjustment;

            int[] frequencyForChannel = GetModelFrequenciesForChannel(memory, channel.ChannelIndex);

            IAdjustment[] adjustmentsToCheck = null;
            int[] directions = null;
            
            switch (adjustmentsToUse)
            {
                case AdjustmentsToUse.GainsOnly:
                    if (linearTargets)
                    {
                        adjustmentsToCheck = new IAdjustment[] { bandAdjustment };
                        directions = new int[] { -1 };
                    }
                    else
                    {
                        adjustmentsToCheck = new IAdjustment[] { loudAdjustment, softAdjustment, loudAdjustment, softAdjustment };
                        directions = new int[] { 1, -1, 1, -1 };
                    }
                    break;

                case AdjustmentsToUse.MaxOutOnly:
                    adjustmentsToCheck = new IAdjustment[] { maxOutAdjustment };
                    directions = new int[] { 1 };
                    break;

                case AdjustmentsToUse.MaxOutAndGains:
                default:
                    throw new AudiologyException("The AdjustmentsToUse enum " + adjustmentsToUse + " is currently unsupported.");
            }

            for (int i = 0; i < adjustmentsToCheck.Length; i++)
            {
                IAdjustment adj = adjustmentsToCheck[i];
                int dir = directions[i];

                // Recomputes the channel's four level errors at the current positions before each
                // adjustment is tried, unless a boundary hit has marked the cached values as
                // current.
                if (!isCachedRMSStillValid)
                {
                    GetRMS(frequencyForChannel, out cachedSoftRMS, out cachedAverageRMS, out cachedLoudRMS, out cachedMaxOutRMS, targetCurves);
                    isCachedRMSStillValid = false;
                }

                double prevOverallRMS = CalculateRMS(useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS, cachedSoftRMS, cachedAverageRMS, cachedLoudRMS, cachedMaxOutRMS);
                // Counts reversals; the inner loop ends on the second. Example from position 10
                // with direction +1: 11 scores better and is kept; 12 scores worse, so the count
                // becomes 1, the direction turns to -1 and the adjustment returns to 11; 10 scores
                // worse, the count becomes 2 and the direction turns to +1 without undo; the step
                // after the loop then returns to 11, the best position seen.
                int boundryErrors = 0;
                int startPosition = 0;

                while (boundryErrors < 2)
                {
                    startPosition = ((IPositionAdjustment)adj).Position;
                    PerformAdjustment(adj, ((IPositionAdjustment)adj).Position + dir, memory);

                    // An unchanged position means the adjustment is at a limit; this counts as a
                    // reversal without running the model, and the cached errors still describe the
                    // current state.
                    if (((IPositionAdjustment)adj).Position == startPosition)
                    {
                        boundryErrors++;
                        dir *= -1;

                        // WE DIDN'T MOVE COZ WE'RE AT THE BOUNDRAY SO NO MATTER WHAT GO THE OTHER DIRECTION BY FORCE
                        isCachedRMSStillValid = true;
                    }
                    else
                    {
                        GetRMS(frequencyForChannel, out cachedSoftRMS, out cachedAverageRMS, out cachedLoudRMS, out cachedMaxOutRMS, targetCurves);
                        double newOverallRMS = CalculateRMS(useSoftRMS, useAvgRMS, useLoudRMS, useMaxRMS, cachedSoftRMS, cachedAverageRMS, cachedLoudRMS, cachedMaxOutRMS);

                        // Only a strictly higher score counts as worse, so an equal score is
                        // accepted and the climb keeps moving across flat stretches until a limit
                        // or a worse score stops it.
                        if (prevOverallRMS < newOverallRMS)
                        {
                            // Undo the change that didn't help
                            boundryErrors++;
                            dir *= -1;

                            if (boundryErrors < 2)
                            {
                                // Only undo if we're not going to go the other way
                                newOverallRMS = prevOverallRMS;
                                PerformAdjustment(adj, startPosition, memory);
                            }
                        }

                        // We're never attempting the same value twice, so cache the latest RMS so we can next step.
                        prevOverallRMS = newOverallRMS;
                    }
                }

                // When the loop ended on a worse step that was not undone, one step in the
                // reversed direction returns to the previous position; when it ended at a limit,
                // the position equals startPosition and nothing moves.
                if (((IPositionAdjustment)adj).Position != startPosition)
                {
                    // Always leave at the optimal position
                    PerformAdjustment(adj, ((IPositionAdjustment)adj).Position + dir, memory);
                }
            }
        }

        /// <summary>
        /// Mean of the selected level errors. Example: soft 2, average 3 and loud 4 with max
        /// excluded give (2 + 3 + 4) / 3 = 3.
        /// </summary>
        private static double CalculateRMS(bool useSoftRMS, bool useAvgRMS, bool useLoudRMS, bool useMaxRMS, double rmsSoft, double rmsAvg, double rmsLoud, double rmsMaxOut)
        {
            double totalError = 0;
            double ccUsedToGetError = 0;

            if (useSoftRMS) { totalError += rmsSoft; ccUsedToGetError++; }
            if (useAvgRMS) { totalError += rmsAvg; ccUsedToGetError++; }
            if (useLoudRMS) { totalError += rmsLoud; ccUsedToGetError++; }
            if (useMaxRMS) { totalError += rmsMaxOut; ccUsedToGetError++; }

            return totalError / ccUsedToGetError;
        }

        /// <summary>
        /// Sets reserve gain before matching and returns the synchronizer's SetReserveGain result,
        /// or false on an early return. With no VC enabled and the user gain already equal to the
        /// instrument's reserve gain, only the step-size and attenuation rules run. A memory that
        /// does not count toward reserve gain keeps the user gain; otherwise, when the bands'
        /// available reserve gain is below the desired value, OnChangingReserveGainEvent handlers
        /// may clear the flag, and if it stays set the available value is used and false is
        /// returned.
        /// </summary>
        protected bool TatraAdjustForReserveGain(IAudiologyInstrument ai, int memoryIndex, BestFitPreferences bestFitPref, Target target, double userGain)
        {
            // Best Fit based on AGC

            if (!ai.VolumeControlManager.IsAnyVolumeControlEnabled)
            {
                if (userGain == ai.InstrumentReserveGain)
                {
                    ExecuteStepSizeBestFitRules(ai, bestFitPref);
                    ExecuteVolumeAttenuationBestFitRules(ai, bestFitPref);
                    return false;
                }
            }

            // The using block disposes the synchronizer on every exit path, including both early
            // returns inside it.
            using (var synchronizer = new ReserveGainBandSynchronizer(ai, target, userGain, bestFitPref.PediatricGroup, memoryIndex))
            {
                int desiredReserveGain = CommonAdjustmentFunctions.DetermineDesiredReserveGain(ai, bestFitPref);

                if (!synchronizer.DoesMemoryContributeToReserveGainCalculation(memoryIndex))
                {
                    desiredReserveGain = (int)userGain;
                }
                else
                {
                    ExecuteStepSizeBestFitRules(ai, bestFitPref);
                    ExecuteVolumeAttenuationBestFitRules(ai, bestFitPref);

                    if (synchronizer.AvailableBandReserveGain < desiredReserveGain)
                    {
                        var changeReserveGainBeforeBestFit = true;
                        OnChangingReserveGainEvent(ref changeReserveGainBeforeBestFit, ai);
                        if (changeReserveGainBeforeBestFit)
                        {
                            synchronizer.SetReserveGainToUseAvailableBandReserveGain();
                            return false;                            
                        }
                    }
                }

                return synchronizer.SetReserveGain(desiredReserveGain);
            }
        }

        /// <summary>
        /// Writes Position directly; the memory argument is ignored in this overload, so any limits
        /// come only from the adjustment's own Position setter.
        /// </summary>
        protected void PerformAdjustment(IAdjustment adjustment, int position, IMemory memory = null)
        {
            ((IPositionAdjustment)adjustment).Position = position;
        }

        /// <summary>
        /// Moves an up/down adjustment by one step: a delta of 1 calls Decrement while Position is
        /// below MaxPosition, and any other delta calls Increment while Position is above 0.
        /// Position recalculation is forced only when one of the two calls ran, so at a limit
        /// nothing changes at all.
        /// </summary>
        protected void PerformAdjustment(IFineTuningAdjustment adjustment, int delta, IMemory memory = null)
        {
            bool directionFound = false;
            if (delta == 1)
            {
                if (((IPositionAdjustment)adjustment).Position < ((IPositionAdjustment)adjustment).MaxPosition)
                {
                    ((IUpDownAdjustment)adjustment).Decrement();
                    directionFound = true;
                }
            }
            else if ((((IPositionAdjustment)adjustment).Position > 0))
            {
                ((IUpDownAdjustment)adjustment).Increment();
                directionFound = true;
            }

            if (directionFound)
            {
                adjustment.ForcePositionRecalculation();
            }
        }

        /// <summary>
        /// Suppresses PositionChangeAttempted events on every band and returns the positions
        /// indexed by BandIndex, so band indices must run from 0 to Count minus 1.
        /// CompareBandPositionAndFirePositionChangedEvent is the matching call that lifts the
        /// suppression and raises one event per changed band.
        /// </summary>
        protected int[] SaveAndTurnOffBandAdjustments(IMemory currentMemory)
        {
            int[] bandPositions = new int[currentMemory.Bands.Count];
            foreach (Band band in currentMemory.Bands)
            {
                ((HIAAdjustmentBase)band.Adjustment).SuppressPositionChangeAttemptedEvent = m_suppressAdjustmentChanges;
                bandPositions[band.BandIndex] = ((IPositionAdjustment)band.Adjustment).Position;
            }

            return bandPositions;
        }

        /// <summary>
        /// Same as the band version for channel adjustments, using a flat array with
        /// NumberOfChannelAdjustments slots per channel in the order GSoft, GLoud, MaxOutput and,
        /// with dual compression, GAverage. Example: 4 slots per channel place channel 2 at indices
        /// 8 to 11. Music adaptation gain updates are held back here and resume in
        /// CompareBandPositionAndFirePositionChangedEvent.
        /// </summary>
        protected int[] SaveAndTurnOffChannelAdjustments(IMemory currentMemory)
        {
            var aggCnt = NumberOfChannelAdjustments(currentMemory);
            int[] channelPositions = new int[currentMemory.Channels.Count * aggCnt];
            foreach (IChannel chan in currentMemory.Channels)
            {
                HIAAdjustmentBase soft = (HIAAdjustmentBase)chan.Adjustments["GSoft"];
                HIAAdjustmentBase loud = (HIAAdjustmentBase)chan.Adjustments["GLoud"];
                HIAAdjustmentBase maxOut = (HIAAdjustmentBase)chan.Adjustments["MaxOutput"];
                HIAAdjustmentBase gAverage = (HIAAdjustmentBase)chan.Adjustments["GAverage"];
                var caOffset = chan.ChannelIndex * aggCnt;

                soft.SuppressPositionChangeAttemptedEvent = m_suppressAdjustmentChanges;
                channelPositions[caOffset] = soft.Position;

                loud.SuppressPositionChangeAttemptedEvent = m_suppressAdjustmentChanges;
                channelPositions[caOffset + 1] = loud.Position;

                maxOut.SuppressPositionChangeAttemptedEvent = m_suppressAdjustmentChanges;
                channelPositions[caOffset + 2] = maxOut.Position;

                // Without a GAverage adjustment the fourth slot keeps its default of 0.
                if (gAverage != null) { gAverage.SuppressPositionChangeAttemptedEvent = m_suppressAdjustmentChanges;
                    channelPositions[caOffset + 3] = gAverage.Position;
                }
            }
            var music = currentMemory.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            if (music != null)
            {
                music.SuppressGainAdaptationUpdates = m_suppressAdjustmentChanges;
            }
            return channelPositions;
        }

        /// <summary>
        /// Dual compression adds GAverage as a fourth slot per channel; the save and compare calls
        /// must see the same answer, or their offsets into the flat array will not match.
        /// </summary>
        private static int NumberOfChannelAdjustments(IMemory currentMemory)
        {
            if (currentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios))
            {
                return 4;
            }
            
            const int numChannelAdjustments = 3;
            return numChannelAdjustments;
        }

        /// <summary>
        /// Returns 0 when there is no VC gain adjustment;
        /// CompareVCPositionAndFirePositionChangedEvent checks for the same null and then ignores
        /// the value.
        /// </summary>
        protected int SaveAndTurnOffVolumeControlAdjustment(IAudiologyInstrument instrument)
        {
            IAdjustment gainAdjustment = instrument.VolumeControlManager.GainAdjustment;
            if (gainAdjustment != null)
            {
                ((HIAAdjustmentBase)gainAdjustment).SuppressPositionChangeAttemptedEvent = m_suppressAdjustmentChanges;
                return ((IPositionAdjustment)gainAdjustment).Position;
            }
            return 0;
        }

        /// <summary>
        /// After simulated changes, lifts event suppression on each band and raises one change
        /// event from the saved to the current position where they differ. The music adaptation
        /// gain, held back by SaveAndTurnOffChannelAdjustments, resumes and is updated for the
        /// channel whose index equals each band's index, so bands and channels must pair up by
        /// index.
        /// </summary>
        protected void CompareBandPositionAndFirePositionChangedEvent(int[] bandPositions, IMemory currentMemory)
        {
            var music = currentMemory.Adjustments["MusicAdaptation"] as HIAMusicAdaptationAdjustment;
            if (music != null)
            {
                music.SuppressGainAdaptationUpdates = false;
            }

            foreach (Band band in currentMemory.Bands)
            {
                ((HIAAdjustmentBase)band.Adjustment).SuppressPositionChangeAttemptedEvent = false;

                if(((IPositionAdjustment)band.Adjustment).Position != bandPositions[band.BandIndex])
                {
                    ((HIAAdjustmentBase)band.Adjustment).SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(new AdjustmentPositionChangeAttemptedEventArgs(bandPositions[band.BandIndex], ((IPositionAdjustment)band.Adjustment).Position, ((IPositionAdjustment)band.Adjustment).Position));
                }

                if (music != null)
                {
                    music.UpdateGainAdaptation(currentMemory.Channels[band.BandIndex]);
                }
            }
        }

        /// <summary>
        /// Reads the flat array using the same slot layout as SaveAndTurnOffChannelAdjustments;
        /// MaxOutput is compared without a fine-tuning partner, and the fourth slot is read only
        /// when four slots per channel are in use.
        /// </summary>
        protected void CompareChannelPositionAndFirePositionChangedEvent(int[] channelPosition, IMemory currentMemory)
        {
            foreach (IChannel chan in currentMemory.Channels)
            {
                int offset = NumberOfChannelAdjustments(currentMemory);
                int channelAdjOffset = chan.ChannelIndex * offset;

                var position = channelPosition[channelAdjOffset];
                CompareChannelPositionAndFirePositionChangedEvent(position, (HIAAdjustmentBase)chan.Adjustments["GSoft"], chan.SoftFineTuningAdjustment);

                position = channelPosition[channelAdjOffset + 1];
                CompareChannelPositionAndFirePositionChangedEvent(position, (HIAAdjustmentBase)chan.Adjustments["GLoud"], chan.SoftFineTuningAdjustment);

                position = channelPosition[channelAdjOffset + 2];
                CompareChannelPositionAndFirePositionChangedEvent(position, (HIAAdjustmentBase)chan.Adjustments["MaxOutput"], null);

                if (offset > 3)
                {
                    position = channelPosition[channelAdjOffset + 3];
                    CompareChannelPositionAndFirePositionChangedEvent(position, (HIAAdjustmentBase)chan.Adjustments["GAverage"], (chan as IDualCompressionChannel)?.AverageFineTuningAdjustment);
                }
            }
        }

        /// <summary>
        /// Raises an event when the saved position differs from the current one, or when a
        /// fine-tuning partner reports a position other than the current one. Example: saved 5,
        /// current 5 and a partner at 6 still fires an event from 5 to 5. A null adjustment throws
        /// ArgumentNullException before any suppression is lifted.
        /// </summary>
        private void CompareChannelPositionAndFirePositionChangedEvent(int oldPosition, HIAAdjustmentBase adj,
                                                                       IFineTuningAdjustment ftAdj)
        {
            if (adj == null)
            {
                throw new ArgumentNullException("adj");
            }

            int newPosition = ((AdjustmentBase) adj).Position;
            adj.SuppressPositionChangeAttemptedEvent = false;

            if (oldPosition != newPosition ||
                (ftAdj != null && (((IPositionAdjustment) ftAdj).Position != newPosition)))
            {
                var cpEvent = new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition);
                adj.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(cpEvent);
            }
        }

        /// <summary>
        /// Lifts suppression on the VC gain adjustment and raises a change event only if its
        /// position moved. With DigitalRotaryVC the reserve gain event is raised as well, reporting
        /// 1 as the old position when the current one is 0 and the current position otherwise, so a
        /// reserve gain at 0 always shows as a change.
        /// </summary>
        protected static void CompareVCPositionAndFirePositionChangedEvent(int vcPosition, IAudiologyInstrument instrument)
        {
            IAdjustment gAdjustment = instrument.VolumeControlManager.GainAdjustment;
            if (gAdjustment != null)
            {
                ((HIAAdjustmentBase)gAdjustment).SuppressPositionChangeAttemptedEvent = false;
                
                if (((IPositionAdjustment)gAdjustment).Position != vcPosition)
                {
                    ((HIAAdjustmentBase)gAdjustment).SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(new AdjustmentPositionChangeAttemptedEventArgs(vcPosition, ((IPositionAdjustment)gAdjustment).Position, ((IPositionAdjustment)gAdjustment).Position));
                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalRotaryVC))
                    {
                        // calculate new position for Reserve Gain
                        IAdjustment reserveGainAdj = instrument.Adjustments["ReserveGain"];
                        ((HIAAdjustmentBase)reserveGainAdj).SuppressPositionChangeAttemptedEvent = false;
                        
                        // Calculate current reserve gain position
						int oldPosition = ((IPositionAdjustment)reserveGainAdj).Position == 0 ? 1 : ((IPositionAdjustment)reserveGainAdj).Position;
						((HIAAdjustmentBase)reserveGainAdj).SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, ((IPositionAdjustment)reserveGainAdj).Position, ((IPositionAdjustment)reserveGainAdj).Position));
                    }
                }
            }

        }

        #region Helper methods

        /// <summary>
        /// Builds the firmware part of the parameter-set lookup. Example: PlatformID 3,
        /// PlatformVersion 7, FirmwareID 12, FittingBreakingVersion 1 and FittingCompatibleVersion
        /// 0 give "3.07.12.01.00"; only the first field is left unpadded.
        /// </summary>
        private static string GetFWConfigString(EngineeringInstrument ei)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}.{3:00}.{4:00}",
                ei.FirmwareData.FirmwareConfig.PlatformID,
                ei.FirmwareData.FirmwareConfig.PlatformVersion,
                ei.FirmwareData.FirmwareConfig.FirmwareID,
                ei.FirmwareData.FirmwareConfig.FittingBreakingVersion,
                ei.FirmwareData.FirmwareConfig.FittingCompatibleVersion);
        }

        #endregion Helper methods

        #region Overridden Methods

        public override void SyncSelfLearningWithMemory(IAudiologyInstrument instrument, int memoryIndex)
        {
            ((HIAInstrument)instrument).SyncSelfLearningWithInstrument(memoryIndex);
        }

        public override void LoadBestFitParametersAndReflect(IAudiologyInstrument instrument, int memoryIndex)
        {
            LoadBestFitParametersAndReflect(instrument, memoryIndex, false);
        }

        /// <summary>
        /// The order matters: best-fit parameters are deserialized first, post-release feature
        /// parameters are written after them, memory adjustments are resynced from parameters,
        /// instrument-level adjustments follow unless suppressed, and telecoil parameters are set
        /// for every memory last.
        /// </summary>
        public override void LoadBestFitParametersAndReflect(IAudiologyInstrument instrument, int memoryIndex, bool suppressInstrumentAdjustmentReflection)
        {
            LoadBestFitParameters(instrument, memoryIndex);
            LoadPostReleaseFeatureParameters(instrument, memoryIndex);
            ((HIAInstrument)instrument).SyncAdjustmentsWithUntrustedParametersPerMemory(memoryIndex);            

            if (!suppressInstrumentAdjustmentReflection)
            {
                ((HIAInstrument)instrument).SyncInstrumentAdjustmentsWithUntrustedParameters();   
            }

            SyncSpecialParametersLoadedForOtherMemoriesDuringBestFit(instrument);
        }

        /// <summary>
        /// Runs for every memory of the instrument, not only the fitted one; the as-cast passes
        /// null along for a memory that is not an HIAMemory.
        /// </summary>
        private void SyncSpecialParametersLoadedForOtherMemoriesDuringBestFit(IAudiologyInstrument instrument)
        {
            foreach (IMemory memory in instrument.Memories)
            {
                var hiaMemory = memory as HIAMemory;
                CommonAdjustmentFunctions.SetTelecoilParametersForMemory(hiaMemory);
            }
        }

        /// <summary>
        /// For each PostReleaseFeature value that at least one feature service reports as available
        /// and that the definition supports through its mapped audiology feature, writes each
        /// listed parameter that exists in the firmware data for its block, identifier and channel;
        /// parameters that do not exist are skipped without error.
        /// </summary>
        private void LoadPostReleaseFeatureParameters(IAudiologyInstrument ai, int memoryIndex)
        {
            var postReleaseFeatures = new FeatureAvailableService();
            IFeatureAvailablePostRelease[] featureAvailableServices = postReleaseFeatures.GetFeaturesAvailable();
            var hiaInstrument = (HIAInstrument) ai;

            foreach (PostReleaseFeature prf in Enum.GetValues(typeof (PostReleaseFeature)))
            {
                // Copied into a local so the lambda below works with this iteration's value.
                PostReleaseFeature postReleaseFeature = prf;
                if (featureAvailableServices.Any(f => f.IsFeatureAvailable(postReleaseFeature)) &&
                    ai.Definition.SupportsAudiologyFeature(postReleaseFeature.GetAudiologyFeatureForPostReleaseFeature()))
                {
                    HIAParameterStateExtended[] parameterStates = postReleaseFeatures.GetParameters(prf);
                    foreach (var x in parameterStates)
                    {
                        if (((HIAInstrument) ai).EngineeringInstrument.FirmwareData.ParamExists(
                            x.MemoryBlock, x.ParameterState.ParamIdentifier, x.ParameterState.ChannelIndex))
                        {
                            hiaInstrument.SetParamValue(
                                x.MemoryBlock, x.ParameterState.ParamIdentifier,
                                x.ParameterState.ChannelIndex, x.ParameterState.Value, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// BestFitMemory calls this only for the Linear fitting formula and after max output has
        /// been set to full on; an instrument without LowThresholdPresets is left unchanged.
        /// </summary>
        public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        {
            IAdjustment tks = ai.GetMemory(memory).Adjustments["LowThresholdPresets"];
            if (tks != null)
            {
                ((IPositionAdjustment)tks).Position = ((IPositionAdjustment)tks).MaxPosition;
            }
        }

        /// <summary>
        /// With IndicatorProfiles the indicator manager decides the beep tone enabled state for one
        /// memory when an index is given or for all memories when it is null, then sets
        /// frequencies, alert cue and levels for all indicators; without the feature the common
        /// beep tone rules run for the instrument's side.
        /// </summary>
        public override void ExecuteBeepToneLevelBestFitRules(IAudiologyInstrument instrument, int? memoryIndex, Target target, PediatricGroup pediatricGroup)
        {
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorProfiles))
            {
                if (memoryIndex.HasValue)
                {
                    instrument.IndicatorMgr.DetermineBeepToneEnabledStateForMemory(instrument.GetMemory(memoryIndex.Value), pediatricGroup);
                }
                else
                {
                    instrument.IndicatorMgr.DetermineBeepToneEnabledState(pediatricGroup);
                }                
                
                instrument.IndicatorMgr.DetermineBeepToneFrequencies();
                instrument.IndicatorMgr.DetermineBeepToneAlertCue();
                instrument.IndicatorMgr.DetermineBeepToneLevels(IndicatorID.AllIndicators, pediatricGroup);
            }
            else
            {
                CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(instrument as HIAInstrument, string.Empty, instrument.Side, pediatricGroup);
            }
        }

        public override void ExecuteInstrumentAdjustmentBestFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup, BestFitFitting bestFitFitting)
        {
            if (instrument.Adjustments["VolumeControlIndicatorStyle"] != null)
            {
                ((IPositionAdjustment)instrument.Adjustments["VolumeControlIndicatorStyle"]).Position = 0;
            }

            // Beep tones are switched off for pediatric fits only on the path without
            // IndicatorProfiles, and the same flag is passed on to the pediatric rules.
            var preAcIndicatorLogicSupported = !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorProfiles);
            if (preAcIndicatorLogicSupported && pediatricGroup != PediatricGroup.NoPediatric)
            {
                CommonAdjustmentFunctions.SetAllBeepToneEnabledAdjustmentsToFalse(instrument);
            }

            if (instrument.Adjustments["AutoSleepEnabled"] != null)
            {
                const int propGroupPosition = 0;
                ((IPositionAdjustment)instrument.Adjustments["AutoSleepEnabled"]).Position = propGroupPosition;
            }
            ExecutePediatricInstrumentAdjustmentBestFitRules(instrument, pediatricGroup, preAcIndicatorLogicSupported);
            ExecuteWirelessInstrumentAdjustmentBestFitRules(instrument, bestFitFitting);
            ExecuteDataLogEnabledBestFitRules(instrument);
        }

        /// <summary>
        /// Turns data logging on (position 1) whenever the adjustment exists.
        /// </summary>
        private void ExecuteDataLogEnabledBestFitRules(IAudiologyInstrument ai)
        {
            if (ai.Adjustments["DataLogEnabled"] != null)
            {
                const int dataLoggingOnPosition = 1;
                ((IPositionAdjustment)ai.Adjustments["DataLogEnabled"]).Position = dataLoggingOnPosition;
            }
        }

        private void ExecuteVolumeAttenuationBestFitRules(IAudiologyInstrument instrument, BestFitPreferences bestFitPref)
        {
            // Disable maximum volume control attenuation by bringing it back to the right shore (0).
            if (instrument.Adjustments["VolumeControlAttenuationLimit"] != null)
            {
                var volumeControlAttenuationLimitAdj = (HIAVolumeControlAttenuationLimitAdjustment) instrument.Adjustments["VolumeControlAttenuationLimit"];
                // With any VC enabled the attenuation limit goes to the taper position nearest
                // -8.0; otherwise it goes to position 0.
                if (instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
                {
                    volumeControlAttenuationLimitAdj.Position = volumeControlAttenuationLimitAdj.Taper.FindNearestPositionForValue(-8.0);
                }
                else
                {
                    volumeControlAttenuationLimitAdj.Position = 0;
                }
            }
        }

        public override Curve[] CustomizeTargetCurves(Target target, bool useOptimizedTargetCurves)
        {
            throw new System.NotSupportedException("We no longer support this");
        }

        /// <summary>
        /// Removes the memories that exist only in manufacturing mode; the as-cast passes null for
        /// an instrument that is not an HIAInstrument.
        /// </summary>
        public override void TakeAidOutOfManufacturingMode(IAudiologyInstrument audiologyInstrument)
        {
            HIAInstrumentBuilder.RemoveExtraMemoriesFromManufacturingMode(audiologyInstrument as HIAInstrument);
        }

        /// <summary>
        /// Same as LoadBestFitParametersAndReflect, with the caller's suppression flag passed
        /// through.
        /// </summary>
        public override void PrepareMemoryForEnvironmentSet(IAudiologyInstrument instrument, int memoryIndex, bool suppressInstrumentAdjustmentReflection)
        {
            LoadBestFitParametersAndReflect(instrument, memoryIndex, suppressInstrumentAdjustmentReflection);
        }

        /// <summary>
        /// Puts the target and the model on the same matching conditions: HA2 coupler, the
        /// target-match stimulus for the fitting rule, and the given input levels. The target uses
        /// 2cc gain mode when requested and DMC mode otherwise, and it is refreshed once after all
        /// settings; the model is changed without raising events. SaveTargetAndModelState must run
        /// before this so RestoreTargetAndModelState can undo it.
        /// </summary>
        protected void InitializeTargetAndModelBeforeBestFit(Target target, Model model, bool use2CCGainTarget, int[] inputLevels)
        {
            InputStimulus targetMatchInputStimulus = TatraCorrections.TargetMatchInputStimulusForFittingFormula(target.FittingRule);

            target.Mode = use2CCGainTarget ? TargetMode.TwoCC : TargetMode.DMC;
            target.InputStimulus = targetMatchInputStimulus;
            target.Coupler = Coupler.HA2;
            target.SetInputLevels(inputLevels);
            target.Refresh();
            
            model.SetCouplerWithOutEvents(Coupler.HA2);
            model.SetInputStimulusWithOutEvents(targetMatchInputStimulus);
            model.SetInputLevelsNoEvents(inputLevels);
        }

        /// <summary>
        /// Soft, average and loud defaults in that order; the method is virtual so a subclass may
        /// choose levels per memory.
        /// </summary>
        protected virtual int[] GetInputLevelsToUseForTargetMatch(IMemory memory)
        {
            // Input levels are the same across all memories.
            return new int[] { DEFAULT_SOFT_INPUT_LEVEL, DEFAULT_AVERAGE_INPUT_LEVEL, DEFAULT_LOUD_INPUT_LEVEL };
        }

        /// <summary>
        /// Captures coupler, mode, input levels and stimulus of the target and the model so
        /// RestoreTargetAndModelState can undo InitializeTargetAndModelBeforeBestFit; the input
        /// levels are copied into new arrays.
        /// </summary>
        protected TargetAndModelStateToken SaveTargetAndModelState(IAudiologyInstrument instrument, Target target)
        {
            Model model = instrument.Model;

            var stateToken = new TargetAndModelStateToken();
            stateToken.Target = target;
            stateToken.Model = model;
            stateToken.TargetCoupler = target.Coupler;
            stateToken.ModelCoupler = model.Coupler;
            stateToken.TargetMode = target.Mode;
            stateToken.TargetInputLevels = new int[] { target.SoftLevel, target.AverageLevel, target.LoudLevel };
            stateToken.ModelInputLevels = new int[] { model.SoftInputLevel, model.AverageInputLevel, model.LoudInputLevel };
            stateToken.TargetStimulus = target.InputStimulus;
            stateToken.ModelStimulus = model.InputStimulus;

            return stateToken;
        }
     
        /// <summary>
        /// Refreshes the target only when its coupler, mode or stimulus had to be put back; the
        /// input levels are reset without forcing a refresh, and the model is always reset without
        /// events.
        /// </summary>
        protected void RestoreTargetAndModelState(TargetAndModelStateToken token)
        {
            Target target = token.Target;
            Model model = token.Model;
            bool needToRefresh = false;

            if (target.Coupler != token.TargetCoupler)
            {
                target.Coupler = token.TargetCoupler;
                needToRefresh = true;
            }
            model.SetCouplerWithOutEvents(token.ModelCoupler);
            if (target.Mode != token.TargetMode)
            {
                target.Mode = token.TargetMode;
                needToRefresh = true;
            }
            if (token.TargetStimulus != target.InputStimulus)
            {
                target.InputStimulus = token.TargetStimulus;
                needToRefresh = true;
            }
            model.SetInputStimulusWithOutEvents(token.ModelStimulus);
            target.SetInputLevels(token.TargetInputLevels);
            model.SetInputLevelsNoEvents(token.ModelInputLevels);

            if (needToRefresh)
            {
                target.Refresh();
            }
        }

        /// <summary>
        /// Plain holder passed between SaveTargetAndModelState and RestoreTargetAndModelState.
        /// </summary>
        protected class TargetAndModelStateToken
        {
            public Target Target { get; set; }
            public Model Model { get; set; }
            public Coupler TargetCoupler { get; set; }
            public Coupler ModelCoupler { get; set; }
            public TargetMode TargetMode { get; set; }
            public int[] TargetInputLevels { get; set; }
            public int[] ModelInputLevels { get; set; }
            public InputStimulus TargetStimulus { get; set; }
            public InputStimulus ModelStimulus { get; set; }
        }

        /// <summary>
        /// Copies the source memory's response onto the destination memory. Both models' coupler,
        /// stimulus, input levels and view mode are saved; the source is put into DMC gain view at
        /// the default levels and the destination mirrors it. Soft, average and loud gain are read
        /// in DMC and the max curve as HA2 output at headroom. After spatial hearing and
        /// frequency-range corrections, MatchResponseToTarget runs on the destination as a swap fit
        /// in one adjustment transaction, and the finally block puts both models back.
        /// </summary>
        public override void Swapfit(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, int sourceMemoryIndex, int destinationMemoryIndex)
        {
            int[] originalCurveFrequenciesSource = sourceInstrument.Model.FrequencySetProvider.CurveFrequencies;

            Model sourceModel = sourceInstrument.Model;
            Model destinationModel = destinationInstrument.Model;

            var sourceCoupler = sourceModel.Coupler;
            var sourceStimulus = sourceModel.InputStimulus;
            var sourceInputClipping = new int[] { 
                sourceModel.SoftInputLevel,
                sourceModel.AverageInputLevel,
                sourceModel.LoudInputLevel
            };
            var sourceViewMode = sourceModel.ViewMode;

            var destinationCoupler = destinationModel.Coupler;
            var destinationStimulus = destinationModel.InputStimulus;
            var destinationInputClipping = new int[] { 
                destinationModel.SoftInputLevel,
                destinationModel.AverageInputLevel,
                destinationModel.LoudInputLevel
            };
            var destinationViewMode = destinationModel.ViewMode;

            var memory = destinationInstrument.GetMemory(destinationMemoryIndex);
            try
            {
                #region Swap Fit Target Match Method

                #region Explicitly Set Model Adjustments to Ignore DPL nuance 
                sourceModel.SetInputStimulusWithOutEvents(TatraCorrections.TargetMatchInputStimulusForFittingFormula(((IFittingMdaV1)sourceInstrument.FittingMDA).FittingFormula));
                sourceModel.SetCouplerWithOutEvents(Coupler.DMC);
                sourceModel.SetInputLevelsNoEvents(
                                  new[] { DEFAULT_SOFT_INPUT_LEVEL,
                                          DEFAULT_AVERAGE_INPUT_LEVEL,
                                          DEFAULT_LOUD_INPUT_LEVEL });
                sourceModel.SetViewModeWithNoEvents(ViewMode.Gain);

                destinationModel.SetCouplerWithOutEvents(sourceModel.Coupler);
                destinationModel.SetInputStimulusWithOutEvents(sourceModel.InputStimulus);
                destinationModel.SetInputLevelsNoEvents(
                                          new[] { sourceModel.SoftInputLevel,
                                                  sourceModel.AverageInputLevel,
                                                  sourceModel.LoudInputLevel });
                destinationModel.SetViewModeWithNoEvents(sourceModel.ViewMode);

                #endregion
                // Four curves on the source's curve frequencies, filled in place by the model
                // calls below in the order soft gain, average gain, loud gain and max output.
                var sets = new List<Curve> { new Curve(originalCurveFrequenciesSource), new Curve(originalCurveFrequenciesSource), new Curve(originalCurveFrequenciesSource), new Curve(originalCurveFrequenciesSource) };

                // Initialize Model Curves based on source instrument characteristics
                sourceModel.GetAcousticGain(sourceMemoryIndex, m_targetMatchingConsumerType, InputLevel.Soft, sets[0]);
                sourceModel.GetAcousticGain(sourceMemoryIndex, m_targetMatchingConsumerType, InputLevel.Average, sets[1]);
                sourceModel.GetAcousticGain(sourceMemoryIndex, m_targetMatchingConsumerType, InputLevel.Loud, sets[2]);
                // Only the max curve is read as output on HA2; the source goes back to DMC gain
                // right after, so the coupler and view match the first three curves again.
                sourceModel.SetCouplerWithOutEvents(Coupler.HA2);
                sourceModel.SetViewModeWithNoEvents(ViewMode.OutPut);
                sourceModel.GetAcousticOutput(sourceMemoryIndex, m_targetMatchingConsumerType, InputLevel.HeadRoom, sets[3]);
                sourceModel.SetCouplerWithOutEvents(Coupler.DMC);
                sourceModel.SetViewModeWithNoEvents(ViewMode.Gain);

                var hasMusicProgramAndSha = sourceInstrument.Has(AudiologyFeature.MultipleMusicPrograms);
                var destinationHasMusicProgramAndSha = destinationInstrument.Has(AudiologyFeature.MultipleMusicPrograms);

                // ----Address Music Program/SHA toggle issues--based on MusicProgram
                if (hasMusicProgramAndSha && !destinationHasMusicProgramAndSha)
                {
                    var musicProgramAdjustment = sourceInstrument.GetMemory(sourceMemoryIndex)?.
                        Adjustments["SpatialHearingEnabled"];
                    if (musicProgramAdjustment != null && ((IPositionAdjustment)musicProgramAdjustment).Position == 1)
                    {
                        // Subtract the spatial hearing soft level offset curve (at all inputs) if SHA is enabled on the source instrument's memory.
                        foreach (var set in sets.Take(3))
                        {
                            Curve soft_level_offset = new CurveData().GetSpatialHearingOffsets(
                                sourceInstrument.Model.GetAudiologyMetadata(), set.Keys.ToArray());
                            set.SubtractCurve(soft_level_offset);
                        }
                    }
                }

                // When the destination reaches higher frequencies, the target curves are extended
                // copies; otherwise they are the same list as sets.
                var extended = ExtendModelCurvesIfNecessary(sets, originalCurveFrequenciesSource, destinationModel.FrequencySetProvider.CurveFrequencies, out var targetModelCurves, out var extendedFrequencies);

                //Apply Gain-destination Distortion Limit Curve (TAF to HA2 transitions only)
                if (sourceInstrument.Definition.AudiologyInstrumentConfig.ShellCode != ShellCode.TwilightAir)
                {
                    if (destinationInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.TwilightAir)
                    {
                        // The correction applies only when the destination has the shell code
                        // tested here and the source does not, and only to the max-level curve,
                        // when the list is long enough to have one.
                        if (targetModelCurves.Count > Constants.MAX_LEVEL_INDEX)
                        {
                            Curve gainMatchMask = new CurveData().GetHA1ToHA2Correction(
                                destinationInstrument.Model.GetAudiologyMetadata(),
                                targetModelCurves[Constants.MAX_LEVEL_INDEX].Keys.ToArray());
                            targetModelCurves[Constants.MAX_LEVEL_INDEX].SubtractCurve(gainMatchMask);
                        }
                    }
                }

                // The match receives a fresh preference set with TargetFit and IncludeMaxOutput
                // set and every other preference at its default.
                BestFitPreferences bfPref = new BestFitPreferences();
                bfPref.TargetFit = true;
                bfPref.IncludeMaxOutput = true;

                using (destinationInstrument.BeginAdjustmentChangeTransaction())
                {
                    // The fourth input level is the destination's headroom level, matching
                    // sets[3]; curve caching is off for this calculation.
                    ModelCalculationForRMS = new ModelCalculation(destinationInstrument.Model, AudiologyModelCalculationType.INPUT_RESPONSE, m_targetMatchingConsumerType, destinationMemoryIndex, new int[] { DEFAULT_SOFT_INPUT_LEVEL, DEFAULT_AVERAGE_INPUT_LEVEL, DEFAULT_LOUD_INPUT_LEVEL, destinationInstrument.Model.HeadRoomInputLevel }) { AllowCurveCaching = false };

                    MatchResponseToTarget(false, null, bfPref, destinationInstrument, destinationMemoryIndex, targetModelCurves.ToArray(), 0, null, false, true);

                    #endregion

                    // Handles the bands above the source's frequency range. With an active
                    // constraint enforcer, each band from the lowest extended frequency up is
                    // placed repeatNum positions above the previous one, starting from the first
                    // extended band's current position and capped at the first band's MaxPosition.
                    // Example: a GainOffsetConstraint of 6 over a taper step of 2 gives repeatNum
                    // 3, so from 10 the bands go to 13, 16 and 19. Without an enforcer, or with
                    // enforcement suppressed, every extended band goes to its minimum.
                    if (extended)
                    {
                        // Raise the bands in the extended frequency range step by step within the adjacent channel constraint,
                        // or set them to their minimum when no constraint is enforced.
                        List<Band> bands = memory.Bands.Where(band => band.DisplayFrequency >= extendedFrequencies.Min()).OrderBy(band => band.DisplayFrequency).ToList();
                        if (bands.Count > 0)
                        {
                            var constraintEnforcer = destinationInstrument.GetAdjacentChannelConstraintEnforcer();
                            if (constraintEnforcer != null && !constraintEnforcer.IsEnforcementSuppressed)
                            {
                                var offsetVal = constraintEnforcer.GainOffsetConstraint;
                                var firstExtendedBand = bands[0];
                                var tapers = firstExtendedBand.Adjustment.Taper;
                                // The step is measured between taper entries 1 and 2, so the first
                                // extended band's taper needs at least three entries.
                                var ratedGainStep = Math.Abs(tapers[2] - tapers[1]);
                                int repeatNum = Convert.ToInt32(Math.Floor(offsetVal / ratedGainStep));

                                var initPosValue = ((IPositionAdjustment)memory.Bands[firstExtendedBand.BandIndex].Adjustment).
                                    Position;

                                var maxOfExtendedBands = ((IPositionAdjustment)bands[0].Adjustment).MaxPosition;
                                foreach (var band in bands)
                                {
                                    initPosValue += repeatNum;
                                    ((IPositionAdjustment)band.Adjustment).Position = initPosValue < maxOfExtendedBands ? initPosValue : maxOfExtendedBands;
                                }
                            }
                            else
                            {
                                foreach (var band in bands)
                                {
                                    ((IMinMaxMeasurableAdjustment)band.Adjustment).SetToMin();
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when matching throws, so both instruments leave with the coupler,
                // stimulus, input levels and view mode they had on entry.
                sourceModel.SetInputStimulusWithOutEvents(sourceStimulus);
                sourceModel.SetCouplerWithOutEvents(sourceCoupler);
                sourceModel.SetInputLevelsNoEvents(sourceInputClipping);
                sourceModel.SetViewModeWithNoEvents(sourceViewMode);

                destinationModel.SetInputStimulusWithOutEvents(destinationStimulus);
                destinationModel.SetCouplerWithOutEvents(destinationCoupler);
                destinationModel.SetInputLevelsNoEvents(destinationInputClipping);
                destinationModel.SetViewModeWithNoEvents(destinationViewMode);
            }
        }
        
        /// <summary>
        /// Extends each curve flat beyond the source's top frequency. Example: a source that stops
        /// at 8000 and a destination that goes up to 10000 in 1000 steps give extended frequencies
        /// 9000 and 10000, and each curve copies its own value at its highest key to both. Returns
        /// true only when something was extended; extendedFrequencies is empty otherwise.
        /// </summary>
        private bool ExtendModelCurvesIfNecessary(List<Curve> sourceModelCurves, int[] sourceCurveFrequencies, int[] destinationCurveFrequencies, out List<Curve> targetModelCurves, out int[] extendedFrequencies)
        {
            bool extended = false;
            targetModelCurves = new List<Curve>();
            extendedFrequencies = new int[] { };
            var highestSourceFrequency = sourceCurveFrequencies.Max();
            if (destinationCurveFrequencies.Max() > highestSourceFrequency)
            {
                extendedFrequencies = destinationCurveFrequencies.Where(freq => freq > highestSourceFrequency).ToArray();

                // Hold each curve's value at the highest source frequency and apply it to the destination's extended frequencies.
                foreach (Curve curve in sourceModelCurves)
                {
                    var highestFreqKey = curve.Keys.Max();
                    var frequncyAt90ISPL = curve[highestFreqKey];
                    var crn = new Curve(curve);

                    foreach (var freq in extendedFrequencies)
                    {
                        crn.Add(freq, frequncyAt90ISPL);
                    }
                    targetModelCurves.Add(crn);
                }
                extended = true;
            }
            else
            {
                targetModelCurves = sourceModelCurves;
            }
            return extended;
        }

        /// <summary>
        /// The migration option is position 5 on instruments with ExperienceManagerMigration and
        /// position 3 on others; BestFitMemory uses this to keep or replace the Experience Manager
        /// level during the fit.
        /// </summary>
        private bool IsMigrationOption(IAudiologyInstrument ai, int experienceManagerPosition)
        {
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManagerMigration))
            {
                return experienceManagerPosition == 5;
            }
            else
            {
                return experienceManagerPosition == 3;
            }
        }

        /// <summary>
        /// Checks only for position 3, whatever the instrument supports.
        /// </summary>
        private bool IsMigrationOption(int experienceManagerPosition)
        {
            return experienceManagerPosition == 3;
        }
        #endregion Overridden Methods

        /// <summary>
        /// Runs one memory's fit. Tinnitus-only and rules-only requests apply their rules and
        /// return. Otherwise pre-fit rules run, TrackCalculations is turned off, target and model
        /// state are saved, Experience Manager is held at a working level, and the fitting rule
        /// becomes Gentle when the desired level is the migration option. Inside one adjustment
        /// transaction come the subclass match unless skipped, the state restore, the post-fit
        /// rules and the RMS log. The finally block restores fitting rule, TrackCalculations and
        /// translation event suppression on every path, early returns included.
        /// </summary>
        public override void BestFitMemory(IAudiologyInstrument instrument, Target target, int memoryIndex, BestFitPreferences bestFitPref, AudiogramCurve otherSideACAudiogramCurve = null)
        {
            m_log.Info("*******Begin Topaz Target Match...");
            // Saved so the finally block can restore both values however the method exits.
            bool trackCalculationsPrevious = CurveCalculation.TrackCalculations;
            FittingFormula originalFittingFormula = target.FittingRule;

            try
            {
                if (bestFitPref.TinnitusTargetFitOnly)
                {
                    ExecuteTinnitusTargetFit(instrument, memoryIndex, bestFitPref);
                    return;
                }

                if (bestFitPref.ExecuteBestfitRulesOnly)
                {
                    ExecuteTargetFitRules(instrument, memoryIndex);
                    return;
                }

                // Spatial hearing and frequency translation rules run only on full best fits, not
                // on target fits.
                if (!bestFitPref.TargetFit)
                {
                    ExecuteSpatialHearingAndFrequencyTranslationBestFitRules(instrument, memoryIndex, target.Audiogram, bestFitPref.PediatricGroup, otherSideACAudiogramCurve);
                }

                ExecuteAutoAcclimatizationPreFitRules(instrument, bestFitPref.PediatricGroup, bestFitPref.ExperienceManagerLevelChangeType);
                RunWidebandOCLPlusPreFitRules(instrument, bestFitPref);

                //Hack for performance until we can figure out what is causing the slowdown
                CurveCalculation.TrackCalculations = false;

                double userGain = ((AudiologyInstrumentBase)instrument).InstrumentReserveGain;
                DateTime startTime = DateTime.Now;
                m_adjustmentsMade = 0;

                TargetAndModelStateToken tagretAndModelStateToken = SaveTargetAndModelState(instrument, target);

                IMemory memory = instrument.GetMemory(memoryIndex);
                if (memory.FrequencyTranslation != null)
                {
                    // We need an overt "Apply" to ensure the hardware is synced
                    memory.FrequencyTranslation.SuppressFrequencyTranslationChangedEvent = true;
                }

                IInstrumentAdjustment experienceManagerAdjustment = instrument.Adjustments["ExperienceManagerLevel"];
                int expMgrPosition = experienceManagerAdjustment.Position;
                int tempExpMgrPosition = expMgrPosition;
                bool supportsMigrationExpMgrLevel = instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManagerMigration);

                using (memory.GetGainControlConstraintSuppressor().BeginSuppressionScope())
                {
                    // When the current level is not the migration option, a working level of 3
                    // (with migration support) or 2 replaces it while gain-control constraints are
                    // suppressed. Example: with migration support, position 2 becomes 3, while
                    // position 5 is left in place.
                    if (!IsMigrationOption(instrument, expMgrPosition))
                    {
                        tempExpMgrPosition = supportsMigrationExpMgrLevel ? 3 : 2;
                        experienceManagerAdjustment.Position = tempExpMgrPosition;
                    }
                }

                // Computed from the original level, not the working one; when it equals the
                // migration option the target uses the Gentle fitting rule for this run, and the
                // finally block puts the original rule back.
                int desiredExpMgrPosition = DesiredExperienceManagerPosition(instrument, expMgrPosition,
                                                                              bestFitPref);

                if (supportsMigrationExpMgrLevel)
                {
                    if (desiredExpMgrPosition == 5)
                    {
                        target.FittingRule = FittingFormula.Gentle;
                    }
                }
                else
                {
                    if (desiredExpMgrPosition == 3)
                    {
                        target.FittingRule = FittingFormula.Gentle;
                    }
                }

                LogTargetInformation(target);

                // Log out the preferences
                m_log.Info("*******Begin Best Fit preferences");
                m_log.Info( bestFitPref.ToString());
                m_log.Info("*******End Best Fit preferences");

                m_usingMeasuredRECD = instrument.Model.UseMeasuredRECD && instrument.Model.IsRECDMeasuredCurveDataAvailable();
                // QuietGainReduction is preferred over Expansion, as in TurnExpansionOff; target
                // fits restore this value in ExecuteTargetFitRules, and
                // ClearAdjustmentPreviousPositionCache drops it afterward.
                m_expansionPreviousPosition = memory.Adjustments["QuietGainReduction"] != null ? memory.Adjustments["QuietGainReduction"].Position : memory.Adjustments["Expansion"].Position;
                // A music memory on an instrument with wideband music target matching is matched
                // with the 2cc gain target instead of DMC.
                bool isMusicMemory = instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicWidebandTargetMatch)
                                     && memory.IsMusicMECOMemory();

                // The target, the model and the upper match frequency are prepared before
                // ModelCalculationForRMS is built, so the calculation sees the matching coupler
                // and stimulus.
                int[] memoryInputLevels = GetInputLevelsToUseForTargetMatch(memory);
                InitializeTargetAndModelBeforeBestFit(target, instrument.Model, isMusicMemory, memoryInputLevels);
                InitializeTargetMatchFrequencyRange(memory);

                AudiologyModelCalculationType calcType = AudiologyModelCalculationType.DEFAULT;
                
                ModelCalculationForRMS = new ModelCalculation(instrument.Model, calcType, m_targetMatchingConsumerType, memoryIndex, 
                    new int[] 
                    { 
                        DEFAULT_SOFT_INPUT_LEVEL, DEFAULT_AVERAGE_INPUT_LEVEL, DEFAULT_LOUD_INPUT_LEVEL, instrument.Model.HeadRoomInputLevel }
                    ) 
                    { AllowCurveCaching = true };

                HIAInstrument hia = (HIAInstrument) instrument;


                // DesiredReserveGain is set before matching so the subclass match can read it.
                hia.DesiredReserveGain = (float)CommonAdjustmentFunctions.DetermineDesiredReserveGain(hia, bestFitPref);
                // Reserve gain and VC attenuation positions before the fit; the DigitalRotaryVC
                // branch compares against them to decide whether volume indicators need
                // recalculating. A missing adjustment counts as 0.
                int InputLimiterReserveGainPosition = ((IPositionAdjustment)instrument.Adjustments["ReserveGain"])?.Position ?? 0;
                int InputLimiterMaxVCGainPosition = ((IPositionAdjustment)instrument.Adjustments["VolumeControlAttenuationLimit"])?.Position ?? 0;
                bool supressTargetMtach = false;

                using (instrument.BeginAdjustmentChangeTransaction())
                {
                    int[] inputResolution = new int[] { };
                    int[] outputResolution = new int[] { };

                    Curve[] targetCurves;
                    try
                    {
                        // Full best fits apply the wireless rules and reset compression presets
                        // before matching; target fits leave both alone.
                        if (!bestFitPref.TargetFit)
                        {
                            ExecuteWirelessInstrumentAdjustmentBestFitRules(instrument, bestFitPref.BestFitFitting);
                            SetCompressionToDefault(instrument, memoryIndex);
                        }

                        if (!bestFitPref.SkipTargetMatch)
                        {
                            inputResolution = instrument.Model.GetInputResolutionCurve().TransferKeysOut();
                            outputResolution = instrument.Model.GetDisplayResolutionCurve().TransferKeysOut();
                            targetCurves = ConvertTargetsToHighResolution(instrument, target, outputResolution);

                            // During target fits on instruments with either indicator profile
                            // feature, indicator changes are held back while matching; the same
                            // flag later decides whether volume indicators are recalculated.
                            supressTargetMtach = bestFitPref.TargetFit
                                                        && ((instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorProfiles))
                                                        || (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorProfilesV2)));
                            if (supressTargetMtach)
                            {
                                instrument.IndicatorMgr.SuppressIndicatorChanges = true;
                            }

                            try
                            {
                                MatchResponseToTarget(target.IsLinear, target, bestFitPref, instrument, memoryIndex, targetCurves, userGain, otherSideACAudiogramCurve, isMusicMemory);
                            }
                            finally
                            {
                                if (supressTargetMtach)
                                {
                                    instrument.IndicatorMgr.SuppressIndicatorChanges = false;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when matching throws, before the transaction ends, so the
                        // target and model go back to their saved coupler, mode, stimulus and
                        // levels.
                        RestoreTargetAndModelState(tagretAndModelStateToken);
                    }

                    // FittingMDA needed for DSL4/CAMEQ/SpeechDynamic expansion settings
                    SetFittingMDA(instrument, memoryIndex);
                
                    // After a full best fit, Experience Manager rules run at the working level,
                    // parameters are reloaded and reflected, all best-fit rules run, and then the
                    // VC range, VC beep tone and custom memory rules follow. Target fits instead
                    // put back the positions that were turned off for matching.
                    if (!bestFitPref.TargetFit)
                    {
                        ExecuteExperienceManagerRules(instrument, tempExpMgrPosition, bestFitPref);

                        // Writes the working level back after the rules, so parameters load and
                        // rules run with it in place; the original level returns at the
                        // ExecuteExperienceManagerRules call after this branch.
                        if (!IsMigrationOption(instrument, tempExpMgrPosition))
                        {
                            experienceManagerAdjustment.Position = tempExpMgrPosition;
                        }


                        LoadBestFitParametersAndReflect(instrument, memoryIndex);

                        ExecuteBestFitRules(instrument, memoryIndex, bestFitPref.PediatricGroup, bestFitPref.BestFitFitting, target.Audiogram, otherSideACAudiogramCurve);

                        // Determine the VC boundary positions
                        HIADTMFVolumeControlEnabledAdjustment dtmfVC = (HIADTMFVolumeControlEnabledAdjustment)instrument.Adjustments["DTMFVolumeControlEnabled"];
                        // The VC range is set only without DigitalRotaryVC. A lone physical knob
                        // (no digital or cap switch VC, DTMF VC absent or off) goes to the last
                        // taper position; a cap switch VC goes to the position nearest 16.0; an
                        // instrument without the digital VC circuit feature, or one that behaves
                        // like a digital rotary VC, gets the preference's DefaultDigitalVCRange.
                        // Any other case keeps its position.
                        if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalRotaryVC))
                        {
                            HIADigitalVCRange digitalVcAdj = (HIADigitalVCRange)instrument.Adjustments["DigitalVCRange"];
                            if (digitalVcAdj != null)
                            {
                                if (instrument.Adjustments["PhysicalVolumeControl"] != null &&
                                    instrument.Adjustments["DigitalVolumeControl"] == null && 
                                    instrument.Adjustments["CapSwitchVolumeControl"] == null &&
                                    (dtmfVC == null || dtmfVC.Position == 0))
                                {
                                    // Should take the sliders to the right MAX boundary for single knobs
                                    digitalVcAdj.Position = digitalVcAdj.Taper.Count - 1;
                                }
                                else
                                {
                                    bool functionsAsDrvc = instrument.FittingMDA is IFittingMdaV2 &&
                                                           ((IFittingMdaV2) instrument.FittingMDA).FunctionsLikeDigitalRotaryVC;

                                    if (instrument.Adjustments["CapSwitchVolumeControl"] != null)
                                    {
                                        // CapSwitch VC has been set to take the slider further to the right end - there is no left habit
                                        digitalVcAdj.Position = digitalVcAdj.Taper.FindNearestPositionForValue(16.0);
                                    }
                                    else if (!instrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl) || functionsAsDrvc)
                                    {
                                        digitalVcAdj.Position = digitalVcAdj.Taper.FindNearestPositionForValue(bestFitPref.DefaultDigitalVCRange);
                                    }
                                }
                            }
                        }

                        // VC beep tones are turned on only for non-pediatric fits on instruments
                        // with a VC gain adjustment and the beep tone adjustment; with
                        // IndicatorProfiles, only when an enabled VC triggers indicators.
                        if (bestFitPref.PediatricGroup == PediatricGroup.NoPediatric &&
                            instrument.VolumeControlManager.GainAdjustment != null &&
                            instrument.Adjustments["VolumeControlBeepTonesEnabled"] != null)
                        {
                            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.IndicatorProfiles))
                            {
                                if (instrument.VolumeControlManager.IsAnyVolumeControlEnabledThatTriggersIndicators)
                                {
                                    ((IPositionAdjustment) instrument.Adjustments["VolumeControlBeepTonesEnabled"]).Position = 1;
                                }
                            }
                            else
                            {
                                ((IPositionAdjustment)instrument.Adjustments["VolumeControlBeepTonesEnabled"]).Position = 1;
                            }
                        }

                        // Star Normal specific processing - reset the iOS custom memory and exclude from rotation after the best fit is completed
                        HIAInstrument hiaInstrument = instrument as HIAInstrument;
                        if (hiaInstrument?.Definition.SupportsAudiologyFeature(AudiologyFeature.NormalUserExperience) == true)
                        {
                            if (memoryIndex == hiaInstrument.FindStarNormalMemoryIndex() && !hiaInstrument.GetCustomMemory().IsCustomMemoryLoadedWithUserSettings)
                            {
                                // Copy the standard Star Normal Memory to the custom memory for iOS if the iOS custom memory is not loaded with user custom settings
                                hiaInstrument.CopyStarNormalToiOSTemporaryMemory();
                            }
                            hiaInstrument.SetIncludeCustomMemoryInRotationToDefault();
                        }
                    }
                    else
                    {
                        // Best fit settings for Target Fitting Rules
                        ExecuteTargetFitRules(instrument, memoryIndex);
                    }

                    // Target fits have already used these positions; full best fits discard them
                    // here so a later target fit cannot restore values from this run.
                    ClearAdjustmentPreviousPositionCache();

                    // Sets Experience Manager again from the original level, after both branches,
                    // so the working level does not outlast the fit.
                    ExecuteExperienceManagerRules(instrument, expMgrPosition, bestFitPref);
                    ExecuteAutoAcclimatizationPostFitRules(instrument, bestFitPref.PediatricGroup);
                    ExecuteAudioStreamingAdjustmentRules(instrument, memoryIndex, bestFitPref.TargetFit);

                    if (target.FittingRule == FittingFormula.Linear)
                    {
                        // This must be done outside of the target match. If inside, the MaxOut value will be loaded into the model giving the wrong results.
                        // Set Max Out to Full on before Fine tuning
                        SetMaxOutputsToFullOnGain(instrument, memoryIndex);
                        AdjustTKSToAfterBestFit(instrument, memoryIndex);
                    }

                    // Only run the following if the instrument supports Digital Rotary volume control
                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalRotaryVC))
                    {
                        // Do not show Battery GK state indicator... Set it as Battery OK
                        HIAReserveGainForDRVCAdjustment reserveGainAdj = (HIAReserveGainForDRVCAdjustment)instrument.Adjustments["ReserveGain"];
                        // Sets reserve gain to the taper position nearest the instrument's reserve
                        // gain without events, then raises one event whose old position is 1 when
                        // the new one is 0 and 0 otherwise, so old and new always differ and
                        // listeners always see a change.
                        reserveGainAdj.SetPositionInternally(reserveGainAdj.Taper.FindNearestPositionForValue(instrument.InstrumentReserveGain));

                        HIAReserveGainForDRVCAdjustment battAdjustment = reserveGainAdj;
                        battAdjustment.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(
                                    new AdjustmentPositionChangeAttemptedEventArgs(reserveGainAdj.Position == 0 ? 1 : 0, reserveGainAdj.Position, reserveGainAdj.Position));

                        //update indicators
                        var resGainPosChangedAftrBstFt = InputLimiterReserveGainPosition != ((IPositionAdjustment)instrument.Adjustments["ReserveGain"]).Position;
                        var isNapaOrNewer = instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsNapaOrNewer();
                        // A VC attenuation change counts only on the newer product families;
                        // indicator recalculation happens only when indicator changes were held
                        // back during the match.
                        var vcGainPosChangedAftrBstFt = InputLimiterMaxVCGainPosition != ((IPositionAdjustment)instrument.Adjustments["VolumeControlAttenuationLimit"])?.Position && isNapaOrNewer;
                        if (supressTargetMtach && (resGainPosChangedAftrBstFt || vcGainPosChangedAftrBstFt))
                        {
                            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(instrument, true, false);
                        }
                    }

                    SyncSelfLearningWithMemory(instrument, memoryIndex);

                    // Elapsed milliseconds divided by 1000 gives seconds for the summary line.
                    double matchTimeInSeconds = (DateTime.Now - startTime).TotalMilliseconds / 1000;
                    
                    #region Logging
                    if (!bestFitPref.SkipTargetMatch)
                    {
                        // Targets are converted again because RestoreTargetAndModelState may have
                        // refreshed them, and the model is cached anew at input and output
                        // resolution; the RMS averages all four levels inside the
                        // m_lowFreqForRMS..m_highFreqForRMS window and is rounded to five
                        // decimals.
                        targetCurves = ConvertTargetsToHighResolution(instrument, target, outputResolution);
                        CacheModelResult(inputResolution, outputResolution);
                        double regionOfMidRangeRMS = GetRMS(outputResolution, true, true, true, true, targetCurves);
                        regionOfMidRangeRMS = Math.Round(regionOfMidRangeRMS, 5, MidpointRounding.AwayFromZero);
                        m_log.Info(String.Format(CultureInfo.InvariantCulture, "{0}", "Time, AdjustmentsMade, ElapsedTime, FittingFormula, RMSError"));
                        DateTime now = DateTime.Now;
                        m_log.Info(String.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}.{3},{4},{5},{6},{7}", now.Hour, now.Minute, now.Second, now.Millisecond, m_adjustmentsMade, matchTimeInSeconds, target.FittingRule.ToString(), regionOfMidRangeRMS));
                    }
                    #endregion Logging

                    // On the newer product families, full best fits adjust gain automatically when
                    // requested and set the feedback cancellation sensitivity for the memory's
                    // environment.
                    if (!bestFitPref.TargetFit)
                    {
                        // Auto Gain
                        if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer())
                        {
                            if (bestFitPref.ApplyAutoGainAdjust)
                            {
                                memory.AutoAdjustGainIfNecessary();
                            }

                            CommonAdjustmentFunctions.SetFeedbackCancellationSensitivityAdjustmentForParisAndForwardProducts(memory,
                                memory.MemoryEnvironment);
                        }
                    }

                    m_log.Info("*******End Topaz Target Match...");
                }
            }
            finally
            {
                if (originalFittingFormula != target.FittingRule)
                {
                    target.FittingRule = originalFittingFormula;
                }
                CurveCalculation.TrackCalculations = trackCalculationsPrevious;

                if (instrument.GetMemory(memoryIndex).FrequencyTranslation != null)
                {
                    // We need an overt "Apply" to ensure the hardware is syncing
                    instrument.GetMemory(memoryIndex).FrequencyTranslation.SuppressFrequencyTranslationChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// For the product family matched by the first check the flag is turned on (1); for others
        /// it is turned off (0), except when the match comes from an environment set for
        /// non-acoustic fitting, which leaves it unchanged.
        /// </summary>
        private static void RunWidebandOCLPlusPreFitRules(IAudiologyInstrument instrument, BestFitPreferences bestFitPref)
        {
            var widebandOclPlus = instrument.Adjustments["WidebandOCLPlusEnabled"];
            if (widebandOclPlus != null)
            {
                if (ProductFamilyExtensions.IsPelvitixMedBoneProductFamily(instrument.Definition.AudiologyInstrumentConfig.ProductFamily))
                {
	                widebandOclPlus.Position = 1;
                }
                else
                {
                    if (!bestFitPref.IsNonAcousticTargetMatchFromEnvironmentSet)
                    {
                        widebandOclPlus.Position = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the VC step size only on the newer firmware; other instruments keep theirs. Digital
        /// rotary VCs, and instruments that behave like one, get position 0; the slide switch
        /// circuit gets position 0 and the adjustment is disabled; all others get position 1.
        /// </summary>
        private static void ExecuteStepSizeBestFitRules(IAudiologyInstrument instrument, BestFitPreferences bestFitPref)
        {
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToFirmware().IsGreaterThanOrEqualTo(Firmware.Napa))
            {
                bool functionsAsDrvc = instrument.FittingMDA is IFittingMdaV2 && ((IFittingMdaV2)instrument.FittingMDA).FunctionsLikeDigitalRotaryVC;
                if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.UserControl_Rotary_Volume_AnyDigital) || functionsAsDrvc)
                {
                    ((IPositionAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Position = 0; // default to 4dB
                }
                else if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.ParisDigitalVcAndMemSlideSwitchWithDspSignal))
                {
                    // Paris VC with Programmer Slide Switch and No DSP VC Signal - Only support 4 dB step size
                    ((IPositionAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Position = 0; //default to 4 dB, and disable
                    ((HIAVolumeControlStepSizeAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Enable(false);
                }
                else
                {
                    ((IPositionAdjustment)instrument.Adjustments["VolumeControlStepSize"]).Position = 1; // default to 6dB        
                }
            }
        }

        /// <summary>
        /// Tells features listening for memory initialization that this memory was set up; nothing
        /// happens without a feature builder or notification center, and the instrument must be a
        /// TatraInstrument or the cast throws.
        /// </summary>
        public override void ExecuteFeatureBasedMemoryInitialization(IAudiologyInstrument instrument, int memoryIndex)
        {
            var tatraInstrument = (TatraInstrument)instrument;
            if (tatraInstrument.FeatureBuilder != null)
            {
                IFeatureNotificationCenter<IMemoryInitializationNotification> notificationCenter =
                    tatraInstrument.FeatureBuilder.GetFeatureNotificationCenter<IMemoryInitializationNotification>();
                if (notificationCenter != null)
                {
                    notificationCenter.BroadcastMemoryInitializationNotification(memoryIndex);
                }
            }
        }

        /// <summary>
        /// Passing a null audiogram sends the frequency translation rules down the path that turns
        /// translation off and disables its switch.
        /// </summary>
        public override void ExecuteInvalidAudiogramInitialization(IAudiologyInstrument instrument, int memoryIndex)
        {
            ExecuteSpatialHearingAndFrequencyTranslationBestFitRules(instrument, memoryIndex, null, PediatricGroup.NoPediatric, null);
        }

        /// <summary>
        /// Logs the soft, average and loud target curves to three decimals, the VC state and the
        /// model inputs, as one Info entry.
        /// </summary>
        private void LogInputsToTargetMatch(Curve[] targetCurves, IAudiologyInstrument ai)
        {
            StringBuilder debugString = new StringBuilder();
            debugString.AppendLine("----Begin Inputs to Target Match----");
            debugString.AppendLine("Soft Target Match Curve");
            debugString.AppendLine(targetCurves[Constants.SOFT_LEVEL_INDEX].ToString(3));
            debugString.AppendLine("Average Target Match Curve");
            debugString.AppendLine(targetCurves[Constants.AVERAGE_LEVEL_INDEX].ToString(3));
            debugString.AppendLine("Loud Target Match Curve");
            debugString.AppendLine(targetCurves[Constants.LOUD_LEVEL_INDEX].ToString(3));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "Any VC enabled: {0}", ai.VolumeControlManager.IsAnyVolumeControlEnabled.ToString()));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "M Birth date: {0}", ai.Model.BirthDate.ToString("g", CultureInfo.InvariantCulture)));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "M Custom RECD: {0}", Curve.DumpFormattedCurve(ai.Model.CustomRECD.CustomCorrectionCurve)));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "M Custom REUG: {0}", Curve.DumpFormattedCurve(ai.Model.CustomREUG.CustomCorrectionCurve)));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "M Gender: {0}", ai.Model.Gender));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "M Open Ear: {0}", ai.Model.OpenEar));
            debugString.AppendLine(String.Format(CultureInfo.InvariantCulture, "M View Mode: {0}", ai.Model.ViewMode));
            debugString.AppendLine("----End Inputs to Target Match----");
            m_log.Info(debugString.ToString());
        }

        /// <summary>
        /// Converts digital distortion gain limits per DSP channel to band positions: (limit minus
        /// bandMaxDigitalGain plus reserve gain) times -1 over 2, rounded away from zero, where
        /// bandMaxDigitalGain is MaxDigitalGain minus the VC gain at its highest enabled position.
        /// Example: limit 30, bandMaxDigitalGain 40 and reserve gain 4 give (30 - 40 + 4) = -6, so
        /// position 3. A limit of exactly 0 yields 0. The list follows channel then DSP order.
        /// </summary>
        private int[] ConvertGainLimitsToChannelBandPosition(IAudiologyInstrument ai, int memoryIndex, double[] distortionGainLimits)
        {
            IMemory memory = ai.GetMemory(memoryIndex);
            IAdjustment loudAdjustment = ai.VolumeControlManager.GainAdjustment;
            double reserveGain = ai.InstrumentReserveGain;
            double vcApplicationMaxGain = 0d;
            if (loudAdjustment != null) vcApplicationMaxGain = loudAdjustment.Taper[loudAdjustment.MaxEnabledPosition];

            List<int> distortionGainLimit = new List<int>();
            foreach (HIAChannel channel in memory.Channels)
            {
                double bandMaxDigitalGain = channel.MaxDigitalGain - vcApplicationMaxGain;
                foreach (HIAChannelFrequency dspChannel in channel.DSPChannels)
                {
                    double distortionLimt = distortionGainLimits[dspChannel.ChannelIndex];
                    if (distortionLimt == 0)
                    {
                        distortionGainLimit.Add(0);
                        continue;
                    }

                    int limitChannelBandGain = (int)Math.Round(((distortionLimt - bandMaxDigitalGain + reserveGain) * (-1)) / 2, MidpointRounding.AwayFromZero);
                    
                    // Band Gain Limit should be an positive number. Hence invert ther plus/minus sign
                    distortionGainLimit.Add(limitChannelBandGain);
                }
            }
            return distortionGainLimit.ToArray();
        }

        /// <summary>
        /// The upper bound comes from the last channel of memory 0 whatever memory is being fitted,
        /// so memories with different channel layouts share one window.
        /// </summary>
        protected void SetFrequencyRangeForRMSMatching(IAudiologyInstrument instrument)
        {
            m_lowFreqForRMS = TatraCorrections.LowestFrequencyUsedForTargetMatch();
            m_highFreqForRMS = instrument.Memories[0].Channels.Last().ModelCenterFrequency;
        }

        /// <summary>
        /// Writes the fitting formula at Info level and each target curve at Debug level to three
        /// decimals, printing "null" for a curve that is absent.
        /// </summary>
        private static void LogTargetInformation(Target target)
        {
            m_log.Info("****** BEGIN TARGET *****");
            m_log.Info(String.Format(CultureInfo.InvariantCulture, "FittingFormula ={0}", target.FittingRule));
            m_log.Debug(target.GetDebugString());
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "SPLThresholdCurve = {0}{1}",
                Environment.NewLine,
                target.SPLThresholdCurve == null ? "null" : target.SPLThresholdCurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "MaxTargetCurve = {0}{1}",
                Environment.NewLine,
                target.MaxTargetCurve == null ? "null" : target.MaxTargetCurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "LoudTargetCurve = {0}{1}",
                Environment.NewLine,
                target.LoudTargetCurve == null ? "null" : target.LoudTargetCurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "AverageTargetCurve = {0}{1}",
                Environment.NewLine,
                target.AverageTargetCurve == null ? "null" : target.AverageTargetCurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "SoftTargetCurve = {0}{1}",
                Environment.NewLine,
                target.SoftTargetCurve == null ? "null" : target.SoftTargetCurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "CurrentMLECurve = {0}{1}",
                Environment.NewLine,
                target.CurrentMLECurve == null ? "null" : target.CurrentMLECurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "CurrentRECDCurve = {0}{1}",
                Environment.NewLine,
                target.CurrentRECDCurve == null ? "null" : target.CurrentRECDCurve.ToString(3)));
            m_log.Debug(String.Format(System.Globalization.CultureInfo.InvariantCulture, "CurrentREUGCurve = {0}{1}",
                Environment.NewLine,
                target.CurrentREUGCurve == null ? "null" : target.CurrentREUGCurve.ToString(3)));
            m_log.Info("******  END TARGET  *****");
        }

        /// <summary>
        /// Appends each curve as numbered "Key / Value" lines under a title, with blank lines
        /// around the block.
        /// </summary>
        private static void LogDataToString(IEnumerable<Curve> curves, StringBuilder buildString, string title)
        {
            int count = 0;
            buildString.AppendLine();
            buildString.AppendLine(title);
            buildString.AppendLine();
            foreach (Curve curve in curves)
            {
                buildString.AppendLine("Curve: " + count);
                foreach (int freq in curve.Keys)
                {
                    buildString.AppendLine("Key: " + freq + " Value: " + curve[freq]);
                }
                count++;
            }
            buildString.AppendLine();
        }

        /// <summary>
        /// Clones the soft, average, loud and max target curves in that order before conversion, so
        /// the target's own curves are not changed.
        /// </summary>
        public static Curve[] ConvertTargetsToHighResolution(IAudiologyInstrument ai, Target target, int[] frequencies)
        {
            Curve[] origPrescriptiveTargets = new[] { target.SoftTargetCurve.CloneCurve(), target.AverageTargetCurve.CloneCurve(), target.LoudTargetCurve.CloneCurve(), target.MaxTargetCurve.CloneCurve() };

            return TatraCorrections.ConvertTargetsToHighResolution(origPrescriptiveTargets, frequencies);
        }

        /// <summary>
        /// Writes each saved OCL value back to its DSP channel index, clamped to the allowed range,
        /// then resyncs every MaxOutput adjustment from parameters so their positions show the
        /// restored thresholds. Memory and eCurrentMemory must name the same memory.
        /// </summary>
        protected void RestoreMaxOutputAdjustments(IAudiologyInstrument instrument, int Memory, HIAInstrument hiaInstrument, MemoryTypeID eCurrentMemory)
        {
            if (m_maxOutputOCLValues != null)
            {
                for (int i = 0; i < m_maxOutputOCLValues.Length; ++i)
                {
                    SetOCLValueCheckMinAndMax(m_maxOutputOCLValues[i], eCurrentMemory, i, hiaInstrument);
                }
            }
            foreach (IChannel channel in instrument.GetMemory(Memory).Channels)
            {
                if (channel.Adjustments["MaxOutput"] != null)
                {
                    ((HIAAdjustmentBase)channel.Adjustments["MaxOutput"]).SyncPositionWithParameters(true);
                }
            }
        }

        /// <summary>
        /// Prepares a memory for matching: bands and channel loud gains go to the initial position,
        /// max outputs are set to full on after their OCL thresholds are saved, VC gain goes to
        /// position 0, and directionality and expansion are turned off. The OCL values read here
        /// when max output is excluded are read again inside SetMaxOutputsToFullOnGain.
        /// </summary>
        protected void SetupInstrumentForTargetMatching(IAudiologyInstrument instrument, int memoryIndex, BestFitPreferences bestFitPref)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)instrument;

            if (!bestFitPref.IncludeMaxOutput)
            {
                MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
                m_maxOutputOCLValues = new double[((HIAMemory) instrument.GetMemory(memoryIndex)).DSPChannelCount];
                for (int index = 0; index < m_maxOutputOCLValues.Length; index++)
                {
                    m_maxOutputOCLValues[index] = hiaInstrument.GetParamValue(eCurrentMemory, ParamIdentifier.OCL_THRESHOLD, index);
                }
            }

            InitializeBands(instrument, memoryIndex);
            InitializeChannels(instrument, memoryIndex);
            SetMaxOutputsToFullOnGain(instrument, memoryIndex);
            SetVolumeControlToFullOnGain(instrument);
            TurnDirectionalityOff(instrument, memoryIndex);
            TurnExpansionOff(instrument, memoryIndex);
        }

        private void SetCompressionToDefault(IAudiologyInstrument instrument, int memoryIndex)
        {
            IMemory memory = instrument.GetMemory(memoryIndex);
            // Only memories that have LowThresholdPresets are changed; LowThresholdPresetsActive
            // goes to 1 and the presets to 0, so that memory also needs the Active adjustment.
            if(memory.Adjustments.ContainsKey("LowThresholdPresets"))
            {
                ((IPositionAdjustment)memory.Adjustments["LowThresholdPresetsActive"]).Position = 1;
                ((IPositionAdjustment)memory.Adjustments["LowThresholdPresets"]).Position = 0;
            }
        }

        /// <summary>
        /// Position 0 is the full-on setting used during matching; the instrument must have a VC
        /// gain adjustment.
        /// </summary>
        private void SetVolumeControlToFullOnGain(IAudiologyInstrument instrument)
        {
            ((IPositionAdjustment)instrument.VolumeControlManager.GainAdjustment).Position = 0;
        }

        /// <summary>
        /// Sets the loud (and average) gain of every Channel to the initial position
        /// </summary>
        private void InitializeChannels(IAudiologyInstrument instrument, int memoryIndex)
        {
            // Retries until GLoud reads the initial position or a write leaves it unchanged.
            // Example: a write from 5 that lands on 9 is retried and reaches 12; a write that
            // keeps it at 9 ends the loop with 9. GAverage, when present, is written before each
            // GLoud attempt.
            foreach (IChannel chan in instrument.GetMemory(memoryIndex).Channels)
            {
                IAdjustment ftLoud = chan.Adjustments["GLoud"];
                IAdjustment ftAverage = chan.Adjustments["GAverage"];
                while (((IPositionAdjustment)ftLoud).Position != INITIAL_BAND_CHANNEL_POSITION)
                {
                    if(ftAverage != null)
                    {
                        ((IPositionAdjustment)ftAverage).Position = INITIAL_BAND_CHANNEL_POSITION;
                    }
                    int oldPos = ((IPositionAdjustment)ftLoud).Position;
                    ((IPositionAdjustment)ftLoud).Position = INITIAL_BAND_CHANNEL_POSITION;
                    if (((IPositionAdjustment)ftLoud).Position == oldPos) { break; }
                }
            }
        }

        /// <summary>
        /// Sets every Band to have the initial Adjustment position.
        /// </summary>
        private void InitializeBands(IAudiologyInstrument instrument, int memoryIndex)
        {
            // A single write per band; no check is made that the band actually reached the initial
            // position.
            foreach (Band band in instrument.GetMemory(memoryIndex).Bands)
            {
                ((IPositionAdjustment)band.Adjustment).Position = INITIAL_BAND_CHANNEL_POSITION;
            }
        }

        protected void SetMaxOutputsToFullOnGain(IAudiologyInstrument instrument, int memoryIndex)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)instrument;
            MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
            // OCL thresholds are saved before each MaxOutput is set to its maximum, so
            // RestoreMaxOutputAdjustments can later put the earlier values back.
            m_maxOutputOCLValues = new double[((HIAMemory)instrument.GetMemory(memoryIndex)).DSPChannelCount];
            for (int i = 0; i < m_maxOutputOCLValues.Length; ++i)
            {
                m_maxOutputOCLValues[i] = hiaInstrument.GetParamValue(eCurrentMemory, ParamIdentifier.OCL_THRESHOLD, i);
            }
            
            foreach (IChannel channel in instrument.GetMemory(memoryIndex).Channels)
            {
                if (channel.Adjustments["MaxOutput"] != null)
                {
                    ((IMinMaxMeasurableAdjustment)channel.Adjustments["MaxOutput"]).SetToMax();
                }
            }
        }

        protected void TurnExpansionOff(IAudiologyInstrument instrument, int memoryIndex)
        {
            IMemory memory = instrument.GetMemory(memoryIndex);
            // QuietGainReduction is preferred over Expansion; a memory with neither is left
            // unchanged.
            var expansion = memory.Adjustments["QuietGainReduction"] ?? memory.Adjustments["Expansion"];
            if (expansion != null)
            {
                PerformAdjustment(expansion, 0, null);
            }
        }

        /// <summary>
        /// Instruments without the Experience Manager adjustment are skipped; otherwise the level
        /// is set to the desired position computed from previousExperienceManagerPosition.
        /// </summary>
        private static void ExecuteExperienceManagerRules(IAudiologyInstrument ai, int previousExperienceManagerPosition, BestFitPreferences bfPrefs)
        {
            var experienceMgr = ai.Adjustments["ExperienceManagerLevel"];
            if (experienceMgr == null)
            {
                return;
            }
            
            ((IPositionAdjustment)experienceMgr).Position = DesiredExperienceManagerPosition(ai, previousExperienceManagerPosition, bfPrefs);                
        }

        private static int DesiredExperienceManagerPosition(IAudiologyInstrument ai, int previousExperienceManagerPosition, BestFitPreferences bfPrefs)
        {
            // Only an Overwrite takes the preferences' level, the rest keep the previous position.
            if (bfPrefs.ExperienceManagerLevelChangeType != ExperienceManagerChangeType.Overwrite)
            {
                return previousExperienceManagerPosition;
            }

            // Standard, Invalid and the disabled levels name no position.
            BestFitExperienceLevel level = bfPrefs.ExperienceManagerLevel;
            if (level < BestFitExperienceLevel.Inexperienced || level > BestFitExperienceLevel.HighGain)
            {
                return previousExperienceManagerPosition;
            }

            // Positions are the generation 2 levels (migration option 5) with migration support, else the generation 1 levels (migration option 3), as IsMigrationOption reads them.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManagerMigration)
                ? (int)level.ConvertToExperienceLevelGeneration2()
                : (int)level.ConvertToExperienceManagerLevel();
        }

        /// <summary>
        /// Turns the per-memory streaming microphone back to its default when a phone, remote mic
        /// or mini mobile accessory is enabled, or when streaming is enabled and the memory's
        /// override is not on. The streaming microphone attenuation and table mic attenuation
        /// defaults apply only outside target matches; the table mic attenuation goes to the taper
        /// position holding 0.0.
        /// </summary>
        private static void ExecuteAudioStreamingAdjustmentRules(IAudiologyInstrument instrument, int memoryIndex, bool isTargetMatch)
        {
            bool setAudioStreamingMicEnabledToTrue = false;

            if (((IPositionAdjustment)instrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"])?.Position == 1)
            {
                setAudioStreamingMicEnabledToTrue = true;
            }

            if (((IPositionAdjustment)instrument.Adjustments["RemoteMicEnabled"])?.Position == 1)
            {
                setAudioStreamingMicEnabledToTrue = true;
            }

            if (((IPositionAdjustment)instrument.Adjustments["MiniMobileEnabled"])?.Position == 1)
            {
                setAudioStreamingMicEnabledToTrue = true;
            }

            // The streaming-enabled check matters only when no accessory already asked for the
            // default.
            if (!setAudioStreamingMicEnabledToTrue)
            {
                if (((IPositionAdjustment)instrument.Adjustments["AudioStreamingEnabled"])?.Position == 1)
                {
                    if (((IPositionAdjustment)instrument.GetMemory(memoryIndex).Adjustments["AudioStreamingOverrideEnabled"])?.Position != 1)
                    {
                        setAudioStreamingMicEnabledToTrue = true;
                    }
                }
            }

	        if (setAudioStreamingMicEnabledToTrue)
            {
                if (instrument.GetMemory(memoryIndex).Adjustments["AudioStreamingMicrophoneEnabledPerMemory"] != null)
                {
                    CommonAdjustmentFunctions.SetAudioStreamingMicEnabledToDefault(instrument.GetMemory(memoryIndex), null);
                }
            }

            if (instrument.Adjustments["AccessoryStreamingMicrophoneAttenuation"] != null)
            {
                if (!isTargetMatch)
                {
                    CommonAdjustmentFunctions.SetHearingAidMicWhileStreamingAdjustmentToDefault(instrument);
                }
            }
            
            var adjustment = instrument.Adjustments["NuanceTableMicStreamingMicrophoneAttenuation"];
            if ((adjustment != null) && (!isTargetMatch))
            {
                ((IPositionAdjustment)adjustment).Position = ((IAdjustment)adjustment).Taper.IndexOf(0.0);
            }
        }

        /// <summary>
        /// Each adjustment's position is saved only when that adjustment exists, so
        /// ExecuteTargetFitRules later touches only those that were turned off.
        /// </summary>
        protected void TurnDirectionalityOff(IAudiologyInstrument instrument, int memoryIndex)
        {
            IMemory memory = instrument.GetMemory(memoryIndex);
            var dlfro = memory.Adjustments["DirectionalLowFrequencyRollOff"];
            if (dlfro != null)
            {
                m_directionalityRollOffPreviousPosition = ((IPositionAdjustment)dlfro).Position;
                PerformAdjustment(dlfro, 0);
            }

            var dp = memory.Adjustments["DirectionalityPlus"];
            if (dp != null)
            {
                m_directionalityPlusPreviousPosition = ((IPositionAdjustment)dp).Position;
                PerformAdjustment(dp, 0);
            }

            var d = memory.Adjustments["Directionality"];
            if (d != null)
            {
                m_directionalityPreviousPosition = ((IPositionAdjustment)d).Position;
                PerformAdjustment(d, 0);
            }
        }

        /// <summary>
        /// Sets threshold spectrum type 0 and expansion mode 1 for the memory, and clears the
        /// instrument's test mode only when memory 0 is fitted.
        /// </summary>
        protected virtual void SetFittingMDA(IAudiologyInstrument instrument, int Memory)
        {
            var hiaFittingMDA = (IFittingMdaV1)instrument.FittingMDA;
            hiaFittingMDA.SetMemoryThresholdSpectrumType(Memory, 0);
            hiaFittingMDA.SetMemoryExpansionMode(Memory, 1);
            if (hiaFittingMDA.AidInTestMode && Memory == 0)
            {
                hiaFittingMDA.AidInTestMode = false;
            }
        }

        /// <summary>
        /// When the memory belongs to the linked group, every linked memory is fitted as well; the
        /// link list is emptied during the loop and refilled in finally even if a rule throws.
        /// </summary>
        private void ExecuteTinnitusTargetFit(IAudiologyInstrument instrument, int memoryIndex, BestFitPreferences bestFitPref)
        {
            // Create a unique set of memory indices for applying the target. 
            var memIndicesToFit = new HashSet<int>() { memoryIndex };

            // If in a feature-linked memory group, temporarily break the link
            var linkedMemories = new List<IMemory>();
            if (instrument.Memories.LinkedMemories.Any(m => m.MemoryIndex == memoryIndex))
            {
                linkedMemories.AddRange(instrument.Memories.LinkedMemories);
                linkedMemories.ForEach(m => memIndicesToFit.Add(m.MemoryIndex));
                instrument.Memories.LinkedMemories.Clear();
            }

            try
            {
                // Apply fitting rules for every memory in the unique set.
                foreach (var m in memIndicesToFit)
                {
                    ExecuteFeatureBasedRules(instrument, m,
                        bestFitPref.PediatricGroup, bestFitPref.TinnitusTargetFitOnly);
                }
            }
            finally
            {
                // Restore any broken memory links.
                instrument.Memories.LinkedMemories.AddRange(linkedMemories);
            }
        }

        /// <summary>
        /// Puts back each directionality and expansion position saved before the match, writing
        /// only when the current position differs, and nulls each saved value once it is handled.
        /// </summary>
        private void ExecuteTargetFitRules(IAudiologyInstrument instrument, int memoryIndex)
        {
            IMemory memory = instrument.GetMemory(memoryIndex);
            var directionalLowFreqRollOff = memory.Adjustments["DirectionalLowFrequencyRollOff"];
            var directional = memory.Adjustments["Directionality"];
            var directionalPlus = memory.Adjustments["DirectionalityPlus"];

            if (directional != null && m_directionalityPreviousPosition != null)
            {
                if (((IPositionAdjustment)directional).Position !=
                    m_directionalityPreviousPosition.Value)
                {
                    PerformAdjustment(directional, m_directionalityPreviousPosition.Value);
                }
                m_directionalityPreviousPosition = null;
            }

            if (directionalPlus != null && m_directionalityPlusPreviousPosition != null)
            {
                if (((IPositionAdjustment)directionalPlus).Position !=
                    m_directionalityPlusPreviousPosition.Value)
                {
                    PerformAdjustment(directionalPlus, m_directionalityPlusPreviousPosition.Value);
                }
                m_directionalityPlusPreviousPosition = null;
            }

            if (directionalLowFreqRollOff != null && m_directionalityRollOffPreviousPosition != null)
            {
                if (((IPositionAdjustment)directionalLowFreqRollOff).Position !=
                    m_directionalityRollOffPreviousPosition.Value)
                {
                    PerformAdjustment(directionalLowFreqRollOff, m_directionalityRollOffPreviousPosition.Value);
                }
                m_directionalityRollOffPreviousPosition = null;
            }

            var expansion = memory.Adjustments["QuietGainReduction"] ?? memory.Adjustments["Expansion"];
            if (expansion != null && m_expansionPreviousPosition != null)
            {
                if (((IPositionAdjustment)expansion).Position !=
                    m_expansionPreviousPosition.Value)
                {
                    PerformAdjustment(expansion, m_expansionPreviousPosition.Value);
                }
                m_expansionPreviousPosition = null;
            }
        }

        private void ClearAdjustmentPreviousPositionCache()
        {
            m_directionalityPreviousPosition = null;
            m_directionalityPlusPreviousPosition = null;
            m_directionalityRollOffPreviousPosition = null;
            m_expansionPreviousPosition = null;
        }

        /// <summary>
        /// Memory rules run first, then instrument-wide rules, beep tone levels for this memory,
        /// CROS/BiCROS mode and the memory's indicator voice phrase.
        /// </summary>
        private void ExecuteBestFitRules(IAudiologyInstrument instrument, int memoryIndex, PediatricGroup pediatricGroup, BestFitFitting bestFitFitting, Curve audiogram, AudiogramCurve otherSideACAudiogramCurve)
        {
            ExecuteMemoryAdjustmentBestFitRules(instrument, memoryIndex, pediatricGroup, audiogram, otherSideACAudiogramCurve);
            ExecuteInstrumentAdjustmentBestFitRules(instrument, pediatricGroup, bestFitFitting);
            ExecuteBeepToneLevelBestFitRules(instrument, memoryIndex, null, pediatricGroup);
            ExecuteCrosBiCrosAdjustmentBestFitRules(instrument, memoryIndex);
            ExecuteIndicatorBestFitRules(instrument, memoryIndex);
        }

        /// <summary>
        /// Sets the default voice phrase for the memory's current environment when the instrument
        /// supports memory voice phrases and has an indicator for this memory.
        /// </summary>
        private void ExecuteIndicatorBestFitRules(IAudiologyInstrument instrument, int memoryIndex)
        {
            if (instrument.Has(AudiologyFeature.MemoryIndicatorVoicePhrases))
            {
                var indexId = IndicatorIDExtensions.FromMemoryIndex(memoryIndex);
                if (instrument.IndicatorMgr.Indicators.Keys.Contains(indexId))
                {
                    (instrument.IndicatorMgr.Indicators[indexId]?.Frequency as IMemoryVoicePhraseAdjustment)?
                    .SetDefaultIndicatorForMemoryCurrentEnvironment();
                }
            }
        }

        /// <summary>
        /// Executes the CROS and BiCROS adjustment best fit rules."
        /// </summary>
        /// <param name="instrument">The AI.</param>
        /// <param name="memoryIndex"></param>
        public override void ExecuteCrosBiCrosAdjustmentBestFitRules(IAudiologyInstrument instrument, int memoryIndex)
        {
            // Hearing-aid-only devices, memories without a CROS/BiCROS mode adjustment and
            // environments listed as hearing-aid-only are left unchanged.
            if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
                return;

            IMemory memory = instrument.GetMemory(memoryIndex);
            var crosBiCrosMode = memory.Adjustments["CrosBiCrosMode"] as HIACrosBiCrosAdjustment;

            if (crosBiCrosMode == null)
            {
                return;
            }

            // Do nothing this is not an environment that has a CROS/BiCROS option
            if (CommonAdjustmentFunctions.Tesla.HearingAidOnlyEnvironments.Contains(memory.MemoryEnvironment))
                return;

            crosBiCrosMode.Position = 2; // Set the mode to BiCROS
        }

        /// <summary>
        /// The base memory rules run before the wireless and feature rules, so those can override
        /// what the base set.
        /// </summary>
        private void ExecuteMemoryAdjustmentBestFitRules(IAudiologyInstrument instrument, int memoryIndex, PediatricGroup pediatricGroup, Curve audiogram, AudiogramCurve otherSideACAudiogramCurve)
        {
            base.ExecuteMemoryAdjustmentBestFitRules(instrument, memoryIndex, pediatricGroup);
            ExecuteWirelessMemoryAdjustmentBestFitRules(instrument, memoryIndex);
            ExecuteFeatureBasedRules(instrument, memoryIndex, pediatricGroup, false);
        }

        /// <summary>
        /// On streaming instruments the memory's streaming override is turned off, but only when
        /// that adjustment is enabled.
        /// </summary>
        private void ExecuteWirelessMemoryAdjustmentBestFitRules(IAudiologyInstrument instrument, int memoryIndex)
        {
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsStreaming))
            {
                var audioStreamingOverrideEnabled =
                    instrument.GetMemory(memoryIndex).Adjustments["AudioStreamingOverrideEnabled"];
                if (audioStreamingOverrideEnabled != null &&
                    audioStreamingOverrideEnabled.Enabled)
                {
                    ((IPositionAdjustment) audioStreamingOverrideEnabled).Position = 0;
                }
            }
        }

        /// <summary>
        /// Broadcasts that best-fit rules are about to run for this memory; the flag is true for
        /// non-pediatric fits, and nothing happens without a feature builder or notification
        /// center.
        /// </summary>
        private static void ExecuteFeatureBasedRules(IAudiologyInstrument instrument, int memoryIndex, PediatricGroup pediatricGroup, bool tinnitusTargetMatch)
        {
            var tatraInstrument = (TatraInstrument)instrument;
            if (tatraInstrument.FeatureBuilder != null)
            {
                IFeatureNotificationCenter<IBestFitRuleToBeRunNotification> notificationCenter =
                    tatraInstrument.FeatureBuilder.GetFeatureNotificationCenter<IBestFitRuleToBeRunNotification>();
                if (notificationCenter != null)
                {
                    notificationCenter.BroadcastBestFitRuleToBeRunNotification(memoryIndex,
                        pediatricGroup == PediatricGroup.NoPediatric, tinnitusTargetMatch);
                }
            }
        }

        /// <summary>
        /// Only instruments with auto acclimatization broadcast; the change type is mapped to a
        /// restoration state first.
        /// </summary>
        private static void ExecuteAutoAcclimatizationPreFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup, ExperienceManagerChangeType changeType)
        {
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                return;
            }

            var tatraInstrument = (TatraInstrument)instrument;
            if (tatraInstrument.FeatureBuilder != null)
            {
                IFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification> notificationCenter =
                    tatraInstrument.FeatureBuilder.GetFeatureNotificationCenter<IBestFitRuleToBeRunInstrumentWideNotification>();
                if (notificationCenter != null)
                {
                    notificationCenter.BroadcastBestFitInstrumentWideRuleToBeRunNotification(pediatricGroup == PediatricGroup.NoPediatric, ConvertToRestorationState(changeType));
                }
            }
        }

        /// <summary>
        /// NoChange maps to no restore, Class1 to a partial restore and Class2 to a full restore;
        /// any other value throws AudiologyException.
        /// </summary>
        private static AutoAccRestorationState ConvertToRestorationState(ExperienceManagerChangeType changeType)
        {
            switch (changeType)
            {
                case ExperienceManagerChangeType.NoChange:
                    return AutoAccRestorationState.DoNotRestoreState;
                case ExperienceManagerChangeType.Class1:
                    return AutoAccRestorationState.RestorePartialState;
                case ExperienceManagerChangeType.Class2:
                    return AutoAccRestorationState.RestoreFullState;
                default:
                    throw new AudiologyException("The ExperienceManagerChangeType enum value " + changeType + " is currently unsupported.");
            }
        }

        /// <summary>
        /// Mirrors the pre-fit broadcast after fitting, again only for instruments with auto
        /// acclimatization.
        /// </summary>
        private static void ExecuteAutoAcclimatizationPostFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup)
        {
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                return;
            }

            var tatraInstrument = (TatraInstrument)instrument;
            if (tatraInstrument.FeatureBuilder != null)
            {
                IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification> notificationCenter =
                    tatraInstrument.FeatureBuilder.GetFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification>();
                if (notificationCenter != null)
                {
                    notificationCenter.BroadcastBestFitInstrumentWideRuleHasBeenRunNotification(pediatricGroup == PediatricGroup.NoPediatric);
                }
            }
        }

        /// <summary>
        /// Decides between spatial hearing and frequency translation for a memory. Tinnitus masking
        /// memories are skipped. Without an audiogram, translation is turned off and its switch
        /// disabled. A spatial hearing candidate in a supporting state gets spatial hearing on;
        /// otherwise normal and borderline translation candidates get translation on, and anyone
        /// else gets both off. Instruments without frequency translation support are left
        /// unchanged.
        /// </summary>
        private void ExecuteSpatialHearingAndFrequencyTranslationBestFitRules(IAudiologyInstrument instrument, int memoryIndex, Curve audiogram, PediatricGroup pediatricGroup, AudiogramCurve otherSideACAudiogramCurve)
        {
            IMemory memory = instrument.GetMemory(memoryIndex);
            if (memory.MemoryEnvironmentType == MemoryEnvironmentType.TinnitusMasking)
            {
                return;
            }

            IAdjustment frequencyTranslationOnOff = memory.Adjustments["FrequencyTranslationEnabled"];

            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation))
            {
                HIAFrequencyTranslationEnabledAdjustment ft_EnableAdj = (HIAFrequencyTranslationEnabledAdjustment)frequencyTranslationOnOff;

                // The switch is enabled just long enough to write the off positions, then disabled
                // again.
                if (audiogram == null)
                {
                    // If there is no audiogram, FT need to be set invisible and DISABLED!
                    ft_EnableAdj.SetEnabledState(true);
                    UpdateBestFitFrequencyTranslationAdjustments(false, null, pediatricGroup, instrument, memoryIndex);
                    ft_EnableAdj.SetEnabledState(false);
                    return;
                }

                // Note that this code requires that subsides of the device can correctly determine the other instrument
                // If the device is a part of a tact pair that is external to the instrument, this will not work
                IAudiologyInstrument otherSide = instrument.GetOtherSideInstrument();
                FittingFormula FF_This = ((IFittingMdaV1)instrument.FittingMDA).FittingFormula;
                // Unlike WillFrequencyTranslationBeTurnedOn, a missing other side is passed as
                // FittingFormula.Undefined here rather than as this side's formula.
                FittingFormula FF_Other = otherSide != null ? ((IFittingMdaV1)otherSide.FittingMDA).FittingFormula : FittingFormula.Undefined;

                if (CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(instrument, memoryIndex) &&
                    CommonFunctions.IsSpatialHearingBestFitCandidate(audiogram, pediatricGroup, otherSideACAudiogramCurve, FF_This, FF_Other))
                {
                    ExecuteSpatialHearingRules(true, instrument, memoryIndex);
                }
                else
                {
                    // temporarily "unblock" the FT_ADJUSTMENT
                    ft_EnableAdj.SetEnabledState(true);
                    // PAS FT implementation only sets the FT "xData" depending on the aggressiveness rule (No need to fine-tune the Range and Gain values later)
                    if (Instrument.FrequencyTranslation.IsNormalBestFitCandidate(audiogram, pediatricGroup, otherSideACAudiogramCurve, FF_This, FF_Other))
                    {
                        //SHA is off for NORMAL fit
                        UpdateBestFitFrequencyTranslationAdjustments(true, audiogram, pediatricGroup, instrument, memoryIndex);
                    }
                    else if (Instrument.FrequencyTranslation.IsBorderlineBestFitCandidate(audiogram, pediatricGroup, otherSideACAudiogramCurve, FF_This, FF_Other))
                    {
                        UpdateBestFitFrequencyTranslationAdjustments(true, audiogram, pediatricGroup, instrument, memoryIndex);
                    }
                    else
                    {
                        // Turn off FT and denote those UNNEEDED nuance-adjustments (FT Strength/AutoStart) accordingly
                        UpdateBestFitFrequencyTranslationAdjustments(false, audiogram, pediatricGroup, instrument, memoryIndex);

                        ExecuteSpatialHearingRules(false, instrument, memoryIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Turning spatial hearing on also resets music adaptation to its default state; turning it
        /// off leaves music adaptation as it is.
        /// </summary>
        private void ExecuteSpatialHearingRules(bool turnOnSha, IAudiologyInstrument ai, int memoryIndex)
        {
            var memoryAdjustment = ai?.GetMemory(memoryIndex)?.Adjustments["SpatialHearingEnabled"];
            if (memoryAdjustment != null)
            {
                ((IPositionAdjustment)memoryAdjustment).Position = turnOnSha ? 1 : 0;
                if (turnOnSha)
                {
                    var musicAdaptation = ai?.GetMemory(memoryIndex).Adjustments["MusicAdaptation"];
                    if (musicAdaptation != null)
                    {
                        ((IPositionAdjustment) musicAdaptation).Position = (int) MusicAdaptationState.Default;
                    }
                }
            }
        }

        /// <summary>
        /// Turning translation on sets the best-fit gain position and a range position that depends
        /// on whether the audiogram is a normal or a borderline translation candidate; when ftOn is
        /// false or the TargetAudience check fails, gain, range and the switch all go to 0.
        /// </summary>
        private void UpdateBestFitFrequencyTranslationAdjustments(bool ftOn, Curve audiogram, PediatricGroup pediatricGroup, IAudiologyInstrument ai, int memoryIndex)
        {
            IMemory memory = ai.GetMemory(memoryIndex);
            IAdjustment frequencyTranslationOnOff = memory.Adjustments["FrequencyTranslationEnabled"];
            IAdjustment frequencyTranslationGain = memory.Adjustments["FrequencyTranslationGain"];
            IAdjustment frequencyTranslationRange = memory.Adjustments["FrequencyTranslationRange"];

            if (ftOn && TranslationManager.TargetAudience != "VA")
            {
                // THIS IS THE ONLY PLACE FREQUENCY TRANSLATION BEST FIT RULES ARE APPLIED!

                ((IPositionAdjustment)frequencyTranslationOnOff).Position = 1; // Turn FT ON

                if (Instrument.FrequencyTranslation.IsNormalFrequencyTranslationCandidate(audiogram, pediatricGroup))
                {
                    ((IPositionAdjustment)frequencyTranslationGain).Position = Instrument.FrequencyTranslation.BestFitGainPosition;
                    ((IPositionAdjustment)frequencyTranslationRange).Position = Instrument.FrequencyTranslation.BestFitNormalCandidateRangePosition;
                }
                else
                {
                    ((IPositionAdjustment)frequencyTranslationGain).Position = Instrument.FrequencyTranslation.BestFitGainPosition;
                    ((IPositionAdjustment)frequencyTranslationRange).Position = Instrument.FrequencyTranslation.BestFitBorderlineCandidateRangePosition;
                }
            }
            else
            {
                // Turn FT OFF and denote those unneded nuance-adjustments accordingly.
                ((IPositionAdjustment)frequencyTranslationGain).Position = 0;
                ((IPositionAdjustment)frequencyTranslationRange).Position = 0;
                ((IPositionAdjustment)frequencyTranslationOnOff).Position = 0;
            }
        }            

        /// <summary>
        /// Deserializes the best-fit parameter strings for this memory and configuration, fetching
        /// them from the data store once per key and caching them. Newer firmware strips one set of
        /// nodes from each string and dual-compression instruments strip another before
        /// deserializing. The manufacturing parameter-set version, or the database version when the
        /// parameter data cannot be created, is stored on the fitting MDA.
        /// </summary>
        protected static void LoadBestFitParameters(IAudiologyInstrument instrument, int memoryIndex)
        {
            string[] bestFitParameterSet;
            AudiologyInstrumentConfig config = instrument.Definition.AudiologyInstrumentConfig;
            EngineeringInstrument ei = ((HIAInstrument)instrument).EngineeringInstrument;
            string strFWConfig = GetFWConfigString(ei);

            // The key covers memory index, product family, style, matrix, design group, circuit
            // feature package and firmware string, so any difference in these triggers a new data
            // store query.
            string cacheKey = String.Format(CultureInfo.InvariantCulture, 
                                            "MEMORYINDEX:{0},PRODUCTFAMILY:{1},STYLE:{2},MATRIX:{3}-{4}-{5},DESIGNGROUP:{6},CIRCUITFEATUREPACKAGEID:{7},FWConfig:{8}",
                                            memoryIndex, config.ProductFamilyID, config.StyleID, config.Matrix.Output, 
                                            config.Matrix.Gain, config.Matrix.Slope, 
                                            config.DesignGroupID, config.CircuitFeaturePackageID,
                                            strFWConfig);
            // The check and the fill happen under one lock, so concurrent calls with the same key
            // query the data store only once.
            lock (m_bestFitParameterSetCache_Lock)
            {
                if (!m_bestFitParameterSetCache.ContainsKey(cacheKey))
                {
                    var audiologyDataFactory = new AudiologyDataFactory();
                    IAudiologyParametersData data = (IAudiologyParametersData)audiologyDataFactory.Create("IAudiologyParametersData");
                    bestFitParameterSet = data.GetBestFitParameterSet(
                                                             memoryIndex, config.ProductFamilyID, config.StyleID, 
                                                             config.Matrix.Output, config.Matrix.Gain, config.Matrix.Slope, 
                                                             config.DesignGroupID, config.CircuitFeaturePackageID,
                                                             strFWConfig);
                    m_bestFitParameterSetCache.Add(cacheKey, bestFitParameterSet);
                } 
            }

            bestFitParameterSet = m_bestFitParameterSetCache[cacheKey];
            foreach (string param in bestFitParameterSet)
            {
                string paramToWrite = param;
                // The node lists are applied to a local copy of each string, so the cached strings
                // stay unchanged for later calls.
                if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(instrument))
                {
                    var nodes = CommonFunctions.GetMECORemovalList();
                    paramToWrite = ei.RemoveNodesFromParameterString(paramToWrite, nodes);
                }

                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompressionRatios))
                {
                    var fineTuning = CommonFunctions.GetThresholdRemovalList();
                    paramToWrite = ei.RemoveNodesFromParameterString(paramToWrite, fineTuning);
                }

                ei.DeserializeParameters(paramToWrite);
            }

            int setVersion = 0;
            var versionDataFactory = new AudiologyDataFactory();
            IAudiologyParametersData parameters = (IAudiologyParametersData)versionDataFactory.Create("IAudiologyParametersData");
            if (parameters != null)
            {
                setVersion = parameters.GetManufacturingParameterSetVersion(instrument.Definition.AudiologyInstrumentConfig);
            }
            else
            {
                IAudiologyGeneralData data = (IAudiologyGeneralData)versionDataFactory.Create("IAudiologyGeneralData");
                if (data != null)
                {
                    setVersion = data.GetDatabaseVersion().VersionID;
                }
            }

            if (instrument.FittingMDA is IFittingMdaV1)
            {
                (instrument.FittingMDA as IFittingMdaV1).BestFitParameterSetVersion = setVersion;
            }
        }

        /// <summary>
        /// Clamps to the minimum and maximum reported for channel 0 whatever channelIndex is
        /// written. Example: limits -10 and 0 turn a value of 3 into 0 and -12 into -10.
        /// </summary>
        private static void SetOCLValueCheckMinAndMax(double value, MemoryTypeID eCurrentMemory, int channelIndex, HIAInstrument inst)
        {
            double minOCLValue = inst.GetMinValue(eCurrentMemory, ParamIdentifier.OCL_THRESHOLD, 0);
            double maxOCLValue = inst.GetMaxValue(eCurrentMemory, ParamIdentifier.OCL_THRESHOLD, 0);
            if (value < minOCLValue)
            {
                value = minOCLValue;
            }
            if (value > maxOCLValue)
            {
                value = maxOCLValue;
            }
            inst.SetParamValue(eCurrentMemory, ParamIdentifier.OCL_THRESHOLD, channelIndex, value, false);
        }

        /// <summary>
        /// Caps MaxOutput where the OCL distortion table gives a negative limit; instruments with
        /// OCL tuning skip this and get false. Each channel takes the lowest limit among its DSP
        /// channels, starting from 0, so only negative entries count, and acts only below -0.1.
        /// Example: limits -3 and -5 give -5; current thresholds -2 and -4 peak at -2, which is
        /// above -5, so MaxOutput is set directly to -5 and true is returned.
        /// </summary>
        protected static bool ApplyOCLDistortionLimits(IAudiologyInstrument ai, int memoryIndex)
        {
            if ((ai.Has(AudiologyFeature.OclTuning) || ai.Has(AudiologyFeature.OclTuningV2)))
            {
                return false;
            }

            bool adjustmentChanged = false;

            MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
           
                
            double[] oclDistortionGainLimit = new CurveData().GetBestFitOCLLimit(ai.Definition.AudiologyInstrumentConfig, ai.Model.AcousticPlumbingItem);

            foreach (HIAChannel channel in ai.GetMemory(memoryIndex).Channels)
            {
                Tatra100.Adjustments.TatraMaxOutputAdjustment maxOut = (Tatra100.Adjustments.TatraMaxOutputAdjustment)channel.Adjustments["MaxOutput"];
                double oclDistLimit = 0;
                foreach (HIAChannelFrequency dspChannel in channel.DSPChannels)
                {
                    oclDistLimit = Math.Min(oclDistLimit, oclDistortionGainLimit[dspChannel.ChannelIndex]);
                }
                if (oclDistLimit < -0.1)
                {
                    double maxOCLThresh = Double.MinValue;
                    foreach (HIAChannelFrequency dspChannel in channel.DSPChannels)
                    {
                        maxOCLThresh = Math.Max(maxOCLThresh, ((HIAInstrument)ai).GetParamValue(eCurrentMemory, ParamIdentifier.OCL_THRESHOLD, dspChannel.ChannelIndex));
                    }
                    if (maxOCLThresh > oclDistLimit)
                    {
                        maxOut.SetToValueDirectly(oclDistLimit, ((ChannelBase)channel).ChannelIndex);
                        adjustmentChanged = true;
                    }
                }
            }

            return adjustmentChanged;
        }

        /// <summary>
        /// Non-acoustic best fit is needed only when the instrument supports Bluetooth fitting and
        /// a non-acoustic target match variable provider is registered.
        /// </summary>
        public override bool IsNonAcousticBestFitRequired(IAudiologyInstrument instrument)
        {
            return instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothFitting)
                   && instrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>() != null;
        }

        /// <summary>
        /// Builds the acoustic target for the Star Normal memory using the registered non-acoustic
        /// variable provider.
        /// </summary>
        public override Target GetStarNormalTarget(IAudiologyInstrument instrument)
        {
            var nonAcousticTmVarProvider = instrument.ExternalServices.GetService<INonAcousticTargetMatchVariableProvider>();
            int memoryIndex = instrument.FindStarNormalMemoryIndex();
            return SpecialTargetMatchProcessor.GetAcousticTarget(instrument, memoryIndex, nonAcousticTmVarProvider);
        }
    }
}
