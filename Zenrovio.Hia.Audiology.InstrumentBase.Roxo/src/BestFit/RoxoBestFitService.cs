/*
 * Fits one memory of a hearing instrument to its soft, average and loud target curves, then puts
 * the target and model back as they were. BestFitMemory runs the whole fit inside one
 * adjustment-change transaction. It prepares the target and model and parks directionality,
 * expansion and max output. It writes starting gains and compression parameters from the target
 * match service. It then moves band and channel positions one step at a time, keeping a step only
 * while the model's RMS error against a target improves. Per-fit state lives in instance fields,
 * so two fits running on one instance at once would overwrite each other's state.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Audiology.TargetMatch;
    using Zenrovio.Hia.Engineering;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using Zenrovio.Hia.Engineering.Instrument;
    using Curve = Zenrovio.Hia.Audiology.Curve;
    using ShellCode = Zenrovio.Hia.Audiology.Definition.ShellCode;

    /// <summary>
    /// Extends BestFitBase and uses several inherited members: m_TargetMatchService for the gain
    /// calculation, RaiseDiagnosticEventForRecommendedGains, OnChangingReserveGainEvent,
    /// AdjustTKSToAfterBestFit, and the pediatric and memory rule methods called through base.
    /// </summary>
    public class RoxoBestFitService : BestFitBase
    {
        /// <summary>
        /// Process-wide cache of best-fit parameter sets. The key is the string
        /// LoadBestFitParameters builds from the memory index, the product configuration and the
        /// firmware configuration. The value is the array of XML fragments that it deserializes
        /// into the instrument. The field is static and private, and this class never removes an
        /// entry. Each distinct key is therefore fetched from the data factory once per process and
        /// then shared by every instance.
        /// </summary>
        static readonly Dictionary<string, string[]> m_bestFitParameterSetCache = new Dictionary<string, string[]>();
        /// <summary>
        /// Guards m_bestFitParameterSetCache. LoadBestFitParameters does the lookup, the fetch on a
        /// miss and the read-back all under this one lock, so two threads cannot both add the same
        /// key.
        /// </summary>
        static readonly object m_bestFitParameterSetCache_Lock = new object();

        /// <summary>
        /// Subtracted from the desired reserve gain in MatchTargetsSingleMemory. The result is the
        /// amount added to each channel's gain at compression threshold. A desired reserve of 10
        /// adds 0, 14 adds 4, and 6 subtracts 4.
        /// </summary>
        private const int DEFAULT_RESERVE_GAIN = 10;
        /// <summary>
        /// A frequency in hertz, used in several places. It is the band display frequency that
        /// starts the spike roll-off, the single-point curve checked by the RIC and style-14
        /// distortion caps, and one of the two points compared in Match6KResponseTo5KResponse. It
        /// is also an extra key added to the max output curve built for the OCL baseline.
        /// </summary>
        private const int STARTING_ROLL_OFF_FREQ = 5000;
        /// <summary>
        /// Used as the second point in the distortion caps and in Match6KResponseTo5KResponse.
        /// CheckForThe5KSpikeAndRollItOff also gives bands displayed at this frequency its extra
        /// flattening pass.
        /// </summary>
        private const int LAST_BAND_CENTER_FREQUENCY = 6000;
        /// <summary>
        /// In CheckForThe5KSpikeAndRollItOff, a band's high edge is clipped to this frequency
        /// before its maximum response is read. Points above it therefore never push the band's
        /// position up.
        /// </summary>
        private const int MAX_BAND_FREQUENCY = 7000;
        /// <summary>
        /// Threshold for the downward GLoud and GSoft searches, compared with the difference of two
        /// RMS errors. On the first step down the test is baseline minus new, so the step is kept
        /// unless the error rises by 0.1 or more. For example, 2.00 then 2.05 gives -0.05, which
        /// passes. Later steps test new minus previous, so the search continues only while each
        /// step lowers the error by at least 0.1.
        /// </summary>
        private const double ACCEPTABLE_DIFFERENCE = -0.1d;
        /// <summary>
        /// Sizes m_maxOutputOCLValues, the range array from GetMaxOutputChannelFrequencies and
        /// every table in GetOCLDistortionLimits. Index i in all of them is OCL parameter index i.
        /// </summary>
        private const int MAX_OCL_COUNT = 8;     // Limit to max 4 bands per instrument, and we can have 2 channels per band.
        /// <summary>
        /// The same constant is tested three ways. The open-ear band logic uses &lt;=,
        /// FineTuneGainLimitsPreventDistortion and GetOCLDistortionLimits use &gt;=, and
        /// ApplyOCLDistortionLimits uses ==. A matrix gain of exactly 50 therefore satisfies both
        /// the &lt;= and the &gt;= tests.
        /// </summary>
        private const int RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC = 50;  // Anything less than 50 is a 70RIC and it is not supported on Open Ear fittings

        #region In Memory OCL Markers

        /// <summary>
        /// Catalog default OCL values, one per OCL index. SetBaselineForMaxOutputFineTuneing
        /// assigns this field through its ref parameter, and IncrementOCL uses it as a ceiling.
        /// IncrementOCL is only reached after FineTuneMaxOutputForTargetMatching has set the
        /// baseline.
        /// </summary>
        double[] m_defaultOCLValues;
        /// <summary>
        /// These three fields hold the prepared soft, average and loud target curves that the
        /// fine-tune passes compare against. MatchTargetsSingleMemory sets them to the curves it
        /// prepared. FineTuneTargetMatchForRealEar replaces them with clones of freshly built
        /// curves after changing the target's coupler and mode. FineTuneAllGainAdjustments reads
        /// them on the coupler path.
        /// </summary>
        protected Curve m_softTargetCurvedUsedInTargetMatching;
        protected Curve m_averageTargetCurvedUsedInTargetMatching;
        protected Curve m_loudTargetCurvedUsedInTargetMatching;
        /// <summary>
        /// OCL values read from the instrument before the MaxOutput adjustments are set to position
        /// 0. SetHighAndLowMaxOutputToFullOn reallocates the array for every fit. After a
        /// non-Linear fit the values are written back, each clamped to the firmware range.
        /// </summary>
        protected double[] m_maxOutputOCLValues;

        // Directionality settings are not included in the xml so do not get set back to the value they were before
        // the fitting started.
        private int m_directionalityPreviousPosition;
        /// <summary>
        /// Handled like the directionality field above. SetParametersBeforeBestFit saves it only
        /// when the roll-off adjustment exists. Only ExecuteTargetFitRules puts it back, and that
        /// runs only when the preferences ask for a target fit.
        /// </summary>
        private int m_directionalityRollOffPreviousPosition;
        /// <summary>
        /// BestFitMemory saves this before any other step, from QuietGainReduction when the memory
        /// has it and otherwise from Expansion. SetParametersBeforeBestFit sets that same
        /// adjustment to 0, and ExecuteTargetFitRules restores it from this value.
        /// </summary>
        private int m_expansionPreviousPosition;
        /// <summary>
        /// Set at the start of each BestFitMemory call: true when the model is told to use a
        /// measured RECD and has the curve data. When true, the response helpers read acoustic
        /// output instead of acoustic gain. FineTuneAllGainAdjustments then takes the real-ear
        /// path, and RestoreTargetAndModel uses its open-ear branch.
        /// </summary>
        protected bool m_usingMeasuredRecd;

        /// <summary>
        /// Raises band positions until every band's output at the soft input level is at or under
        /// the open-ear limit table. Each pass recomputes the output curve and walks the bands. At
        /// the first point where a band's output exceeds the limit at the same array index, that
        /// band moves up one position and another pass is scheduled. A band that will not move
        /// stays over its limit and does not keep the loop running. The two arrays are paired by
        /// index, so both range reads must return the same frequencies.
        /// </summary>
        private static void ApplyOpenEarGainLimitsUsingSoftCurve(Instrument.IAudiologyInstrument instrument, int memory)
        {
            double inputLevel = instrument.Model.SoftInputLevel;
            // Only this curve's frequency keys matter; GetAcousticOutput overwrites its values on
            // every pass.
            Curve outputCurveWithNoLimits = instrument.Model.GetHighResolutionCurve();
            Curve openEarGainLimitsForSpecificShell = Corrections.OpenEarGainLimits.Table;

            // We run this loop from the top down, stopping when all responses for bands are under the soft limits.
            bool applyingLimits;
            // The loop ends after the first pass that moves no band. Each pass moves any band at
            // most once, and the whole output curve is re-read before the next pass.
            do
            {
                //Respond with the complete curve since it is going to be edited.
                instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit, inputLevel, outputCurveWithNoLimits);
                applyingLimits = false;
                foreach (Band band in instrument.Memories[memory].Bands)
                {
                    double[] openEarGainLimits = openEarGainLimitsForSpecificShell.GetValuesInFrequencyRange(band.LowFrequency, band.HighFrequency);
                    double[] outputCurveForBand = outputCurveWithNoLimits.GetValuesInFrequencyRange(band.LowFrequency, band.HighFrequency);

                    for (int i = 0; i < outputCurveForBand.Length; i++)
                    {
                        // The first offending point decides for this band; its remaining points
                        // are not checked in this pass.
                        if (outputCurveForBand[i] > openEarGainLimits[i])
                        {
                            int originalPosition = band.Adjustment.Position;
                            band.Adjustment.Position++;
                            // An unchanged position means the adjustment would not go higher, so
                            // this band is given up on.
                            if (originalPosition == band.Adjustment.Position)
                            {
                                //if the position didn't change no more limits can be applied here instead of going into an infinite loop break out
                                break;
                            }

                            applyingLimits = true;
                            break;
                        }
                    }
                }
            } while (applyingLimits);
        }

        /// <summary>
        /// First copies every OCL parameter of the firmware memory into m_maxOutputOCLValues, which
        /// the caller must already have allocated. Then it sets each channel's MaxOutput adjustment
        /// to position 0 with the position-change-attempted event suppressed. The OCLs are read
        /// before any position changes, so the snapshot holds the values in force when the fit
        /// began. The method is virtual so another platform can change how the snapshot is taken.
        /// </summary>
        protected virtual void SetHighAndLowMaxOutputToFullOnPerPlatform(Instrument.IAudiologyInstrument instrument, int memory)
        {
            HIAInstrument hInst = (HIAInstrument)instrument;
            MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory);
            int iCount;
            for (iCount = 0; iCount < m_maxOutputOCLValues.Length; ++iCount)
            {
                // Reads one value per OCL index from 0 to MAX_OCL_COUNT - 1, however many channels
                // the memory has.
                m_maxOutputOCLValues[iCount] = hInst.GetParamValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, iCount);
            }

            foreach (ChannelBase channel in instrument.Memories[memory].Channels)
            {
                // Channels without a MaxOutput adjustment are skipped. The suppress flag is set
                // only around this one position change.
                if (channel.Adjustments["MaxOutput"] != null)
                {
                    (channel.Adjustments["MaxOutput"] as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                    channel.Adjustments["MaxOutput"].Position = 0;
                    (channel.Adjustments["MaxOutput"] as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;
                }
            }
        }

        /// <summary>
        /// Allocates a fresh snapshot array for every fit, so a value from an earlier memory or run
        /// cannot reach the restore at the end of BestFitMemory.
        /// </summary>
        private void SetHighAndLowMaxOutputToFullOn(Instrument.IAudiologyInstrument instrument, int memory)
        {
            m_maxOutputOCLValues = new double[MAX_OCL_COUNT];
            SetHighAndLowMaxOutputToFullOnPerPlatform(instrument, memory);
        }

        /// <summary>
        /// Records each band's position by BandIndex and turns on event suppression; the positions
        /// themselves are not changed. Suppression stays on through all the gain tuning.
        /// CompareBandPositionAndFirePositionChangedEvent, given the array returned here, turns it
        /// off and reports the net change, so the two calls must be made as a pair. BandIndex must
        /// lie between 0 and Bands.Count - 1, and every band adjustment is expected to be an
        /// HIAAdjustmentBase.
        /// </summary>
        private static int[] SaveAndTurnOffBandAdjustments(IMemory currentMemory)
        {
            int[] bandPositions = new int[currentMemory.Bands.Count];
            foreach (Band band in currentMemory.Bands)
            {
                (band.Adjustment as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                bandPositions[band.BandIndex] = band.Adjustment.Position;
            }
            return bandPositions;
        }

        /// <summary>
        /// The channel counterpart of the band method, for GSoft and GLoud. The array has two slots
        /// per channel: GSoft at ChannelIndex * 2 and GLoud at ChannelIndex * 2 + 1. Channel 3
        /// therefore uses slots 6 and 7, and ChannelIndex must be below Channels.Count.
        /// </summary>
        private static int[] SaveAndTurnOffChannelAdjustments(IMemory currentMemory)
        {
            int[] channelPosition = new int[currentMemory.Channels.Count * 2];
            foreach (ChannelBase channel in currentMemory.Channels)
            {
                IAdjustment gSoft = channel.Adjustments[CommonAdjustmentFunctions.ADJ_GSoft];
                IAdjustment gLoud = channel.Adjustments[CommonAdjustmentFunctions.ADJ_GLoud];
                (gSoft as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                (gLoud as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                channelPosition[channel.ChannelIndex * 2] = gSoft.Position;
                channelPosition[channel.ChannelIndex * 2 + 1] = gLoud.Position;
            }
            return channelPosition;
        }

        /// <summary>
        /// Puts the memory into a neutral state for the fit. Directional low-frequency roll-off and
        /// directionality are saved into fields and set to 0 with events suppressed. The thresholds
        /// of every DSP channel are rewritten, and the expansion-type adjustment is set to 0
        /// without saving it, since BestFitMemory already saved it. Absent adjustments are skipped;
        /// in that case the saved field keeps whatever value it held before.
        /// </summary>
        private void SetParametersBeforeBestFit(Instrument.IAudiologyInstrument instrument, int memory, BestFitPreferences bestFitPref)
        {
            HIAInstrument hInst = (HIAInstrument)instrument;
            MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory);

            // Remove the DirectionalLowFrequencyRollOff adjustment before a best fit as this effects the Directional low frequency rolloff.
            IAdjustment directionalLFRollOff = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_DirectinalLowFrequencyRollOff];
            if (directionalLFRollOff != null)
            {
                (directionalLFRollOff as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                m_directionalityRollOffPreviousPosition = directionalLFRollOff.Position;
                directionalLFRollOff.Position = 0;
                (directionalLFRollOff as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;
            }

            // For the directionality adjustment, it is not included in the xml and therefore gets set to the Fab Max which is unexpected to a user.
            IAdjustment directionality = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_Directionality];
            if (directionality != null)
            {
                (directionality as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                m_directionalityPreviousPosition = directionality.Position;
                directionality.Position = 0;
                (directionality as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;
            }

            // Set the noise management and compression thresholds of every DSP channel to the augmented compression threshold
            // plus the LTASS offset of the preferences.
            foreach (HIAChannel channel in instrument.Memories[memory].Channels)
            {
                HIAChannelFrequency[] hiaChannelFrequencies = channel.DSPChannels;
                foreach (HIAChannelFrequency channelFreq in hiaChannelFrequencies)
                {
                    // Both thresholds get the same value: the augmented compression threshold for
                    // the DSP channel's frequency span plus the preference's LTASS offset. A
                    // lookup of 45 with an offset of 5 writes 50 to both. MatchTargetsSingleMemory
                    // later reads NOISEMGMTTHRESH back as the compression threshold level, so this
                    // method must run first.
                    double ctLessNmt = CommonFunctions.LookupAugmentedCompressionThreshold(channelFreq.LowFrequency, channelFreq.HighFrequency, instrument.Definition.AudiologyInstrumentConfig) + bestFitPref.ThresholdLTASSOffset;
                    hInst.SetParamValue(eCurrentMemory, ParamIdentifierAcoustic.NOISEMGMTTHRESH, channelFreq.ChannelIndex, ctLessNmt);
                    hInst.SetParamValue(eCurrentMemory, ParamIdentifierAcoustic.COMPTHRESH, channelFreq.ChannelIndex, ctLessNmt);
                }
            }

            // The expansion adjustment affects the fine tuning part of the fitting, so it is turned off during the fit.
            // Its previous position is restored afterwards.
            IAdjustment expansionMemory = null;
            // QuietGainReduction is used when present and Expansion otherwise. BestFitMemory and
            // ExecuteTargetFitRules make the same choice, so all three touch the same adjustment.
            if (instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_QuietGainReduction] != null)
            {
                expansionMemory = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_QuietGainReduction];
            }
            else
            {
                expansionMemory = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_Expansion];
            }
            if (expansionMemory != null)
            {
                (expansionMemory as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = true;
                // Events are suppressed only for this change, as with the two directional
                // adjustments above.
                expansionMemory.Position = 0;
                (expansionMemory as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;
            }
        }

        /// <summary>
        /// Ends the suppression started by SaveAndTurnOffBandAdjustments. For each band whose
        /// position now differs from the saved one, it raises a single position-change event, with
        /// the saved position as old and the current one as new, without setting the position
        /// again. Listeners therefore see one change per moved band for the whole fit. Bands that
        /// ended where they started raise nothing.
        /// </summary>
        private static void CompareBandPositionAndFirePositionChangedEvent(int[] bandPositions, IMemory currentMemory)
        {
            foreach (Band band in currentMemory.Bands)
            {
                (band.Adjustment as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;
                if (band.Adjustment.Position != bandPositions[band.BandIndex])
                {
                    (band.Adjustment as HIAAdjustmentBase).SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(
                        new AdjustmentPositionChangeAttemptedEventArgs(bandPositions[band.BandIndex],
                                                                        band.Adjustment.Position,
                                                                        band.Adjustment.Position));
                }
            }
        }

        // Checks the adjustments new value with the initial value and fires the position change event again if the values are different to notify other areas of the UI 
        private static void CompareChannelPositionAndFirePositionChangedEvent(int[] channelPosition, IMemory currentMemory)
        {
            // The channel counterpart of the band method. It reads GSoft from slot ChannelIndex *
            // 2 and GLoud from slot ChannelIndex * 2 + 1 of the array made by
            // SaveAndTurnOffChannelAdjustments.
            foreach (ChannelBase channel in currentMemory.Channels)
            {
                IAdjustment gSoft = channel.Adjustments[CommonAdjustmentFunctions.ADJ_GSoft];
                IAdjustment gLoud = channel.Adjustments[CommonAdjustmentFunctions.ADJ_GLoud];
                (gSoft as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;
                (gLoud as HIAAdjustmentBase).SuppressPositionChangeAttemptedEvent = false;

                // The event arguments are the saved position followed by the current position
                // twice, the same order as in the band version.
                if (channelPosition[channel.ChannelIndex * 2] != gSoft.Position)
                {
                    (gSoft as HIAAdjustmentBase).SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(
                        new AdjustmentPositionChangeAttemptedEventArgs(channelPosition[channel.ChannelIndex * 2],
                                                                        gSoft.Position,
                                                                        gSoft.Position));
                }
                if (channelPosition[channel.ChannelIndex * 2 + 1] != gLoud.Position)
                {
                    (gLoud as HIAAdjustmentBase).SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(
                        new AdjustmentPositionChangeAttemptedEventArgs(channelPosition[channel.ChannelIndex * 2 + 1],
                                                                        gLoud.Position,
                                                                        gLoud.Position));
                }
            }
        }

        /// <summary>
        /// Fine tunes the band adjustments first and then the channel adjustments according to the best fit type.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="instrument"></param>
        /// <param name="testSoftTargetCurve"></param>
        /// <param name="testAverageTargetCurve"></param>
        /// <param name="loudTargetCurve"></param>
        /// <param name="memory"></param>
        /// <param name="bestfitType"></param>
        /// <param name="openEar"></param>
        protected virtual void FineTuneTargetMatch(Target target, Instrument.IAudiologyInstrument instrument, Curve testSoftTargetCurve, Curve testAverageTargetCurve, Curve loudTargetCurve, int memory, BestFitType bestfitType, bool openEar)
        {
            // Positions change through the memory's band and channel adjustments. Every score
            // comes from the instrument model, so each step below costs one or more model
            // calculations.
            IMemory currentMemory = instrument.Memories[memory];
            // Band adjustments need to be refined first so that the channel adjusts have the most effect.
            for (int currentIndex = 0; currentIndex < currentMemory.Bands.Count; currentIndex++)
            {
                // Each band is tuned on its own against the average target at the average input
                // level. Bands are visited from index 0 upward, so each later band is judged with
                // the earlier ones already moved.
                FineTuneBandForTargetMatching(instrument, currentMemory.Bands[currentIndex], memory, testAverageTargetCurve, openEar);
            }

            // Linear targets skip channel tuning. TwoState moves only GLoud, against the average
            // and loud curves. Full runs the two-way GLoud and GSoft search against all three
            // curves. Any other BestFitType leaves the channels unchanged.
            if (!target.IsLinear)
            {
                if (bestfitType == BestFitType.TwoState)
                {
                    foreach (HIAChannel channel in instrument.Memories[memory].Channels)
                    {
                        FineTuneChannelForTargetMatching(instrument, channel, memory, testAverageTargetCurve, loudTargetCurve, openEar);
                    }
                }
                else if (bestfitType == BestFitType.Full)
                {
                    foreach (HIAChannel channel in instrument.Memories[memory].Channels)
                    {
                        FineTuneChannelForTargetMatchingBothWays(instrument, channel, memory, testSoftTargetCurve, testAverageTargetCurve, loudTargetCurve, openEar);
                    }
                }
            }
            else
            {
                // For a linear target the band pass runs a second time, starting from the
                // positions the first pass left, in place of channel tuning.
                for (int currentIndex = 0; currentIndex < currentMemory.Bands.Count; currentIndex++)
                {
                    FineTuneBandForTargetMatching(instrument, currentMemory.Bands[currentIndex], memory, testAverageTargetCurve, openEar);
                }

            }

            // Always the last step here, so no later tuning in this method moves band 0 back.
            // FineTuneTargetMatchForRealEar may call it again after further band moves.
            LowerBandGain(instrument, currentMemory);
        }

        /// <summary>
        /// Lower the gain of Band 1 (250 Hz) by 4dB to provide some scope for the best fit to achieve a better fit at low frequencies.
        /// Only do this on a 55r and 105tw for RICs
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="currentMemory"></param>
        protected virtual void LowerBandGain(Instrument.IAudiologyInstrument instrument, Instrument.IMemory currentMemory)
        {
            // Open-ear fittings on products with a matrix gain of 50 or less put bands 0 and 1 at
            // the top of their tapers. Every other case moves band 0 up four positions. The
            // open-ear branch needs at least two bands and the other branch at least one.
            if (instrument.Model.OpenEar && instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain <= RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC)
            {
                // The 100 and 250 Hz bands are set to the max for open ear fittings.
                // 100Hz Band
                currentMemory.Bands[0].Adjustment.Position = currentMemory.Bands[0].Adjustment.Taper.Count - 1;
                // 250Hz Band
                currentMemory.Bands[1].Adjustment.Position = currentMemory.Bands[1].Adjustment.Taper.Count - 1;
            }
            else
            {
                // Take a reference before changing the position
                IAdjustment gainAdjustmentForBand1 = currentMemory.Bands[0].Adjustment;
                // Four positions on band 0's taper, whatever gain step that taper uses.
                gainAdjustmentForBand1.Position += 4;
            }
        }

        /// <summary>
        /// Caps gain at one or two frequencies by raising band positions. There are three
        /// independent blocks, and more than one can apply: the Shell105tw shell on Full products,
        /// the RIC product family group, and style ID 14. Each cap reads the gain at input level
        /// 50, raises one band a position and re-reads. It stops once the gain is at or below the
        /// limit, or when a step leaves the reading unchanged. When bestFittingInRealEar is true,
        /// each block reads through the real ear canal coupler and then sets TwoCC, the coupler
        /// FineTuneTargetMatchForRealEar leaves on the model.
        /// </summary>
        protected static void FineTuneGainLimitsPreventDistortion(Instrument.IAudiologyInstrument instrument, int memoryIndex, bool bestFittingInRealEar)
        {
            // do this for Full products for all shell styles limit Output end on 5k on 55BTE and 105TW
            if (instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.Shell105tw)
            {
                if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Full)
                {
                    if (bestFittingInRealEar)
                    {
                        instrument.Model.SetCouplerWithOutEvents(Coupler.RealEarCanal);
                    }
                    // A single-point curve, so GetAcousticGain computes only 1000 Hz.
                    Curve curve = new Curve(new int[] { 1000 });
                    instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, curve);
                    //move band down to get to the 10 dB or below
                    while (curve[1000] > 10)
                    {
                        //0 - 250
                        //1 - 750
                        //2 - 1250
                        //3 - 1750
                        //4 - 2250
                        //5 - 2750
                        //6 - 3250
                        //7 - 3750

                        double startCurveTest = curve[1000];

                        //keep moving up until there is a difference or we are at the top position, then move on.
                        IAdjustment adjustment = instrument.Memories[memoryIndex].Bands[2].Adjustment;
                        // Band 2 is the one moved, and 1000 Hz is re-read after every step.
                        adjustment.Position = adjustment.Position + 1;

                        instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, curve);

                        // An exact comparison of two doubles. The loop stops only when the model
                        // returns the identical value, which is how a band that can move no
                        // further is detected.
                        if (startCurveTest == curve[1000])
                        {
                            //break because we are maxed out no more gain to remove
                            break;
                        }
                    }
                    if (bestFittingInRealEar)
                    {
                        instrument.Model.SetCouplerWithOutEvents(Coupler.TwoCC);
                    }
                }
            }
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.RIC)
            {
                // True when the matrix gain is 50 or more. Together with a model that is not open
                // ear, it selects the higher limit at each point below: 23 instead of 15 at 5000
                // Hz, and 17 instead of 7 at 6000 Hz.
                bool openEarWith70RIC = instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain >= RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC;
                if (bestFittingInRealEar)
                {
                    instrument.Model.SetCouplerWithOutEvents(Coupler.RealEarCanal);
                }
                /**************************
                 * Start of the 5K point
                 **************************/
                Band bandForTargetTwo = null;

                // Which band is moved for the 5000 Hz cap depends on the band count: index 10 of
                // 12 bands or index 8 of 10. Any other count, 8 included, leaves bandForTargetTwo
                // null and skips the 5000 Hz cap.
                if (instrument.Memories[memoryIndex].Bands.Count == 12)
                {
                    bandForTargetTwo = instrument.Memories[memoryIndex].Bands[10];
                }
                else if (instrument.Memories[memoryIndex].Bands.Count == 10)
                {
                    bandForTargetTwo = instrument.Memories[memoryIndex].Bands[8];
                }

                //only do this if the band is found
                if (bandForTargetTwo != null)
                {
                    //first point that will be effected on the acoustics
                    Curve targetOne = new Curve(new int[] { STARTING_ROLL_OFF_FREQ });
                    //get the total response
                    instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, targetOne);
                    // The 5000 Hz gain was read just above, because
                    // FineTuneGainLimitsPreventDistortionLowerOnePoint tests the curve before it
                    // makes any model call of its own.
                    if (openEarWith70RIC && !instrument.Model.OpenEar)
                    {
                        FineTuneGainLimitsPreventDistortionLowerOnePoint(instrument, memoryIndex, bandForTargetTwo, targetOne, STARTING_ROLL_OFF_FREQ, 23);
                    }
                    else
                    {
                        FineTuneGainLimitsPreventDistortionLowerOnePoint(instrument, memoryIndex, bandForTargetTwo, targetOne, STARTING_ROLL_OFF_FREQ, 15);
                    }
                }
                /****************************
                 * End  of the 5K Point
                 ***************************/
                /****************************
                 * Start of the 6K Point
                 ***************************/

                Band bandForTargetThree = null;

                if (instrument.Memories[memoryIndex].Bands.Count == 12)
                {
                    // The logic here is that if the 250 to 750 band has a HW count of 12 then its is a 3 band
                    // and Band 12 4750 - 5750 is static to provided a specific step up above 4750 on some products.
                    // Therefore this adjustment needs to be set one band lower as this is the last dynamic band for
                    // a 3 band 12 HW Count fitting.
                    bandForTargetThree = instrument.Memories[memoryIndex].Bands[11];
                }
                else if (instrument.Memories[memoryIndex].Bands.Count == 10)
                {
                    // With 10 bands the last band (index 9) is moved, and with 8 bands index 7,
                    // also the last. Any other count skips the 6000 Hz cap.
                    bandForTargetThree = instrument.Memories[memoryIndex].Bands[9];
                }
                else if (instrument.Memories[memoryIndex].Bands.Count == 8)
                {
                    bandForTargetThree = instrument.Memories[memoryIndex].Bands[7];
                }

                if (bandForTargetThree != null)
                {
                    Curve targetThree = new Curve(new int[] { LAST_BAND_CENTER_FREQUENCY });
                    instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, targetThree);
                    if (openEarWith70RIC && !instrument.Model.OpenEar)
                    {
                        FineTuneGainLimitsPreventDistortionLowerOnePoint(instrument, memoryIndex, bandForTargetThree, targetThree, LAST_BAND_CENTER_FREQUENCY, 17);
                    }
                    else
                    {
                        FineTuneGainLimitsPreventDistortionLowerOnePoint(instrument, memoryIndex, bandForTargetThree, targetThree, LAST_BAND_CENTER_FREQUENCY, 7);
                    }
                }
                if (bestFittingInRealEar)
                {
                    instrument.Model.SetCouplerWithOutEvents(Coupler.TwoCC);
                }
            }
            // This block depends only on the style ID. It also runs for a RIC or Shell105tw
            // product with style 14, after the blocks above have already moved bands.
            if (instrument.Definition.AudiologyInstrumentConfig.StyleID == 14)
            {
                double limitNumberToTryToReachPreventDistortion;
                // Thin-tube plumbing uses a 5000 Hz limit of 14 and anything else 18. The 6000 Hz
                // cap below is 10 in both cases.
                if (instrument.Model.AcousticPlumbingItem.IsThinTube)
                {
                    limitNumberToTryToReachPreventDistortion = 14;
                }
                else
                {
                    limitNumberToTryToReachPreventDistortion = 18;
                }

                if (bestFittingInRealEar)
                {
                    instrument.Model.SetCouplerWithOutEvents(Coupler.RealEarCanal);
                }
                /**************************
                 * Start of the 5K point
                 **************************/
                Band bandForTargetTwo = null;

                if (instrument.Memories[memoryIndex].Bands.Count == 12)
                {
                    bandForTargetTwo = instrument.Memories[memoryIndex].Bands[10];
                }
                else if (instrument.Memories[memoryIndex].Bands.Count == 10)
                {
                    bandForTargetTwo = instrument.Memories[memoryIndex].Bands[8];
                }

                //only do this if the band is found
                if (bandForTargetTwo != null)
                {
                    //first point that will be effected on the acoustics
                    Curve targetOne = new Curve(new int[] { STARTING_ROLL_OFF_FREQ });
                    //get the total response
                    instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, targetOne);
                    FineTuneGainLimitsPreventDistortionLowerOnePoint(instrument, memoryIndex, bandForTargetTwo, targetOne, STARTING_ROLL_OFF_FREQ, limitNumberToTryToReachPreventDistortion);
                }
                //Start of the 6K Point
                Band bandForTargetThree = null;

                if (instrument.Memories[memoryIndex].Bands.Count == 12)
                {
                    // The logic here is that if the 250 to 750 band has a HW count of 12 then its is a 3 band
                    // and Band 12 4750 - 5750 is static to provided a specific step up above 4750 on some products.
                    // Therefore this adjustment needs to be set one band lower as this is the last dynamic band for
                    // a 3 band 12 HW Count fitting.
                    bandForTargetThree = instrument.Memories[memoryIndex].Bands[11];
                }
                else if (instrument.Memories[memoryIndex].Bands.Count == 10)
                {
                    bandForTargetThree = instrument.Memories[memoryIndex].Bands[9];
                }
                else if (instrument.Memories[memoryIndex].Bands.Count == 8)
                {
                    bandForTargetThree = instrument.Memories[memoryIndex].Bands[7];
                }

                if (bandForTargetThree != null)
                {
                    Curve targetThree = new Curve(new int[] { LAST_BAND_CENTER_FREQUENCY });
                    instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, targetThree);
                    // The same band choice as the RIC block, with a single limit for the 6000 Hz
                    // point.
                    FineTuneGainLimitsPreventDistortionLowerOnePoint(instrument, memoryIndex, bandForTargetThree, targetThree, LAST_BAND_CENTER_FREQUENCY, 10);
                }

                if (bestFittingInRealEar)
                {
                    instrument.Model.SetCouplerWithOutEvents(Coupler.TwoCC);
                }
            }
        }

        /// <summary>
        /// Raises bandToMove one position at a time until gainCurve[frequency] is at or below
        /// gainLimit. The curve must already hold the current gain on entry, because the first test
        /// runs before any model call; after each step the gain is re-read at input level 50. For
        /// example, readings of 18, 16.5 and 14.8 against a limit of 15 stop at 14.8. A step that
        /// returns the same reading ends the loop, leaving the gain over the limit.
        /// </summary>
        private static void FineTuneGainLimitsPreventDistortionLowerOnePoint(Instrument.IAudiologyInstrument instrument, int memoryIndex, Instrument.Band bandToMove, Curve gainCurve, int frequency, double gainLimit)
        {
            while (gainCurve[frequency] > gainLimit)
            {
                double startCurveTest = gainCurve[frequency];
                // Take a referance before changing the position
                IAdjustment gainAdjustmentForBand = bandToMove.Adjustment;
                gainAdjustmentForBand.Position++;
                instrument.Model.GetAcousticGain(memoryIndex, ModelConsumerType.BestFit, 50, gainCurve);
                if (startCurveTest == gainCurve[frequency])
                {
                    //break because we are maxed out no more gain to remove
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the high-resolution curve's keys that fall in the closed range, in the order the
        /// curve enumerates them. Both edges are included, so two bands sharing an edge frequency
        /// each get that key. A range that contains no key returns an empty array, and the capacity
        /// of 30 is only a starting size.
        /// </summary>
        private static int[] GetKeysInFrequencyRange(Zenrovio.Hia.Audiology.Instrument.Model model, int lowFrequency, int highFrequency)
        {
            Curve highResCurve = model.GetHighResolutionCurve();
            List<int> frequencies = new List<int>(30);
            foreach (int frequency in highResCurve.Keys)
            {
                if ((frequency >= lowFrequency) && (frequency <= highFrequency))
                {
                    frequencies.Add(frequency);
                }
            }

            return frequencies.ToArray();
        }

        /// <summary>
        /// Returns the maximum average-input response over the range's high-resolution keys. Gain
        /// is read only when neither open ear nor measured RECD applies. Unlike GetResponseCurve,
        /// the input stimulus plays no part in that choice.
        /// </summary>
        private double MaxPointValueForBandFrequenciesOnAverageReponseCurve(int lowFrequency, int highFrequency,
                                                                            Zenrovio.Hia.Audiology.Instrument.Model model,
                                                                            int memory, bool openEar)
        {
            Curve curve = new Curve(GetKeysInFrequencyRange(model, lowFrequency, highFrequency));
            if (!openEar && !m_usingMeasuredRecd)
            {
                model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                      model.AverageInputLevel, curve);
            }
            else
            {
                model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                        model.AverageInputLevel, curve);
            }

            return curve.GetMaxValue();
        }

        /// <summary>
        /// Uses the same range and level as the max helper but returns every point as an array in
        /// key order, so index 0 is the range's first key. Here the gain branch also requires the
        /// FlatSpeechTwoCC stimulus.
        /// </summary>
        private double[] GetResponseInFrequencyRange(int lowFrequency, int highFrequency,
                                                                            Zenrovio.Hia.Audiology.Instrument.Model model,
                                                                            int memory, bool openEar)
        {
            Curve curve = new Curve(GetKeysInFrequencyRange(model, lowFrequency, highFrequency));
            if (!openEar && !m_usingMeasuredRecd && model.InputStimulus == InputStimulus.FlatSpeechTwoCC)
            {
                model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                      model.AverageInputLevel, curve);
            }
            else
            {
                model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                        model.AverageInputLevel, curve);
            }
            double[] returnValues = new double[curve.Count];
            for (int iIndex = 0; iIndex < returnValues.Length; iIndex++)
            {
                returnValues[iIndex] = curve.GetByIndex(iIndex);
            }
            return returnValues;
        }

        /// <summary>
        /// Flattens the top of the response, starting from the first band displayed at 5000 Hz. The
        /// reference is the maximum average-level response of the band just below it, so that band
        /// must exist. Each band from there to the last is raised until its own maximum is no
        /// higher than the reference or it reaches its top. Its resulting maximum then becomes the
        /// reference for the next band. Only the first matching band starts this; with no band at
        /// 5000 Hz nothing changes.
        /// </summary>
        protected virtual void CheckForThe5KSpikeAndRollItOff(
            Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, int memory, bool openEar)
        {
            IMemory currentMemory = instrument.Memories[memory];
            int numBands = currentMemory.Bands.Count;
            for (int bandIndex = 0; bandIndex < numBands; bandIndex++)
            {
                if (currentMemory.Bands[bandIndex].DisplayFrequency == STARTING_ROLL_OFF_FREQ)
                {
                    Band previousBand = currentMemory.Bands[bandIndex - 1];

                    //read the max value of previous band.
                    double maxValueOfLowerBandOnAverageResponseCurve = MaxPointValueForBandFrequenciesOnAverageReponseCurve(previousBand.LowFrequency, previousBand.HighFrequency,
                        instrument.Model, memory, openEar);

                    // Visits the 5000 Hz band and every band above it, in index order.
                    for (int LaterBandIndex = bandIndex; LaterBandIndex < numBands; LaterBandIndex++)
                    {
                        Band backNeckedBands = currentMemory.Bands[LaterBandIndex];
                        int lowFrequency = backNeckedBands.LowFrequency;
                        int highFrequency = backNeckedBands.HighFrequency;
                        int bandDisplayFrequency = backNeckedBands.DisplayFrequency;
                        if (highFrequency > MAX_BAND_FREQUENCY)
                            highFrequency = MAX_BAND_FREQUENCY;

                        double maxValueOfLaterCompressedBandOnAverageReponseCurve = MaxPointValueForBandFrequenciesOnAverageReponseCurve(lowFrequency, highFrequency,
                            instrument.Model, memory, openEar);

                        // The last taper index for this band; both the search and the flattening
                        // loop stop when Position equals it.
                        int topPositionOfArray = backNeckedBands.Adjustment.Taper.Count-1;
                        
                        // Each step is measured before the top check, so a band that reaches its
                        // top ends the loop even if its maximum is still above the reference.
                        while (maxValueOfLaterCompressedBandOnAverageReponseCurve > maxValueOfLowerBandOnAverageResponseCurve)
                        {
                            backNeckedBands.Adjustment.Position++;
                            maxValueOfLaterCompressedBandOnAverageReponseCurve = MaxPointValueForBandFrequenciesOnAverageReponseCurve(lowFrequency, highFrequency,
                                                                                                                                     instrument.Model, memory, openEar);
                            if (backNeckedBands.Adjustment.Position == topPositionOfArray)
                            {
                                break;
                            }
                        }

                        // The next band is judged against what this band reached, not against the
                        // original reference, even when this band stopped at its top above it.
                        maxValueOfLowerBandOnAverageResponseCurve = maxValueOfLaterCompressedBandOnAverageReponseCurve;
                        #region This next bit is for issue 7843

                        // Bands displayed at 5000 or 6000 Hz get a second pass that looks at the
                        // shape inside the band rather than its maximum.
                        if (bandDisplayFrequency == LAST_BAND_CENTER_FREQUENCY || bandDisplayFrequency == STARTING_ROLL_OFF_FREQ)
                        {
                            double[] curve = GetResponseInFrequencyRange(lowFrequency, highFrequency,
                                instrument.Model, memory, openEar);

                            bool doItAgain = false;
                            do // This is a slow loop so i could not find a better way then a do loop.
                            {
                                for (int i = 0; i < curve.Length; i++)
                                {
                                    // A point higher than the band's first point counts as a rise.
                                    // On the first rise found, every band above this one moves up
                                    // one position, then this band does, and the scan stops so the
                                    // response can be re-read.
                                    if (curve[0] < curve[i])
                                    {
                                        //Move all bands up
                                        for (int MakeBandSmallAgainIndex = LaterBandIndex + 1;
                                             MakeBandSmallAgainIndex < numBands;
                                             MakeBandSmallAgainIndex++)
                                        {
                                            currentMemory.Bands[MakeBandSmallAgainIndex].Adjustment.Position++;
                                        }
                                        //Stop making this band smaller
                                        backNeckedBands.Adjustment.Position++;

                                        doItAgain = true;
                                        break;
                                    }
                                }
                                // No rise in this scan means the band does not climb above its
                                // first point, so the pass ends.
                                if (!doItAgain)
                                {
                                    break;
                                }
                                curve = GetResponseInFrequencyRange(lowFrequency, highFrequency,
                                    instrument.Model, memory, openEar);
                                doItAgain = false;
                            } while (backNeckedBands.Adjustment.Position != topPositionOfArray);
                        }
                        #endregion
                    }

                    // Returns after the first 5000 Hz band; every higher band was handled inside
                    // the loop above.
                    return;
                }
            }
        }

        /// <summary>
        /// Hill-climbs one channel's GLoud against the loud target at the loud input level. Scoring
        /// uses the channel's range widened by 500 Hz on each side, so a 1000-2000 Hz channel is
        /// scored on keys from 500 to 2500. One step up is tried first. If the error, rounded to
        /// three decimals, is no worse, GLoud keeps rising while the unrounded error falls, then
        /// settles one below the first step that did not help. Each contained band is then searched
        /// as well. If the first step made things worse, it is undone.
        /// </summary>
        private void FineTuneChannelForTargetMatching(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, HIAChannel channel, int memory, Curve testAverageTargetCurve, Curve testLoudTargetCurve, bool openEar)
        {
            int lowFrequency = 0;
            int highFrequency = 0;

            lowFrequency = channel.LowFrequency - 500;
            highFrequency = channel.HighFrequency + 500;

            IAdjustment adjust = channel.Adjustments[CommonAdjustmentFunctions.ADJ_GLoud];

            // Both start as NaN until CalculateRMSError fills them by ref. best holds the error at
            // the last accepted position and test the error at the candidate position.
            double best = Double.NaN;
            double test = Double.NaN;

            double averageInputLevel = instrument.Model.AverageInputLevel;
            double loudInputLevel = instrument.Model.LoudInputLevel;

            int[] frequencies = GetKeysInFrequencyRange(instrument.Model, lowFrequency, highFrequency);
            Curve audiologyTestCurve = new Curve(frequencies);

            GetResponseCurve(instrument, memory, loudInputLevel, audiologyTestCurve, openEar);
            TargetMatchService.CalculateRMSError(audiologyTestCurve, testLoudTargetCurve, ref test);

            // Try moving the UI point one position up and keep going while the RMS error gets smaller.
            adjust.Position++;
            GetResponseCurve(instrument, memory, loudInputLevel, audiologyTestCurve, openEar);
            TargetMatchService.CalculateRMSError(audiologyTestCurve, testLoudTargetCurve, ref best);

            // This comparison is rounded, so a tie to three decimals counts as no worse and still
            // starts the climb.
            if (Math.Round(best, 3, MidpointRounding.AwayFromZero) <= Math.Round(test, 3, MidpointRounding.AwayFromZero))
            {
                Curve displayCurve = new Curve(frequencies);
                while (true)
                {
                    adjust.Position++;
                    GetResponseCurve(instrument, memory, loudInputLevel, audiologyTestCurve, openEar);
                    TargetMatchService.CalculateRMSError(audiologyTestCurve, testLoudTargetCurve, ref test);

                    // Stop and cleanup when the slope gets worse.
                    if (test >= best)
                    {
                        adjust.Position--;   // This is the position that is better.

                        // Adjust the bands all up as far as they can go while keeping within
                        // the RMS limit.
                        HIABandAdjustment[] tweak = channel.GetContainedBands();
                        // Each contained band in turn is lowered in position one step at a time,
                        // scored on the sum of the average and loud errors. The first step that
                        // does not lower that sum is undone, and the next band starts from the
                        // resulting state.
                        foreach (HIABandAdjustment tweakBand in tweak)
                        {
                            double acceptableRMS = Double.NaN;
                            double bestRMS = Double.NaN;

                            // The average curve is scored on the same widened keys as the loud
                            // curve, and displayCurve is reused for every step.
                            GetResponseCurve(instrument, memory, averageInputLevel, displayCurve, openEar);
                            TargetMatchService.CalculateRMSError(displayCurve, testAverageTargetCurve, ref acceptableRMS);
                            GetResponseCurve(instrument, memory, loudInputLevel, audiologyTestCurve, openEar);
                            TargetMatchService.CalculateRMSError(audiologyTestCurve, testLoudTargetCurve, ref bestRMS);

                            // Check them both combined because otherwise one may get moved up right
                            // at the expense of the other, which we thought we had just done.
                            double bestCombinedRMS = acceptableRMS + bestRMS;

                            while (true)
                            {
                                tweakBand.Position--;
                                GetResponseCurve(instrument, memory, averageInputLevel, displayCurve, openEar);
                                double averageTestValue = Double.NaN;
                                TargetMatchService.CalculateRMSError(displayCurve, testAverageTargetCurve, ref averageTestValue);
                                GetResponseCurve(instrument, memory, loudInputLevel, audiologyTestCurve, openEar);
                                double loudTestValue = Double.NaN;
                                TargetMatchService.CalculateRMSError(audiologyTestCurve, testLoudTargetCurve, ref loudTestValue);

                                double combinedRMSValues = averageTestValue + loudTestValue;
                                if (bestCombinedRMS <= combinedRMSValues)
                                {
                                    tweakBand.Position++;
                                    break;
                                }

                                bestCombinedRMS = combinedRMSValues;
                            }
                        }
                        // This is the only exit from the while loop, reached once the band search
                        // has finished.
                        return;
                    }
                    // Accepts the step: its error becomes the value the next step must beat.
                    best = test;
                }
            }
            else
            {
                // Moving up does not help, so put the UI point back.
                adjust.Position--;
            }

        }

        /// <summary>
        /// Find the correct RMS value between the target selected and the input level provided.
        /// </summary>
        /// <param name="inst"></param>
        /// <param name="responseCurve"></param>
        /// <param name="targetCurve"></param>
        /// <param name="inputLevel"></param>
        /// <param name="memory"></param>
        /// <param name="openEar"></param>
        /// <returns></returns>
        private double GetRMSValue(IAudiologyInstrument inst, Curve responseCurve, Curve targetCurve, double inputLevel, int memory, bool openEar)
        {
            // Fills responseCurve in place with gain or output at inputLevel and returns its RMS
            // error against targetCurve, so the caller's curve is overwritten on every call. Gain
            // is read only when neither open ear nor measured RECD applies; the input stimulus is
            // not checked.
            double rmsReturnValue = Double.NaN;
            if (!openEar && !m_usingMeasuredRecd)
            {
                inst.Model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                        inputLevel, responseCurve);
            }
            else
            {
                inst.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                        inputLevel, responseCurve);
            }
            TargetMatchService.CalculateRMSError(responseCurve, targetCurve, ref rmsReturnValue);
            return rmsReturnValue;
        }

        /// <summary>
        /// Adjusting all bands as best you can. When the RMS value stops getting better. Move bands one increment and run the RMS
        /// Values again. If it is better again keep going. If not stop.
        /// 
        /// Do this for all tapers in all bands. 
        /// </summary>
        private void AdjustBandsForThisChannel(int memory, IAudiologyInstrument instrument, HIAChannel channel, Curve testSoftRepsonseCurve, Curve testAverageResponseCurve, Curve testLoudRepsonseCurve, Curve testSoftTargetCurve, Curve testAverageTargetCurve, Curve testLoudTargetCurve, double softInputLevel, double averageIntputLevel, double loudIntputLevel, bool moveBandsUp, bool openEar)
        {
            //Correct the band adjustments
            HIABandAdjustment[] tweak = channel.GetContainedBands();
            //Don't bother fiddling with the band if it doesn't contain anything
            int tweakHitTop = Int32.MinValue;
            // tweakHitTop is taken from the first contained band's taper and used as the top for
            // every band of the channel. With no contained bands it stays Int32.MinValue and the
            // loop below does not run.
            if (tweak.Length != 0)
            {
                tweakHitTop = ((List<double>)tweak[0].Taper).Count - 1;
            }

            // Do not do this on 55r products that are an open ear because they have to retain
            // the OpenEar limiting gains. Also do not change bands lower than 1000Hz as this has a higher priority.
            foreach (HIABandAdjustment tweakBand in tweak)
            {
                // Reaching a band below 1000 Hz in this case ends the whole loop, so that band and
                // every band after it in GetContainedBands order are left unchanged.
                if (instrument.Model.OpenEar && instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain <= RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC && tweakBand.Frequency < 1000)
                {
                    break;
                }

                double acceptableSoftRMS = Double.NaN;

                // For open ear sometimes the average curve is convex. So this improves the convex curve
                // currently what we want is a straight line.
                double acceptableRMS = Double.NaN;

                double acceptableLoudRMS = Double.NaN;
                // The three errors at the current position are summed into the score each step
                // must beat. Each call refills its own response curve.
                acceptableSoftRMS = GetRMSValue(instrument, testSoftRepsonseCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                acceptableRMS = GetRMSValue(instrument, testAverageResponseCurve, testAverageTargetCurve, averageIntputLevel, memory, openEar);
                acceptableLoudRMS = GetRMSValue(instrument, testLoudRepsonseCurve, testLoudTargetCurve, loudIntputLevel, memory, openEar);

                // Check them both combined because otherwise one may get moved up right
                // at the expense of the other, which we thought we had just done.
                double bestCombinedRMS = acceptableRMS + acceptableLoudRMS + acceptableSoftRMS;

                // With moveBandsUp set, Position steps toward 0 and stops there; otherwise it
                // steps toward tweakHitTop. The bound is tested before each step.
                while (true)
                {
                    // Move bands up or down.
                    if (moveBandsUp)
                    {
                        if (tweakBand.Position == 0)
                        {
                            break;
                        }
                        tweakBand.Position--;
                    }
                    else
                    {
                        if (tweakBand.Position > tweakHitTop)
                        {
                            break;
                        }
                        tweakBand.Position++;
                    }

                    double softTestValue = GetRMSValue(instrument, testSoftRepsonseCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                    double averageTestValue = GetRMSValue(instrument, testAverageResponseCurve, testAverageTargetCurve, averageIntputLevel, memory, openEar);
                    double testValue = GetRMSValue(instrument, testLoudRepsonseCurve, testLoudTargetCurve, loudIntputLevel, memory, openEar);
                    double combinedRMSValues = softTestValue + averageTestValue + testValue;

                    // Round the numbers first to compare them correctly.
                    if (Math.Round(bestCombinedRMS, 2, MidpointRounding.AwayFromZero) <= Math.Round(combinedRMSValues, 2, MidpointRounding.AwayFromZero))
                    {
                        // The rounded combined error did not improve. The last step is undone,
                        // guarded by the same bound, and this band is finished. Otherwise the new
                        // score becomes the one to beat and the band steps again.
                        if (moveBandsUp)
                        {
                            if (tweakBand.Position > tweakHitTop)
                            {
                                break;
                            }
                            tweakBand.Position++;
                            break;
                        }
                        else
                        {
                            if (tweakBand.Position == 0)
                            {
                                break;
                            }
                            tweakBand.Position--;
                            break;
                        }
                    }

                    // The accepted score; only a strictly lower rounded sum lets the next step
                    // stand.
                    bestCombinedRMS = combinedRMSValues;
                }
            }
        }

        /// <summary>
        /// Check the results of the Loud curve and then, for open ear or measured RECD fittings, the Soft curve
        /// and move the channel adjustments towards the targets.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="channel"></param>
        /// <param name="memory"></param>
        /// <param name="testSoftTargetCurve"></param>
        /// <param name="testAverageTargetCurve"></param>
        /// <param name="testLoudTargetCurve"></param>
        /// <param name="openEar"></param>
        private void FineTuneChannelForTargetMatchingBothWays(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, HIAChannel channel, int memory, Curve testSoftTargetCurve, Curve testAverageTargetCurve, Curve testLoudTargetCurve, bool openEar)
        {
            // A two-way search on one channel, scored over the channel's own range with no
            // widening. GLoud goes first. One step up is tried; if the loud error is no worse,
            // GLoud keeps climbing, otherwise it goes to one below its start and climbs down while
            // the error improves. If GLoud is already at its top, it steps down instead under the
            // ACCEPTABLE_DIFFERENCE rule. For open-ear or measured-RECD fittings, GSoft then gets
            // the same search against the soft target, and an accepted search ends with
            // AdjustBandsForThisChannel.
            int lowFrequency = channel.LowFrequency;
            int highFrequency = channel.HighFrequency;

            // The adjustment is looked up by the literal name "GLoud", not through the
            // CommonAdjustmentFunctions constant used elsewhere.
            IAdjustment adjust = channel.Adjustments["GLoud"];

            double bestRmsForOnePointUp = Double.NaN;
            double bestRmsForOnePointUpTest = Double.NaN;

            double softInputLevel = instrument.Model.SoftInputLevel;
            double averageInputLevel = instrument.Model.AverageInputLevel;
            double loudInputLevel = instrument.Model.LoudInputLevel;

            int[] frequencies = GetKeysInFrequencyRange(instrument.Model, lowFrequency, highFrequency);
            Curve softCurve = new Curve(frequencies);
            Curve averageCurve = new Curve(frequencies);
            Curve loudCurve = new Curve(frequencies);

            // Get a baseline from the current Response vs the loudTargetCurve info test value
            bestRmsForOnePointUpTest = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);

            // startingPosition is compared after each move to detect a step the adjustment
            // refused. originalTopPosition is the last taper index.
            int startingPosition = adjust.Position;
            int originalTopPosition = adjust.Taper.Count - 1;

            adjust.Position++;
            if (adjust.Position > startingPosition)
            {
                // Gets the RMS for the limited gain at 90dB inputlevel
                bestRmsForOnePointUp = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);
                // Both values are rounded to two decimals, so a tie counts as an improvement.
                if (Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero) <= Math.Round(bestRmsForOnePointUpTest, 2, MidpointRounding.AwayFromZero))
                {
                    while (true)
                    {
                        startingPosition = adjust.Position;
                        adjust.Position++;

                        // Stop when the top is reached.
                        if (startingPosition == adjust.Position || adjust.Position >= originalTopPosition)
                        {
                            break;
                        }

                        // Reaching the top ends the climb without scoring that position and
                        // without searching the bands.
                        bestRmsForOnePointUpTest = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);

                        //Round the numbers first to compare them correctly.
                        if (Math.Round(bestRmsForOnePointUpTest, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                        {
                            adjust.Position--;   // This is the position that is better.
                            // After an upward GLoud search, the bands are searched toward position
                            // 0.
                            AdjustBandsForThisChannel(memory, instrument, channel, softCurve, averageCurve, loudCurve, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, true, openEar);
                            break;
                        }
                        bestRmsForOnePointUp = bestRmsForOnePointUpTest;
                    }
                }
                else
                {
                    // The step up was worse. The starting error becomes the value to beat, and
                    // GLoud goes two below its current position, which is one below where it
                    // started.
                    bestRmsForOnePointUp = bestRmsForOnePointUpTest;
                    int position = adjust.Position;
                    adjust.Position = position-2;
                    // Continues only if the adjustment actually accepted that position; otherwise
                    // nothing more happens to GLoud in this branch.
                    if ((position-2) == adjust.Position)
                    {
                        bestRmsForOnePointUpTest = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);
                        //Round the numbers first to compare them correctly.
                        if (Math.Round(bestRmsForOnePointUpTest, 2, MidpointRounding.AwayFromZero) < Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                        {
                            while (true)
                            {
                                startingPosition = adjust.Position;
                                adjust.Position--;

                                // Stop when the bottom is reached.
                                if (startingPosition == adjust.Position)
                                {
                                    break;
                                }

                                bestRmsForOnePointUpTest = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);

                                //Round the numbers first to compare them correctly.
                                if (Math.Round(bestRmsForOnePointUpTest, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                                {
                                    adjust.Position++;   // This is the position that is better.
                                    // After a downward GLoud search, the bands are searched away
                                    // from position 0.
                                    AdjustBandsForThisChannel(memory, instrument, channel, softCurve, averageCurve, loudCurve, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, false, openEar);
                                    break;
                                }
                                bestRmsForOnePointUp = bestRmsForOnePointUpTest;
                            }
                        }
                        else
                        {
                            // The position below was no better, so GLoud returns to its starting
                            // position.
                            adjust.Position++;
                        }
                    }
                }
            }
            else
            {
                // GLoud could not go up, so it is at its top and the search runs downward.
                startingPosition = adjust.Position;
                // Take a reference before changing the position
                IAdjustment gainAdjustmentForChannel = adjust;
                gainAdjustmentForChannel.Position--;
                if (adjust.Position < startingPosition)
                {
                    bestRmsForOnePointUp = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);
                    // The first step down is kept unless it raises the error by 0.1 or more. If it
                    // is not kept, no step back follows, so GLoud stays one below its top.
                    if (bestRmsForOnePointUpTest - bestRmsForOnePointUp > ACCEPTABLE_DIFFERENCE)
                    {
                        while (true)
                        {
                            startingPosition = adjust.Position;
                            // Take a reference before changing the position
                            IAdjustment gainAdjustmentIndifferentDirection = adjust;
                            gainAdjustmentIndifferentDirection.Position--;
                            // Stop when the bottom is reached.
                            if (startingPosition == adjust.Position)
                            {
                                break;
                            }
                            bestRmsForOnePointUpTest = GetRMSValue(instrument, loudCurve, testLoudTargetCurve, loudInputLevel, memory, openEar);
                            // Each further step must lower the error by at least 0.1 for the
                            // search to continue. Otherwise that step is undone and the bands are
                            // searched.
                            if (bestRmsForOnePointUpTest - bestRmsForOnePointUp > ACCEPTABLE_DIFFERENCE)
                            {
                                // Take a reference before changing the position
                                gainAdjustmentIndifferentDirection = adjust;
                                gainAdjustmentIndifferentDirection.Position++;
                                AdjustBandsForThisChannel(memory, instrument, channel, softCurve, averageCurve, loudCurve, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, true, openEar);
                                break;
                            }

                            bestRmsForOnePointUp = bestRmsForOnePointUpTest;
                        }
                    }
                }
            }

            // This test uses the model's open-ear flag, not the openEar argument.
            if (instrument.Model.OpenEar || m_usingMeasuredRecd)
            {
                //now adjust the soft to match

                IAdjustment adjustSoft = channel.Adjustments["GSoft"];
                // Baseline soft error at the soft input level; every GetRMSValue call refills
                // softCurve.
                double bestRmsForOnePointUpSoft = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                double basetest = double.NaN;

                startingPosition = adjustSoft.Position;
                originalTopPosition = adjustSoft.Taper.Count - 1;
                
                // Take a reference before changing the position
                IAdjustment gainAdjustmentForSoft = adjustSoft;
                gainAdjustmentForSoft.Position++;

                if (adjustSoft.Position > startingPosition)
                {
                    basetest = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                    if (Math.Round(basetest, 2, MidpointRounding.AwayFromZero) <= Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero))
                    {
                        while (true)
                        {
                            startingPosition = adjustSoft.Position;
                            adjustSoft.Position++;

                            // Stop when the top is reached.
                            if (startingPosition == adjustSoft.Position || adjustSoft.Position >= originalTopPosition)
                            {
                                break;
                            }

                            bestRmsForOnePointUpSoft = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                            if (Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero) >= Math.Round(basetest, 2, MidpointRounding.AwayFromZero))
                            {
                                adjustSoft.Position--;   // Put it back a position, This point is better.
                                AdjustBandsForThisChannel(memory, instrument, channel, softCurve, averageCurve, loudCurve, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, true, openEar);
                                // Returns from the method; the GLoud and band work above is
                                // already complete.
                                return;
                            }

                            basetest = bestRmsForOnePointUpSoft;
                        }
                    }
                    else
                    {
                        basetest = bestRmsForOnePointUpSoft;
                        int position = adjustSoft.Position;
                        // As in the GLoud branch, two below the current position is one below the
                        // start.
                        adjustSoft.Position = position-2;
                        if ((position - 2) == adjustSoft.Position)
                        {
                            bestRmsForOnePointUpSoft = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                            if (Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero) < Math.Round(basetest, 2, MidpointRounding.AwayFromZero))
                            {
                                while (true)
                                {
                                    startingPosition = adjustSoft.Position;
                                    adjustSoft.Position--;

                                    // Stop when the bottom is reached.
                                    if (startingPosition == adjustSoft.Position)
                                    {
                                        break;
                                    }

                                    bestRmsForOnePointUpSoft = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                                    if (Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero) >= Math.Round(basetest, 2, MidpointRounding.AwayFromZero))
                                    {
                                        adjustSoft.Position++;   // This is the position that is better.
                                        AdjustBandsForThisChannel(memory, instrument, channel, softCurve, averageCurve, loudCurve, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, false, openEar);
                                        return;
                                    }

                                    basetest = bestRmsForOnePointUpSoft;
                                }
                            }
                            else
                            {
                                //set back to previous position
                                // Take a reference before changing the position
                                IAdjustment gainAdjustmentChannelSmall = adjustSoft;
                                // The position below was no better, so GSoft returns to its start.
                                gainAdjustmentChannelSmall.Position++;
                            }
                        }
                    }
                }
                else
                {
                    startingPosition = adjustSoft.Position;
                    // Take a reference before changing the position
                    IAdjustment gainAdjustmentChannelBig = adjustSoft;
                    gainAdjustmentChannelBig.Position--;
                    if (adjustSoft.Position < startingPosition)
                    {
                        basetest = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                        // The same 0.1 rule as the downward GLoud search.
                        if (bestRmsForOnePointUpSoft - basetest > ACCEPTABLE_DIFFERENCE)
                        {
                            while (true)
                            {
                                startingPosition = adjustSoft.Position;

                                // Take a reference before changing the position
                                gainAdjustmentChannelBig = adjustSoft;
                                gainAdjustmentChannelBig.Position--;

                                // Stop when the bottom is reached.
                                if (startingPosition == adjustSoft.Position)
                                {
                                    break;
                                }

                                bestRmsForOnePointUpSoft = GetRMSValue(instrument, softCurve, testSoftTargetCurve, softInputLevel, memory, openEar);
                                if (bestRmsForOnePointUpSoft - basetest > ACCEPTABLE_DIFFERENCE)
                                {
                                    // Take a reference before changing the position
                                    gainAdjustmentChannelBig = adjustSoft;
                                    gainAdjustmentChannelBig.Position++;
                                    // This call passes the soft curve, soft target and soft level
                                    // in the loud slots, so the band score sums the soft error
                                    // twice with the average error.
                                    AdjustBandsForThisChannel(memory, instrument, channel, softCurve, averageCurve, softCurve, testSoftTargetCurve, testAverageTargetCurve, testSoftTargetCurve, softInputLevel, averageInputLevel, softInputLevel, true, openEar);
                                    return;
                                }

                                basetest = bestRmsForOnePointUpSoft;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check the results of the GSoft curve at 50 and compare to the goal.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="channel"></param>
        /// <param name="memory"></param>
        /// <param name="testSoftTargetCurve"></param>
        /// <param name="testAverageTargetCurve"></param>
        /// <param name="testLoudTargetCurve"></param>
        /// <param name="openEar"></param>
        private void FineTuneSoftChannelsForTargetMatching(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, HIAChannel channel, int memory, Curve testSoftTargetCurve, Curve testAverageTargetCurve, Curve testLoudTargetCurve, bool openEar)
        {
            // The GSoft half of the two-way search, run on its own. It does nothing unless the
            // model is open ear or a measured RECD is in use. In that case GSoft is tried one step
            // up and climbs while the soft error improves, or otherwise moves below its start and
            // climbs down. An accepted search ends with AdjustBandsForThisChannel. curveTenFive,
            // curveSeventyOne and curveNinetyNine are the soft, average and loud response buffers,
            // all on the channel's own keys.
            int lowFrequency = channel.LowFrequency;
            int highFrequency = channel.HighFrequency;

            double softInputLevel = instrument.Model.SoftInputLevel;
            double averageInputLevel = instrument.Model.AverageInputLevel;
            double loudInputLevel = instrument.Model.LoudInputLevel;

            int[] frequencies = GetKeysInFrequencyRange(instrument.Model, lowFrequency, highFrequency);
            Curve curveTenFive = new Curve(frequencies);
            Curve curveSeventyOne = new Curve(frequencies);
            Curve curveNinetyNine = new Curve(frequencies);

            if (instrument.Model.OpenEar || m_usingMeasuredRecd)
            {
                //now adjust the soft to match

                IAdjustment gSoft = channel.Adjustments["GSoft"];
                double bestRmsForOnePointUpSoft = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                double basetest = System.Double.NaN;

                int startingPosition = gSoft.Position;
                int originalTopPosition = gSoft.Taper.Count - 1;

                
                // Take a reference before changing the position
                IAdjustment gainAdjustmentChannel = gSoft;
                // Follows the same step-and-check pattern as the GSoft part of the two-way method.
                gainAdjustmentChannel.Position++;

                if (gSoft.Position > startingPosition)
                {

                    basetest = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                    if (Math.Round(basetest, 2, MidpointRounding.AwayFromZero) <= Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero))
                    {
                        while (true)
                        {
                            startingPosition = gSoft.Position;
                            // Take a reference before changing the position
                            IAdjustment CurveTenFiveAdjusterForMove = gSoft;
                            CurveTenFiveAdjusterForMove.Position++;

                            // Stop when the top is reached.
                            if (startingPosition == gSoft.Position || gSoft.Position >= originalTopPosition)
                            {
                                break;
                            }

                            bestRmsForOnePointUpSoft = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                            if (Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero) >= Math.Round(basetest, 2, MidpointRounding.AwayFromZero))
                            {
                                // Take a reference before changing the position
                                IAdjustment CurveTenFiveAdjusterForReducedMovement = gSoft;
                                CurveTenFiveAdjusterForReducedMovement.Position--;   // This is the position that is better.
                                AdjustBandsForThisChannel(memory, instrument, channel, curveTenFive, curveSeventyOne, curveNinetyNine, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, true, openEar);
                                break;
                            }

                            basetest = bestRmsForOnePointUpSoft;
                        }
                    }
                    else
                    {
                        basetest = bestRmsForOnePointUpSoft;
                        int tempPosition = gSoft.Position;
                        gSoft.Position = tempPosition - 2;
                        if (tempPosition - 2 == gSoft.Position)
                        {
                            bestRmsForOnePointUpSoft = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                            if (Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero) < Math.Round(basetest, 2, MidpointRounding.AwayFromZero))
                            {
                                while (true)
                                {
                                    startingPosition = gSoft.Position;
                                    // Take a reference before changing the position
                                    IAdjustment CurveTenFiveAdjusterForMoveDown = gSoft;
                                    CurveTenFiveAdjusterForMoveDown.Position--;

                                    // Stop when the bottom is reached.
                                    if (startingPosition == gSoft.Position)
                                    {
                                        break;
                                    }

                                    bestRmsForOnePointUpSoft = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                                    if (Math.Round(bestRmsForOnePointUpSoft, 2, MidpointRounding.AwayFromZero) >= Math.Round(basetest, 2, MidpointRounding.AwayFromZero))
                                    {
                                        // Take a reference before changing the position
                                        IAdjustment CurveTenFiveAdjusterForNormalisedMovement = gSoft;
                                        CurveTenFiveAdjusterForNormalisedMovement.Position++;   // This is the position that is better.
                                        AdjustBandsForThisChannel(memory, instrument, channel, curveTenFive, curveSeventyOne, curveNinetyNine, testSoftTargetCurve, testAverageTargetCurve, testLoudTargetCurve, softInputLevel, averageInputLevel, loudInputLevel, false, openEar);
                                        return;
                                    }

                                    basetest = bestRmsForOnePointUpSoft;
                                }
                            }
                            else
                            {
                                // Take a reference before changing the position
                                IAdjustment CurveTenFiveAdjusterForMoveBackToPrevious = gSoft;
                                CurveTenFiveAdjusterForMoveBackToPrevious.Position++;
                            }
                        }
                    }
                }
                else
                {
                    startingPosition = gSoft.Position;
                    // Take a reference before changing the position
                    IAdjustment CurveTenFiveSmallAdjusterForMove = gSoft;
                    CurveTenFiveSmallAdjusterForMove.Position--;
                    if (gSoft.Position < startingPosition)
                    {
                        basetest = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                        if (bestRmsForOnePointUpSoft - basetest > ACCEPTABLE_DIFFERENCE)
                        {
                            while (true)
                            {
                                startingPosition = gSoft.Position;
                                // Take a reference before changing the position
                                CurveTenFiveSmallAdjusterForMove = gSoft;
                                CurveTenFiveSmallAdjusterForMove.Position--;

                                // Stop when the bottom is reached.
                                if (startingPosition == gSoft.Position)
                                {
                                    break;
                                }

                                bestRmsForOnePointUpSoft = GetRMSValue(instrument, curveTenFive, testSoftTargetCurve, softInputLevel, memory, openEar);
                                if (bestRmsForOnePointUpSoft - basetest > ACCEPTABLE_DIFFERENCE)
                                {
                                    // Take a reference before changing the position
                                    CurveTenFiveSmallAdjusterForMove = gSoft;
                                    CurveTenFiveSmallAdjusterForMove.Position++;   // This is the position that is better.
                                    // The same argument list as the two-way method's downward
                                    // branch, with soft values in the loud slots, so the soft
                                    // error counts twice in the combined score.
                                    AdjustBandsForThisChannel(memory, instrument, channel, curveTenFive, curveSeventyOne, curveTenFive, testSoftTargetCurve, testAverageTargetCurve, testSoftTargetCurve, softInputLevel, averageInputLevel, softInputLevel, true, openEar);
                                    break;
                                }

                                basetest = bestRmsForOnePointUpSoft;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses gain or output on each call. Gain is read only when open ear and measured RECD
        /// are both off and the model's stimulus is FlatSpeechTwoCC; any other stimulus reads
        /// acoustic output.
        /// </summary>
        protected void GetResponseCurve(IAudiologyInstrument instrument, int memory, double intputLevel, Curve curve, bool openEar)
        {
            if (!openEar && !m_usingMeasuredRecd && instrument.Model.InputStimulus == InputStimulus.FlatSpeechTwoCC)
            {
                instrument.Model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                    intputLevel, curve);
            }
            else
            {
                instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                    intputLevel, curve);
            }
        }

        /// <summary>
        /// A three-curve variant with fixed levels of 50, 70 and 90 instead of the model's own
        /// levels. InitializeTargetAndModelBeforeBestFit sets the model to those same three levels
        /// for the fit, so both overloads agree during a fit.
        /// </summary>
        protected void GetResponseCurve(IAudiologyInstrument instrument, int memory, Curve softCurve, Curve averageCurve, Curve loudCurve, bool openEar)
        {
            if (!openEar && !m_usingMeasuredRecd && instrument.Model.InputStimulus == InputStimulus.FlatSpeechTwoCC)
            {
                instrument.Model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                    50d, softCurve);
                instrument.Model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                    70d, averageCurve);
                instrument.Model.GetAcousticGain(memory, ModelConsumerType.BestFit,
                                    90d, loudCurve);
            }
            else
            {
                instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                    50d, softCurve);
                instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                    70d, averageCurve);
                instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                    90d, loudCurve);
            }
        }

        /// <summary>
        /// Hill-climbs one band against the average target at the average input level, over the
        /// band's own keys. Open-ear fittings with a matrix gain of 50 or less leave bands
        /// displayed below 1000 Hz alone. The step is 2 positions for open ear and 1 otherwise. One
        /// step up is tried. If it scores no worse, the band keeps rising; otherwise it moves below
        /// its start and keeps falling while the error improves. Each search ends with a comparison
        /// of two neighbouring positions one apart.
        /// </summary>
        private void FineTuneBandForTargetMatching(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument,
            Zenrovio.Hia.Audiology.Instrument.Band guiBand, int memory, Curve testAverageTargetCurve, bool openEar)
        {
            int lowFrequency = 0;
            int highFrequency = 0;
            int positionChange = 1;

            lowFrequency = guiBand.LowFrequency;
            highFrequency = guiBand.HighFrequency;

            if (instrument.Model.OpenEar && instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain <= RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC)
            {
                // We need to leave the 100 and 250 Hz bands alone for open ear fittings.
                if (guiBand.DisplayFrequency < 1000)
                {
                    return;
                }
            }
            // Open ear fittings move the band two positions at a time.
            if (openEar)
                positionChange = 2;

            // Descriptive variable names related to RMS value.
            // The minimum tolerable starting point.
            double bestRmsForOnePointUp = Double.NaN;
            double bestDown = Double.NaN;
            double averageInputLevel = instrument.Model.AverageInputLevel;

            int[] frequencies = GetKeysInFrequencyRange(instrument.Model, lowFrequency, highFrequency);

            Curve audiologyTestCurve = new Curve(frequencies);

            GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
            TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestDown);

            int lastPosition = guiBand.Adjustment.Position;
            // Keeps its existing name. It becomes false when the first step up did not move the
            // band, which blocks the upward search.
            bool negativeInfinityReachedWithDecrement = true;

            guiBand.Adjustment.Position += positionChange;

            // Take a reference before changing the position
            IAdjustment gainAdjustmentForBand = guiBand.Adjustment;
            if (guiBand.Adjustment.Position == lastPosition) // stops stepping up if at max 
            {
                gainAdjustmentForBand.Position -= positionChange;
                negativeInfinityReachedWithDecrement = false;
            }
            GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
            TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestRmsForOnePointUp);


            // The single & is a non-short-circuit AND on two bools and gives the same result as &&
            // here.
            if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero) & negativeInfinityReachedWithDecrement)
            {
                // In this situation, moving the position up is better. System continues to move
                // until the response stops getting better.

                while (true)
                {
                    // Take a reference before changing the position
                    IAdjustment gainAdjustmentForBandStepUp = guiBand.Adjustment;
                    gainAdjustmentForBandStepUp.Position += positionChange;

                    GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                    TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestDown);
                    if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                    {
                        // Take a reference before changing the position
                        IAdjustment gainAdjustmentBandMore = guiBand.Adjustment;
                        // Steps back by one, not by positionChange. With a step of 2, the band
                        // lands between the last accepted position and the rejected one.
                        gainAdjustmentBandMore.Position--; // Put the gain adjuster back
                        GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                        TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestDown);
                        // Compares unrounded values. When the re-read error here is no better than
                        // the stored one, the band drops one more position.
                        if (bestDown >= bestRmsForOnePointUp)
                        {
                            // Must step back down one after the step up that went too far.
                            // Take a reference before changing the position
                            IAdjustment gainAdjustmentForBandn = guiBand.Adjustment;
                            gainAdjustmentForBandn.Position--;
                        }

                        GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                        TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestRmsForOnePointUp);
                        // The band moves back up one if the position above scored no worse. With a
                        // step of 1, this leaves the better of the last accepted position and the
                        // one below it, preferring the higher position on a tie.
                        if (bestDown <= bestRmsForOnePointUp)
                        {
                            // Take a reference before changing the position
                            IAdjustment gainAdjustmentTestCurveDown = guiBand.Adjustment;
                            gainAdjustmentTestCurveDown.Position++;
                        }
                        break;
                    }

                    bestRmsForOnePointUp = bestDown;
                }
            }
            else
            {
                // Moving up did not improve the RMS, so move down past the starting position.

                bestRmsForOnePointUp = bestDown;


                // Take a reference before changing the position
                IAdjustment gainAdjustmentForBandPlus3 = guiBand.Adjustment;
                // From start + positionChange, this lands one below the start.
                gainAdjustmentForBandPlus3.Position -= (positionChange + 1);


                GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestDown);

                if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) < Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                {
                    while (true)
                    {
                        // The bottom check runs before each step, so a step of 2 from position 1
                        // is still attempted.
                        if (guiBand.Adjustment.Position == 0)
                        {
                            // Exit out we have reached the bottom position.
                            break;
                        }
                        // Take a reference before changing the position
                        IAdjustment gainAdjustmentChannelForReduction = guiBand.Adjustment;
                        gainAdjustmentChannelForReduction.Position -= positionChange;

                        GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                        TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestDown);

                        if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                        {
                            
                            // Take a reference before changing the position
                            IAdjustment gainAdjustmentMoveBandBackOne = guiBand.Adjustment;
                            // Moves one back toward the last accepted position, and one more if
                            // that position is still no better.
                            gainAdjustmentMoveBandBackOne.Position++;
                            
                            GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                            TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestDown);
                            if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                            {
                                // Set the position to the last position worth modifying for a better RMS
                                // Take a reference before changing the position
                                IAdjustment gainAdjustmentForBandd = guiBand.Adjustment;
                                gainAdjustmentForBandd.Position++;
                                break;
                            }
                            break;
                        }
                        bestRmsForOnePointUp = bestDown;
                    }
                }
                else
                {
                    // The position one below the start scored no better. The band steps back up,
                    // is re-read there, and drops one again only if the lower position scored no
                    // worse.
                    if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) >= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                    {
                        // Put it back since we moved it down.
                        // Take a reference before changing the position
                        IAdjustment gainAdjustmentForBandPlus = guiBand.Adjustment;
                        gainAdjustmentForBandPlus.Position++;
                    }

                    GetResponseCurve(instrument, memory, averageInputLevel, audiologyTestCurve, openEar);
                    TargetMatchService.CalculateRMSError(audiologyTestCurve, testAverageTargetCurve, ref bestRmsForOnePointUp);

                    if (Math.Round(bestDown, 2, MidpointRounding.AwayFromZero) <= Math.Round(bestRmsForOnePointUp, 2, MidpointRounding.AwayFromZero))
                    {
                        // Take a reference before changing the position
                        IAdjustment gainAdjustmentForBandMinus = guiBand.Adjustment;
                        gainAdjustmentForBandMinus.Position--;
                    }
                }
            }
        }

        /// <summary>
        /// A band search scored on the sum of the soft, average and loud errors at 50, 70 and 90,
        /// compared after rounding to one decimal. Only the real-ear path uses it, and only for
        /// non-RIC products. Steps are 2 positions, and each search ends with a 1-position check
        /// between the last accepted position and its neighbour. It skips the same low bands as
        /// FineTuneBandForTargetMatching.
        /// </summary>
        private void FineTuneBandForTargetMatchingUsingAverageRMS(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, Zenrovio.Hia.Audiology.Instrument.Band guiBand, int memory,
                            Curve testAverageTargetCurve, Curve testSoftTargetCurve, Curve testLoudTargetCurve, bool openEar)
        {
            int lowFrequency = 0;
            int highFrequency = 0;

            lowFrequency = guiBand.LowFrequency;
            highFrequency = guiBand.HighFrequency;

            if (instrument.Model.OpenEar && instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain <= RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC)
            {
                // We need to leave the 100 and 250 Hz bands alone for open ear fittings.
                if (guiBand.DisplayFrequency < 1000)
                {
                    return;
                }
            }

            // queueSound holds the combined score of the last accepted position. After the sum
            // below, softQMove holds the combined score of the candidate.
            double queueSound = Double.NaN;

            double softQ = Double.NaN;
            double averageQ = Double.NaN;
            double loudQ = Double.NaN;

            double softQMove = Double.NaN;
            double averageQMove = Double.NaN;
            double loudQMove = Double.NaN;


            int[] frequencies = GetKeysInFrequencyRange(instrument.Model, lowFrequency, highFrequency);
            Curve curveTenFive = new Curve(frequencies);
            Curve curveSeventyOne = new Curve(frequencies);
            Curve curveNinetyNine = new Curve(frequencies);

            GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
            TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQ);
            TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQ);
            TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQ);

            queueSound = softQ + averageQ + loudQ;

            int lastPosition = guiBand.Adjustment.Position;
            bool decrementHitsNegativeInfinity = true;

            // Moves the band up 2 clicks.
            // Take a reference before changing the position
            IAdjustment gainAdjustmentChannelMoveTwo = guiBand.Adjustment;
            gainAdjustmentChannelMoveTwo.Position += 2;

            if (guiBand.Adjustment.Position == lastPosition)
            {
                // Take a reference before changing the position
                IAdjustment gainAdjustmentChannelMoveBackTwo = guiBand.Adjustment;
                gainAdjustmentChannelMoveBackTwo.Position -= 2;
                // Keeps its existing name. It becomes false when the 2-position step did not move
                // the band, which forces the downward branch.
                decrementHitsNegativeInfinity = false;
            }

            GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
            TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQMove);
            TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQMove);
            TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQMove);

            softQMove = softQMove + averageQMove + loudQMove;

            if (Math.Round(queueSound, 1, MidpointRounding.AwayFromZero) >= Math.Round(softQMove, 1, MidpointRounding.AwayFromZero) & decrementHitsNegativeInfinity)
            {
                // In this situation, moving the position up is better. System continues to move
                // until the response stops getting better.

                while (true)
                {
                    queueSound = softQMove;

                    //Take a reference before changing the band position
                    IAdjustment gainAdjustmentForBand = guiBand.Adjustment;
                    gainAdjustmentForBand.Position += 2;

                    GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
                    TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQ);
                    TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQ);
                    TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQ);

                    softQMove = softQ + averageQ + loudQ;

                    if (Math.Round(queueSound, 1, MidpointRounding.AwayFromZero) <= Math.Round(softQMove, 1, MidpointRounding.AwayFromZero))
                    {
                        break;
                    }
                }

                // The best fit to target is within a distance of 2 clicks.
                // Do a move down one increment to see if that was the better RMS.
                // Take a reference before changing the band position
                IAdjustment gainAdjustmentBandMove = guiBand.Adjustment;
                // The loop leaves the band 2 above the last accepted position L, so this step
                // lands on L + 1. If L + 1 is not better than L, the next line drops one more to
                // L; the comparison is unrounded and favours L on a tie.
                gainAdjustmentBandMove.Position -= 1;

                GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
                TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQ);
                TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQ);
                TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQ);

                softQMove = softQ + averageQ + loudQ;

                if (queueSound <= softQMove)
                {
                    gainAdjustmentBandMove.Position -= 1;
                }
            }
            else
            {
                // Taking the account of the 2 that were added when the first test was run.
                // Take a reference before changing the band position
                IAdjustment gainAdjustmentBand = guiBand.Adjustment;
                // From start + 2, this lands one below the start.
                gainAdjustmentBand.Position -= 3;

                GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
                TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQ);
                TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQ);
                TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQ);

                softQMove = softQ + averageQ + loudQ;

                // If the band is at position 0, the search stops and the band stays there.
                if (guiBand.Adjustment.Position != 0) // scenario, we are at 0 and there is no point in continuing the acutal fit
                {
                    if (Math.Round(queueSound, 1, MidpointRounding.AwayFromZero) >= Math.Round(softQMove, 1, MidpointRounding.AwayFromZero))
                    {
                        while (true)
                        {
                            queueSound = softQMove;

                            if (guiBand.Adjustment.Position == 0)
                            {
                                // Returns with the band at 0, skipping the closing 1-position
                                // check.
                                return;
                            }

                            // Take a reference before changing the band position
                            IAdjustment gainAdjustmentForBandChannelMove = guiBand.Adjustment;
                            gainAdjustmentForBandChannelMove.Position -= 2;

                            GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
                            TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQ);
                            TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQ);
                            TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQ);

                            softQMove = softQ + averageQ + loudQ;

                            if (Math.Round(queueSound, 1, MidpointRounding.AwayFromZero) <= Math.Round(softQMove, 1, MidpointRounding.AwayFromZero))
                            {
                                break;
                            }
                        }

                        // Take a reference before changing the band position
                        IAdjustment gainAdjustmentForBandChannelMoveUp = guiBand.Adjustment;
                        // Moves one back up from the rejected position. If that is not better than
                        // the last accepted position, one more step returns to it.
                        gainAdjustmentForBandChannelMoveUp.Position += 1;

                        GetResponseCurve(instrument, memory, curveTenFive, curveSeventyOne, curveNinetyNine, openEar);
                        TargetMatchService.CalculateRMSError(curveTenFive, testSoftTargetCurve, ref softQ);
                        TargetMatchService.CalculateRMSError(curveSeventyOne, testAverageTargetCurve, ref averageQ);
                        TargetMatchService.CalculateRMSError(curveNinetyNine, testLoudTargetCurve, ref loudQ);

                        softQMove = softQ + averageQ + loudQ;
                        if (Math.Round(queueSound, 1, MidpointRounding.AwayFromZero) <= Math.Round(softQMove, 1, MidpointRounding.AwayFromZero))
                        {
                            // Take a reference before changing the band position
                            IAdjustment gainAdjustmentBandLast = guiBand.Adjustment;
                            gainAdjustmentBandLast.Position += 1;
                        }
                    }
                    else
                    {
                        // Take a reference before changing the band position
                        IAdjustment gainAdjustmentForBandMovedFixedValue = guiBand.Adjustment;
                        // One below the start did not help, so the band returns to its start.
                        gainAdjustmentForBandMovedFixedValue.Position += 1;
                    }
                }
            }


        }

        /// <summary>
        /// This will make a copy of the current targets and them prepare them for target matching.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private Curve[] BuildTargetCurvesForOpenEar(Zenrovio.Hia.Audiology.Instrument.Model model, Target target)
        {
            // Clones the target's three curves into a new array, so adding points never touches
            // the target's own curve objects, then fills them over the model's high-resolution
            // keys. Index 0 is soft, 1 is average and 2 is loud, the order
            // FineTuneTargetMatchForRealEar relies on.
            Curve[] targetCurves = new Curve[3];

            targetCurves[0] = target.SoftTargetCurve.Clone() as Curve;
            targetCurves[1] = target.AverageTargetCurve.Clone() as Curve;
            targetCurves[2] = target.LoudTargetCurve.Clone() as Curve;

            Curve responseCurveAsDefaultForFrequencies = model.GetHighResolutionCurve();
            int[] frequencies = responseCurveAsDefaultForFrequencies.TransferKeysOut();
            PrepareTargetCurvesForTargetMatching(targetCurves, frequencies);

            return targetCurves;
        }
        /// <summary>
        /// Add points to target curve that contain all of the frequencies that are specified
        /// by the frequencies collection. This means that if there has already been a point
        /// for the frequency that the value will be updated to the calculated position.
        /// </summary>
        private void PrepareTargetCurvesForTargetMatching(Curve[] curves, ICollection<int> frequencies)
        {
            // A null slot gets a new curve over the frequencies; the single-curve overload then
            // fills each curve in place.
            for (int i = 0; i < curves.Length; i++)
            {
                if (curves[i] == null)
                {
                    curves[i] = new Curve(frequencies);
                }
                PrepareTargetCurvesForTargetMatching(curves[i], frequencies);
            }
        }
        /// <summary>
        /// Sets the values for frequencies in the target curve so best fit works.
        /// Values at 250 Hz and above are interpolated between the neighbouring audiometric
        /// frequencies from 250 to 4000 Hz; values above 3000 Hz use the 3000 and 4000 Hz points.
        /// Values lower than 250 Hz are extrapolated at 100, 125 and 200 Hz from 250 and 500 Hz.
        /// </summary>
        /// <param name="targetCurve"></param>
        /// <param name="frequencies"></param>
        protected virtual void PrepareTargetCurvesForTargetMatching(IDictionary<int, double> targetCurve, IEnumerable<int> frequencies)
        {

            // Keeps the audiometric points and fills every other frequency from them. A
            // non-audiometric frequency of 250 Hz or more gets a value from
            // Corrections.InteroperateLevelByFreq between the bracketing pair of points. The
            // audiometric entries are never changed, so the results do not depend on the order of
            // frequencies. The curve must already hold 250, 500, 1000, 1500, 2000, 3000 and 4000.
            bool lowFrequencyCoverageDone = false;
            foreach (int frequency in frequencies)
            {
                switch (frequency)
                {
                    case 250:
                    case 500:
                    case 1000:
                    case 1500:
                    case 2000:
                    case 3000:
                    case 4000:
                        {
                            // Reads the existing value and writes it back, so the audiometric
                            // point is unchanged.
                            double value = targetCurve[frequency];

                            if (targetCurve.ContainsKey(frequency))
                            {
                                targetCurve[frequency] = value;
                            }
                            else
                            {
                                targetCurve.Add(frequency, value);
                            }
                            break;
                        }
                    default:
                        {
                            if (frequency >= 250)
                            {
                                double lowIntValue;
                                double lowIntFreq;

                                double highIntValue;
                                double highIntFreq;
                                // Frequencies equal to an audiometric point never reach this
                                // branch, so it covers only the points strictly between 250 and
                                // 500 Hz.
                                if (frequency <= 500)
                                {
                                    lowIntFreq = 250;
                                    lowIntValue = targetCurve[250];

                                    highIntFreq = 500;
                                    highIntValue = targetCurve[500];
                                }
                                else if (frequency > 500 & frequency <= 1000)
                                {
                                    lowIntFreq = 500;
                                    lowIntValue = targetCurve[500];

                                    highIntFreq = 1000;
                                    highIntValue = targetCurve[1000];
                                }
                                else if (frequency > 1000 & frequency <= 1500)
                                {
                                    lowIntFreq = 1000;
                                    lowIntValue = targetCurve[1000];

                                    highIntFreq = 1500;
                                    highIntValue = targetCurve[1500];
                                }
                                else if (frequency > 1500 & frequency <= 2000)
                                {
                                    lowIntFreq = 1500;
                                    lowIntValue = targetCurve[1500];

                                    highIntFreq = 2000;
                                    highIntValue = targetCurve[2000];
                                }
                                else if (frequency > 2000 & frequency <= 3000)
                                {
                                    lowIntFreq = 2000;
                                    lowIntValue = targetCurve[2000];

                                    highIntFreq = 3000;
                                    highIntValue = targetCurve[3000];
                                }
                                else
                                {
                                    // Every frequency above 3000 Hz, including points above 4000
                                    // Hz, uses the 3000-4000 pair.
                                    lowIntFreq = 3000;
                                    lowIntValue = targetCurve[3000];

                                    highIntFreq = 4000;
                                    highIntValue = targetCurve[4000];
                                }

                                double value = Corrections.InteroperateLevelByFreq(lowIntValue, highIntValue,
                                                                                    lowIntFreq, highIntFreq, frequency);

                                if (!targetCurve.ContainsKey(frequency))
                                {
                                    targetCurve.Add(frequency, value);
                                }
                                else
                                {
                                    targetCurve[frequency] = value;
                                }
                            }
                            else
                            {
                                // The first frequency below 250 Hz adds values at 100, 125 and 200
                                // Hz, on a straight line in log frequency through the 250 and 500
                                // Hz targets. Later low frequencies add nothing and are not set
                                // themselves. Example: 30 at 250 Hz and 20 at 500 Hz give 43.2 at
                                // 100, 40 at 125 and 33.2 at 200.
                                if (!lowFrequencyCoverageDone)
                                {
                                    double endPointForFitting = targetCurve[250];
                                    double startPointForFitting = targetCurve[500];

                                    double newTargetFrequency = 100;
                                    //check if we already have a value for the new frequency
                                    double value = ((Math.Log(newTargetFrequency) - Math.Log(500))
                                                        * (endPointForFitting - startPointForFitting))
                                                    / (Math.Log(250) - Math.Log(500)) + startPointForFitting;
                                    if (targetCurve.ContainsKey((int)newTargetFrequency))
                                    {
                                        targetCurve[(int)newTargetFrequency] = value;
                                    }
                                    else
                                    {
                                        targetCurve.Add((int)newTargetFrequency, value);
                                    }

                                    newTargetFrequency = 125;
                                    //check if we already have a value for the new frequency
                                    value = ((Math.Log(newTargetFrequency) - Math.Log(500))
                                                * (endPointForFitting - startPointForFitting))
                                                / (Math.Log(250) - Math.Log(500)) + startPointForFitting;
                                    if (targetCurve.ContainsKey((int)newTargetFrequency))
                                    {
                                        targetCurve[(int)newTargetFrequency] = value;
                                    }
                                    else
                                    {
                                        targetCurve.Add((int)newTargetFrequency, value);
                                    }

                                    newTargetFrequency = 200;
                                    //check if we already have a value for the new frequency
                                    value = ((Math.Log(newTargetFrequency) - Math.Log(500))
                                                * (endPointForFitting - startPointForFitting))
                                                / (Math.Log(250) - Math.Log(500)) + startPointForFitting;
                                    if (targetCurve.ContainsKey((int)newTargetFrequency))
                                    {
                                        targetCurve[(int)newTargetFrequency] = value;
                                    }
                                    else
                                    {
                                        targetCurve.Add((int)newTargetFrequency, value);
                                    }

                                    lowFrequencyCoverageDone = true;
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Uses the first volume adjustment that exists: the memory's virtual control, then the
        /// instrument's physical, digital and DTMF controls. One of them must exist. The position
        /// chosen is the one whose taper value is nearest to Taper[0] minus reserveGain. With
        /// Taper[0] = 0 and a reserve of 10, that is the position nearest -10.
        /// </summary>
        private static void AdjustVolume(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, int memory, int reserveGain)
        {
            Zenrovio.Hia.Audiology.Instrument.IAdjustment volume = null;
            if (instrument.Memories[memory].Adjustments["VirtualVolumeControl"] != null)
            {
                volume = instrument.Memories[memory].Adjustments["VirtualVolumeControl"];
            }
            else if (instrument.Adjustments["PhysicalVolumeControl"] != null)
            {
                volume = instrument.Adjustments["PhysicalVolumeControl"];
            }
            else if (instrument.Adjustments[CommonAdjustmentFunctions.ADJ_DigitalVolumeControl] != null)
            {
                volume = instrument.Adjustments[CommonAdjustmentFunctions.ADJ_DigitalVolumeControl];
            }
            else if (instrument.Adjustments[CommonAdjustmentFunctions.ADJ_DTMFVolumeControl] != null)
            {
                volume = instrument.Adjustments[CommonAdjustmentFunctions.ADJ_DTMFVolumeControl];
            }

            double startingPoint = volume.Taper[0] - reserveGain;

            int bestStartingPosition = volume.Taper.FindNearestPositionForValue(startingPoint);
            volume.Position = bestStartingPosition;
        }

        private static string GetFWConfigString(EngineeringInstrument ei)
        {
            // Builds the firmware part of the cache key with the invariant culture. For example,
            // platform 3, version 1, firmware 12, breaking 4 and compatible 0 give
            // "3.01.12.04.00".
            string fwConfigVersion = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}.{3:00}.{4:00}",
                ei.FirmwareData.FirmwareConfig.PlatformID,
                ei.FirmwareData.FirmwareConfig.PlatformVersion,
                ei.FirmwareData.FirmwareConfig.FirmwareID,
                ei.FirmwareData.FirmwareConfig.FittingBreakingVersion,
                ei.FirmwareData.FirmwareConfig.FittingCompatibleVersion);
            return fwConfigVersion;
        }

        /// <summary>
        /// Frequencies at which channels separate.
        /// </summary>
        /// <returns></returns>
        private static int[] GetBandCrossovers()
        {
            // Fifteen fixed band edges, 500 Hz apart from 250 to 7250 Hz, passed to
            // CalculateRecommendedGains as the band crossovers.
            return new int[] { 250, 750, 1250, 1750, 2250, 
                               2750, 3250, 3750, 4250, 4750, 
                               5250, 5750, 6250, 6750, 7250 };
        }

        /// <summary>
        /// Get channels that we wish to interpolate for max OptiMPO.
        /// This should always get ALL of max output channels for better definition each
        /// with their own slope.
        /// </summary>
        protected virtual MaxOutputFreqRange[] GetMaxOutputChannelFrequencies()
        {
            // Returns eight ranges, one per OCL index; FineTuneMaxOutputForTargetMatching tunes
            // OCL index i against range i. Neighbouring ranges share their edge frequency, and the
            // last one spans 5750-7750 Hz. The elements are structs, so the assignments below
            // write directly into the array. The method is virtual so another platform can supply
            // its own ranges.
            MaxOutputFreqRange[] ranges = new MaxOutputFreqRange[MAX_OCL_COUNT];
            
            for (int i = 0; i < ranges.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        ranges[i].LowFrequency = 100;
                        ranges[i].HighFrequency = 250;
                        break;
                    case 1:
                        ranges[i].LowFrequency = 250;
                        ranges[i].HighFrequency = 750;
                        break;
                    case 2:
                        ranges[i].LowFrequency = 750;
                        ranges[i].HighFrequency = 1750;
                        break;
                    case 3:
                        ranges[i].LowFrequency = 1750;
                        ranges[i].HighFrequency = 2750;
                        break;
                    case 4:
                        ranges[i].LowFrequency = 2750;
                        ranges[i].HighFrequency = 3750;
                        break;
                    case 5:
                        ranges[i].LowFrequency = 3750;
                        ranges[i].HighFrequency = 4750;
                        break;
                    case 6:
                        ranges[i].LowFrequency = 4750;
                        ranges[i].HighFrequency = 5750;
                        break;
                    case 7:
                        ranges[i].LowFrequency = 5750;
                        ranges[i].HighFrequency = 7750;
                        break;
                }
            }
            return ranges;
        }

        public virtual Curve GetHighResLimitingCurve(Zenrovio.Hia.Audiology.Instrument.Model model, Target target)
        {
            // Cloned, so the target's max output curve is only read.
            Curve biggerCurveOfLimit = target.MaxTargetCurve.Clone() as Curve;
            int[] frequencies = model.GetHighResolutionCurve().TransferKeysOut();
            Curve smallerCurveOfLimit = new Curve(frequencies);
            // Copies the max target's values onto the high-resolution keys the two curves share.
            // InteroplateMissing then fills the keys that received no value. Max target keys that
            // are not high-resolution keys are dropped.
            foreach (int frequency in biggerCurveOfLimit)
            {
                if (smallerCurveOfLimit.ContainsKey(frequency))
                {
                    smallerCurveOfLimit[frequency] = biggerCurveOfLimit[frequency];
                }
            }
            smallerCurveOfLimit.InteroplateMissing();
            return smallerCurveOfLimit;
        }

        /// <summary>
        /// Sets the OCL values to the product catalog defaults and then lowers them by how far the
        /// 200 HG output exceeds the max output target, never going below the minimum OCL value.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="instrument"></param>
        /// <param name="eCurrentMemory"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="defaultOCLValues"></param>
        static HIAInstrument SetBaselineForMaxOutputFineTuneing(Target target, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, MemoryTypeID eCurrentMemory, int memoryIndex, ref double[] defaultOCLValues)
        {
            // Reads the minimum allowed OCL and takes the catalog defaults from channel 0's
            // MaxOutput adjustment. The defaults are handed back through defaultOCLValues, which
            // the caller stores as m_defaultOCLValues.
            HIAInstrument currentInstrument = (HIAInstrument)instrument;
            EngineeringInstrument engInstrument = (EngineeringInstrument)currentInstrument;

            double minOclValueInInstrument = engInstrument.FirmwareData.GetMinValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, 0);

            HIAMaxOutputAdjustment maxOut = (instrument.Memories[memoryIndex].Channels[0].Adjustments[CommonAdjustmentFunctions.ADJ_MaxOutput] as HIAMaxOutputAdjustment);
            defaultOCLValues = maxOut.DefaultOCLValuesFromProductCatalog;
            Curve currentMaxOutput = target.MaxTargetCurve.Clone() as Curve;
            // Adds a 5000 Hz key before InteroplateMissing runs. This curve's keys define the
            // output curve below, and its points are paired with OCL indexes by position.
            currentMaxOutput.Add(STARTING_ROLL_OFF_FREQ, -32767d);
            currentMaxOutput.InteroplateMissing();
            int[] keys = currentMaxOutput.TransferKeysOut();
            Curve actualOutputCurve = new Curve(keys);

            // The OCL writes and the comparison below cover DSPChannelCount indexes, which can
            // differ from MAX_OCL_COUNT.
            int numOfMaxChannels = (instrument.Memories[memoryIndex] as HIAMemory).DSPChannelCount;

            // First we need to make sure our OCL Array is all in sync.
            for (int offSetPosition = 0; offSetPosition < numOfMaxChannels; offSetPosition++)
            {
                // The defaults are written first, so the Level200HG output below is measured with
                // the catalog OCLs in place.
                engInstrument.SetParamValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, offSetPosition, defaultOCLValues[offSetPosition]);
            }

            instrument.Model.GetAcousticOutput(memoryIndex, ModelConsumerType.BestFit, (InputLevel)InputLevel.Level200HG, actualOutputCurve);

            // Then lower the OCLs by how far the output exceeds the max output target.
            for (int offSetPosition = 0; offSetPosition < numOfMaxChannels; offSetPosition++)
            {
                // Paired by index, not by frequency: OCL index i is compared using the i-th key of
                // both curves. For example, an output of 118 against a target of 112 with a
                // default of -6 gives -12.
                double oclOffsetValue = actualOutputCurve.GetByIndex(offSetPosition) - currentMaxOutput.GetByIndex(offSetPosition);
                double oclValueToTake;
                // This loop should always decrease OCL Values so these should be positive values. However just incase for some odd reason a response was also negative. The else condition is added 
                // to bring this response back up to the orginal OCL Value.
                if (oclOffsetValue < 0)
                {
                    oclValueToTake = defaultOCLValues[offSetPosition];
                }
                else
                {
                    oclValueToTake = defaultOCLValues[offSetPosition] - oclOffsetValue;
                }
                // Only the firmware minimum is enforced here.
                if (oclValueToTake < minOclValueInInstrument)
                {
                    oclValueToTake = minOclValueInInstrument;
                }

                engInstrument.SetParamValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, offSetPosition, oclValueToTake);
            }

            return currentInstrument;
        }

        /// <summary>
        /// Refills maxOutputCurve at level and returns its RMS error against bigLimitCurve; the
        /// OCLs are left unchanged.
        /// </summary>
        private static double GetRMSforResponseCurve(int level, int memory, Zenrovio.Hia.Audiology.Instrument.Model model, Curve maxOutputCurve, Curve bigLimitCurve)
        {
            double rmsBest = Double.NaN;
            model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                             (double)level, maxOutputCurve);
            TargetMatchService.CalculateRMSError(maxOutputCurve, bigLimitCurve, ref rmsBest);
            return rmsBest;
        }

        /// <summary>
        /// Writes oclValue, clamped to the firmware range, to one OCL index, then measures output
        /// at level against the limit curve. The returned error therefore belongs to the value
        /// actually written.
        /// </summary>
        private static double SetMaxOutputParamValue(int level, int channelIndex, int memory, double oclValue, Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, Curve maxOutputCurve, Curve bigLimitCurve)
        {
            HIAInstrument currentInstrument = (HIAInstrument)instrument;

            MemoryTypeID eTestMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory);
            double rmsTest = Double.NaN;

            SetOCLValueCheckMinAndMax(oclValue, eTestMemory, channelIndex, currentInstrument);

            instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                                (double)level, maxOutputCurve);
            TargetMatchService.CalculateRMSError(maxOutputCurve, bigLimitCurve, ref rmsTest);

            return rmsTest;
        }

        /// <summary>
        /// Raises the value by 2, but never above the catalog default for that index; with a
        /// default of -6, -7 becomes -6. Once capped, further calls return the same value, which
        /// ends the upward search loop.
        /// </summary>
        private void IncrementOCL(ref double oclValue, int channelIndex)
        {
            oclValue += 2;
            if (oclValue > m_defaultOCLValues[channelIndex])
            {
                oclValue = m_defaultOCLValues[channelIndex];
            }
        }

        /// <summary>
        /// Lowers the value by 2 with a floor of -35, so -34 becomes -35. SetOCLValueCheckMinAndMax
        /// may clamp it further.
        /// </summary>
        private static void DecrementOCL(ref double oclValue)
        {
            oclValue -= 2;
            if (oclValue < -35)
            {
                oclValue = -35;
            }
        }

        /// <summary>
        /// This code is to optimize MPO.
        /// This method attempts to fit the MPO on a per channel basis so that we can get tighter control over the max output.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="target"></param>
        /// <param name="memory"></param>
        private void FineTuneMaxOutputForTargetMatching(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, Target target, int memory)
        {
            // Declare local variables.
            MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory);

            // The limit curve is built once on high-resolution keys and shared by every range.
            Curve limtingCurveForMaxOutput = GetHighResLimitingCurve(instrument.Model, target);

            // Resets the OCLs to the catalog defaults lowered toward the max target; the searches
            // below start from those values.
            HIAInstrument outputInstrument = SetBaselineForMaxOutputFineTuneing(target, instrument, eCurrentMemory, memory, ref m_defaultOCLValues);
            double minValOCL = outputInstrument.GetMinValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, 0);

            MaxOutputFreqRange[] aryRanges = GetMaxOutputChannelFrequencies();
            int iCounter = 0;

            // Runs one search per range, paired with OCL index iCounter. The range is widened by
            // 500 Hz on each side for scoring, and every score is output at level 200. The first
            // trial moves 2 down, or 2 up when the OCL is below the minimum. If that scores worse,
            // the other direction is tried from the original value. The search then continues in
            // the chosen direction while the error falls, and origOCL, the last value that
            // improved, is written at the end.
            foreach (MaxOutputFreqRange range in aryRanges)
            {
                int[] keys = GetKeysInFrequencyRange(instrument.Model, (range.LowFrequency - 500), (range.HighFrequency + 500));
                Curve maxOutputCurve = new Curve(keys);

                double bestRms = GetRMSforResponseCurve(200, memory, instrument.Model, maxOutputCurve,
                                                        limtingCurveForMaxOutput);

                double startingOCL = outputInstrument.GetParamValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, iCounter);
                double origOCL = startingOCL;

                // Keeps its existing name. True means the search runs upward through IncrementOCL.
                bool smallerIncrementFound = false;
                if (startingOCL < minValOCL)
                {
                    startingOCL += 2;
                    smallerIncrementFound = true;
                }
                else
                {
                    startingOCL -= 2;
                }

                // This first trial uses the plain plus or minus 2, not the capped helpers.
                SetOCLValueCheckMinAndMax(startingOCL, eCurrentMemory, iCounter, outputInstrument);
                double bestRmsTest = GetRMSforResponseCurve(200, memory, instrument.Model, maxOutputCurve,
                                                        limtingCurveForMaxOutput);

                // A tie keeps the first trial's direction.
                if (bestRms < bestRmsTest)
                {
                    if (smallerIncrementFound)
                    {
                        smallerIncrementFound = false;
                        startingOCL = origOCL;

                        bestRms = SetMaxOutputParamValue(200, iCounter, memory, origOCL, instrument, maxOutputCurve,
                                                    limtingCurveForMaxOutput);
                        DecrementOCL(ref startingOCL);

                        bestRmsTest = SetMaxOutputParamValue(200, iCounter, memory, startingOCL, instrument, maxOutputCurve,
                                                                limtingCurveForMaxOutput);
                    }
                    else
                    {
                        smallerIncrementFound = true;
                        startingOCL = origOCL;

                        bestRms = SetMaxOutputParamValue(200, iCounter, memory, origOCL, instrument, maxOutputCurve,
                                                    limtingCurveForMaxOutput);
                        IncrementOCL(ref startingOCL, iCounter);

                        bestRmsTest = SetMaxOutputParamValue(200, iCounter, memory, startingOCL, instrument, maxOutputCurve,
                                                                limtingCurveForMaxOutput);
                    }
                }

                // Neither direction helped. origOCL still holds the starting value and is written
                // back below.
                if (bestRms <= bestRmsTest)
                {
                    // Already at the best OCL value.
                }
                else if (smallerIncrementFound)
                {
                    while (bestRms > bestRmsTest)
                    {
                        bestRms = bestRmsTest;
                        origOCL = startingOCL;
                        IncrementOCL(ref startingOCL, iCounter);
                        bestRmsTest = SetMaxOutputParamValue(200, iCounter, memory, startingOCL, instrument, maxOutputCurve,
                                                                limtingCurveForMaxOutput);
                    }
                }
                else
                {
                    //Repeat code to go lower until there is no improvement
                    while (bestRms > bestRmsTest)
                    {
                        bestRms = bestRmsTest;
                        origOCL = startingOCL;
                        DecrementOCL(ref startingOCL);
                        bestRmsTest = SetMaxOutputParamValue(200, iCounter, memory, startingOCL, instrument, maxOutputCurve,
                                                                limtingCurveForMaxOutput);
                    }
                }
                // Writes the best value found and discards the last trial, which did not improve.
                SetOCLValueCheckMinAndMax(origOCL, eCurrentMemory, iCounter, outputInstrument);
                iCounter++;
            }
            // Applied after every range is tuned, so these caps override the search results.
            ApplyOCLDistortionLimits(outputInstrument, memory);
        }
    

        #endregion In Memory OCL Markers

        /// <summary>
        /// Loads parameters and syncs adjustments with the memory and instrumentwide adjustments.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="memoryIndex"></param>
        public override void LoadBestFitParametersAndReflect(IAudiologyInstrument instrument, int memoryIndex)
        {
            // Loads the cached parameter set into the instrument first. It then refreshes the
            // memory's and the instrument-wide adjustment positions from the parameters so they
            // match what was loaded.
            LoadBestFitParameters(instrument, memoryIndex);

            (instrument as HIAInstrument).SyncAdjustmentsWithUntrustedParametersPerMemory(memoryIndex);
            (instrument as HIAInstrument).SyncInstrumentAdjustmentsWithUntrustedParameters();
        }

        /// <summary>
        /// Executes Beep Tone Level Best Fit Rules
        /// </summary>
        /// <param name="instrument">audiology instrument to check the beep tone levels on</param>
        /// <param name="memoryIndex">memory to check the beep tone levels on</param>
        /// <param name="target">target to check the beep tone levels on</param>
        /// <param name="pediatricGroup">pediatric group to check the beep tone levels on</param>
        public override void ExecuteBeepToneLevelBestFitRules(IAudiologyInstrument instrument, int? memoryIndex, Target target, PediatricGroup pediatricGroup)
        {
            // The memory index and target are not used. Only the side and the pediatric group
            // reach the beep tone rules, with an empty string as the second argument.
            CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(
                instrument as HIAInstrument,
                string.Empty,
                instrument.Side,
                pediatricGroup
            );
        }

        /// <summary>
        /// This method must be called before calling model backend
        /// </summary>
        /// <param name="target">Target to use</param>
        /// <param name="model">The model to prepare</param>
        protected virtual void InitializeTargetAndModelBeforeBestFit(Target target, Zenrovio.Hia.Audiology.Instrument.Model model)
        {
            // Puts the target and model into the state the fit works in. BestFitMemory captures
            // the previous values before calling this, and RestoreTargetAndModel puts them back.
            // Any change to mode, coupler or stimulus triggers one Refresh at the end; a change of
            // input levels alone does not.
            bool targetValuesChanged = false;
            target.Earhook = model.AcousticPlumbingItem;

            if (target.Mode == TargetMode.NALv2A) // always use Alter A Method for Bestfit
            {
                target.Mode = TargetMode.Normal;
                targetValuesChanged = true;
            }

            // The target's levels are rewritten only when they differ, but the model is always set
            // to 50, 70 and 90 without events.
            if (target.SoftLevel != 50 || target.AverageLevel != 70 || target.LoudLevel != 90)
            {
                target.SetInputLevels(new int[] { 50, 70, 90 });
            }
            model.SetInputLevelsNoEvents(new int[] { 50, 70, 90 });

            // A TwoCC target is switched to the real ear canal with open ear turned off, and the
            // model's coupler follows.
            if (target.Coupler == Coupler.TwoCC)
            {
                target.Coupler = Coupler.RealEarCanal;
                if (target.OpenEar)
                {
                    target.OpenEar = false;
                }
                model.SetCouplerWithOutEvents(Coupler.RealEarCanal);
                targetValuesChanged = true;
            }

            // Reached only when the coupler was not TwoCC, because the branch above clears
            // OpenEar.
            if (target.OpenEar)
            {
                model.SetOpenEarDirectPathWithOutEvents(false);
            }

            // OpenEarFlatSpeech becomes FlatSpeechTwoCC on both the target and the model;
            // GetResponseCurve reads gain only with that stimulus.
            if (target.InputStimulus == InputStimulus.OpenEarFlatSpeech)
            {
                target.InputStimulus = InputStimulus.FlatSpeechTwoCC;
                model.SetInputStimulusWithOutEvents(InputStimulus.FlatSpeechTwoCC);
                targetValuesChanged = true;
            }

            if (targetValuesChanged)
            {
                target.Refresh();
            }
        }

        /// <summary>
        /// This method must be called after calling model backend
        /// </summary>
        /// <param name="instrument">instrument</param>
        /// <param name="target">Target to use</param>
        /// <param name="coupler">The coupler type to use</param>
        /// <param name="previousOpenEarCoupler">The previous coupler for open ear or measured RECD fittings.</param>
        /// <param name="previousOpenEarMode"></param>
        /// <param name="previousMode"></param>
        /// <param name="previousInputLevels">The previous input levels</param>
        /// <param name="stimuli">The stimuli</param>
        protected virtual void RestoreTargetAndModel(
            IAudiologyInstrument instrument,
            Target target,
            Coupler coupler,
            Coupler previousOpenEarCoupler,
            TargetMode previousOpenEarMode,
            TargetMode previousMode,
            int[] previousInputLevels,
            InputStimulus stimuli)
        {
            // Undoes InitializeTargetAndModelBeforeBestFit. For a non-open-ear target without
            // measured RECD, the saved coupler goes back on the target, and the model is set to
            // TwoCC when the two differed. The mode is set to Normal if the saved mode was Normal
            // and to NALv2A otherwise, which always marks the target changed. In the other case
            // the saved open-ear coupler and mode are restored where they differ. Input levels go
            // back last, after any Refresh.
            bool targetValuesChanged = false;
            if (target.OpenEar == false && !m_usingMeasuredRecd)
            {
                if (coupler != target.Coupler)
                {
                    target.Coupler = coupler;
                    targetValuesChanged = true;
                    instrument.Model.SetCouplerWithOutEvents(Coupler.TwoCC);
                }

                // Alter B
                if (previousMode == TargetMode.Normal)
                {
                    target.Mode = TargetMode.Normal;
                    targetValuesChanged = true;
                }
                else
                {
                    target.Mode = TargetMode.NALv2A;
                    targetValuesChanged = true;
                }
            }
            else
            {
                if (target.Coupler != previousOpenEarCoupler)
                {
                    target.Coupler = previousOpenEarCoupler;
                    targetValuesChanged = true;
                    instrument.Model.SetCouplerWithOutEvents(previousOpenEarCoupler);
                }
                if (target.Mode != previousOpenEarMode)
                {
                    target.Mode = previousOpenEarMode;
                    targetValuesChanged = true;
                }
            }

            // Input Stimuli
            if (stimuli != target.InputStimulus)
            {
                target.InputStimulus = stimuli;
                targetValuesChanged = true;
                instrument.Model.SetInputStimulusWithOutEvents(InputStimulus.OpenEarFlatSpeech);
            }

            if (targetValuesChanged)
            {
                target.Refresh();
            }

            target.SetInputLevels(previousInputLevels);
            instrument.Model.SetInputLevelsNoEvents(previousInputLevels);
        }

        #region Best Fit
        /// <summary>
        /// Gets target and fit hearing aid to target
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="target"></param>
        /// <param name="memory"></param>
        /// <param name="bestFitPref"></param>
        /// <param name="otherSideACAudiogram">Audiogram of the other side; not used.</param>
        public override void BestFitMemory(
                                Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument
                                , Target target
                                , int memory
                                , BestFitPreferences bestFitPref
                                , AudiogramCurve otherSideACAudiogram = null
                                )
        {
            // Snapshot of everything the restore needs, taken before
            // InitializeTargetAndModelBeforeBestFit changes it. The open-ear coupler and mode are
            // captured from the same target values as the plain ones.
            Coupler previousTargetCoupler = target.Coupler;
            Coupler previousOpenEarCoupler = target.Coupler;
            TargetMode previousMode = target.Mode;
            TargetMode previousOpenEarMode = target.Mode;

            // Decided once per fit; every response helper reads it.
            m_usingMeasuredRecd = instrument.Model.UseMeasuredRECD && instrument.Model.IsRECDMeasuredCurveDataAvailable();

            int[] previousInputLevels = new int[] { target.SoftLevel, target.AverageLevel, target.LoudLevel };

            InputStimulus stimuli = target.InputStimulus;
            // Read from the model before initialisation. This value, not the target's flag, is the
            // openEar passed to gain tuning and to the spike roll-off.
            bool wasOpenEar = instrument.Model.OpenEar;

            // Needs either QuietGainReduction or Expansion in the memory. It is read here, before
            // SetParametersBeforeBestFit sets that adjustment to 0, because that method does not
            // save it.
            m_expansionPreviousPosition = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_QuietGainReduction] != null
                ? instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_QuietGainReduction].Position
                : instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_Expansion].Position;
            InitializeTargetAndModelBeforeBestFit(target, instrument.Model);

            HIAInstrument hInst = (HIAInstrument)instrument;
            // Every adjustment change below happens inside one transaction, which the using block
            // disposes of even if a step throws.
            using (instrument.BeginAdjustmentChangeTransaction())
            {
                SetParametersBeforeBestFit(instrument, memory, bestFitPref);

                // Runs before MatchTargetsSingleMemory, so the starting OCLs are saved and the
                // MaxOutput adjustments are at 0 before any gain is written.
                SetHighAndLowMaxOutputToFullOn(instrument, memory);
                
                hInst.DesiredReserveGain = bestFitPref.DesiredReserveGain;

                // Writes gains, compression thresholds, ratios and band gains to the parameters.
                // It also stores the prepared target curves in the fields and returns the reserve
                // gain it could reach.
                int reserveGain = MatchTargetsSingleMemory(instrument, target, memory, bestFitPref);

                //Used to store the channel and band location for two state/full best fit method.
                int[] channelPosition = null;
                int[] bandPositions = null;
                // For Linear both arrays stay null; they are read only in the matching non-Linear
                // block below.
                if (bestFitPref.BestFitType != BestFitType.Linear)
                {
                    channelPosition = SaveAndTurnOffChannelAdjustments(instrument.Memories[memory]);
                    bandPositions = SaveAndTurnOffBandAdjustments(instrument.Memories[memory]);
                }

                if (!bestFitPref.TargetFit)
                {
                    // Set up all other adjustments according to pediatric group
                    base.ExecutePediatricInstrumentAdjustmentBestFitRules(instrument, bestFitPref.PediatricGroup, true);
                }

                // Adjustment positions are synced to the parameters MatchTargetsSingleMemory wrote
                // before any position-based tuning begins.
                hInst.SyncAdjustmentsWithUntrustedParametersPerMemory(memory);
                // First volume placement, using the reserve gain from target matching. It is
                // repeated after tuning with the possibly changed value.
                AdjustVolume(instrument, memory, reserveGain);

                if (bestFitPref.BestFitType != BestFitType.Linear)
                {
                    ProductFamily productFamily = instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
                    IAdjustment toneHold = instrument.Memories[memory].Bands.Last().Adjustment;
                    // For the two families tested here, a last-band adjustment at 0 moves to the
                    // middle of its taper by integer division; a taper of 9 or 10 positions gives
                    // 4.
                    if (productFamily == ProductFamily.Synergy || productFamily == ProductFamily.Synergy2)
                    {
                        // If tonehold is OFF (i.e its position is 0) then we have to turn it on else channel or band adjustments will not be fit properly
                        if (toneHold.Position == 0)
                        {
                            toneHold.Position = (toneHold.Taper.Count - 1) / 2;
                        }
                    }

                    // Channel Target Fitting bit.
                    if (target.IsLinear)
                    {
                        // For a linear target, channels with compression have GLoud set equal to
                        // GSoft before tuning.
                        CheckForCompressionInChannels(instrument.Memories[memory]);
                    }

                    FineTuneAllGainAdjustments(target, instrument, memory, bestFitPref, wasOpenEar);

                    // Reset the Reserve Gain if needed.
                    if (reserveGain < bestFitPref.DesiredReserveGain)
                    {
                        // Runs only when matching fell short of the desired reserve; it may move
                        // every band's position.
                        reserveGain = CheckReserveGain((Instrument.IAudiologyInstrument)hInst, memory, reserveGain, bestFitPref.DesiredReserveGain);
                    }

                    AdjustVolume(instrument, memory, reserveGain);

                    // Replays the net band and channel changes as single events and ends event
                    // suppression.
                    CompareBandPositionAndFirePositionChangedEvent(bandPositions, instrument.Memories[memory]);
                    CompareChannelPositionAndFirePositionChangedEvent(channelPosition, instrument.Memories[memory]);

                    MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory);
                    // Puts back the OCL values saved before the fit, each clamped to the firmware
                    // range. The MaxOutput positions are then synced from them.
                    for (int iIndex = 0; iIndex < m_maxOutputOCLValues.Length; iIndex++)
                    {
                        SetOCLValueCheckMinAndMax(m_maxOutputOCLValues[iIndex], eCurrentMemory, iIndex, hInst);
                    }

                    foreach (ChannelBase channel in instrument.Memories[memory].Channels)
                    {
                        // Update the adjustment without raising an event
                        if (channel.Adjustments[CommonAdjustmentFunctions.ADJ_MaxOutput] != null)
                        {
                            (channel.Adjustments[CommonAdjustmentFunctions.ADJ_MaxOutput] as HIAAdjustmentBase).SyncPositionWithParameters(true);
                        }
                    }
                }

                //Always turn OptiMPO off if target is Pediatric-AAA
                if (target.FittingRule == FittingFormula.PedsAAA)
                {
                    // PedsAAA targets get MaxOutput at 0, the TK adjustment and the 6 kHz match;
                    // max output fine tuning is skipped for them.
                    foreach (ChannelBase channel in instrument.Memories[memory].Channels)
                    {
                        if (channel.Adjustments[CommonAdjustmentFunctions.ADJ_MaxOutput] != null)
                        {
                            channel.Adjustments[CommonAdjustmentFunctions.ADJ_MaxOutput].Position = 0;
                        }
                    }

                    // Set TK values to be 2dB more than GFrequency response.
                    AdjustTKSToAfterBestFit(instrument, memory);

                    // Make sure the right gain is applied for high frequency losses.
                    Match6KResponseTo5KResponse(instrument, memory, target);
                }
                else
                {
                    if (bestFitPref.IncludeMaxOutput)
                    {
                        FineTuneMaxOutputForTargetMatching(instrument, target, memory);
                    }
                }

                // Set the target and model back to the previous settings.
                RestoreTargetAndModel(instrument, target, previousTargetCoupler, previousOpenEarCoupler,
                                      previousOpenEarMode, previousMode, previousInputLevels, stimuli);

                // Writes the memory's fitting data fields and may take the aid out of test mode.
                SetFittingMDA(instrument, memory);

                // A full best fit reloads the parameter set and runs the best-fit rules.
                // ExecuteTargetFitRules, which restores directionality and expansion, runs only on
                // the target-fit path.
                if (!bestFitPref.TargetFit)
                {
                    LoadBestFitParametersAndReflect(instrument, memory);

                    ExecuteBestFitRules(instrument, memory, bestFitPref.PediatricGroup, bestFitPref.BestFitFitting);
                }
                else
                {
                    hInst.SyncAdjustmentsWithUntrustedParametersPerMemory(memory);
                    hInst.SyncInstrumentAdjustmentsWithUntrustedParameters();

                    ExecuteTargetFitRules(instrument, memory);
                }

                if (target.FittingRule != FittingFormula.PedsAAA)
                {
                    // Runs last, after the parameters are reloaded above, using the open-ear state
                    // read at the start.
                    CheckForThe5KSpikeAndRollItOff(instrument, memory, wasOpenEar);
                }
            }
        }

        /// <summary>
        /// Applies a final fine tune to all gain adjustments.
        /// The fine tune includes band gain and channel gain.
        /// </summary>
        /// <param name="target">target to use</param>
        /// <param name="instrument">instrument to fine tune</param>
        /// <param name="memory">memory of the instrument to fine tune</param>
        /// <param name="bestFitPref">best fit preferences to be used in the fine tuning</param>
        /// <param name="openEar">if fitting to open ear</param>
        protected virtual void FineTuneAllGainAdjustments(Target target, IAudiologyInstrument instrument, int memory, BestFitPreferences bestFitPref, bool openEar)
        {
            // The coupler path runs the base band and channel passes against the prepared curves,
            // then the distortion caps read through the current coupler. The real-ear path, for
            // open ear or measured RECD, rebuilds the targets and adds passes, then reads the caps
            // through the real ear canal coupler.
            if (!openEar && !m_usingMeasuredRecd)
            {
                FineTuneTargetMatch(target, instrument, m_softTargetCurvedUsedInTargetMatching, m_averageTargetCurvedUsedInTargetMatching, m_loudTargetCurvedUsedInTargetMatching, memory, bestFitPref.BestFitType, false);
                FineTuneGainLimitsPreventDistortion(instrument, memory, false);
            }
            else
            {
                FineTuneTargetMatchForRealEar(instrument, target, memory, bestFitPref, openEar);
                FineTuneGainLimitsPreventDistortion(instrument, memory, true);
            }
        }

        /// <summary>
        /// Brings the last band's 6000 Hz output at input level 50 in line with 5000 Hz, reading
        /// through TwoCC if the model was on the real ear canal. It sets the Coupler property
        /// directly rather than using the no-events setter seen elsewhere. Afterwards, bands 0 and
        /// 1 go to the top of their tapers when the audiogram at 250 or 500 Hz is 50 or less.
        /// </summary>
        private static void Match6KResponseTo5KResponse(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, int memory, Target target)
        {
            bool changedCoupler = false;
            if (instrument.Model.Coupler == Coupler.RealEarCanal)
            {
                instrument.Model.Coupler = Coupler.TwoCC;
                changedCoupler = true;
            }


            int[] keys = new int[] { STARTING_ROLL_OFF_FREQ, LAST_BAND_CENTER_FREQUENCY };
            Curve curve = new Curve(keys);

            IAdjustment adjustForTargetThree = instrument.Memories[memory].Bands[instrument.Memories[memory].Bands.Count - 1].Adjustment;

            instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                               50d, curve);

            // A copy of the first reading. The lowering loop compares each new reading with this
            // copy, not with the previous step.
            Curve comparisonCurve = curve.CloneCurve();
            int counter = 0;

            // Applies to the family tested first. When 6000 Hz exceeds 5000 Hz by more than 3, the
            // last band rises one position at a time. It stops when 6000 Hz is no longer above
            // 5000 Hz or the adjustment reports IsMin. The counter is checked after each move,
            // which allows at most 42 moves.
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Connexx && curve[LAST_BAND_CENTER_FREQUENCY] - curve[STARTING_ROLL_OFF_FREQ] > 3 && !adjustForTargetThree.IsMin)
            {
                while (curve[LAST_BAND_CENTER_FREQUENCY] > curve[STARTING_ROLL_OFF_FREQ] && !adjustForTargetThree.IsMin)
                {
                    adjustForTargetThree.Position += 1;
                    instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit, 50d,
                                                       curve);
                    if (counter > 40)
                    {
                        // Give up after too many moves.
                        break;
                    }
                    counter++;
                }
            }
            else
            {
                // Otherwise the last band drops one position at a time while 6000 Hz rounds below
                // 5000 Hz. Rounding is to whole numbers with halves away from zero, so 12.5
                // becomes 13. If a reading matches the first one, that step is undone and the loop
                // stops.
                while (Math.Round(curve[LAST_BAND_CENTER_FREQUENCY], MidpointRounding.AwayFromZero) < Math.Round(curve[STARTING_ROLL_OFF_FREQ], MidpointRounding.AwayFromZero)
                       && adjustForTargetThree.Position != 0)
                {
                    adjustForTargetThree.Position -= 1;
                    instrument.Model.GetAcousticOutput(memory, ModelConsumerType.BestFit,
                                                       50d, curve);
                    if (comparisonCurve.IsEqual(curve))
                    {
                        adjustForTargetThree.Position += 1;
                        break;
                    }
                }
            }
            if (changedCoupler)
            {
                instrument.Model.Coupler = Coupler.RealEarCanal;
            }
            // These two checks run after either branch, with the coupler already restored.
            if (target.Audiogram[250] <= 50)
            {
                instrument.Memories[memory].Bands[0].Adjustment.Position = instrument.Memories[memory].Bands[0].Adjustment.Taper.Count - 1;
            }
            if (target.Audiogram[500] <= 50)
            {
                instrument.Memories[memory].Bands[1].Adjustment.Position = instrument.Memories[memory].Bands[1].Adjustment.Taper.Count - 1;
            }
        }

        /// <summary>
        /// Only channels with a compression ratio above 1 are changed; their GLoud is set to the
        /// same position as GSoft.
        /// </summary>
        private static void CheckForCompressionInChannels(IMemory memory)
        {
            foreach (ChannelBase channel in memory.Channels)
            {
                if (channel.CompressionRatio > 1)
                {
                    // make linear based on Operator Taper
                    channel.Adjustments[CommonAdjustmentFunctions.ADJ_GLoud].Position = channel.Adjustments[CommonAdjustmentFunctions.ADJ_GSoft].Position;
                }
            }
        }

        /// <summary>
        /// Set MDA
        /// </summary>
        /// <param name="instrument">instrument</param>
        /// <param name="memory">memory</param>
        private static void SetFittingMDA(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, int memory)
        {
            // The cast requires the V1 fitting data interface. The threshold spectrum type and
            // expansion mode are set on every call. Test mode is cleared only when fitting memory
            // 0, and GMRDescriptor then re-enables one telephone-related adjustment.
            Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1 mdav1 = (Zenrovio.Hia.Audiology.Instrument.IFittingMdaV1)instrument.FittingMDA;
            mdav1.SetMemoryThresholdSpectrumType(memory, 0);
            mdav1.SetMemoryExpansionMode(memory, 1);

            // Fitting is ended - set AidInTestMode to False if the aid is physically in 'Test Mode'
            if (mdav1.AidInTestMode && memory == 0)
            {
                mdav1.AidInTestMode = false;
                GMRDescriptor.Reenable(instrument);
            }
        }

        /// <summary>
        /// Restores positions saved before the fit: directionality and its low-frequency roll-off
        /// from SetParametersBeforeBestFit, and expansion from BestFitMemory. It chooses
        /// QuietGainReduction over Expansion, as those methods did. An adjustment already at its
        /// saved position is not set again.
        /// </summary>
        private void ExecuteTargetFitRules(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, int memory)
        {
            // Set Directionality back to the previous value
            // Directionality setting also needs to be reinstated after the fit so the user feels like there are obtaining the same position as before.
            IAdjustment directionalLFRollOff = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_DirectinalLowFrequencyRollOff];

            IAdjustment directionality = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_Directionality];
            if (directionality != null && directionality.Position != m_directionalityPreviousPosition)
            {
                directionality.Position = m_directionalityPreviousPosition;
            }

            if (directionalLFRollOff != null && directionalLFRollOff.Position != m_directionalityRollOffPreviousPosition)
            {
                directionalLFRollOff.Position = m_directionalityRollOffPreviousPosition;
            }

            IAdjustment expansionMemory = null;
            if (instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_QuietGainReduction] != null)
            {
                expansionMemory = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_QuietGainReduction];
            }
            else
            {
                expansionMemory = instrument.Memories[memory].Adjustments[CommonAdjustmentFunctions.ADJ_Expansion];
            }

            if (expansionMemory != null && expansionMemory.Position != m_expansionPreviousPosition)
            {
                expansionMemory.Position = m_expansionPreviousPosition;
            }
        }

        /// <summary>
        /// This implements the fitting for the real ear measured target. Looks much like the previous code,
        /// but refines on each of the three target curves rather than just one at a time.
        /// </summary>
        /// <param name="instrument">instrument to fit</param>
        /// <param name="target">target to use</param>
        /// <param name="memory">memory to fit</param>
        /// <param name="bestFitPref">best fit preferences to use</param>
        /// <param name="openEar">if is open ear fit</param>
        protected void FineTuneTargetMatchForRealEar(Instrument.IAudiologyInstrument instrument, Target target, int memory, BestFitPreferences bestFitPref, bool openEar)
        {

            #region New Tuning to Response 
            // Now we begin test fitting.
            target.OpenEar = openEar;
            // The target is switched to TwoCC and NALv2A and refreshed, so the target curves built
            // below are in that form. RestoreTargetAndModel resets the coupler and mode later.
            target.Coupler = Coupler.TwoCC;
            target.Mode = TargetMode.NALv2A;

            target.Refresh();

            // Built after the refresh: index 0 is soft, 1 average and 2 loud.
            Curve[] targetCurves = BuildTargetCurvesForOpenEar(instrument.Model, target);

            // The fields get clones, replacing the curves MatchTargetsSingleMemory stored, so
            // every later pass in this fit compares against the real-ear curves.
            this.m_softTargetCurvedUsedInTargetMatching = targetCurves[0].Clone() as Curve;
            this.m_averageTargetCurvedUsedInTargetMatching = targetCurves[1].Clone() as Curve;
            this.m_loudTargetCurvedUsedInTargetMatching = targetCurves[2].Clone() as Curve;

            // The model is set to the target's coupler and open-ear direct path for every pass
            // below.
            instrument.Model.SetCouplerWithOutEvents(Coupler.TwoCC);
            instrument.Model.SetOpenEarDirectPathWithOutEvents(openEar);

            IMemory memoryToUse = instrument.Memories[memory];

            // Do basic target matching to get things close to the target.
            FineTuneTargetMatch(target, instrument, m_softTargetCurvedUsedInTargetMatching, m_averageTargetCurvedUsedInTargetMatching, m_loudTargetCurvedUsedInTargetMatching, memory, bestFitPref.BestFitType, openEar);

            // The extra passes run only for non-linear targets on non-RIC products. Each channel
            // first gets the two-way GLoud and GSoft search, then the GSoft search alone, and then
            // each band is tuned on the combined three-level score. Each kind of pass finishes
            // across all channels or bands before the next begins.
            if (!target.IsLinear)
            {
                // Products other than RICs get the finer tuning of channels and bands.
                if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.RIC)
                {
                    foreach (ChannelBase channel in memoryToUse.Channels)
                    {
                        HIAChannel ric = (HIAChannel)channel;
                        FineTuneChannelForTargetMatchingBothWays(instrument, ric, memory, m_softTargetCurvedUsedInTargetMatching, m_averageTargetCurvedUsedInTargetMatching, m_loudTargetCurvedUsedInTargetMatching, openEar);
                    }

                    foreach (ChannelBase channel in memoryToUse.Channels)
                    {
                        HIAChannel ric = (HIAChannel)channel;
                        FineTuneSoftChannelsForTargetMatching(instrument, ric, memory, m_softTargetCurvedUsedInTargetMatching, m_averageTargetCurvedUsedInTargetMatching, m_loudTargetCurvedUsedInTargetMatching, openEar);
                    }

                    foreach (Band band in memoryToUse.Bands)
                    {
                        FineTuneBandForTargetMatchingUsingAverageRMS(instrument, band, memory, m_averageTargetCurvedUsedInTargetMatching,
                                                                    m_softTargetCurvedUsedInTargetMatching,
                                                                    m_loudTargetCurvedUsedInTargetMatching, openEar);
                    }

                }
            }

            // Get the high res curve for open ear
            if (openEar)
            {
                // We don't want to do this on products like the RIC.
                if (instrument.Definition.AudiologyInstrumentConfig.ShellCode != ShellCode.Shell105tw)
                {
                    // All ok to do for BTE's since the response is much more linear
                    ApplyOpenEarGainLimitsUsingSoftCurve(instrument, memory);
                }
            }
            // FineTuneTargetMatch has already lowered the low band. It is lowered again only when
            // the open ear limits or the band tuning above have moved the bands since.
            if (openEar || (!target.IsLinear && instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.RIC))
            {
                // In the non-open-ear case this adds four more band 0 positions on top of the four
                // from the call inside FineTuneTargetMatch.
                LowerBandGain(instrument, memoryToUse);
            }

            // Do bass tuning as the last step as clicking these bands up does not significantly impact the HF response.
            if (instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.Shell105tw)
            {
                if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Full)
                {
                    // The same 1000 Hz cap as in FineTuneGainLimitsPreventDistortion, but always
                    // read through the real ear canal coupler and followed by TwoCC.
                    // FineTuneAllGainAdjustments runs that cap again afterwards.
                    Curve curve = new Curve(new int[] { 1000 });
                    instrument.Model.SetCouplerWithOutEvents(Coupler.RealEarCanal);
                    instrument.Model.GetAcousticGain(memory, ModelConsumerType.BestFit, 50, curve);
					//move band down to get to the 10 dB or below
					while (curve[1000] > 10)
					{
						//0 - 250 Band
						//1 - 750 Band
						//2 - 1250 Band
						//3 - 1750 Band
						//4 - 2250 Band

						double startCurveTest = curve[1000];
                        // Band 2 moves one position per pass. The loop ends once the reading is 10
                        // or less, or when a step leaves it unchanged.
                        IAdjustment adjustment = memoryToUse.Bands[2].Adjustment;
                        int topPosition = adjustment.Position;

                        //keep moving up until there is a difference or we are at the top position, then move on.
                        adjustment.Position= topPosition + 1;

						instrument.Model.GetAcousticGain(memory, ModelConsumerType.BestFit, 50, curve);

						if (startCurveTest == curve[1000])
						{
							//break because we are maxed out no more gain to remove
							break;
						}
					}
					instrument.Model.SetCouplerWithOutEvents(Coupler.TwoCC);
				}
			}
			#endregion
		}

        /// <summary>
        /// Tries to bring the reserve gain up to desiredReserveGain by lowering every band's
        /// position, counting 2 of gain per position. The starting reserve is first rounded down to
        /// an even number, so 7 becomes 6. The lowest-positioned band among those below
        /// HighestBandToCheckReserveGain limits how far the bands can move. Example: reserve 6,
        /// desired 10 and lowest position 3 allow 6 to be removed, so 4 is taken. Every band then
        /// moves down 2 positions and 10 is returned.
        /// </summary>
        private int CheckReserveGain(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument inst, int memoryIndex, int originalReserveGain, int desiredReserveGain)
        {
            if (originalReserveGain % 2 != 0)
            {
                originalReserveGain--;
            }
            if (originalReserveGain == desiredReserveGain)
            {
                return originalReserveGain;
            }

            Zenrovio.Hia.Audiology.Instrument.Band bandWithLeastGain = null;
            int hiLimit = Int32.MaxValue;

            int highestBandToCheck = HighestBandToCheckReserveGain((ProductFamily)inst.Definition.AudiologyInstrumentConfig.ProductFamilyID, inst.Memories[memoryIndex].Bands.Count);
            int actualReserveGain = 0;

            foreach (Zenrovio.Hia.Audiology.Instrument.Band band in inst.Memories[memoryIndex].Bands)
            {
                if (highestBandToCheck > band.BandIndex)
                {
                    // A checked band already at 0 leaves no room, so the reserve-gain event
                    // decides. If AllowReserveGainToChange returns true, the original reserve is
                    // returned unchanged. Otherwise every band moves up by half the shortfall in
                    // positions and the desired value is returned.
                    if (band.Adjustment.Position == 0 && originalReserveGain < desiredReserveGain)
                    {
                        if (AllowReserveGainToChange(inst))
                        {
                            return originalReserveGain;
                        }

                        actualReserveGain = desiredReserveGain - originalReserveGain;
                        foreach (Zenrovio.Hia.Audiology.Instrument.Band bands in inst.Memories[memoryIndex].Bands)
                        {
                            // Take a reference before changing the position
                            IAdjustment gainAdjustmentBand = bands.Adjustment;
                            gainAdjustmentBand.Position += actualReserveGain / 2;
                        }
                        return desiredReserveGain;
                    }
                    if (band.Adjustment.Position < hiLimit)
                    {
                        bandWithLeastGain = band;
                        hiLimit = band.Adjustment.Position;
                    }
                }
            }
            // Twice the lowest checked position is all the reserve the bands can give.
            // bandWithLeastGain is the first checked band found at that position.
            int totalGainRemovable = bandWithLeastGain.Adjustment.Position * 2;

            if (totalGainRemovable + originalReserveGain >= desiredReserveGain)
            {
                // There is enough room, so only the shortfall is taken.
                actualReserveGain = Math.Min(totalGainRemovable, desiredReserveGain - originalReserveGain);
            }
            else
            {
                // There is not enough room. If the event allows it, whatever room exists is taken,
                // and the reserve returned is below the desired one.
                if (AllowReserveGainToChange(inst))
                {
                    actualReserveGain = Math.Min(totalGainRemovable, desiredReserveGain - originalReserveGain);
                }
                else
                {
                    actualReserveGain = desiredReserveGain - originalReserveGain;

                    foreach (Zenrovio.Hia.Audiology.Instrument.Band bands in inst.Memories[memoryIndex].Bands)
                    {
                        // Take a reference before changing the position
                        IAdjustment gainAdjustmentBand = bands.Adjustment;
                        gainAdjustmentBand.Position += actualReserveGain / 2;
                    }
                }


            }

            // Every band, checked or not, moves by the same number of positions. Integer division
            // drops the half of an odd amount, so 5 moves 2 positions.
            foreach (Zenrovio.Hia.Audiology.Instrument.Band b in inst.Memories[memoryIndex].Bands)
            {
                // Take a reference before changing the position
                IAdjustment gainAdjustmentBand = b.Adjustment;
                gainAdjustmentBand.Position -= actualReserveGain / 2;
            }

            return actualReserveGain + originalReserveGain;
        }

        /// <summary>
        /// Calculates the index of the highest band to check for reserve gain for the product family.
        /// </summary>
        /// <param name="productFamily">Product family of the DUT</param>
        /// <param name="numberOfBands">integer number of bands</param>
        /// <returns></returns>
        private int HighestBandToCheckReserveGain(ProductFamily productFamily, int numberOfBands)
        {
            // Returns the band count minus 1, 2 or 3 depending on the product family;
            // CheckReserveGain looks only at bands whose index is below this value. With 12 bands
            // and a subtraction of 3, bands 0 to 8 are checked. Families not listed subtract 1.
            int returnValueOfHighestBandToCheckReserveGain = 1;

            if (productFamily == ProductFamily.Denali || productFamily == ProductFamily.Vail)
            {
                returnValueOfHighestBandToCheckReserveGain = 3;
            }
            else if (productFamily == ProductFamily.Acadia || productFamily == ProductFamily.Adirondack)
            {
                returnValueOfHighestBandToCheckReserveGain = 2;
            }
            return numberOfBands - returnValueOfHighestBandToCheckReserveGain;
        }

        /// <summary>
        /// Returns true directly when neither of the two circuit features is supported. Otherwise
        /// it raises the reserve-gain event with a flag that starts false, and returns whatever the
        /// call leaves in that flag.
        /// </summary>
        private bool AllowReserveGainToChange(IAudiologyInstrument instrument)
        {
            bool falseOnCancel = false;
            if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.CoDan)
                || instrument.Definition.SupportsCircuitFeature(CircuitFeatures.TrueFit))
            {
                OnChangingReserveGainEvent(ref falseOnCancel, instrument);
            }
            else
            {
                return true;
            }
            return falseOnCancel;
        }

        private void ExecuteBestFitRules(
            IAudiologyInstrument instrument
            , int memory
            , PediatricGroup pediatricGroup
            , BestFitFitting bestFitFitting
            )
        {
            // Runs the memory rules first, then the instrument rules through this class's
            // override, then the same beep tone level call as ExecuteBeepToneLevelBestFitRules.
            base.ExecuteMemoryAdjustmentBestFitRules(instrument, memory, pediatricGroup);

            ExecuteInstrumentAdjustmentBestFitRules(instrument, pediatricGroup, bestFitFitting);

            // beepTones
            CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(
                instrument as HIAInstrument,
                string.Empty,
                instrument.Side,
                pediatricGroup
            );
        }

        /// <summary>
        /// For any group other than Adult, all beep-tone-enabled adjustments are switched off
        /// before the pediatric rules run; bestFitFitting is not used.
        /// </summary>
        public override void ExecuteInstrumentAdjustmentBestFitRules(IAudiologyInstrument instrument, PediatricGroup pediatricGroup, BestFitFitting bestFitFitting)
        {
            if (pediatricGroup != PediatricGroup.Adult)
            {
                CommonAdjustmentFunctions.SetAllBeepToneEnabledAdjustmentsToFalse(instrument);
            }

            base.ExecutePediatricInstrumentAdjustmentBestFitRules(instrument, pediatricGroup, true);
        }

        /// <summary>
        /// Builds a cache key from the memory index, product family, style, the three matrix
        /// values, design group, circuit feature package and firmware configuration string. The
        /// parameter set is fetched from the data factory only on a cache miss. Every call then
        /// deserializes the fragments and records the parameter database version in the fitting
        /// data, provided the fitting data implements the V1 interface.
        /// </summary>
        protected static void LoadBestFitParameters(IAudiologyInstrument instrument, int memoryIndex)
        {
            AudiologyInstrumentConfig aiConfig = instrument.Definition.AudiologyInstrumentConfig;
            EngineeringInstrument eng = (EngineeringInstrument)(HIAInstrument)instrument;
            string fwConfigString = GetFWConfigString(eng);

            string key = string.Format(CultureInfo.InvariantCulture,
                "MEMORYINDEX:{0},PRODUCTFAMILY:{1},STYLE:{2},MATRIX:{3}-{4}-{5},DESIGNGROUP:{6},CIRCUITFEATUREPACKAGEID:{7},FWConfig:{8}",
                memoryIndex,
                aiConfig.ProductFamilyID, aiConfig.StyleID, aiConfig.Matrix.Output, aiConfig.Matrix.Gain,
                aiConfig.Matrix.Slope, aiConfig.DesignGroupID, aiConfig.CircuitFeaturePackageID,
                fwConfigString);

            string[] bestfitParameterSet;

            lock (m_bestFitParameterSetCache_Lock)
            {
                if (!m_bestFitParameterSetCache.ContainsKey(key))
                {
                    AudiologyDataFactory factory = new AudiologyDataFactory();
                    IAudiologyParametersData audiologyData = factory.Create("IAudiologyParametersData") as IAudiologyParametersData;
                    bestfitParameterSet = audiologyData.GetBestFitParameterSet(memoryIndex, aiConfig.ProductFamilyID, aiConfig.StyleID,
                        aiConfig.Matrix.Output, aiConfig.Matrix.Gain, aiConfig.Matrix.Slope, aiConfig.DesignGroupID, aiConfig.CircuitFeaturePackageID, fwConfigString);

                    m_bestFitParameterSetCache.Add(key, bestfitParameterSet);
                }


                // Caching repeated parameters
                bestfitParameterSet = m_bestFitParameterSetCache[key];
            }

            // Runs outside the lock, once per XML fragment in stored order; the cached array is
            // shared and is only read here.
            foreach (string eXml in bestfitParameterSet)
            {
                eng.DeserializeParameters(eXml, false, null);
            }

            // Update the Audiology Parameter database version in the instrument
            AudiologyDataFactory dataFactory = new AudiologyDataFactory();
            IAudiologyGeneralData audiologyGeneralDataHIA = (IAudiologyGeneralData)dataFactory.Create("IAudiologyGeneralData");
            if (audiologyGeneralDataHIA != null)
            {
                DBVersion dbAudiologyParameterVersion = audiologyGeneralDataHIA.GetDatabaseVersion();
                if (instrument.FittingMDA is IFittingMdaV1)
                {
                    (instrument.FittingMDA as IFittingMdaV1).BestFitParameterSetVersion = (dbAudiologyParameterVersion.VersionID);
                }
            }
        }

        /// <summary>
        /// We don't support this method.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="useOptimizedTargetCurves"></param>
        /// <returns></returns>
        public override Curve[] CustomizeTargetCurves(Target target, bool useOptimizedTargetCurves)
        {
            // Always throws NotSupportedException.
            throw new NotSupportedException("We no longer support this");
        }

        /// <summary>
        /// Computes the acoustic gain at every high-resolution frequency at the model's average
        /// input level and returns it on the same keys. Only memories 0 to 3 are supported; any
        /// other index throws an AudiologyException. Each value comes straight from the model
        /// calculation interface, one frequency at a time, and is written back into the curve the
        /// model returned.
        /// </summary>
        public override Curve GetZeroGain70dBInputResponse(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument audiologyInstrument, int memory)
        {
            HIAInstrument hInst = (HIAInstrument)audiologyInstrument;
            EngineeringInstrument eng = (EngineeringInstrument)hInst;

            Curve eightDayCurveA = audiologyInstrument.Model.GetHighResolutionCurve();

            // Create the array for the model.
            ModelElement[] valueArray = new ModelElement[eightDayCurveA.Count];
            // ModelElement entries are structs, so their fields are set inside the array.
            for (int iIndex = 0; iIndex < eightDayCurveA.Count; iIndex++)
            {
                valueArray[iIndex].Key = eightDayCurveA.GetKey(iIndex);
            }

            MemoryTypeID memoryType;

            switch (memory)
            {
                case 0:
                    memoryType = MemoryTypeID.MEMORY0ID;
                    break;
                case 1:
                    memoryType = MemoryTypeID.MEMORY1ID;
                    break;
                case 2:
                    memoryType = MemoryTypeID.MEMORY2ID;
                    break;
                case 3:
                    memoryType = MemoryTypeID.MEMORY3ID;
                    break;
                default:
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "memory {0} is not supported by this BestFit operation.", memory));
            }

            for (int index = 0; index <= valueArray.GetUpperBound(0); index++)
            {
                valueArray[index].Value = ((IModelCalculation)eng.Model).GetResultValue(ModelCalculationType.AcousticGain, memoryType, valueArray[index].Key,
                                                                   (double)audiologyInstrument.Model.AverageInputLevel);
            }

            for (int index = 0; index < eightDayCurveA.Count; index++)
            {
                eightDayCurveA.SetByIndex(index, valueArray[index].Value);
            }
            return eightDayCurveA;
        }

        /// <summary>
        /// Returns the high frequencies of the DSP channels of the first memory, without the last one.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="memory"></param>
        /// <returns></returns>
        protected override int[] GetChannelCrossovers(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument, int memory)
        {
            // Always reads memory 0, whatever memory is passed in. The high frequency of every DSP
            // channel is collected in channel order and the last one is dropped. Highs of 750,
            // 1750, 3250 and 8000 give crossovers of 750, 1750 and 3250.
            HIAMemory hiaMemory = (HIAMemory)((instrument.Memories)[0] as HIAMemory);
            int channelCount = hiaMemory.Channels.Count;
            List<int> crossoversList = new List<int>();

            for (int i = 0; i < channelCount; i++)
            {
                HIAChannel hiaChannel = (HIAChannel)(hiaMemory.Channels[i] as HIAChannel);

                for (int j = 0; j < hiaChannel.DSPChannels.Length; j++)
                {
                    crossoversList.Add((hiaChannel.DSPChannels[j]).HighFrequency);
                }
            }
            // The high frequency of the last channel is not a crossover.
            if (crossoversList.Count > 0)
            {
                crossoversList.RemoveAt(crossoversList.Count - 1);
            }
            return crossoversList.ToArray();
        }

        /// <summary>
        /// Removes any memories (<see cref="IMemory"/>) from the specified <see cref="IAudiologyInstrument"/>
        /// instance that are being used to store data for a fit. This is done after manufacturing mode
        /// has been exited.
        /// </summary>
        /// <param name="audiologyInstrument">The <see cref="IAudiologyInstrument"/> instance to remove
        /// the memories from.</param>
        public override void TakeAidOutOfManufacturingMode(IAudiologyInstrument audiologyInstrument)
        {
            HIAInstrumentBuilder.RemoveExtraMemoriesFromManufacturingMode(audiologyInstrument as HIAInstrument);
        }

        /// <summary>
        /// This returns the reserved gain based on the bestFitPref.DesiredReserveGain
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="target"></param>
        /// <param name="memoryIndex"></param>
        /// <param name="bestFitPref"></param>
        /// <returns></returns>
        protected virtual int MatchTargetsSingleMemory(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument instrument,
            Zenrovio.Hia.Audiology.TargetGeneration.Target target, int memoryIndex, BestFitPreferences bestFitPref)
        {
            // Produces the starting gain parameters for one memory. The three target curves are
            // cloned, filled over the high-resolution keys and kept in the fields. From these, the
            // zero-gain response and the crossovers, the target match service computes recommended
            // band gains and two gain points per DSP channel. A reserve-gain shift moves the gains
            // at compression threshold, the noise management gains move by the same amount, and
            // SetGainParameters writes the result.
            Curve[] targetCurves = new Curve[3];
            targetCurves[0] = target.SoftTargetCurve.Clone() as Curve;
            targetCurves[1] = target.AverageTargetCurve.Clone() as Curve;
            targetCurves[2] = target.LoudTargetCurve.Clone() as Curve;

            PrepareTargetCurvesForTargetMatching(targetCurves,
                        instrument.Model.GetHighResolutionCurve().TransferKeysOut());

            // The fields hold these same curve objects, not copies.
            this.m_softTargetCurvedUsedInTargetMatching = targetCurves[0];
            this.m_averageTargetCurvedUsedInTargetMatching = targetCurves[1];
            this.m_loudTargetCurvedUsedInTargetMatching = targetCurves[2];

            Curve responseCurveAsDefaultForFrequencies = GetZeroGain70dBInputResponse(instrument, memoryIndex);
            int[] channelCrossOverFrequency = GetChannelCrossovers(instrument, memoryIndex);
            int[] bandCrossOverFrequency = GetBandCrossovers();

            int[] customInputLevels = new int[3] { 50, 70, 90 };
            HIAMemory hiaMemory = (HIAMemory)((instrument.Memories)[memoryIndex] as HIAMemory);
            int dspChannelCount = hiaMemory.DSPChannelCount;

            double[] bandGains;
            double[] recommendedGainAtCompressionThreshold;
            double[] recommendedGainAtNoiseManagementThreshold;
            double[] recommendedCompressionThresholds;
            double[] compressionThresholdLevels = new double[dspChannelCount];
            double[] noiseManagementThresholdLevels = new double[dspChannelCount];
            double[] gainAtCompressionThreshold = new double[dspChannelCount];
            double[] gainAtNoiseManagementThreshold = new double[dspChannelCount];
            HIAInstrument hiaInstrument = (HIAInstrument)instrument;
            MemoryTypeID memoryTypeID = GetMemoryTypeIdFromMemoryIndex(memoryIndex);

            // Reads NOISEMGMTTHRESH as the compression threshold level and NOISETRACK as the noise
            // management threshold level. SetParametersBeforeBestFit set NOISEMGMTTHRESH to the
            // same value as COMPTHRESH.
            for (int i = 0; i < dspChannelCount; i++)
            {
                compressionThresholdLevels[i] = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifierAcoustic.NOISEMGMTTHRESH, i);
                noiseManagementThresholdLevels[i] = hiaInstrument.GetParamValue(memoryTypeID, ParamIdentifierAcoustic.NOISETRACK, i);
            }

            // The preference weights decide how much each input level counts in the recommended
            // gains.
            this.m_TargetMatchService.SoftTargetCurveWeight = bestFitPref.SoftTargetWeight;
            this.m_TargetMatchService.AverageTargetCurveWeight = bestFitPref.AverageTargetWeight;
            this.m_TargetMatchService.LoudTargetCurveWeight = bestFitPref.LoudTargetWeight;

            // We want the internal instrument to know about how the gains were created
            // this information will be written out along with the IFD.
            this.m_TargetMatchService.CalculateRecommendedGains(
            customInputLevels,
            targetCurves,
            responseCurveAsDefaultForFrequencies,
            channelCrossOverFrequency,
            bandCrossOverFrequency,
            out bandGains,
            out recommendedGainAtCompressionThreshold,
            out recommendedGainAtNoiseManagementThreshold,
            out recommendedCompressionThresholds);

            base.RaiseDiagnosticEventForRecommendedGains(
                bandGains,
                recommendedGainAtCompressionThreshold,
                recommendedGainAtNoiseManagementThreshold,
                recommendedCompressionThresholds,
                this.m_TargetMatchService);

            this.m_TargetMatchService.CalculateTwoPointsUsingBestSlopeAndRecommendedGains(
                recommendedGainAtCompressionThreshold, recommendedGainAtNoiseManagementThreshold,
                recommendedCompressionThresholds,
                compressionThresholdLevels, noiseManagementThresholdLevels,
                ref gainAtCompressionThreshold, ref gainAtNoiseManagementThreshold);

            // The instrument's upper limit on gain at compression threshold.
            double maxOfGainsAmt = hiaInstrument.GetGainAtCompressionThresholdLimit();
            int reserveGainAmt = bestFitPref.DesiredReserveGain - DEFAULT_RESERVE_GAIN;

            // Attempt to make gain adjustments using the maximum reserve gain for this product.
            double[] preProcessedGains = new double[dspChannelCount];
            double maximumReturns = int.MinValue;
            int affectedBandsInHIA = 0;
            // For the four families tested here, the two highest channels are left out of the
            // maximum computed below.
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID == (long)ProductFamily.Adirondack || instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID == (long)ProductFamily.Acadia ||
                instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID == (long)ProductFamily.Vail || instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID == (long)ProductFamily.Denali)
            {
                // The highest two channels of these product families are left out of the maximum.
                affectedBandsInHIA = 2;
            }

            // preProcessedGains keeps each gain before the reserve offset, so the net shift can
            // later be applied to the noise management gains.
            for (int i = 0; i < dspChannelCount; i++)
            {
                preProcessedGains[i] = gainAtCompressionThreshold[i];
                gainAtCompressionThreshold[i] += reserveGainAmt;
                if (gainAtCompressionThreshold[i] > maximumReturns && i < (dspChannelCount - affectedBandsInHIA))
                {
                    maximumReturns = gainAtCompressionThreshold[i];
                }
            }

            // Check if the suggested reserve gain for this product exceeds its maximum capability.
            double minimumCompressionThreshold = maximumReturns - maxOfGainsAmt;
            // How far the largest counted gain exceeds the limit, rounded away from zero at
            // halves. Example: a desired reserve of 14 adds 4, so gains of 30, 36 and 28 become
            // 34, 40 and 32; with a limit of 35 the excess is 5.
            int reservedGain = (int)Math.Round(minimumCompressionThreshold, MidpointRounding.AwayFromZero);
            int progressiveGain = bestFitPref.DesiredReserveGain - reservedGain;
            // When the excess is larger than the desired reserve, the subtraction below uses the
            // desired reserve instead of the excess.
            if (progressiveGain < 0)
            {
                minimumCompressionThreshold = bestFitPref.DesiredReserveGain;
            }

            int actualReserveGain = bestFitPref.DesiredReserveGain;
            // With a positive excess, every channel drops by it, and the reserve reported is the
            // desired value minus the excess, or 0 if that is negative. In the example the gains
            // become 29, 35 and 27, and 9 is returned. With a limit of 20 and a desired reserve of
            // 12, the excess of 18 is larger, so every channel drops by 12 and 0 is returned.
            if (reservedGain > 0)
            {
                for (int i = 0; i < dspChannelCount; i++)
                {
                    gainAtCompressionThreshold[i] -= minimumCompressionThreshold;
                }
                if (progressiveGain < 0)
                {
                    actualReserveGain = 0;
                }
                else
                {
                    actualReserveGain = bestFitPref.DesiredReserveGain - reservedGain;
                }
            }
            else
            {
                // With no excess, each channel is capped at the limit on its own and the desired
                // reserve is reported unchanged.
                for (int i = 0; i < dspChannelCount; i++)
                {
                    if (gainAtCompressionThreshold[i] > maxOfGainsAmt)
                    {
                        gainAtCompressionThreshold[i] = maxOfGainsAmt; // make sure we do not exceed this limit
                    }
                }
            }

            for (int i = 0; i < dspChannelCount; i++)
            {
                // The noise management gain moves by the same net amount as the compression gain,
                // keeping the slope between the two points. A gain of 30 that ended at 29 lowers
                // it by 1.
                gainAtNoiseManagementThreshold[i] -= preProcessedGains[i] - gainAtCompressionThreshold[i];
            }

            SetGainParameters(hiaInstrument, memoryTypeID, hiaMemory, bandGains, compressionThresholdLevels,
                noiseManagementThresholdLevels, gainAtCompressionThreshold,
                gainAtNoiseManagementThreshold, channelCrossOverFrequency, bandCrossOverFrequency);

            return actualReserveGain;
        }

        protected virtual void SetGainParameters(HIAInstrument hiaInstrument, MemoryTypeID memoryTypeID,
                HIAMemory hiaMemory, double[] bandGains, double[] compressionThresholdLevels,
                double[] noiseManagementThresholdLevels, double[] gainAtCompressionThreshold,
                double[] gainAtNoiseManagementThreshold, int[] crossoversChannel, int[] crossoversBand)
        {
            // The limits are read at index 0 and applied to every channel.
            double maxCT = hiaInstrument.GetMaxValue(memoryTypeID, ParamIdentifier.COMPTHRESH, 0);
            double minCT = hiaInstrument.GetMinValue(memoryTypeID, ParamIdentifier.COMPTHRESH, 0);
            double maxAR = hiaInstrument.GetMaxValue(memoryTypeID, ParamIdentifier.COMPRATIO, 0);
            double minAR = hiaInstrument.GetMinValue(memoryTypeID, ParamIdentifier.COMPRATIO, 0);
            double maxBandGain = hiaInstrument.GetMaxValue(memoryTypeID, ParamIdentifier.NOISERED, 0);
            double minBandGain = hiaInstrument.GetMinValue(memoryTypeID, ParamIdentifier.NOISERED, 0);
            int dspChannelCount = gainAtCompressionThreshold.GetLength(0);

            // For each DSP channel, the clamped gain goes to both COMPTHRESH and GAINATCT, and the
            // compression ratio is derived from the slope between the two points.
            for (int i = 0; i < dspChannelCount; i++)
            {
                double gainAT = gainAtCompressionThreshold[i];
                if (gainAtCompressionThreshold[i] > maxCT)
                {
                    gainAT = maxCT;
                }
                else if (gainAtCompressionThreshold[i] < minCT)
                {
                    gainAT = minCT;
                }
                else if (Double.IsNaN(gainAtCompressionThreshold[i]))
                {
                    // NaN fails both range comparisons above, so this third test is what catches
                    // it.
                    gainAT = minCT;
                }

                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.COMPTHRESH, i, gainAT, false);
                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.GAINATCT, i, gainAT, false);
                // Uses the unclamped gain. Example: 20 at a level of 50 and 26 at 40 give (20 -
                // 26) / (50 - 40) = -0.6, so the ratio is 1 / 0.4 = 2.5 before clamping to the
                // COMPRATIO range.
                double nms = (gainAtCompressionThreshold[i] - gainAtNoiseManagementThreshold[i]) /
                             (compressionThresholdLevels[i] - noiseManagementThresholdLevels[i]);
                double cr = 1 / (nms + 1);
                if (cr > maxAR)
                {
                    cr = maxAR;
                }
                else if (cr < minAR)
                {
                    cr = minAR;
                }
                else if (Double.IsNaN(cr))
                {
                    cr = minAR;
                }

                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.COMPRATIO, i, cr, false);
            }

            // Element i of the mapping is the GUI band index of hardware band i. Every NOISERED
            // write goes to each hardware index mapped to the contained band.
            int[] bandToGuiBandMapping = HIABandAdjustment.GetBandToGuiBandMappingArray(((AudiologyInstrumentBase)hiaInstrument).Definition.BandCount);
            int mappingLength = bandToGuiBandMapping.GetLength(0);

            foreach (ChannelBase channel in hiaMemory.Channels)
            {
                HIAChannel hiaChannel = (HIAChannel)channel;
                HIABandAdjustment[] containedBands = hiaChannel.GetContainedBands();

                // In a channel with a single contained band, all of that band's mapped hardware
                // bands get 0.
                if (containedBands.Length == 1)
                {
                    int bandNumber = containedBands[0].BandIndex;
                    for (int i = 0; i < mappingLength; i++)
                    {
                        if (bandToGuiBandMapping[i] == bandNumber)
                        {
                            hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.NOISERED, i, 0.0, false);
                        }
                    }
                }
                else
                {
                    double[] containedBandGains = new double[containedBands.Length];
                    int containedBandIndex = 0;
                    foreach (HIABandAdjustment containedBand in containedBands)
                    {
                        int containedBandNumber = containedBand.BandIndex;
                        double gainTotal = 0;
                        int gainCount = 0;
                        for (int i = 0; i < mappingLength; i++)
                        {
                            if (bandToGuiBandMapping[i] == containedBandNumber)
                            {
                                gainCount++;
                                gainTotal += bandGains[i];
                            }
                        }
                        // Averages the recommended gains over the band's mapped hardware indexes.
                        // A band with no mapped index gives 0/0 = NaN, which can never win the
                        // maximum and is set to the minimum below.
                        containedBandGains[containedBandIndex] = gainTotal / gainCount;
                        containedBandIndex++;
                    }

                    // Work out which is the max value. We leave this at and look at everything else because
                    // although it seems you might want to use a hill climber and start from the center of
                    // gravity, this actually doesn't always work and most of the time you end up with this
                    // pretty steep peak at the group which is being boosted.

                    int maximumContainedIndex = Int32.MinValue;
                    double maximumContainedValue = Double.MinValue;
                    for (int i = 0; i < containedBands.Length; i++)
                    {
                        if (containedBandGains[i] > maximumContainedValue)
                        {
                            maximumContainedValue = containedBandGains[i];
                            maximumContainedIndex = i;
                        }
                    }

                    containedBandIndex = 0;
                    foreach (HIABandAdjustment containedBand in containedBands)
                    {
                        int containedBandNumber = containedBand.BandIndex;
                        double normalisedContainedBandGain;
                        // The band with the largest average gets 0; the others keep their own
                        // averages, clamped to the NOISERED range. Averages of 3, 7 and 5 give 3,
                        // 0 and 5 if the range allows. On a tie, the first band is the maximum.
                        if (containedBandIndex == maximumContainedIndex)
                        {
                            normalisedContainedBandGain = 0.0;
                        }
                        else
                        {
                            normalisedContainedBandGain = containedBandGains[containedBandIndex];

                            if (normalisedContainedBandGain > maxBandGain)
                            {
                                normalisedContainedBandGain = maxBandGain;
                            }
                            else if (normalisedContainedBandGain < minBandGain)
                            {
                                normalisedContainedBandGain = minBandGain;
                            }
                            else if (Double.IsNaN(normalisedContainedBandGain))
                            {
                                normalisedContainedBandGain = minBandGain;
                            }
                        }

                        for (int i = 0; i < mappingLength; i++)
                        {
                            if (bandToGuiBandMapping[i] == containedBandNumber)
                            {
                                hiaInstrument.SetParamValue(memoryTypeID, ParamIdentifier.NOISERED, i, normalisedContainedBandGain, false);
                            }
                        }
                        containedBandIndex++;
                    }
                }
            }

        }

        /// <summary>
        /// Maps memory indexes 0 to 3 to firmware memory IDs; any other index throws an
        /// ArgumentException naming the parameter.
        /// </summary>
        public MemoryTypeID GetMemoryTypeIdFromMemoryIndex(Int32 memoryIndex)
        {
            MemoryTypeID firmwareMemory;
            switch (memoryIndex)
            {
                case 0:
                    firmwareMemory = MemoryTypeID.MEMORY0ID;
                    break;
                case 1:
                    firmwareMemory = MemoryTypeID.MEMORY1ID;
                    break;
                case 2:
                    firmwareMemory = MemoryTypeID.MEMORY2ID;
                    break;
                case 3:
                    firmwareMemory = MemoryTypeID.MEMORY3ID;
                    break;
                default:
                    throw new ArgumentException("Unsupported memory index: " + memoryIndex.ToString(CultureInfo.CurrentCulture), "memoryIndex");
            }
            return firmwareMemory;
        }
        
        /// <summary>
        /// The fields are public and writable, so GetMaxOutputChannelFrequencies can set each array
        /// element in place.
        /// </summary>
        protected struct MaxOutputFreqRange
        {
            public int HighFrequency;
            public int LowFrequency;
        }

        /// <summary>
        /// Turns a telephone related adjustment back on after the aid leaves test mode.
        /// </summary>
        private struct GMRDescriptor
        {
            /// <summary>
            /// Searched in this order within each memory, so Autocoil is tried before
            /// AutomaticTelephone.
            /// </summary>
            private static readonly GMRDescriptor[] m_descriptors = new GMRDescriptor[]
            {
                new GMRDescriptor(MemoryEnvironment.Autocoil, "AutocoilEnabled"),
                new GMRDescriptor(MemoryEnvironment.AutomaticTelephone, "ATREnabled")
            };

            private readonly MemoryEnvironment m_environment;
            private readonly string m_adjustmentName;

            private GMRDescriptor(MemoryEnvironment environment, string adjustmentName)
            {
                m_environment = environment;
                m_adjustmentName = adjustmentName;
            }

            // Searches the memories from the last one down to memory 1 and enables the first matching adjustment.
            public static void Reenable(IAudiologyInstrument instrument)
            {
                // Stops at the first memory and descriptor that match, and sets that adjustment to
                // position 1. Memory 0 is never searched.
                bool applied = false;
                for (int memoryIndex = instrument.Memories.Count - 1; memoryIndex > 0 && !applied; memoryIndex--)
                {
                    IMemory memory = instrument.Memories[memoryIndex];
                    for (int i = 0; i < m_descriptors.Length && !applied; i++)
                    {
                        applied = m_descriptors[i].ApplyAdjustment(memory);
                    }
                }
            }

            private bool ApplyAdjustment(IMemory memory)
            {
                // The environment must match and the named adjustment must be present before the
                // indexer is used.
                bool matches = memory.MemoryEnvironment == m_environment && memory.Adjustments.ContainsKey(m_adjustmentName);
                if (matches)
                {
                    IAdjustment adjustment = memory.Adjustments[m_adjustmentName];
                    adjustment.Position = 1;
                }
                return matches;
            }
        }

        private static void SetOCLValueCheckMinAndMax(double value, MemoryTypeID eCurrentMemory, int channelIndex, HIAInstrument inst)
        {
            // The limits are read at index 0 and hold for every channel index; the clamped value
            // is then written to channelIndex.
            double minOCLValue = inst.GetMinValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, 0);
            double maxOCLValue = inst.GetMaxValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, 0);

            if (value < minOCLValue)
            {
                value = minOCLValue;
            }
            if (value > maxOCLValue)
            {
                value = maxOCLValue;
            }

            inst.SetParamValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, channelIndex, value, false);
        }

        #endregion Best Fit

        /// <summary>
        /// Returns the OCL limit of every max output channel that keeps the output from distorting.
        /// </summary>
        /// <param name="aiConfig"></param>
        /// <param name="openEar"></param>
        private static double[] GetOCLDistortionLimits(AudiologyInstrumentConfig aiConfig, bool openEar)
        {
            // Per-index OCL ceilings, chosen by product family group, matrix gain and open ear. In
            // every table, the first two indexes (100-250 and 250-750 Hz in
            // GetMaxOutputChannelFrequencies) get lower ceilings than the rest.
            double[] oclValueLimits;

            if (aiConfig.ProductFamilyGroup == ProductFamilyGroup.RIC)
            {
                if (aiConfig.Matrix.Gain >= RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC)
                {
                    if (!openEar)
                    {
                        oclValueLimits = new double[MAX_OCL_COUNT] { -10, -10, -4, -4, -4, -4, -4, -4 };
                    }
                    else
                    {
                        oclValueLimits = new double[MAX_OCL_COUNT] { -20, -20, -12, -12, -12, -12, -12, -12 };
                    }
                }
                else
                {
                    oclValueLimits = new double[MAX_OCL_COUNT] { -25, -25, -10, -10, -10, -10, -10, -10 };
                }
            }
            else
            {
                oclValueLimits = new double[MAX_OCL_COUNT] { -25, -25, -6, -6, -6, -6, -6, -6 };
            }
            return oclValueLimits;
        }

        /// <summary>
        /// Different legacy products have different OCL limits.
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="memoryIndex"></param>
        private static void ApplyOCLDistortionLimits(Zenrovio.Hia.Audiology.Instrument.IAudiologyInstrument ai, int memoryIndex)
        {
            // Applies only to the Shell105tw shell with a matrix gain of exactly 50 or 40. OCL
            // values above the ceiling for their index are lowered to it, and values at or below
            // it are left alone. Example: -2 at index 3 against a RIC ceiling of -4 becomes -4.
            if (ai.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.Shell105tw)
            {
                if (ai.Definition.AudiologyInstrumentConfig.Matrix.Gain == RIC_MAX_GAIN_FOR_OPEN_EAR_LOGIC || ai.Definition.AudiologyInstrumentConfig.Matrix.Gain == 40)
                {
                    MemoryTypeID eCurrentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);
                    double[] limitArray = GetOCLDistortionLimits(ai.Definition.AudiologyInstrumentConfig, ai.Model.OpenEar);
                    for (int i = 0; i < limitArray.Length; i++)
                    {
                        double oclValue = (ai as HIAInstrument).GetParamValue(eCurrentMemory, ParamIdentifier.OCLVALUESTRAD, i);
                        if (oclValue > limitArray[i])
                        {
                            SetOCLValueCheckMinAndMax(limitArray[i], eCurrentMemory, i, ai as HIAInstrument);
                        }
                    }
                }
            }
        }
    }

}
