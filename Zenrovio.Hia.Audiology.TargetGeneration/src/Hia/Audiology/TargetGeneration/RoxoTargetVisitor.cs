/*
 * Generates fitting targets by visiting fitting-rule objects. Each GenerateTarget overload
 * receives one rule type and fills that rule's TargetData with gain curves, one per input level,
 * while five rule types are refused with NotImplementedException. NAL-style rules take one of two
 * paths. Greener and NalNonLinearZenrovioRule use the NALNL1 object (BuildLegacyNalNonLinearRule);
 * other NAL rules use the static Nl1Wrapper.NalNonLinear calls (BuildNalNonLinear). Both paths
 * compute third-octave channel gains in PopulateGainCurve and resample them into Curve objects.
 * The NAL GenerateTarget overloads store the rule in m_nalNonLinearRule and create m_nalAPI before
 * building, so the build helpers and GetNALBirthDate depend on that call coming first;
 * GetDisplayCurves then turns stored curves into display curves through
 * ApplyTargetTransferCorrections.
 */
namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DSLIOWrapper;
    using Wrappers;
    using Framework;
    using Nl1Wrapper;
    using Definition;
    
    /// <summary>
    /// This is the most important class in the targetgeneration package, using this
    /// visitor you can generate Moot style FittingRules.  Errors will be thrown from this
    /// class if you attempt to build 
    /// ElrotoRule, Intellifit, MedtronicRule, MaxRule, MusicRule
    /// I am using the visitor pattern withthe built in support of the compiler
    /// </summary>
    internal class RoxoTargetVisitor : IFittingRuleGeneration
    {
    #region field declarations
    // NAL NL1 Data Structure Constants
        internal const int NAL_RECDTYPE_PREDICTED = 0; // Predicted based on Nominal RECD
        /// <summary>
        /// Chosen in BuildLegacyNalNonLinearRule only once the assembled RECD curve has more than
        /// two valid values; otherwise the predicted type stays in use.
        /// </summary>
        internal const int NAL_RECDTYPE_HA2 = 2; // Users data for resonance and peak frequency.
                                                 // But predicted bandwidth RECD for all frequencies
                                                 // and input levels.
        internal const int NAL_THIRD_OCTAVE_FREQ_COUNT = 19;
        /// <summary>
        /// Passed as the wideband compression threshold to the NALNL1 CompressionThreshold call in
        /// the first PopulateGainCurve overload; the static-wrapper path uses nalData.WBCT instead.
        /// </summary>
        internal const int NAL_DEFAULT_WBCT = 52; // Use default WBCT
        /// <summary>
        /// Serves two roles: thresholds still missing after interpolation are replaced by it before
        /// reaching the NAL code, and gains above NAL_MAX_REASONABLE_TARGET are set to it. Both
        /// builders later map the literal 999 back to Curve.MISSING_VALUE, so this constant and
        /// those literals must stay equal.
        /// </summary>
        internal const int NAL_NODATA = 999; // if CT > NAL_NODATA for freq. in the conv. range then
                                             // the fitting is bypassed entirely and Linear Gain is used
                                             // 80 db CFs => CT > 999 dB
        internal const int NAL_MULTI_CHANNEL_LIMITING = 2; // Multichannel limiting
        /// <summary>
        /// Default limiting argument in the legacy path; it becomes NAL_MULTI_CHANNEL_LIMITING only
        /// when the inputs ask for NalLimiting.MultiChannelLimiting.
        /// </summary>
        internal const int NAL_NO_LIMITING = 0; // No limiting on the output
        /// <summary>
        /// NAL_DIRECTION and NAL_MIC are the fixed direction and microphone arguments of the legacy
        /// NALNL1 calls; the static-wrapper path takes both from the target inputs instead.
        /// </summary>
        internal const int NAL_DIRECTION = 0; // Omni directional microphone
        internal const int NAL_MIC = 1; // Front microphone
        /// <summary>
        /// Passed as the number-of-aids argument to GainAt and GetRECDindiv in the legacy path.
        /// </summary>
        internal const int NAL_NUMBER_OF_AIDS = 0; // Get RECD for one aid
        /// <summary>
        /// Vent passed to GainAt and to the predicted RECD lookup in the legacy path, regardless of
        /// the vent held in the target inputs.
        /// </summary>
        internal const int DEFAULT_VENT = 3; // vented canal ITE
        /// <summary>
        /// Legacy tubing for every NAL style other than BTE; TUBING_BTE is used only when the
        /// converted style is NalStyle.BTE.
        /// </summary>
        protected const int TUBING_NON_BTE = 7; // 20mm ear hook
        internal const int TUBING_BTE = 4; // ½ in tone hook.
        /// <summary>
        /// Protocol argument of the legacy SetREURindiv call, which is given an array of zeros.
        /// </summary>
        internal const int NAL_PROGRAM_SUPPLIED = 2; // Table 1 protocol == NAL Prescribed (SUPPLIED)
        internal const int NAL_TARGET_TYPE = 0;
        internal const int NAL_CENTER_FREQ_BASE = 1;
        /// <summary>
        /// Passed with a zero array to SetREDDindiv in the legacy path, and with a zero array to
        /// SetREUG in the static-wrapper path.
        /// </summary>
        internal const int NAL_USE_DEFAULT_VALUES = 1; // When setting RE.. must tell server to
                                                       // use internally stored defaults
        internal const int NAL_VALUES_USED_FOR_DISPLAY = 0;
        /// <summary>
        /// Gains above this are treated as unusable: PopulateGainCurve stores NAL_NODATA for that
        /// band, which later becomes a missing value and is interpolated over.
        /// </summary>
        internal const int NAL_MAX_REASONABLE_TARGET = 200; // If more, band is cut.
        internal const int CHANNEL_COUNT = 8; // should match until naltable is switched
        /// <summary>
        /// Audiometric points at which BuildLegacyNalNonLinearRule interpolates a copy of the
        /// audiogram before moving it onto the NAL frequency set, so these points carry values even
        /// when the audiogram lacks them.
        /// </summary>
        internal readonly int[] m_requiredNalFrequencies = {250, 500, 1000, 2000, 4000};

        /// <summary>
        /// Created anew by both NAL GenerateTarget overloads; the legacy build path and the first
        /// PopulateGainCurve overload are the callers that use it.
        /// </summary>
        private NALNL1 m_nalAPI;
        /// <summary>
        /// Rule currently being built; set at the start of each NAL GenerateTarget call and read by
        /// every NAL build helper and by GetNALBirthDate, so those helpers require a prior
        /// GenerateTarget call.
        /// </summary>
        private NALNonLinearRule m_nalNonLinearRule;
        private readonly RoxoTransformations _roxoTransformations;
        /// <summary>
        /// Supplies the 100 Hz third-octave frequency set to which a measured RECD curve is
        /// resampled in BuildNalNonLinear; the same provider also feeds the transformations object.
        /// </summary>
        private readonly IFrequencySetProvider _frequencySetProvider;

        /// <summary>
        /// Band edges paired index by index with the tCurve array in the soft-level DSL branch:
        /// ctInd moves to the next pair once a compression-threshold frequency reaches the current
        /// entry.
        /// </summary>
        internal static readonly int[] CT_ET_COMPRESION_FREQA = {200, 500, 1250, 2250, 3250, 4250, 5250, 6750};
        /// <summary>
        /// Frequency set for the legacy NAL curves and the NAL-R gain curve; it contains 125, 187,
        /// 250, 500 and 1000 Hz, the keys ApplyZenrovioCorrectionToNalsLowFrequencies reads and
        /// writes.
        /// </summary>
        private static readonly int[] BOISE_DESTINY_FREQUENCIES = {
                                                                      125, 187, 250, 375, 500, 750,
                                                                      1000, 1500, 2000, 3000, 4000,
                                                                      6000, 8000, 12000, 16000
                                                                  };
        #endregion
        
        #region constructors

        public RoxoTargetVisitor(IFrequencySetProvider frequencySetProvider)
        {
            // One provider instance feeds both the transformations object and the field, so
            // frequency sets used here and in the transformations agree.
            _roxoTransformations = new RoxoTransformations(frequencySetProvider);
            _frequencySetProvider = frequencySetProvider;
        }

        #endregion

        #region methods


        /// <summary>
        /// Exposed as the base type; shared helpers such as InterpolateMissing, the display
        /// frequencies and the REAR-to-REIG conversion are reached through it, while
        /// CorrectSinusoidToSpeech calls the compression conversion on the concrete field.
        /// </summary>
        public TransformationBase Transformations
        {
            get { return _roxoTransformations; }
        }

    #region NAL-NL1 Methods

        /// <summary>
        /// Populate the NAL Pure tone gain with the given parameters
        /// </summary>
        private double[] PopulateGainCurve(TargetType targetType,
                                           int aidType,
                                           int channelCount,
                                           int[] AC,
                                           int[] BC,
                                           int[] ACother,
                                           int RECDType,
                                           int level,
                                           int limiting,
                                           int vent,
                                           int tubing)
        {
            // pass in all the data we will use in this NAL-NL1 rule
            double[] cf = new double[Constants.NALThirdOctaveFrequencies.Length];
            // Computes NAL gain for each third-octave band through the NALNL1 object. Channel
            // centre frequencies are chosen by channel count, bands are mapped to channels, and
            // gain is requested repeatedly until every band of every channel has a value. The
            // -32767 fill marks entries not yet set by the crossover or channel-building calls.
            for (int ind = 0; ind < cf.Length; ind++)
                cf[ind] = -32767;
            int[] freqChl = new int[Constants.NALThirdOctaveFrequencies.Length];
            for (int ind = 0; ind < freqChl.Length; ind++)
                freqChl[ind] = -32767;
            // Up to four channels, the NAL code picks crossover frequencies from the thresholds
            // and fills freqChl itself; eight channels use fixed centres, and any other count uses
            // all NAL frequencies.
            if (channelCount <= 4)
                m_nalAPI.CrossOverFrequencies(ref cf, channelCount, ref AC, ref BC, ref freqChl);
            else if (channelCount == 8)
            {
                // The fixed eight-channel centres work out to 250, 750, 1750, 2750, 3750, 4750,
                // 5750 and 7750 Hz; BuildCFInChannel then assigns each third-octave band to one of
                // these channels in freqChl.
                cf[0] = 250;
                cf[1] = 0.25 * 1000 + 500;
                cf[2] = 0.75 * 1000 + 1000;
                cf[3] = 1.75 * 1000 + 1000;
                cf[4] = 2.75 * 1000 + 1000;
                cf[5] = 3.75 * 1000 + 1000;
                cf[6] = 4.75 * 1000 + 1000;
                cf[7] = 7.75 * 1000;
                m_nalAPI.BuildCFInChannel(ref freqChl, cf, channelCount);
            }
            else
            {
                // Counts above four other than eight take every NAL frequency as a centre; they
                // are copied into cf before the channel map is built.
                int[] ff = m_nalAPI.GetAllFrequncies();
                ff.CopyTo(cf, 0);
                m_nalAPI.BuildCFInChannel(ref freqChl, cf, channelCount);
            }
            // Bandwidth corrections are set from the centres chosen above, so this call follows
            // the channel layout and precedes the threshold and gain calls.
            m_nalAPI.setBWC(channelCount, ref cf);
            // Every band starts marked true before the CompressionThreshold call that receives
            // this array.
            bool[] isLinearFrequency = new bool[NAL_THIRD_OCTAVE_FREQ_COUNT];
            for (int i = 0; i < isLinearFrequency.Length; i++)
                isLinearFrequency[i] = true;
            // RealEarAidedReponse maps to 1 and both coupler types to 2; the legacy build always
            // passes RealEarAidedReponse, so it gets 1.
            int nalSelection = NalSelectionFromTargetType(targetType);
            // Receives thresholds computed with NAL_DEFAULT_WBCT, omni direction and the front
            // microphone.
            double[] originalCompTh = new double[Constants.NALThirdOctaveFrequencies.Length];
            // Calcuate original CT, used to determine what bands are linear.
            // The return code of this function determines whether the front and
            // rear mic curves are linear or not.  If these curves are not linear
            // the CompressionThreshold function does not make sense.
            m_nalAPI.CompressionThreshold(originalCompTh, 1, nalSelection, NAL_DEFAULT_WBCT, aidType,
                                           NAL_DIRECTION, NAL_MIC, isLinearFrequency);
            // Indexed by 1-based channel number, so slot 0 stays unused; each slot holds the
            // third-octave band whose gain is requested for that channel in the current pass.
            int[] thirdOctaveIndexForCFInChannel = new int[NAL_THIRD_OCTAVE_FREQ_COUNT];
            double[] gain = new double[NAL_THIRD_OCTAVE_FREQ_COUNT];
            int CFIndexIn1_3Octave = 0;
            // Finds each channel's first band, searching forward from just past the previous
            // channel's band. Example: freqChl = 1,1,2,2,2,3,... gives channel 1 band 0, channel 2
            // band 2 and channel 3 band 5.
            for (int ccIndex = 1;ccIndex <= channelCount;ccIndex++)
            {
                while (CFIndexIn1_3Octave < NAL_THIRD_OCTAVE_FREQ_COUNT &&
                        freqChl[CFIndexIn1_3Octave]!=ccIndex)
                    CFIndexIn1_3Octave++;
                // When a channel has no band, the search runs off the end and the index is clamped
                // to the last band, keeping it inside the 19-entry arrays.
                if (CFIndexIn1_3Octave >= NAL_THIRD_OCTAVE_FREQ_COUNT)
                    CFIndexIn1_3Octave = NAL_THIRD_OCTAVE_FREQ_COUNT - 1;
                thirdOctaveIndexForCFInChannel[ccIndex] = CFIndexIn1_3Octave;
                CFIndexIn1_3Octave++;
            }
            // This is the gain algorthm specific for the nal-r values
            // NOTE: Only compute the gain at the center frequencies in each channel!
            bool recalc = true;
            double[] gainCopy = new double[NAL_THIRD_OCTAVE_FREQ_COUNT];
            
            // Each pass asks GainAt for one gain per channel at that channel's current band,
            // stores it, then moves the channel on if the next band belongs to it. The loop ends
            // when no channel moved, so the pass count equals the largest number of bands in one
            // channel; channels that did not move recompute their last band.
            while (recalc)
            {
                recalc = false;
                // roxo data format
                m_nalAPI.GainAt(ref gain, level,
                                channelCount, NAL_CENTER_FREQ_BASE, nalSelection,
                                ref thirdOctaveIndexForCFInChannel,
                                ref AC,
                                ref BC, NAL_DIRECTION, NAL_MIC,
                                limiting, NAL_NUMBER_OF_AIDS,
                                aidType,
                                ref ACother,
                                NAL_TARGET_TYPE, tubing, vent,
                                RECDType);
                //Assign the values as in Third Order
                for (int cc = 1; cc <= channelCount; cc++)
                {
                    // Results are written at the band index held for the channel, so they land in
                    // third-octave order whatever the channel order.
                    int index = thirdOctaveIndexForCFInChannel[cc];
                    // Negative gains are floored at zero and anything above
                    // NAL_MAX_REASONABLE_TARGET becomes NAL_NODATA; bands that no channel reaches
                    // keep the array default of 0.
                    gainCopy[index] = Math.Max(0, gain[cc]);
                    if (gainCopy[index] > NAL_MAX_REASONABLE_TARGET)
                        gainCopy[index] = NAL_NODATA;
                    // Check if next cf is in the same channel.  If so,
                    // add the next 3rd octave value to this channel, so
                    // that the channel is likely to have many 3rd octave
                    // values.  recalc will notify the algorthim to make
                    // a second pass
                    index = index + 1;
                    // Only the immediately following band is tested, so a channel's bands are
                    // visited only while they are contiguous in freqChl. Example: channel 2 owning
                    // bands 2, 3 and 4 is visited at 2, then 3, then 4 over three passes.
                    if (index < NAL_THIRD_OCTAVE_FREQ_COUNT &&
                        freqChl[index] == cc)
                    {
                        thirdOctaveIndexForCFInChannel[cc] = index;
                        recalc = true;
                    }
                }
            }
            // The returned array is indexed by third-octave band, ready for TransferValuesIn
            // against the third-octave frequencies.
            return gainCopy;
        }
        
        /// <summary>
        /// Same band-by-channel gain loop as the overload above, but through the static
        /// Nl1Wrapper.NalNonLinear calls and fed entirely from nalData. As a side effect it writes
        /// compression thresholds and ratios into m_nalNonLinearRule, so BuildNalNonLinear must
        /// have set that field first.
        /// </summary>
        private double[] PopulateGainCurve(ref NalDataStructure nalData)
        {
            double[] cf = new double[Constants.NALThirdOctaveFrequencies.Length];
            for (int ind = 0; ind < cf.Length; ind++)
                cf[ind] = -32767;
            int[] freqChl = new int[Constants.NALThirdOctaveFrequencies.Length];
            for (int ind = 0; ind < freqChl.Length; ind++)
                freqChl[ind] = -32767;
            int nalSelection = NalSelectionFromTargetType(nalData.TargetType);
            // Fewer than four channels use computed crossovers; exactly four, eight and sixteen
            // use fixed tables that start at 0; other counts use all NAL frequencies. The
            // eight-channel table here is 0, 250, 750, 1750, 2750, 3750, 4750 and 5750 Hz.
            if (nalData.ChannelCount < 4)
            {
                cf = Nl1Wrapper.NalNonLinear.GetCrossOverFrequencies(nalData.ChannelCount, nalData.Air_thresholds, nalData.Bone_thresholds, freqChl);
                Nl1Wrapper.NalNonLinear.BuildCFInChannel(freqChl, cf, nalData.ChannelCount);
            } else if (nalData.ChannelCount == 4)
            {
                // Four channels use fixed centres of 0, 1000, 2000 and 4000 Hz.
                cf[0] = 0;
                cf[1] = 1000;
                cf[2] = 2000;
                cf[3] = 4000;
                Nl1Wrapper.NalNonLinear.BuildCFInChannel(freqChl, cf, nalData.ChannelCount);
            }
            else if (nalData.ChannelCount == 8)
            {
                cf[0] = 0;
                cf[1] = 250;
                cf[2] = 0.25 * 1000 + 500;
                cf[3] = 0.75 * 1000 + 1000;
                cf[4] = 1.75 * 1000 + 1000;
                cf[5] = 2.75 * 1000 + 1000;
                cf[6] = 3.75 * 1000 + 1000;
                cf[7] = 4.75 * 1000 + 1000;
                Nl1Wrapper.NalNonLinear.BuildCFInChannel(freqChl, cf, nalData.ChannelCount);
            } else if(nalData.ChannelCount == 16)
            {
                // Sixteen channels use a fixed table of centres from 0 up to 7000 Hz.
                cf[0] = 0;
                cf[1] = 250;
                cf[2] = 400;
                cf[3] = 500;
                cf[4] = 600;
                cf[5] = 700;
                cf[6] = 1000;
                cf[7] = 1200;
                cf[8] = 1600;
                cf[9] = 2000;
                cf[10] = 2500;
                cf[11] = 3000;
                cf[12] = 4000;
                cf[13] = 5000;
                cf[14] = 6000;
                cf[15] = 7000;
                Nl1Wrapper.NalNonLinear.BuildCFInChannel(freqChl, cf, nalData.ChannelCount);
            }
            else
            {
                // Any other channel count uses every NAL frequency as a centre.
                int[] ff = Nl1Wrapper.NalNonLinear.GetAllFrequencies;
                ff.CopyTo(cf, 0);
                Nl1Wrapper.NalNonLinear.BuildCFInChannel(freqChl, cf, nalData.ChannelCount);
            }
            
            // Unlike the legacy overload, this call also takes the wideband compression threshold
            // from the inputs.
            Nl1Wrapper.NalNonLinear.SetBandWidthCorrections(nalData.ChannelCount, cf, nalData.WBCT);

            // Thresholds depend on bandwidth, target selection, WBCT, style, direction and
            // microphone; the returned array is aligned with GetAllFrequencies, which the two
            // calls below rely on.
            double[] CompThMHA = Nl1Wrapper.NalNonLinear.GetCompressionThresholds(nalData.BandWidth, nalSelection,
                                             nalData.WBCT, (int)nalData.NalStyle,
                                              nalData.Direction, nalData.Mic);


            // Stores the thresholds on the rule's inputs as a new curve keyed by all NAL
            // frequencies, replacing any earlier one.
            m_nalNonLinearRule.TargetInputs.CompressionThresholds = new Curve(Nl1Wrapper.NalNonLinear.GetAllFrequencies);
            m_nalNonLinearRule.TargetInputs.CompressionThresholds.TransferValuesIn(Nl1Wrapper.NalNonLinear.GetAllFrequencies, CompThMHA);

            // Ratios are computed from the thresholds just obtained, the channel map, and the air
            // and bone thresholds, then converted from a sorted list into the rule's TargetData.
            m_nalNonLinearRule.TargetData.CompressionRatios = Curve.ConvertFromSortedList(Nl1Wrapper.NalNonLinear.CompressionRatios(NAL_THIRD_OCTAVE_FREQ_COUNT - 1,
                                                                           CompThMHA,
                                                                           Nl1Wrapper.NalNonLinear.GetAllFrequencies,
                                                                           freqChl,
                                                                           nalData.Air_thresholds,
                                                                           nalData.Bone_thresholds,
                                                                           nalData.Direction,
                                                                           nalData.Mic,
                                                                           nalData.Limiting));

            int[] thirdOctaveIndexForCFInChannel = new int[NAL_THIRD_OCTAVE_FREQ_COUNT];
            double[] gain = new double[NAL_THIRD_OCTAVE_FREQ_COUNT];
            int CFIndexIn1_3Octave = 0;
            // Same forward search for each channel's first band as in the other overload; here the
            // found index is stored as is.
            for (int ccIndex = 1; ccIndex <= nalData.ChannelCount; ccIndex++)
            {
                while (CFIndexIn1_3Octave < NAL_THIRD_OCTAVE_FREQ_COUNT &&
                        freqChl[CFIndexIn1_3Octave] != ccIndex)
                    CFIndexIn1_3Octave++;
                thirdOctaveIndexForCFInChannel[ccIndex] = CFIndexIn1_3Octave;
                CFIndexIn1_3Octave++;
            }
            // This is the gain algorthm specific for the nal-r values
            // NOTE: Only compute the gain at the center frequencies in each channel!
            bool recalc = true;
            double[] gainCopy = new double[NAL_THIRD_OCTAVE_FREQ_COUNT];

            while (recalc)
            {
                recalc = false;
                // Uses nalData.BandWidth as the frequency-base argument, and takes style, tubing,
                // vent, RECD type and coupler target type from nalData rather than from constants.
                Nl1Wrapper.NalNonLinear.GainAt(ref gain, nalData.InputLevel,
                                nalData.ChannelCount, nalData.BandWidth, nalSelection,
                                thirdOctaveIndexForCFInChannel,
                                nalData.Air_thresholds,
                                nalData.Bone_thresholds, nalData.Direction, nalData.Mic,
                                nalData.Limiting, nalData.RecdCouplerTargetType,
                                (int)nalData.NalStyle, nalData.Tubing, nalData.Vent,
                                nalData.RECDType);
                //Assign the values as in Third Order
                for (int cc = 1; cc <= nalData.ChannelCount; cc++)
                {
                    int index = thirdOctaveIndexForCFInChannel[cc];
                    // Gains are copied as returned, negative values included; only values above
                    // NAL_MAX_REASONABLE_TARGET are replaced by NAL_NODATA.
                    gainCopy[index] = gain[cc];
                    if (gainCopy[index] > NAL_MAX_REASONABLE_TARGET)
                        gainCopy[index] = NAL_NODATA;
                    // Check if next cf is in the same channel.  If so,
                    // add the next 3rd octave value to this channel, so
                    // that the channel is likely to have many 3rd octave
                    // values.  recalc will notify the algorthim to make
                    // a second pass
                    index = index + 1;
                    if (index < NAL_THIRD_OCTAVE_FREQ_COUNT &&
                        freqChl[index] == cc)
                    {
                        thirdOctaveIndexForCFInChannel[cc] = index;
                        recalc = true;
                    }
                }
            }
            return gainCopy;
            
        }

        /// <summary>
        /// Maps the requested target type to the selection code passed to the NAL calls:
        /// RealEarAidedReponse gives 1, CouplerGain and CouplerOutputSPL give 2, and any other type
        /// gives 0.
        /// </summary>
        private static int NalSelectionFromTargetType(TargetType targetType)
        {
            switch (targetType)
            {
                // Note: NAL Targets are sytle corrected inside of NAL NL 1 Algorithm.
                case TargetType.RealEarAidedReponse:
                    return 1;
                case TargetType.CouplerGain:
                    return 2;
                case TargetType.CouplerOutputSPL:
                    return 2;

            }
            return 0;
        }
        #endregion

        #region Super cool nal-r and zenrovio combine magic method
        /// <summary>
        /// This method will generate the thigns needed to pass into the nalr
        /// nal 1 api, so that the nalsoft fitting fomula will be implemented
        /// </summary>
        private void BuildLegacyNalNonLinearRule()
        {
            // Grab the data from the NalFittingRule that was passed in
            Curve audiogram = m_nalNonLinearRule.TargetInputs.Audiogram.Clone() as Curve;
            // Legacy NAL build: prepares thresholds, RECD and real-ear settings on the NALNL1
            // object, then computes channel gains for each input level, moves them onto
            // BOISE_DESTINY_FREQUENCIES, applies corrections and stores the curve. It works on an
            // audiogram clone, so interpolating at m_requiredNalFrequencies leaves the rule's
            // audiogram unchanged; a null clone skips that step.
            if (audiogram != null)
            {
                foreach (int frequencyRequired in m_requiredNalFrequencies)
                {
                    audiogram.InterpolateAt(frequencyRequired);
                }
            }
            // Air and bone thresholds are moved onto the NALFrequencies set before their gaps are
            // filled.
            Curve air_thresholds = new Curve(Constants.NALFrequencies);
            air_thresholds.CopyNalThirdOctaveByIndex(audiogram);
            Curve bone_thresholds = new Curve(Constants.NALFrequencies);
            bone_thresholds.CopyNalThirdOctaveByIndex(m_nalNonLinearRule.TargetInputs.BoneThreshHolds);

            // Bone gaps are interpolated only when at least one bone value exists. Frequencies
            // still lacking bone but having air take the air value, leaving a zero air-bone gap
            // there.
            if (bone_thresholds.CountOfValid >= 1)
            {
                bone_thresholds.InteroplateMissing();
            }
            foreach (int freq in air_thresholds.Keys)
            {
                if (air_thresholds[freq] != Curve.MISSING_VALUE && bone_thresholds[freq] == Curve.MISSING_VALUE)
                {
                    bone_thresholds[freq] = air_thresholds[freq];
                }
            }
            // Replace missing with 999 to compute R GAin
            bone_thresholds.Replace(Curve.MISSING_VALUE, NAL_NODATA);
            // Replace missing with 999 to compute R GAin
            air_thresholds.Replace(Curve.MISSING_VALUE, NAL_NODATA);

            // Style decides tubing: BTE gets TUBING_BTE and every other NAL style gets
            // TUBING_NON_BTE; the Int32.MinValue start value is always overwritten.
            NalStyle nalStyle = Corrections.ConvertAudiologyStyleToNalStyle(m_nalNonLinearRule.TargetInputs.Style);
            int tubing = Int32.MinValue;
            if (nalStyle == NalStyle.BTE)
            {
                tubing = TUBING_BTE;
            }
            else
            {
                tubing = TUBING_NON_BTE;
            }

            // This part does not convert to second order.  Yet!            
            Curve RECD = new Curve(Constants.NALThirdOctaveFrequencies);
            // Starts as predicted and switches to NAL_RECDTYPE_HA2 only when enough RECD values
            // are collected below.
            int recdType = NAL_RECDTYPE_PREDICTED;

            // Open canal and tympanic-membrane shells, and any shell flagged OpenEar, take the
            // rule's own RECD curve; other shells leave the RECD empty at this point.
            ShellCode shellcode = m_nalNonLinearRule.TargetInputs.Style.StyleToShellCode();
            switch (shellcode)
            {
                // Open fittings get 2cc coupler corrections
                case ShellCode.OpenCanal:
                case ShellCode.TympanicMembrane:
                    RECD.Copy(m_nalNonLinearRule.GetRECDCurve(), InterpolationType.UseLinearInterpolation);
                    break;
                default:
                    if (m_nalNonLinearRule.TargetInputs.OpenEar)
                    {
                        RECD.Copy(m_nalNonLinearRule.GetRECDCurve(), InterpolationType.UseLinearInterpolation);
                    }
                    break;
            }
            // A measured RECD, when enabled and present, is copied last, so it takes precedence
            // over the style-based curve.
            if (m_nalNonLinearRule.TargetInputs.UsingMeasuredRECDData && m_nalNonLinearRule.TargetInputs.MeasuredRECDCurve != null)
            {
                RECD.Copy(m_nalNonLinearRule.TargetInputs.MeasuredRECDCurve, InterpolationType.UseLinearInterpolation);
            }


            // based on the number of valid values for RECD make sure we are using
            //the correct RECDTYPE
            if (RECD.CountOfValid > 2)
            {
                // Interpolate the slider values - values in range will be recalculated
                RECD.InteroplateMissing();
                // With more than two valid values, the individual RECD is interpolated, sampled at
                // the third-octave frequencies and sent to the NAL object. Example: three measured
                // points qualify, but two fall back to the predicted table.
                double[] RECDIndiv = new double[Constants.NALThirdOctaveFrequencies.Length];
                RECD.TransferValuesOut(Constants.NALThirdOctaveFrequencies, RECDIndiv);
                m_nalAPI.SetRECDindiv(RECDIndiv);
                // Now recompute the rextarg
                recdType = NAL_RECDTYPE_HA2;
            }
            else
            {
                // computes defaults using Table 1
                double[] RECDD = new double[Constants.NALThirdOctaveFrequencies.Length];
                // The fallback asks the NAL object for predicted RECD values from birth date,
                // style, tubing and DEFAULT_VENT, then sets them as the individual RECD; either
                // way the NAL object holds an RECD before any gain is computed.
                RECDD = m_nalAPI.GetRECDindiv(recdType, NAL_NUMBER_OF_AIDS, GetNALBirthDate(),
                    (int)nalStyle, tubing,
                    DEFAULT_VENT);
                m_nalAPI.SetRECDindiv(RECDD);
            }


            // The real-ear unaided response is set from zeros with the supplied protocol, and REDD
            // from zeros with defaults; both calls precede the gain loop below.
            double[] zerosREURindiv = new double[Constants.NALThirdOctaveFrequencies.Length];
            m_nalAPI.SetREURindiv(zerosREURindiv, NAL_PROGRAM_SUPPLIED,
                GetNALBirthDate(), // This assumes that the birth date is always a YYYYMMDD
                0,
                1);
            double[] zerosREDDindiv = new double[Constants.NALThirdOctaveFrequencies.Length];
            m_nalAPI.SetREDDindiv(zerosREDDindiv, NAL_USE_DEFAULT_VALUES);

            // Multichannel limiting is the only inputs value that changes the legacy limiting
            // argument; any other value gives no limiting.
            int limiting = NAL_NO_LIMITING;
            if (m_nalNonLinearRule.TargetInputs.Limiting == NalLimiting.MultiChannelLimiting)
                limiting = NAL_MULTI_CHANNEL_LIMITING;

            // Load values for 10 bands
            int[] freq_audio = new int[Constants.NALFrequencies.Length];
            // The cast truncates thresholds, so 37.5 dB becomes 37; NAL_NODATA entries stay 999.
            for (int intIndex = 0; intIndex < air_thresholds.Count; intIndex++)
                freq_audio[intIndex] = (int)air_thresholds.GetByIndex(intIndex);

            int[] freq_bone = new int[Constants.NALFrequencies.Length];
            for (int intIndex = 0; intIndex < bone_thresholds.Count; intIndex++)
                freq_bone[intIndex] = (int)bone_thresholds.GetByIndex(intIndex);

            // The legacy path always uses eight channels, so PopulateGainCurve takes its fixed
            // eight-centre layout.
            int channelCount = 8;
            // Create the non linear fitting rule for the inputs

            // Loop through the input levels at this point ...
            int index = 0;
            // Target curves are stored at consecutive indexes in InputLevels order, so a curve's
            // slot equals its level's position in that sequence.
            foreach (int inputLevel in m_nalNonLinearRule.TargetInputs.InputLevels)
            {
                double[] Pure_Tone_Gain = new double[Constants.NALThirdOctaveFrequencies.Length];
                // if pure_tone_gain is not new  the NAL algorithm modifies it!
                for (int ind = 0; ind < Pure_Tone_Gain.Length; ind++)
                    Pure_Tone_Gain[ind] = -32767;
                // The pre-filled -32767 array is replaced by the freshly allocated result of
                // PopulateGainCurve; ACother is passed as a zero array.
                Pure_Tone_Gain = PopulateGainCurve(TargetType.RealEarAidedReponse,
                                                    (int)nalStyle, channelCount, freq_audio,
                                                    freq_bone,
                                                    new int[Constants.NALFrequencies.Length],
                                                    recdType,
                                                    inputLevel,
                                                    limiting,
                                                    DEFAULT_VENT, tubing);

                // Load the output of the algorithm into a table
                Curve returnTable = new Curve(Constants.NALThirdOctaveFrequencies);
                returnTable.TransferValuesIn(Constants.NALThirdOctaveFrequencies, Pure_Tone_Gain);
                // 999 equals NAL_NODATA, so bands cut for unreasonable gain become missing and are
                // filled by the interpolation below.
                returnTable.Replace(999, Curve.MISSING_VALUE);

                Curve tmpCurve = new Curve(BOISE_DESTINY_FREQUENCIES);
                Curve tmpREIG = new Curve(Constants.NALThirdOctaveFrequencies);
                // under test REXT is interpoled thirdoctiave to destiny.
                tmpREIG = returnTable.AddCurve(inputLevel);
                // The gain plus input level is moved onto the BOISE_DESTINY_FREQUENCIES curve,
                // whose inputs are then all set to the level.
                tmpCurve.CopyNalThirdOctaveByIndex(tmpREIG);

                tmpCurve.Inputs.SetAllTo(inputLevel);

                Curve tmpMAll;
                // The REUG curve and then the input level are subtracted through chained calls on
                // tmpCurve; tmpMAll refers to that same object, not a copy.
                tmpCurve.SubtractCurve(m_nalNonLinearRule.GetREUGCurve()).SubtractCurve(inputLevel);
                tmpMAll = tmpCurve;
                tmpMAll.ConstantInput = inputLevel;

                // Fill in the holes
                tmpMAll.InteroplateMissing();

                // Order matters: holes are filled first, so the low-frequency correction sees
                // values at 250, 500 and 1000 Hz; the rule's additional and style corrections then
                // act on the corrected curve.
                ApplyZenrovioCorrectionToNalsLowFrequencies(tmpMAll);

                // Additional corrections to NALs
                m_nalNonLinearRule.AdditionalCorrections(tmpMAll, inputLevel);

                // Style correction
                m_nalNonLinearRule.ApplyStyleCorrections(tmpMAll, m_nalNonLinearRule.TargetInputs.Style);

                m_nalNonLinearRule.TargetData.SetTargetCurve(index, tmpMAll);
                index++;
            }
            // Legacy targets allow interpolation between levels, whereas BuildNalNonLinear sets
            // CanInterpolate false; GetInterpolateValue branches on this flag.
            m_nalNonLinearRule.TargetData.CanInterpolate = true;
            m_nalNonLinearRule.TargetData.IsInputLevelSpecific = true;
            m_nalNonLinearRule.TargetData.EnforceUpperLimits = false;
            m_nalNonLinearRule.TargetData.IsLinear = false; // fix for tempremental open
                                        // fittings where only soft & average
                                        // build curve and loud is linear based.
        }

        /// <summary>
        /// Static-wrapper NAL build. It initialises the wrapper, fills a NalDataStructure from the
        /// rule's inputs, sets RECD, REUG and REDD on the wrapper, then computes one curve per
        /// input level on DEFAULT_FREQUENCIES. InitializeNL1 runs before the null check on
        /// TargetInputs, so the wrapper is initialised even when the method then throws.
        /// </summary>
        private void BuildNalNonLinear()
        {
            Nl1Wrapper.NalNonLinear.InitializeNL1();
            if (m_nalNonLinearRule.TargetInputs == null)
            {
                throw new AudiologyException("Target is not ready for generation, No input data found");
            }

            NalDataStructure nalData = new NalDataStructure();

            m_nalNonLinearRule.DetermineNativeTargetGeneration();
            nalData.TargetType = m_nalNonLinearRule.TargetInputs.DesiredTargetType;
            nalData.RECDType = (int)m_nalNonLinearRule.TargetInputs.StandardAidCouplerType;
            nalData.Tubing = (int)CurveData.GetTubingForConfig(m_nalNonLinearRule.GetAudiologyMetadata());
            nalData.Vent = (int)m_nalNonLinearRule.TargetInputs.Vent;

            // The channel count picks the centre layout in PopulateGainCurve: below four, four,
            // eight, sixteen or any other count.
            nalData.ChannelCount = m_nalNonLinearRule.TargetInputs.Channels;
            nalData.WBCT = m_nalNonLinearRule.TargetInputs.WideBandCompressionThreshold;
            nalData.Mic = (int)m_nalNonLinearRule.TargetInputs.MicLocation;
            nalData.Direction = (int)m_nalNonLinearRule.TargetInputs.Directionality;
            nalData.BandWidth = (int)m_nalNonLinearRule.TargetInputs.BandWidth;
            nalData.RecdCouplerTargetType = (int)m_nalNonLinearRule.TargetInputs.RECDCouplerType;
            nalData.NalStyle = Corrections.ConvertAudiologyStyleToNalStyle(m_nalNonLinearRule.TargetInputs.Style);
            nalData.Vent = (int)m_nalNonLinearRule.TargetInputs.Vent;
            nalData.Limiting = (int)m_nalNonLinearRule.TargetInputs.Limiting;
            nalData.InputStimulus = m_nalNonLinearRule.TargetInputs.InputStimulus;
            nalData.NAL_AudioGram = new Curve(Constants.NALFrequencies);
            // The audiogram and bone thresholds are copied from clones, leaving the rule's inputs
            // unchanged.
            nalData.NAL_AudioGram.CopyNalThirdOctaveByIndex(m_nalNonLinearRule.TargetInputs.Audiogram.Clone() as Curve);        
            nalData.BoneThresholds = new Curve(Constants.NALFrequencies);
            nalData.BoneThresholds.CopyNalThirdOctaveByIndex(m_nalNonLinearRule.TargetInputs.BoneThreshHolds.Clone() as Curve);

            // Bone gaps use log-frequency interpolation here, where the legacy path uses
            // InteroplateMissing; missing bone values that have a known air value then take the
            // air value.
            if (nalData.BoneThresholds.CountOfValid >= 1)
            {
                nalData.BoneThresholds.InterpolateMissingUsingLog10();
            }
            foreach (int freq in nalData.NAL_AudioGram.Keys)
            {
                if (nalData.NAL_AudioGram[freq] != Curve.MISSING_VALUE && nalData.BoneThresholds[freq] == Curve.MISSING_VALUE)
                {
                    nalData.BoneThresholds[freq] = nalData.NAL_AudioGram[freq];
                }
            }
            // Replace missing with 999 to compute R GAin
            nalData.BoneThresholds.Replace(Curve.MISSING_VALUE, NAL_NODATA);
            
            // Replace missing with 999 to compute R GAin
            nalData.NAL_AudioGram.Replace(Curve.MISSING_VALUE, NAL_NODATA);


            // Load Nal_D Nal_UCL and Nal_RETSPL
            nalData.Air_thresholds = new int[Constants.NALFrequencies.Length];
            // The cast truncates each threshold; missing ones are already NAL_NODATA (999) at this
            // point.
            for (int intIndex = 0; intIndex < nalData.NAL_AudioGram.Count; intIndex++)
                nalData.Air_thresholds[intIndex] = (int)nalData.NAL_AudioGram.GetByIndex(intIndex);

            nalData.Bone_thresholds = new int[Constants.NALFrequencies.Length];
            for (int intIndex = 0; intIndex < nalData.BoneThresholds.Count; intIndex++)
                nalData.Bone_thresholds[intIndex] = (int)nalData.BoneThresholds.GetByIndex(intIndex);

            nalData.RECD = new Curve(Constants.NALThirdOctaveFrequencies);

            nalData.RECDType = (int)m_nalNonLinearRule.TargetInputs.StandardAidCouplerType;

            // Style and OpenEar select the rule's RECD curve as in the legacy path. A measured
            // curve and then a thin, non-open earhook can each overwrite it, in that order, so the
            // earhook case wins when both apply.
            ShellCode shellcode = m_nalNonLinearRule.TargetInputs.Style.StyleToShellCode();
            switch (shellcode)
            {
                // Open fittings get 2cc coupler corrections
                case ShellCode.OpenCanal:
                case ShellCode.TympanicMembrane:
                    nalData.RECD.Copy( m_nalNonLinearRule.GetRECDCurve(), InterpolationType.UseLinearInterpolation);
                    break;
                default:
                    if (m_nalNonLinearRule.TargetInputs.OpenEar)
                    {
                        nalData.RECD.Copy( m_nalNonLinearRule.GetRECDCurve(), InterpolationType.UseLinearInterpolation);
                    }
                    break;
            }
            if (m_nalNonLinearRule.TargetInputs.UsingMeasuredRECDData && m_nalNonLinearRule.TargetInputs.MeasuredRECDCurve != null)
            {
                // The measured RECD is resampled onto the provider's 100 Hz third-octave set with
                // linear extension at both ends, then copied using log10 interpolation.
                double[] tmp = SpectralConverter.ConvertFrequencySet(m_nalNonLinearRule.TargetInputs.MeasuredRECDCurve.Keys.ToArray(), 
                    m_nalNonLinearRule.TargetInputs.MeasuredRECDCurve.Values.ToArray(), _frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies,
                    ExtensionMethod.LINEAR_EXTEND, ExtensionMethod.LINEAR_EXTEND);
                Curve converted = new Curve(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies);
                converted.TransferValuesIn(_frequencySetProvider.Audiometric100HzThirdOctaveCurveFrequencies, tmp);
                nalData.RECD.Copy(converted, InterpolationType.UseLog10Interpolation);
            }

            if (m_nalNonLinearRule.TargetInputs.Earhook != null)
            {
                if (m_nalNonLinearRule.TargetInputs.Earhook.IsThinTube &&
                    !m_nalNonLinearRule.TargetInputs.Earhook.IsOpen)
                {
                    nalData.RECD.Copy(m_nalNonLinearRule.GetRECDCurve(), InterpolationType.UseLog10Interpolation);
                }
            }
            // Check for RECD Type
            if (nalData.RECD.CountOfValid > 2)
            {
                // More than two valid values count as an individual RECD: it is filled by log
                // interpolation and sampled at the third-octave frequencies, RECDType is set to 1,
                // and the array is sent to the wrapper.
                nalData.RECD.InterpolateMissingUsingLog10();

                double[] RECD = new double[Constants.NALThirdOctaveFrequencies.Length];
                nalData.RECD.TransferValuesOut(Constants.NALThirdOctaveFrequencies, RECD);
                nalData.RECDType = 1;
                Nl1Wrapper.NalNonLinear.SetRECD(RECD);
            }
            else
            {
                // constants 
                SortedList<int, double> values = Nl1Wrapper.NalNonLinear.GetRECD(Corrections.GetNALBirthDate(m_nalNonLinearRule.TargetInputs.BirthDate), (int)nalData.NalStyle, nalData.Tubing,
                                                       nalData.Vent);
                // The predicted RECD arrives as a sorted list; its values are copied by position,
                // in key order, into a third-octave sized array before being set on the wrapper.
                double[] recdValues = new double[Constants.NALThirdOctaveFrequencies.Length];
                for (int loop = 0; loop < values.Count; loop++)
                {
                    recdValues[loop] = values.Values[loop];
                }
                Nl1Wrapper.NalNonLinear.SetRECD(recdValues);
            }

            // Set the REUG
            double[] zerosREURindiv = new double[NAL_THIRD_OCTAVE_FREQ_COUNT];

            // REUG is given zeros with NAL_USE_DEFAULT_VALUES plus birth date, direction and
            // microphone, and REDD is given zeros, all before any gain is computed.
            Nl1Wrapper.NalNonLinear.SetREUG(zerosREURindiv, NAL_USE_DEFAULT_VALUES,
                Corrections.GetNALBirthDate(m_nalNonLinearRule.TargetInputs.BirthDate), nalData.Direction, nalData.Mic);
            // Set the REDD
            double[] zerosREDDindiv = new double[Constants.NALThirdOctaveFrequencies.Length];
            Nl1Wrapper.NalNonLinear.SetREDD(zerosREDDindiv);

            // Loop through the input levels at this point ...
            int index = 0;
            int nalCOIndex;
            // Each level writes nalData.InputLevel, the field PopulateGainCurve reads, and gets a
            // fresh Pure_Tone_Gain array; curves are stored at consecutive indexes in InputLevels
            // order.
            foreach (int inputLevel in m_nalNonLinearRule.TargetInputs.InputLevels)
            {
                nalData.InputLevel = inputLevel;
                nalData.Pure_Tone_Gain = new double[Constants.NALThirdOctaveFrequencies.Length];
                // if pure_tone_gain is not new the NAL algorithm modifies it!
                nalCOIndex = 0;
                Array.ForEach(nalData.Pure_Tone_Gain, r => nalData.Pure_Tone_Gain[nalCOIndex++] = -32767);
                // The returned array replaces the pre-filled one, so the -32767 fill above never
                // reaches the curve.
                nalData.Pure_Tone_Gain = PopulateGainCurve(ref nalData);

                // Load the output of the algorithm into a table
                Curve returnTable = new Curve(Constants.NALThirdOctaveFrequencies);
                returnTable.TransferValuesIn(Constants.NALThirdOctaveFrequencies, nalData.Pure_Tone_Gain);
                // move the 'no data' to missing values.
                returnTable.Replace(999, Curve.MISSING_VALUE);

                // Resample the curve at the audometric frequencies for the curves in Audiology
                Curve tmpCurve = new Curve(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES);

                // Resample the curve to the default frequencies, this is needed
                // to allow for one curve at a time to be layered dynamically and to also
                // allow the input level definition to be canceled.
                // if not cancled the input level curve goes from a horizontal line to a wave
                // because of the third octave values.
                returnTable.ConstantInput = inputLevel;
                // Third-octave gains are resampled to DEFAULT_FREQUENCIES with
                // LinearParametricLinear extension at both ends, so frequencies outside the NAL
                // range get extrapolated values.
                tmpCurve.TransferValuesIn(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, SpectralConverter.ConvertFrequencySet(returnTable.Keys.ToArray(), 
                    returnTable.Values.ToArray(),
                    Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES,
                    ExtensionMethod.LinearParametricLinear,
                    ExtensionMethod.LinearParametricLinear));
                    
                tmpCurve.ConstantInput = inputLevel;
                
                // Inputs are set to zero at every default frequency before the input level is
                // added to them.
                double[] allZeros = new double[Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES.Length];
                for (int i = 0; i < allZeros.Length; i++)
                {
                    allZeros[i] = 0;
                }
                tmpCurve.Inputs.TransferValuesIn(Zenrovio.Hia.Audiology.Constants.DEFAULT_FREQUENCIES, allZeros);
                tmpCurve.Inputs.AddCurve(inputLevel);
                m_nalNonLinearRule.TargetData.SetTargetCurve(index, tmpCurve);
                index++;
            }
            // With CanInterpolate false, GetInterpolateValue returns only curves whose rounded
            // input matches the requested level exactly; any other level comes back missing.
            m_nalNonLinearRule.TargetData.CanInterpolate = false;
            m_nalNonLinearRule.TargetData.IsInputLevelSpecific = true;
            m_nalNonLinearRule.TargetData.EnforceUpperLimits = false;
            m_nalNonLinearRule.TargetData.IsLinear = false; // fix for tempremental open
                                        // fittings where only soft & average
                                        // build curve and loud is linear based.
        }

        /// <summary>
        /// Greener rules use the legacy NALNL1 build path.
        /// </summary>
        private void BuildE_Stat()
        {
            BuildLegacyNalNonLinearRule();
        }

        /// <summary>
        /// NalNonLinearZenrovioRule rules also use the legacy NALNL1 build path.
        /// </summary>
        private void BuildNalNonLinearZenrovio()
        {
            BuildLegacyNalNonLinearRule();
        }


        /// <summary>
        /// Rewrites 250, 187 and 125 Hz only when the 250 Hz gain is at least the 500 Hz gain. 250
        /// Hz becomes the 500-to-1000 slope extended 750 Hz below 1000 Hz, rounded, less 1 dB and
        /// capped at the 500 Hz gain; 187 and 125 Hz continue the new slopes. Example: 1000 Hz at
        /// 20, 500 Hz at 10 and 250 Hz at 12 give temp = round(-15 + 20) - 1 = 4 at 250 Hz, and
        /// about 2.49 at 187 Hz before rounding.
        /// </summary>
        private static void ApplyZenrovioCorrectionToNalsLowFrequencies(IDictionary<int, double> realEarInsertionGain)
        {
            // Apply
            // Correction for NALs approximately 20dB to low (for average hearing loss at 500)
            // Returns NAL firring to approximatly a full firing at vowel cutoff for average hearing loss
            // This mod was developed by zenrovio.

            // Extrapolates behaviour of nals to lower frequencies

            if (realEarInsertionGain[250] >= realEarInsertionGain[500])
            {
                double temp = Corrections.SmartRound((realEarInsertionGain[1000] - realEarInsertionGain[500]) / 500 * -750 + realEarInsertionGain[1000]) - 1;
                if (temp > realEarInsertionGain[500])
                    temp = realEarInsertionGain[500];

                realEarInsertionGain[250] = temp;
                realEarInsertionGain[187] = Corrections.SmartRound(
                    (realEarInsertionGain[500] - realEarInsertionGain[250]) / 250 * -313 +
                    realEarInsertionGain[500]);
                realEarInsertionGain[125] = Corrections.SmartRound(
                    (realEarInsertionGain[250] - realEarInsertionGain[187]) / 63 * -125 +
                    realEarInsertionGain[250]);
            }
        }

        /// <summary>
        /// Averages the given REIG with a NAL-R REIG frequency by frequency, writing into the given
        /// curve, then applies the rule's air-bone gap with the NALNonlinear formula. Example: 24
        /// dB given and 30 dB NAL-R at 2000 Hz give 27 dB. The NAL-R curve is log-interpolated
        /// first, so every frequency has a value.
        /// </summary>
        private static void CalculateFittingRuleBasedOnNalRandNalnl1(Greener greenerRule, Curve realEarInsertionGain)
        {
            // Compute the NALNL1 and NALR and take an average of those two
            Curve NALRREIG = CalculateNALRREIG(greenerRule, greenerRule.TargetInputs);

            NALRREIG.InterpolateMissingUsingLog10();

            foreach (int freq in realEarInsertionGain)
            {
                realEarInsertionGain[freq] = (realEarInsertionGain[freq] + NALRREIG[freq]) / 2;
            }
            greenerRule.ApplyAirBoneGap(realEarInsertionGain, FittingFormula.NALNonlinear);
        }

        /// <summary>
        /// NAL-R gain is computed by Nal2Rule from the audiogram onto a fresh
        /// BOISE_DESTINY_FREQUENCIES curve.
        /// </summary>
        private static Curve CalculateNALRREIG(Greener greenerRule, TargetInputs TargetInputs)
        {
            Curve nalrIG = new Curve(BOISE_DESTINY_FREQUENCIES);
            Nal2Rule.CalculateNALRREIG(TargetInputs.Audiogram, nalrIG);
            return nalrIG;

        }
        #endregion

        #region compression target methods

        /// <summary>
        /// This function will map the boise destiny frequencies to the actual target levels that they
        /// correspond too.
        /// </summary>
        private Curve ApplyTargetTransferCorrections(int inputLevel, FittingRule rule)
        {
            // Builds one display-ready target for a level from the stored gain curves. Linear
            // targets take the curve at the level's index; others are interpolated between levels.
            // REUG and the inputs are then added, coupler corrections applied and the result
            // limited by the max-level curve, before conversion back to gain, reserve gain or
            // speech as the inputs ask.
            Curve targetCurve;
            if(rule.TargetData.IsLinear)
            {
                targetCurve = rule.TargetData.GetTargetCurve(TargetData.InputLevelToTargetCurveIndex(inputLevel));
            }
            else
            {
                targetCurve = BuildInterpolatedCompressionCurveBasedOnInputLevels(rule.TargetData, inputLevel);                
            }

            targetCurve.Inputs.SetAllTo(inputLevel);
            targetCurve.ConstantInput = inputLevel;
            // Adding the REUG and the input level turns insertion gain into an output-style value.
            // Example: gain 20 dB, REUG 15 dB and input 65 dB give 100 dB.
            targetCurve = targetCurve.AddCurve(rule.GetREUGCurve()).AddCurve(targetCurve.Inputs);


            // Compression Threshold Transformations 
            //======================================================

            // Determine if we got measured data or if we are using
            // NAL defaults
            if (rule.TargetInputs.Coupler == Coupler.TwoCC)
            {
                // For a 2cc coupler, a measured RECD first moves the curve onto the RECD keys, and
                // the level is then reapplied to the new curve's inputs.
                if (rule.TargetInputs.UsingMeasuredRECDData &&
                   rule.TargetInputs.MeasuredRECDCurve != null)
                {
                    // interpolate between the keys we got to 
                    targetCurve = ConvertCurveToHighRes(targetCurve, rule.TargetInputs);

                    targetCurve.Inputs.SetAllTo(inputLevel);
                    targetCurve.ConstantInput = inputLevel;
                }
                // DSL rules subtract the Tereo curve stored for this level by
                // GenerateTarget(Dslio5Rule), so this path needs a Tereo entry for the level;
                // other rules subtract RECD and MLE.
                if (rule is Dslio5Rule)
                {
                    targetCurve.SubtractCurve(rule.TargetData.Tereo[inputLevel]);
                    targetCurve.InteroplateMissing();
                }
                else
                {

                    targetCurve = targetCurve.SubtractCurve(rule.GetRECDCurve()).SubtractCurve(rule.GetMLECurve());
                }
            }
            // The output-style curve is limited against the curve at MAX_LEVEL_INDEX before any
            // conversion back to gain.
            rule.ApplyLimitToTargetCurve(targetCurve, rule.TargetData.GetTargetCurve(Constants.MAX_LEVEL_INDEX));

            // Gain mode subtracts the inputs again; with a 0cc coupler the REUG is removed too,
            // undoing both additions made above.
            if (rule.TargetInputs.Mode == TargetMode.Gain)
            {
                targetCurve.SubtractCurve(targetCurve.Inputs);
                if (rule.TargetInputs.Coupler == Coupler.ZeroCC)
                {
                    targetCurve.SubtractCurve(rule.GetREUGCurve());
                }
            }

            // This isn't required here, because it is included later on in the
            // target mapping with add input 
            if (rule.TargetInputs.CouplerTargetType == CouplerTargetType.REIG)
            {
                targetCurve = targetCurve.AddCurve(rule.TargetInputs.ReserveGain);
            }

            // Sinusoid output targets are converted to a speech equivalent last, after limiting
            // and coupler corrections.
            if (rule.TargetInputs.InputStimulus == InputStimulus.Sinusoid &&
                rule.TargetInputs.Mode == TargetMode.Output)
            {
                targetCurve = CorrectSinusoidToSpeech(targetCurve, rule);
            }

            return targetCurve;
        }


        // These method should not be marked static
        // because for now the model for a all inputs for a target should exist
        // in the rule.

        private Curve CorrectSinusoidToSpeech(Curve curve, FittingRule rule)
        {
            // Converts a sinusoid target to its speech form. Linear targets use the simpler linear
            // conversion. Otherwise the conversion receives the soft, average and loud levels, all
            // stored target curves, MLE, REUG, a Seewald maximum and one RECD source.
            TargetData targetData = rule.TargetData;
            TargetInputs targetInputs = rule.TargetInputs;

            Curve resultCurve;

            if (targetData.IsLinear)
            {
                return Transformations.ConvertLinearTargetInSinusoidToSpeech(curve);
            }
            
            int[] inputLevels = new[]
            {
                targetInputs.SoftLevel, targetInputs.AverageLevel, targetInputs.LoudLevel
            };
            Curve mleCurve = rule.GetMLECurve();
            Curve reugCurve = rule.GetREUGCurve();
            // The max target is a clone of the stored max-level curve emptied to MISSING_VALUE, so
            // only its keys survive before the Seewald maximum is calculated from the interpolated
            // audiogram copy.
            Curve maxTarget = (Curve) rule.TargetData.GetTargetCurve(Constants.MAX_LEVEL_INDEX).Clone();
            maxTarget.SetAllTo(Curve.MISSING_VALUE);
            
            Curve audiogram = targetInputs.Audiogram.Clone() as Curve;
            if (audiogram != null)
            {
                Transformations.InterpolateMissing(audiogram);
                FittingRule.CalculateSeewaldMaxTarget(audiogram, maxTarget);
            }
            // For a 2cc coupler, the maximum is moved into coupler terms by subtracting the RECD
            // and is then refilled by interpolation.
            if (targetInputs.Coupler == Coupler.TwoCC)
            {
                maxTarget.SubtractCurve(rule.GetRECDCurve());
                Transformations.InterpolateMissing(maxTarget);
            }
            
            // RECD source precedence is measured data first, then a custom RECD curve, then the
            // rule's RECD; the two flags tell the conversion which source it received.
            if (targetInputs.UsingMeasuredRECDData)
            {
                resultCurve =
                    _roxoTransformations.ConvertCompressionTargetInSinusoidToSpeech(curve, inputLevels,
                                        true, false,
                                        targetData.TargetCurves, targetInputs.Mode,
                                        targetInputs.Coupler,
                                        targetInputs.MeasuredRECDCurve,
                                        mleCurve,
                                        reugCurve,
                                        maxTarget);
            }
            else if(targetInputs.CustomRecdCurve != null)
            {
                resultCurve =
                    _roxoTransformations.ConvertCompressionTargetInSinusoidToSpeech(curve, inputLevels,
                                        false, true,
                                        targetData.TargetCurves, targetInputs.Mode,
                                        targetInputs.Coupler,                                            
                                        targetInputs.CustomRecdCurve,
                                        mleCurve,
                                        reugCurve,
                                        maxTarget);
            }
            else
            {
                resultCurve =
                    _roxoTransformations.ConvertCompressionTargetInSinusoidToSpeech(curve, inputLevels,
                                        false, false,
                                        targetData.TargetCurves, targetInputs.Mode,
                                        targetInputs.Coupler,
                                        rule.GetRECDCurve(),
                                        mleCurve,
                                        reugCurve,
                                        maxTarget);
            }

            return resultCurve;
        }

              
        /// <summary>
        /// This function will take a curve that has alot of valid values
        /// in its key (starts with audiometric values) and adding other valid values
        /// we then interpolate all the missing values.
        /// </summary>
        private Curve ConvertCurveToHighRes(Curve curve, TargetInputs targetInputs)
        {
            // get the keys
            int[] inKeys = BuildInInterpolatedKeysFromThirdOctave(targetInputs, curve.TransferKeysOut());
                        
            // The result ends up keyed by exactly the measured RECD keys. The curve is copied onto
            // the union of its own keys and the RECD keys with linear interpolation, then every
            // own key absent from the RECD is removed. Example: curve keys 250, 500 and 1000 with
            // RECD keys 500 and 750 give a four-key union, and removing 250 and 1000 leaves 500
            // and 750.
            Curve tmpCurve = new Curve(inKeys);
            tmpCurve.Copy(curve, InterpolationType.UseLinearInterpolation);
            // Clean the keys that we didn't really need
            int[]  intKeys = curve.TransferKeysOut();
            foreach(int key in intKeys)
            {
                if(!targetInputs.MeasuredRECDCurve.ContainsKey(key))
                {
                    if(tmpCurve.ContainsKey(key))
                    {
                        tmpCurve.Remove(key);
                    }
                }
            }
            curve = tmpCurve;
            return curve;
        }

        /// <summary>
        /// This function will take in the keys that are not high resolutions
        /// and add the keys from One-third octave.
        /// </summary>
        private int[] BuildInInterpolatedKeysFromThirdOctave(TargetInputs targetInputs, IEnumerable<int> thirdOctaveKeys)
        {
            // Returns the sorted union of the measured RECD keys and the given keys; a given key
            // already present is not added twice.
            List<int> hmm = new List<int>();
            int[] KeyArray = targetInputs.MeasuredRECDCurve.TransferKeysOut();
            foreach (int thisKey in KeyArray)
            {
                hmm.Add(thisKey);
            }

            foreach (int thisKey in thirdOctaveKeys)
            {
                if (!hmm.Contains(thisKey))
                {
                    hmm.Add(thisKey);
                }
            }
            hmm.Sort();
            int[] inKeys = hmm.ToArray();
            return inKeys;
        }

        #endregion


        #region Nal-RP Specific methods
        /// <summary>
        /// convert the birthdate in in the target inputs to 
        /// an equivalent yyymmdd integer
        /// </summary>
        protected int GetNALBirthDate()
        {
           // Reads the birth date from m_nalNonLinearRule, so it works only after a NAL
           // GenerateTarget call has set that field; Corrections.GetNALBirthDate does the
           // conversion.
           return Corrections.GetNALBirthDate(m_nalNonLinearRule.TargetInputs.BirthDate);
        }
        #endregion

        #region Display methods

        /// <summary>
        /// This function will take the a fitting rule built by another irulegeneration object
        /// and then apply the transfermation of are chooise for the display
        /// </summary>
        public Curve[] GetDisplayCurves(TargetInputs targetInputs, TargetData targetData, FittingRule rule)
        {
            // The array length follows the stored curves, while the loop fills one slot per entry
            // of InputLevels, in order.
            Curve[] displayTargetCurves = new Curve[targetData.TargetCurves.Length];
            // Grade 8 catch to prevent a out of bound arry error
            int currentIndex = 0;

            // we are always going to use on REXT mode - because it is our fundamental unit.
            // we may have to convert to other forms later, but this will never been known
            // here to the target generation class, it will be the job of someone else.
            // see the time grid for more infomation.
            // For now always ouput in REXT mode.

            foreach (int inputLevel in targetInputs.InputLevels)
            {
                // Each level's curve passes through the transfer corrections and then log
                // interpolation before being sampled at the display frequencies.
                Curve tempCurve = ApplyTargetTransferCorrections(inputLevel, rule);
                tempCurve.InterpolateMissingUsingLog10();

                // Check to see if the target is in Boise Destiny frequencies
                int[] frequencies = Transformations.GetTargetDisplayFrequencies();
                displayTargetCurves[currentIndex] = new Curve(frequencies);
                // Only display frequencies the corrected curve has are copied; the others stay as
                // created and are filled by the interpolation below.
                foreach (int frequency in frequencies)
                {
                    if (tempCurve.ContainsKey(frequency))
                    {
                        displayTargetCurves[currentIndex][frequency] = tempCurve[frequency];

                    }
                }

                // now fill in the missing values if there were bone conduction limitations..
                // or the holes in the display keys, so users see a continues curve for their target.
                Transformations.InterpolateMissing(displayTargetCurves[currentIndex]);

                // Apply Air Bone Gap
                rule.ApplyAirBoneGap(displayTargetCurves[currentIndex], rule.FittingFormula);

                // Apply Bin corrections to the curve
                rule.ApplyBinCorrection(displayTargetCurves[currentIndex]);

                currentIndex++;
            }
            return displayTargetCurves;
        }
        #endregion

        /// <summary>
        /// Zenrovio modifications to the nalnl1 correction - Currently only 14dB and 17dB custom
        /// </summary>
        public void AdditionalNalNonLinearZenrovioCorrections(Curve realEarInsertionGain, int level, TargetInputs targetInputs)
        {
            // Every NalNonlinear Target Needs an R Gain at 5000, and B gain at 6000
            ShellCode shell = targetInputs.Style.StyleToShellCode();
            // Ensures a 5000 Hz key exists, adding it as missing and filling it by log
            // interpolation, then applies one fixed correction set chosen by style, OpenEar, shell
            // and level. Each correction array pairs with the frequency array at the same
            // position. Branches are tested in order and the first match wins, so the _16H and
            // _08H style checks come before the shell checks.
            if (!realEarInsertionGain.ContainsKey(5000))
            {

                realEarInsertionGain.Add(5000, Curve.MISSING_VALUE);
                realEarInsertionGain.InterpolateMissingUsingLog10();
            }

            // Level bands are 45 to below 60, 60 to below 80, and 80 upward; levels under 45 get
            // no correction here. Example: level 65 with an open _16HdO applies -7.5 at 5000 Hz
            // and -10 at 6000 and 8000 Hz.
            if ((targetInputs.Style == Style._16HdO || targetInputs.Style == Style._16HCO) && targetInputs.OpenEar)
            {
                //modified for F.MEM ALB-66
                if (level >= 45 && level < 60)
                {
                    // 17AO Output
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                 new[]
                                                     {   0, 0, -2.5, -5, -4, -4, -2, 0, -5, -10, -10
                                                     },
                                                 new[]
                                                     {   250, 500, 750, 1000, 1500,
                                                         2000, 3000, 4000, 5000, 6000, 8000
                                                     });

                }
                else if (level >= 60 && level < 80)
                {
                    // 17AO Input
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                 new[]
                                                     {0,0,0,0,-1,-1,0,0,-7.5,-10,-10},
                                                 new[]
                                                     {250,500,750,1000,1500,2000,3000,
                                                      4000,5000,6000,8000});
                }
                else if(level >= 80)
                {
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                 new[]
                                                     {0,0,2,5,3,2,1,0,-9.5,-10,-10},
                                                 new[]
                                                     {250,500,750,1000,1500,2000,3000,4000,5000,6000,8000});
                }
            }
            else if (targetInputs.Style == Style._16HdO || targetInputs.Style == Style._16HCO)
            {
                //modified for F.MEM ALB-66
                if (level >= 45 && level < 60)
                {
                    // 17AO Output
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                new[] {-2, -1.2, -1, -1, -1, -1.3, -5.5, -9.2, -7.6, -9.2, -10.5},

                                                new[]
                                                    {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                }
                else if (level >= 60 && level < 80)
                {
                    // 17AO Input
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                new[] {-1.5, -1, 1, 1, 1, 0.7, -3.5, -7.2, -5.6, -7.2, -8.5},
                                                new[]
                                                    {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                }
                else if (level >= 80)
                {
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                new[]
                                                    {
                                                        0, 0.8, 3.2, 3.4, 2.2, 2.7, -0.5, -3.2, -5.6, -7.2, -8.5
                                                    },
                                                new[]
                                                    {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                
                }
            }
            else if(targetInputs.Style==Style._08HdO && !targetInputs.OpenEar)
            {
                // Closed _08HdO fittings use the same three level bands; the set for 80 and above
                // lowers 5000, 6000 and 8000 Hz by 2, 1.5 and 1 dB.
                if (level >= 45 && level < 60)
                {
                    // 08AO Output
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                               new[] {1.76,1.75,1.41,1.35,2.05,1.31,1.56,1.27,-1,-1,-1},
                                               new[]
                                                   {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                }
                else if (level >= 60 && level < 80)
                {
                    // 08AO Input
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                               new[] {2.03,2.2,2.33, 2.63, 3.05,0.84,1.17,0.51,-1,-1,-1},
                                               new[]
                                                   {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                }
                else if(level >= 80)
                {
                    // 08AO Output
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                               new[] { 2.34, 2.5, 3.18,3.89,4.23,0.37,0.61,-0.35,-2,-1.5,-1},
                                               new[]
                                                   {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});   
                }
            }
            else if(targetInputs.Style==Style._08HdO&& targetInputs.OpenEar)
            {
                    //Zenrovio Fittings for 08AO
                    if (level >= 45 && level < 60)
                    {
                         // Open _08HdO sets have zero entries at 250 and 500 Hz and from 4000 Hz
                         // up in every band. Example: level 50 gives -1 at 750 Hz and -4 from 1000
                         // to 3000 Hz.
                         Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new double[]{0,0,-1,-4,-4,-4,-4,0,0,0,0},
                                                    new[]
                                                        {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                    }
                    else if (level >= 60 && level < 80)
                    {
                        Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new[]{0,0,-0.5,-2.5,-2.5,-2.5,-2.5,0,0,0,0},
                                                    new[]
                                                        {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                    }
                    else if (level >= 80)
                    {
                        Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new[]{0,0,1,1,1,0.5,0,0,0,0,0},
                                                    new[]
                                                        {250, 500, 750, 1000, 1500, 2000, 3000, 4000, 5000, 6000, 8000});
                    }
            }
            else if(shell==ShellCode.CIC && !targetInputs.OpenEar)
            {
                // Closed CIC shells: _10CIC_UP gets an eight-entry set per level band, covering
                // 250 to 4000 Hz only; other CIC styles get one set at 2000 to 4000 Hz for levels
                // 45 to 80 inclusive.
                if(targetInputs.Style==Style._10CIC_UP)
                {
                    if (level >= 45 && level < 60)
                    {
                        Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new[] {3.0, 3.0, 3.0, 2.0, 1.0, 1.0, 2.0, 2.0},
                                                    new[]
                                                        {250, 500, 750, 1000, 1500, 2000, 3000, 4000});
                    }
                    else if (level >= 60 && level < 80)
                    {
                        Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                        new[] {4.0, 4.0, 4.0, 4.0, 2.0, 1.0, 2.0, 2.0},
                                                        new[]
                                                            {250, 500, 750, 1000, 1500, 2000, 3000, 4000});
                    }
                    else if (level >= 80)
                    {
                        Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                        new[] {4.0, 4.0, 5.0, 5.0, 4.0, 2.0, 2.0, 2.0},
                                                        new[]
                                                            {250, 500, 750, 1000, 1500, 2000, 3000, 4000}); 
                    }
                }
                else
                {
                    if (level >= 45 && level <= 80)
                        {
                            Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                        new[] {-2.0, -3.0, -4.0},
                                                        new[]
                                                            {2000, 3000, 4000});   
                        }
                }
            }
            else if(shell==ShellCode.OpenCanal || shell == ShellCode.TympanicMembrane ||(shell==ShellCode.CIC&& targetInputs.OpenEar))
            {
                // Open canal, tympanic membrane and open CIC fittings get corrections at 2000 to
                // 4000 Hz for levels 45 to 60 inclusive and 80 upward; levels 61 to 79 get none.
                if (level >= 45 && level <= 60)
                {
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                       new[] { -4.0, -4.0, -3.0 },
                                                       new[]
                                                           { 2000, 3000, 4000 });
                }
                else if (level >= 80)
                {
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                           new[] { -2.0, -2.5, -3.0 },
                                                           new[]
                                                           { 2000, 3000, 4000 });
                }
            }  
            // Add Zenrovio Curve correction to below the DSL 7 20mm Strandard
            else if (shell==ShellCode.PluggedCanal)
            {
                // Plugged canal shells get a correction at 3000 and 4000 Hz for levels 45 to 80
                // inclusive only.
                if (level >= 45 && level <= 80)
                {
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new[] {-3.0,-3.0},
                                                    new[] {3000,4000});
                }
            }
            else
            {
                // and 10ITE
                if (level >= 45 && level <= 80)
                {
                    // Every remaining shell gets the five-point set for levels 45 to 80 inclusive,
                    // and the 3000 and 4000 Hz set for any other level, including levels below 45.
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new[] {-3.0,-4.0,-5.0,-6.0,-6.0},
                                                    new[]
                                                        { 1000, 1500, 2000, 3000, 4000});
                }
                else
                {
                    Curve.ApplyCurveCorrections(realEarInsertionGain,
                                                    new[] { -3.0, -3.0 },
                                                    new[]
                                                        { 3000, 4000 });
                }
            }

           

        }

        /// <summary>
        /// Has no body, so linear targets are stored exactly as InterpolateLinearTarget produced
        /// them.
        /// </summary>
        public void AdditionalLinearFormulaCorrections(Curve realEarInsertionGain, LinearFittingRule linearFittingRule)
        {
            // The greener rule has no additional corrections, it is a straight pass through of the audiogram
        }

        #region unsupported fitting rule imps

        /// <summary>
        /// This class does not support Elroto Rule
        /// </summary>
        /// <param name="elroto"></param>
        public void GenerateTarget(ElrotoNonLinearRule elroto)
        {
            // This overload and the next four always throw NotImplementedException, so visiting
            // these rule types ends in an exception rather than empty targets.
            throw new NotImplementedException("RoxoTargetVisitor does not support the ElrotoNonLinearRule FittingRule");
        }

        /// <summary>
        /// This class does not support Intellifit Pro Fitting Rule
        /// </summary>
        /// <param name="notUsed"></param>
        public void GenerateTarget(IntellifitRule notUsed)
        {
            throw new NotImplementedException("RoxoTargetVisitor does not support the IntellifitRule FittingRule");
        }

        /// <summary>
        /// This class does not support Max AI Fitting Rule
        /// </summary>
        /// <param name="notUsed"></param>
        public void GenerateTarget(MaxAIRule notUsed)
        {
            throw new NotImplementedException("RoxoTargetVisitor does not support the MaxAIRule FittingRule");
        }
        /// <summary>
        /// This class does not support Music Zenrovio Fitting Rule
        /// </summary>
        /// <param name="musicRule"></param>
        public void GenerateTarget(MusicZenrovioRule musicRule)
        {
            throw new NotImplementedException("RoxoTargetVisitor does not support the MusicZenrovio FittingRule");
        }

        /// <summary>
        /// This class does not support Medtronic Fitting Rule
        /// </summary>
        /// <param name="notUsed"></param>
        public void GenerateTarget(MedtronicRule notUsed)
        {
            throw new NotImplementedException("RoxoTargetVisitor does not support the Medtronic FittingRule");
        }

        #endregion unsupported fitting rule imps

        #region supported fitting rule imps
        /// <summary>
        /// Nal Non Linear builds the targets here
        /// </summary>
        public void GenerateTarget(NALNonLinear2Rule nalNonLinear2)
        {
            // Sets the rule as shared state, turns off upper-limit enforcement and marks the
            // native stimulus as speech and the mode as gain before building; a new NALNL1 object
            // is created on each call.
            m_nalNonLinearRule = nalNonLinear2;
            m_nalNonLinearRule.TargetData.EnforceUpperLimits = false;
            m_nalNonLinearRule.TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            m_nalNonLinearRule.TargetInputs.NativeTargetMode = TargetMode.Gain;

            m_nalAPI = new NALNL1();
            BuildNalNonLinear();
        }


        /// <summary>
        /// Nal Non Linear builds the targets here
        /// </summary>
        public void GenerateTarget(NALNonLinearRule nalNonLinear)
        {
            m_nalNonLinearRule = nalNonLinear;
            m_nalNonLinearRule.TargetData.EnforceUpperLimits = false;
            m_nalNonLinearRule.TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            m_nalNonLinearRule.TargetInputs.NativeTargetMode = TargetMode.Gain;

            m_nalAPI = new NALNL1();
            // Dispatch order: Greener is tested first, then NalNonLinearZenrovioRule; both use the
            // legacy builder, and every other NALNonLinearRule goes to BuildNalNonLinear.
            if (m_nalNonLinearRule is Greener)
            {
                BuildE_Stat();
            }
            else if(m_nalNonLinearRule is NalNonLinearZenrovioRule)
            {
                BuildNalNonLinearZenrovio();
            }
            else
            {
                BuildNalNonLinear();
            }
        }

        /// <summary>
        /// Linear Fitting rule
        /// </summary>
        /// <param name="rule"></param>
        public void GenerateTarget(LinearFittingRule rule)
        {
            // Builds one linear target and stores it for soft, average and loud. Both null checks
            // run before any curve work, so a rule lacking inputs or data throws
            // AudiologyException without anything being changed.
            if (rule.TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }
            if (rule.TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }
            // The audiogram is interpolated on a clone, so the rule's own audiogram keeps its
            // gaps.
            Curve audiogram = rule.TargetInputs.Audiogram.Clone() as Curve;
            Transformations.InterpolateMissing(audiogram);

            Curve frequencyGainResponseCurve = new Curve(Constants.DEFAULT_FREQUENCIES);
            rule.CalculateLinearTarget(audiogram, frequencyGainResponseCurve);
            // The linear target is tagged with an input of 50 at every default frequency before
            // InterpolateLinearTarget builds the stored table.
            frequencyGainResponseCurve.ConstantInput = 50;
            foreach (int frequency in Constants.DEFAULT_FREQUENCIES)
            {
                frequencyGainResponseCurve.Inputs[frequency] = 50;
            }

            Curve tempTable = Transformations.InterpolateLinearTarget(frequencyGainResponseCurve);

            // Fittingrule class specific Corrections
            AdditionalLinearFormulaCorrections(tempTable, rule);

            // The soft, average and loud slots each get their own clone of one table, so later
            // edits to one level do not change the others; IsLinear true makes
            // ApplyTargetTransferCorrections read the level's slot instead of interpolating.
            rule.TargetData.SetTargetCurve(Constants.SOFT_LEVEL_INDEX, tempTable.CloneCurve());
            rule.TargetData.SetTargetCurve(Constants.AVERAGE_LEVEL_INDEX, tempTable.CloneCurve());
            rule.TargetData.SetTargetCurve(Constants.LOUD_LEVEL_INDEX, tempTable.CloneCurve());
            rule.TargetData.CanInterpolate = false;
            rule.TargetData.IsLinear = true;
        }


        /// <summary>
        /// Generator for DslV5 rules
        /// </summary>
        /// <param name="dsl5Rule"></param>
        public void GenerateTarget(Dslio5Rule dsl5Rule)
        {
            // Fills the DSL wrapper from the rule. If the audiogram has at least two valid values,
            // it builds one REIG curve per input level in InputLevels order and stores a Tereo
            // curve per level, which ApplyTargetTransferCorrections subtracts for 2cc couplers.
            // Levels below 50, from 50 to 80, and above 80 each use a different derivation. UCLs
            // and flags are set even when no curves were built.
            if (dsl5Rule.TargetInputs == null)
            {
                throw new AudiologyException("Target inputs should not be null");
            }
            if (dsl5Rule.TargetData == null)
            {
                throw new AudiologyException("Target data should not be null");
            }

            dsl5Rule.TargetInputs.NativeInputStimulus = InputStimulus.Speech;
            dsl5Rule.TargetInputs.NativeTargetMode = TargetMode.Gain;
            // Grab the DSL 5 Wrapper we need.
            DslioMain dslMain = dsl5Rule.TargetInputs.DSLv5Wrapper;
            // A fresh Tereo dictionary on each call; Dictionary.Add throws on a duplicate key, so
            // InputLevels must not repeat a level.
            dsl5Rule.TargetData.Tereo = new Dictionary<int, Curve>();

            dsl5Rule.SetDSLInputData(dslMain, Transformations);

            int curveCount = 0;
            if (dsl5Rule.TargetInputs.Audiogram.CountOfValid >= 2)
            {
                Curve tempToConvert = null;
                foreach (int level in dsl5Rule.TargetInputs.InputLevels)
                {
                    // Soft levels start from the target at 70 dB and bring it down band by band,
                    // dividing by the compressionThresholds value and using the tCurve entry as a
                    // per-band level.
                    if (level < 50)
                    {
                        tempToConvert = Curve.ConvertFromSortedList(dslMain.CalculateTarget(70));
                        Curve tempToGetTCT = Curve.ConvertFromSortedList(dslMain.CalculateTarget(50));
                        dsl5Rule.TargetData.Tereo.Add(level, Curve.ConvertFromSortedList(dslMain.GetTereoCorrectionsCurve()));
                        tempToConvert.ConstantInput = 70;
                        tempToConvert.Inputs.SetAllTo(70);
                        Curve compressionThresholds = Curve.ConvertFromSortedList(dslMain.GetRawCompressionThresholds());
                        // Create the correction values
                        foreach (int frequency in compressionThresholds)
                        {
                            // Every compression-threshold frequency is added to the 70 dB curve as
                            // missing if absent, so the range used for ReturnCurve's keys covers
                            // them.
                            if (!tempToConvert.ContainsKey(frequency))
                            {
                                tempToConvert.Add(frequency, Curve.MISSING_VALUE);
                            }
                        }

                        double[] tCurve = {49.13, 49.49, 48.41, 36.5, 31.51, 28.83, 26.93, 26.54};
                        Curve ReturnCurve =
                            new Curve(tempToConvert.GetKeysInFrequencyRange(tempToConvert.GetKey(0),
                                                                            tempToConvert.GetKey(tempToConvert.Count - 1)));

                        // interpoled values at the tct point at the correct levels
                        int ctInd = 0;
                        foreach (int key in compressionThresholds)
                        {
                            // Per band: value = target - (70 - max(t, level)) / c - (t -
                            // min(level, t)), with t the current tCurve entry and c the
                            // compressionThresholds value. Example: target 100, t 49, c 2 and
                            // level 40 give 100 - 10.5 - 9 = 80.5; at level 49 or above the last
                            // term is zero.
                            ReturnCurve[key] =
                                    (tempToConvert[key] - (70 - Math.Max(tCurve[ctInd], level))/
                                                    compressionThresholds[key])
                                                    - (tCurve[ctInd] - Math.Min(level, tCurve[ctInd]));
                            if (CT_ET_COMPRESION_FREQA[ctInd] <= key)
                            {
                                ctInd++;
                            }
                        }
                        ReturnCurve.InteroplateMissing();
                        ReturnCurve.Inputs.SetAllTo(level);

                        // The REAR-style curve is converted to insertion gain using the level as
                        // input and the rule's REUG, then style corrections are applied before
                        // storing.
                        Curve returnCurve = Transformations.Convert_Real_Ear_Aided_Response_To_Real_Ear_Insertion_Gain(ReturnCurve, ReturnCurve.Inputs, dsl5Rule.GetREUGCurve());
                        // Apply Style Corrections
                        dsl5Rule.ApplyStyleCorrections(returnCurve, dsl5Rule.TargetInputs.Style);

                        dsl5Rule.TargetData.SetTargetCurve(curveCount, returnCurve);
                        curveCount++;
                    }
                    else if (level <= 80)
                    {
                        // output
                        tempToConvert = Curve.ConvertFromSortedList(dslMain.CalculateTarget(level));
                        // Levels 50 to 80 take the DSL target at the level itself;
                        // DesiredTargetType on the rule inputs is set to REAR as a side effect
                        // before the conversion to insertion gain.
                        dsl5Rule.TargetData.Tereo.Add(level, Curve.ConvertFromSortedList(dslMain.GetTereoCorrectionsCurve()));
                        tempToConvert.ConstantInput = level;
                        tempToConvert.Inputs.SetAllTo(level);

                        Curve tempTable1 = null;
                        dsl5Rule.TargetInputs.DesiredTargetType = TargetType.RealEarAidedReponse;

                        tempTable1 = Transformations.Convert_Real_Ear_Aided_Response_To_Real_Ear_Insertion_Gain(tempToConvert.Clone() as Curve, tempToConvert.Inputs, dsl5Rule.GetREUGCurve());
                        // Apply Style Corrections
                        tempTable1.Inputs.SetAllTo(level);
                        tempTable1.ConstantInput = level;

                        tempTable1.InteroplateMissing();
                        dsl5Rule.ApplyStyleCorrections(tempTable1, dsl5Rule.TargetInputs.Style);
                        dsl5Rule.TargetData.SetTargetCurve(curveCount, tempTable1);
                        curveCount++;
                    }
                    else // input
                    {
                        // Levels above 80 request the DSL target at 80 and store the Tereo
                        // correction curve under the actual level.
                        Curve.ConvertFromSortedList(dslMain.CalculateTarget(80));
                        dsl5Rule.TargetData.Tereo.Add(level, Curve.ConvertFromSortedList(dslMain.GetTereoCorrectionsCurve()));

                        Curve compressionThresholds = Curve.ConvertFromSortedList(dslMain.GetRawCompressionThresholds());
                        Curve tempTable1 = null;

                        foreach (int frequency in compressionThresholds)
                        {
                            if (!tempToConvert.ContainsKey(frequency))
                            {
                                tempToConvert.Add(frequency, Curve.MISSING_VALUE);
                            }
                        }

                        // Build you return curve, based on all the values we have in the input
                        Curve ReturnCurve =
                            new Curve(tempToConvert.GetKeysInFrequencyRange(tempToConvert.GetKey(0), tempToConvert.GetKey(tempToConvert.Count - 1)));

                        foreach (int key in compressionThresholds)
                        {
                            // Above 80, each band is lowered by (1 - 1/c) times the
                            // loud-minus-average level, with c the compressionThresholds value;
                            // missing values stay missing. Example: c 2, loud 80 and average 65
                            // lower the band by 7.5 dB.
                            ReturnCurve[key] = tempToConvert[key] == Curve.MISSING_VALUE
                                ? Curve.MISSING_VALUE
                                : tempToConvert[key] - (1 - 1 / compressionThresholds[key]) * (dsl5Rule.TargetInputs.LoudLevel - dsl5Rule.TargetInputs.AverageLevel);
                        }

                        ReturnCurve.InteroplateMissing();
                        ReturnCurve.Inputs.SetAllTo(level);

                        tempTable1 = Transformations.Convert_Real_Ear_Aided_Response_To_Real_Ear_Insertion_Gain(ReturnCurve, tempToConvert.Inputs, dsl5Rule.GetREUGCurve());
                        tempTable1.Inputs.SetAllTo(level);
                        tempTable1.ConstantInput = level;
                        tempTable1.InteroplateMissing();
                        // Apply Style Corrections
                        dsl5Rule.ApplyStyleCorrections(tempTable1, dsl5Rule.TargetInputs.Style);
                        dsl5Rule.TargetData.SetTargetCurve(curveCount, tempTable1);
                        curveCount++;
                    }
                }
            }
            // Now set the UCLs
            dsl5Rule.SetUCLsAndThresholdsFromDSL(dslMain, dsl5Rule.TargetInputs.Coupler);

            // Set some flags for this t
            dsl5Rule.TargetData.CanInterpolate = true;
            // CanInterpolate true lets GetInterpolateValue blend between levels for DSL targets.
            dsl5Rule.TargetData.EnforceUpperLimits = false;
            dsl5Rule.TargetData.IsInputLevelSpecific = true;
            dsl5Rule.TargetData.IsLinear = false;
        }

        /// <summary>
        /// Delegates to CalculateFittingRuleBasedOnNalRandNalnl1, which averages the curve with
        /// NAL-R in place and applies the air-bone gap.
        /// </summary>
        public void AdditionalGreenerCorrections(Greener greenerRule, Curve realEarInsertionGain, int level)
        {
            CalculateFittingRuleBasedOnNalRandNalnl1(greenerRule, realEarInsertionGain);
        }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool EnforceUpperLimitsForNAL_R
        {
            get { return true; }
        }

        /// <param name="maxTargetCurve">maxTargetCurve used by DynamicTargetRule</param>
        public Curve AdjustMaxTargetCurve(Curve maxTargetCurve)
        {
            // Samples the given curve at each display frequency by key lookup, with no
            // interpolation, so missing values stay missing.
            int[] frequencies = Transformations.GetTargetDisplayFrequencies();
            Curve converted = new Curve(frequencies);
            foreach (int frequency in frequencies)
            {
                converted[frequency] = maxTargetCurve[frequency];
            }
            return converted;
        }
#endregion

        /// <summary>
        /// Gives one value per default frequency, each found by GetInterpolateValue from the stored
        /// soft, average and loud curves.
        /// </summary>
        private static Curve BuildInterpolatedCompressionCurveBasedOnInputLevels(TargetData targetData, int inputLevel)
        {
            Curve curve = new Curve(Constants.DEFAULT_FREQUENCIES);
            foreach (int frequency in Constants.DEFAULT_FREQUENCIES)
            {
                curve[frequency] = GetInterpolateValue(targetData, inputLevel, frequency);
            }
            return curve;
        }

        /// <summary>
        /// Negative frequencies give missing. Without interpolation, the first stored curve whose
        /// rounded input at this frequency equals the level wins, checked soft, then average, then
        /// loud. With interpolation, levels above the average input use the average-loud line when
        /// the loud value is present; all other levels use the soft-average line, extrapolating
        /// beyond either end.
        /// </summary>
        private static double GetInterpolateValue(TargetData targetData, int inputLevel, int frequency)
        {
            if(frequency < 0)
            {
                return Curve.MISSING_VALUE;
            }
            Curve[] curves = targetData.TargetCurves;
            bool canInterpolate = targetData.CanInterpolate;

            double outputValue;
            // Check do we have just two levels (not including the max)
            if (!canInterpolate)
            {
                // check if input level matches the soft level
                if (Corrections.SmartRound(curves[Constants.SOFT_LEVEL_INDEX].Inputs[frequency]) == inputLevel)
                {
                    outputValue = curves[Constants.SOFT_LEVEL_INDEX][frequency];
                }
                else // Check if level matches the average
                    if (Corrections.SmartRound(curves[Constants.AVERAGE_LEVEL_INDEX].Inputs[frequency]) == inputLevel)
                    {
                        outputValue = curves[Constants.AVERAGE_LEVEL_INDEX][frequency];
                    }
                    else // Check if level matches the loud
                        if (Corrections.SmartRound(curves[Constants.LOUD_LEVEL_INDEX].Inputs[frequency]) == inputLevel)
                        {
                            outputValue = curves[Constants.LOUD_LEVEL_INDEX][frequency];
                        }
                        else
                        {
                            outputValue = Curve.MISSING_VALUE;
                        }
            }
            else
            {
                // Check the case where we have three input levels
                if (curves[Constants.LOUD_LEVEL_INDEX].ContainsKey(frequency))
                {
                    // A missing loud value forces the soft-average line even above the average
                    // level.
                    bool isMeasuredlevel = curves[Constants.LOUD_LEVEL_INDEX][frequency] != Curve.MISSING_VALUE;

                    if (curves[Constants.AVERAGE_LEVEL_INDEX].Inputs.ContainsKey(frequency))
                    {
                        // Example: soft input 50 at 30 dB, average 65 at 25 dB and level 55 give
                        // 30 + (-5)(5/15) = 28.33 dB; level 75 with loud input 80 at 20 dB gives
                        // 25 + (-5)(10/15) = 21.67 dB.
                        if (inputLevel > curves[Constants.AVERAGE_LEVEL_INDEX].Inputs[frequency] && isMeasuredlevel)
                        {
                            outputValue = InterpolateOrExtrapolatePoint(curves[Constants.AVERAGE_LEVEL_INDEX].Inputs[frequency],
                                                 curves[Constants.AVERAGE_LEVEL_INDEX][frequency],
                                                 curves[Constants.LOUD_LEVEL_INDEX].Inputs[frequency],
                                                 curves[Constants.LOUD_LEVEL_INDEX][frequency],
                                                 inputLevel);
                        }
                        else
                        {
                            outputValue = InterpolateOrExtrapolatePoint(curves[Constants.SOFT_LEVEL_INDEX].Inputs[frequency],
                                                 curves[Constants.SOFT_LEVEL_INDEX][frequency],
                                                 curves[Constants.AVERAGE_LEVEL_INDEX].Inputs[frequency],
                                                 curves[Constants.AVERAGE_LEVEL_INDEX][frequency],
                                                 inputLevel);
                        }
                    }
                    else
                    {
                        outputValue = Curve.MISSING_VALUE;
                    }
                }
                else
                {
                    outputValue = Curve.MISSING_VALUE;
                }
            }
            return outputValue;
        }

        /// <summary>
        /// A straight line through the two points, evaluated at desiredInput. It returns
        /// MISSING_VALUE if any value is missing or the two inputs are equal, which also avoids a
        /// division by zero.
        /// </summary>
        private static double InterpolateOrExtrapolatePoint(double input1, double output1, double input2,
                                                                double output2, int desiredInput)
        {
            double value = Curve.MISSING_VALUE;

            bool canInterpolate = (input1 != Curve.MISSING_VALUE && output1 != Curve.MISSING_VALUE && input2 != Curve.MISSING_VALUE && output2 != Curve.MISSING_VALUE && input1 != input2);

            if (canInterpolate)
            {
                double differenceInput = input2 - input1;
                double y = desiredInput - input1;
                double differenceOutput = output2 - output1;
                value = output1 + (differenceOutput * y / differenceInput);
            }
            return value;
        }
        #endregion
    }
}
