/*
 * Turns a measured stimulus and microphone responses into maximum-stable-gain curves, WOLA FDAF
 * filter coefficients, a bulk delay and validity flags for three microphone setups (directional,
 * JMA with front and rear dipoles, and plain omni). Each public constructor stores any
 * setup-specific vectors and then runs one shared pipeline: validate and scale the inputs,
 * deconvolve one feedback path per microphone, settle on a bulk delay, hand everything to
 * MsgPred_EstimateMSG, and copy the results back into the caller's ref arrays. Whether the JMA
 * branch runs depends only on JMA_OmniWeights being non-null, so those weights must be set before
 * the shared pipeline starts. After construction, the properties expose the feedback paths, ERLE
 * values and NLMS coefficients, and fall back to neutral defaults when no MSG estimate was made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FWE.FbciMath;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Runs all of its work in the constructor. Results come back through the constructor's ref
    /// parameters and the read-only properties, and nothing is recomputed afterwards.
    /// </summary>
    public class MsgPred_Estimate
    {
        public const int NUMBER_OF_INPUT_FILTERS = 2;
        /// <summary>
        /// Required length of each row of stimulusAndMeasuredResponse. Rows of any other length are
        /// not copied, except that an empty stimulus row selects the built-in default stimulus.
        /// </summary>
        public const int N_MAX_MEASURED_RESPONSE = 320;
        public const int INDEX_OF_STIMULUS = 0;
        public const int INDEX_OF_OMNI_RESPONSE = 1;
        public const int INDEX_OF_DIR_RESPONSE = 2;
        /// <summary>
        /// Shares row 2 with INDEX_OF_DIR_RESPONSE, so a directional setup and a JMA setup read the
        /// same row for their second microphone.
        /// </summary>
        public const int INDEX_OF_FRONT_DIPOLE_RESPONSE = 2;
        public const int INDEX_OF_REAR_DIPOLE_RESPONSE = 3;
        public const uint INDEX_OF_OUTPUTCALIBRATION = 0;
        public const uint INDEX_OF_MICCALIBRATION = 1;
        public const uint INDEX_OF_STEERINGVECTOR = 2;
        public const uint INDEX_OF_GAINCOMPENSATION = 3;

        public const int INDEX_OF_OMNI_FILTER = 0;
        public const int INDEX_OF_DIRECTIONAL_FILTER = 1;

        public const int OMNI_FEEDBACK_PATH_ERLE = 4;
        public const int DIR_FEEDBACK_PATH_ERLE = 5;
        public const int NUMBER_OF_ERLES = 6;

        /// <summary>
        /// The MSG vectors hold 80 bins internally, but only N_MSG_BINS of them, starting at
        /// LC_FIRST_DISPLAY_INDEX, are copied to the caller. Bin 0 and the top bins are never
        /// returned.
        /// </summary>
        private const uint N_MSG_TOTAL_BINS = 80;
        public const uint N_MSG_BINS = 76;

        public const uint NUMBER_OF_CALIBRATIONS = 4;
        public const uint NUMBER_OF_INPUT_SIGNALS = 3;
        public const uint NUMBER_OF_JMA_INPUT_SIGNALS = 4;
        public const uint N_CALIBRATION_DATA = 16;

        /// <summary>
        /// Upper bound passed to FloatCheckVector for the stimulus and every microphone response,
        /// so input samples are checked against a full scale of 1 before any scaling.
        /// </summary>
        private const float LC_MAX_STIMULUS_VALUE = 1;
        /// <summary>
        /// Stimulus levels above this many dBFS clear the StimulusLevelIsValid flag and fail the
        /// whole input check.
        /// </summary>
        private const float LC_MAX_STIMULUS_LEVEL_DBFS = 48;
        /// <summary>
        /// Extra gain in bits applied to the stimulus during input conversion. 20*6*log10(2) is
        /// about 36.12 dB, which is a factor of 64.
        /// </summary>
        private const int LC_BITSHIFT_STIMULUS = 6;
        private const float LC_MAX_CALIBRATION_VALUE = 12; // second sum over 16 values
        /// <summary>
        /// A deconvolved feedback path counts as valid only if its ERLE is strictly above this many
        /// dB. Exactly 5 dB is rejected.
        /// </summary>
        private const float LC_MIN_ERLE_DB_FEEDBACK_ESTIMATE = 5;
        private const int LC_LEADING_OFFSET = 2;
        private const int LC_SET_LENGTH = 10;
        /// <summary>
        /// Shifts between the caller's bulk delay and the internal one. In-range caller values get
        /// 8 added on the way in, and 8 is subtracted from every result on the way out.
        /// </summary>
        private const int LC_BULKDELAY_OFFSET = -8;
        /// <summary>
        /// Subtracted from the centroid position so that the estimated bulk delay lies a few taps
        /// before the centre of the feedback path energy.
        /// </summary>
        private const int LC_BULK_DELAY_BIAS = -4;
        /// <summary>
        /// Valid internal bulk delay range, 23 to 53 inclusive. With the offset of -8 the
        /// caller-side range becomes 15 to 45.
        /// </summary>
        private const uint LC_MIN_BULKDELAY = 23;
        private const uint LC_MAX_BULKDELAY = 53;
        private const uint LC_FIRST_DISPLAY_INDEX = 1;

        /// <summary>
        /// Set only by LF_Estimate. Erle and GetNlmsCoefficient may read it only while
        /// msgHasBeenEstimated is true.
        /// </summary>
        private MsgPred_EstimateMSG MSGPred_EstimateMSGData;
        private OverallSuccess OverallSuccessData;
        /// <summary>
        /// Cleared at the start of the shared pipeline and set once an MSG estimate object has been
        /// built. It selects between the real values and the fallback values in the properties.
        /// </summary>
        private bool msgHasBeenEstimated;

        /// <summary>
        /// Feedback path impulse responses per microphone, filled by deconvolution. They are given
        /// length zero when input validation fails.
        /// </summary>
        private Vecfun _hOmniv;
        private Vecfun _hDirv;
        private Vecfun _hFrontDipolev;
        private Vecfun _hRearDipolev;
        /// <summary>
        /// Feedback path ERLE in dB, one slot per deconvolved microphone: two slots in directional
        /// and normal-hearing mode, three in JMA mode. ErledB appends these after the MSG ERLEs.
        /// </summary>
        private float[] _erleFeedbackPathdB;

        /// <summary>
        /// These properties return the stored Vecfun instances themselves, so any change a caller
        /// makes alters this object's feedback paths.
        /// </summary>
        public Vecfun OmniFeedbackPathVector { get { return _hOmniv; } }
        public Vecfun DirectionalFeedbackPathVector { get { return _hDirv; } }
        public Vecfun FrontFeedbackPathVector { get { return _hFrontDipolev; } }
        public Vecfun RearFeedbackPathVector { get { return _hRearDipolev; } }

        /// <summary>
        /// Null unless the directional constructor ran. LF_Estimate uses that to choose which
        /// MsgPred_EstimateMSG constructor to call.
        /// </summary>
        private Vecfun steeringVector;
        private Vecfun gainCompVector;
        private Double betaInit;

        /// <summary>
        /// Non-null only after the JMA constructor. Its presence is the sole switch for JMA
        /// handling in thisConstructor.
        /// </summary>
        private Vecfun JMA_OmniWeights;
        private Vecfun JMA_FrontDipoleWeights;
        private Vecfun JMA_RearDipoleWeights;

        #region DirectionalMic Constructors
        /// <summary>
        /// Configuration 12, DirectionalMic
        /// </summary>
        /// <param name="stimulusAndMeasuredResponse"></param>
        /// <param name="calibrationResponsedB"></param>
        /// <param name="SteeringVector"></param>
        /// <param name="GainCompVector"></param>
        /// <param name="BetaInit"></param>
        /// <param name="stimulusLeveldBFS"></param>
        /// <param name="msgOnalwaysBetterThanMSGOff"></param>
        /// <param name="nBulkdelay"></param>
        /// <param name="hF"></param>
        /// <param name="MSGomniOff"></param>
        /// <param name="MSGomniOn"></param>
        /// <param name="MSGdirOff"></param>
        /// <param name="MSGdirOn"></param>
        /// <param name="frequencyHz"></param>
        /// <param name="overallSuccessValue"></param>
        public MsgPred_Estimate(Double[][] stimulusAndMeasuredResponse, Double[][] calibrationResponsedB, Double[] SteeringVector, Double[] GainCompVector, Double BetaInit, Double stimulusLeveldBFS,
            bool msgOnalwaysBetterThanMSGOff, ref UInt32 nBulkdelay, ref Double[][] hF, ref Double[] MSGomniOff, ref Double[] MSGomniOn, ref Double[] MSGdirOff, ref Double[] MSGdirOn, ref Double[] frequencyHz, ref bool[] overallSuccessValue)
        {
            // Reorders the 32 steering values so the 16 even-indexed entries come first and the 16
            // odd-indexed ones follow. For example, input [a0,b0,a1,b1,...] becomes
            // [a0,a1,...,a15,b0,...,b15]. The reordered values are written back into the caller's
            // SteeringVector array.
            Double[] d = new Double[32];
            for (int i = 0; i < 16; ++i)
            {
                d[i] = SteeringVector[2 * i];       //evens
            }
            for (int i = 0; i < 16; ++i)
            {
                d[i + 16] = SteeringVector[2 * i + 1];      //odds
            }
            for (int i = 0; i < 32; ++i)
            {
                SteeringVector[i] = d[i];
            }

            bool wolaFDAFScale = false;
            if (wolaFDAFScale)
            {
                for (UInt32 j = 0; j < 32; j++)
                {
                    SteeringVector[j] = SteeringVector[j] * 0.5;
                }
            }
            UInt32 index = 0;
            // The steering vector must hold at least 32 values and the gain compensation at least
            // N_CALIBRATION_DATA (16). Shorter arrays fail in the reorder loops above or in the
            // copy.
            steeringVector = new Vecfun(32);
            steeringVector.DoubleSet(SteeringVector, steeringVector.GetLength, 0, ref index);

            gainCompVector = new Vecfun(N_CALIBRATION_DATA);
            gainCompVector.DoubleSet(GainCompVector, gainCompVector.GetLength, 0, ref index);
            betaInit = BetaInit;
            // Must run after steeringVector and gainCompVector are set, because LF_Estimate checks
            // steeringVector for null to pick the directional MSG estimate.
            thisConstructor(stimulusAndMeasuredResponse, calibrationResponsedB, stimulusLeveldBFS, msgOnalwaysBetterThanMSGOff, ref nBulkdelay, ref hF, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref overallSuccessValue);
        }
        #endregion

        #region JMA Constructors
        /// <summary>
        /// Configuration 13, JMA
        /// </summary>
        /// <param name="stimulusAndMeasuredResponse"></param>
        /// <param name="calibrationResponsedB"></param>
        /// <param name="jma_Omni_Weights"></param>
        /// <param name="jma_Front_Weights"></param>
        /// <param name="jma_Rear_Dipole_Weights"></param>
        /// <param name="stimulusLeveldBFS"></param>
        /// <param name="msgOnalwaysBetterThanMSGOff"></param>
        /// <param name="nBulkdelay"></param>
        /// <param name="hF"></param>
        /// <param name="MSGomniOff"></param>
        /// <param name="MSGomniOn"></param>
        /// <param name="MSGdirOff"></param>
        /// <param name="MSGdirOn"></param>
        /// <param name="frequencyHz"></param>
        /// <param name="overallSuccessValue"></param>
        public MsgPred_Estimate(Double[][] stimulusAndMeasuredResponse, Double[][] calibrationResponsedB, Double[] jma_Omni_Weights, Double[] jma_Front_Weights,
            Double[] jma_Rear_Dipole_Weights, Double stimulusLeveldBFS, bool msgOnalwaysBetterThanMSGOff, ref UInt32 nBulkdelay, ref Double[][] hF, ref Double[] MSGomniOff, ref Double[] MSGomniOn, ref Double[] MSGdirOff,
            ref Double[] MSGdirOn, ref Double[] frequencyHz, ref bool[] overallSuccessValue)
        {
            #region Steering Vector Reshuffle for JMA
            // Applies the same even/odd split as the directional steering vector to each of the
            // three JMA weight arrays in turn, reusing one scratch buffer. Each caller array is
            // overwritten with its reordered values.
            Double[] d = new Double[32];
            for (int i = 0; i < 16; ++i)
            {
                d[i] = jma_Omni_Weights[2 * i];       //evens
            }
            for (int i = 0; i < 16; ++i)
            {
                d[i + 16] = jma_Omni_Weights[2 * i + 1];      //odds
            }
            for (int i = 0; i < 32; ++i)
            {
                jma_Omni_Weights[i] = d[i];
            }
            for (int i = 0; i < 16; ++i)
            {
                d[i] = jma_Front_Weights[2 * i];       //evens
            }
            for (int i = 0; i < 16; ++i)
            {
                d[i + 16] = jma_Front_Weights[2 * i + 1];      //odds
            }
            for (int i = 0; i < 32; ++i)
            {
                jma_Front_Weights[i] = d[i];
            }
            for (int i = 0; i < 16; ++i)
            {
                d[i] = jma_Rear_Dipole_Weights[2 * i];       //evens
            }
            for (int i = 0; i < 16; ++i)
            {
                d[i + 16] = jma_Rear_Dipole_Weights[2 * i + 1];      //odds
            }
            for (int i = 0; i < 32; ++i)
            {
                jma_Rear_Dipole_Weights[i] = d[i];
            }
            UInt32 index = 0;
            JMA_OmniWeights = new Vecfun(32);
            JMA_FrontDipoleWeights = new Vecfun(32);
            JMA_RearDipoleWeights = new Vecfun(32);

            JMA_OmniWeights.DoubleSet(jma_Omni_Weights, JMA_OmniWeights.GetLength, 0, ref index);
            JMA_FrontDipoleWeights.DoubleSet(jma_Front_Weights, JMA_FrontDipoleWeights.GetLength, 0, ref index);
            JMA_RearDipoleWeights.DoubleSet(jma_Rear_Dipole_Weights, JMA_RearDipoleWeights.GetLength, 0, ref index);
            #endregion
            // The JMA weight fields are assigned before this call on purpose: thisConstructor
            // tests JMA_OmniWeights to decide whether to allocate and read the dipole responses.
            thisConstructor(stimulusAndMeasuredResponse, calibrationResponsedB, stimulusLeveldBFS, msgOnalwaysBetterThanMSGOff, ref nBulkdelay, ref hF, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref overallSuccessValue);
        }
        #endregion

        #region NormalHearing constructor
        /// <summary>
        /// Configuration 8, Normal Hearing
        /// </summary>
        /// <param name="stimulusAndMeasuredResponse"></param>
        /// <param name="calibrationResponsedB"></param>
        /// <param name="stimulusLeveldBFS"></param>
        /// <param name="msgOnalwaysBetterThanMSGOff"></param>
        /// <param name="nBulkdelay"></param>
        /// <param name="hF"></param>
        /// <param name="MSGomniOff"></param>
        /// <param name="MSGomniOn"></param>
        /// <param name="MSGdirOff"></param>
        /// <param name="MSGdirOn"></param>
        /// <param name="frequencyHz"></param>
        /// <param name="overallSuccessValue"></param>
        public MsgPred_Estimate(Double[][] stimulusAndMeasuredResponse, Double[][] calibrationResponsedB, Double stimulusLeveldBFS,
            bool msgOnalwaysBetterThanMSGOff, ref UInt32 nBulkdelay, ref Double[][] hF, ref Double[] MSGomniOff, ref Double[] MSGomniOn, ref Double[] MSGdirOff, ref Double[] MSGdirOn, ref Double[] frequencyHz, ref bool[] overallSuccessValue)
        {
            // The plain setup leaves the steering, gain compensation and JMA fields null. The
            // shared pipeline therefore takes the two-microphone path, and LF_Estimate builds the
            // MSG estimate without a steering vector.
            thisConstructor(stimulusAndMeasuredResponse, calibrationResponsedB, stimulusLeveldBFS, msgOnalwaysBetterThanMSGOff, ref nBulkdelay, ref hF, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref overallSuccessValue);
        } //constructor

        #endregion

        /// <summary>
        /// Shared pipeline. It converts the inputs, estimates the feedback paths, then estimates
        /// MSG and converts the output; each stage runs only if the previous one succeeded. When a
        /// stage fails, the caller's hF and MSG arrays are not written, but overallSuccessValue
        /// still receives the flags recorded so far and nBulkdelay is always reduced by 8.
        /// </summary>
        private void thisConstructor(Double[][] stimulusAndMeasuredResponse, Double[][] calibrationResponsedB, Double stimulusLeveldBFS,
            bool msgOnalwaysBetterThanMSGOff, ref UInt32 nBulkdelay, ref Double[][] hF, ref Double[] MSGomniOff, ref Double[] MSGomniOn, ref Double[] MSGdirOff, ref Double[] MSGdirOn, ref Double[] frequencyHz, ref bool[] overallSuccessValue)
        {
            Vecfun stimulus = new Vecfun(N_MAX_MEASURED_RESPONSE);
            Vecfun omniResponse = new Vecfun(N_MAX_MEASURED_RESPONSE);
            Vecfun dirResponse = new Vecfun(N_MAX_MEASURED_RESPONSE);
            Vecfun frontDipoleResponse = null;
            Vecfun rearDipoleResponse = null;
            // JMA mode needs a third ERLE slot and two dipole response buffers. In the other modes
            // frontDipoleResponse stays null, and later branches use that null to choose the
            // two-microphone overloads.
            if (JMA_OmniWeights != null)
            {
                _erleFeedbackPathdB = new float[3];
                frontDipoleResponse = new Vecfun(N_MAX_MEASURED_RESPONSE);
                rearDipoleResponse = new Vecfun(N_MAX_MEASURED_RESPONSE);
            }
            else
            {
                _erleFeedbackPathdB = new float[2];
            }
            Vecfun calibrationResponsedBv = new Vecfun(N_CALIBRATION_DATA);
            // hF[0] and hF[1] each supply 96 values (three blocks of 32). These are the starting
            // filter contents passed into MsgPred_EstimateMSG.
            Vecfun hF0 = new Vecfun(3 * 32);
            UInt32 index = 0;
            hF0.DoubleSet(hF[0], 3 * 32, 0, ref index);
            Vecfun hF1 = new Vecfun(3 * 32);
            hF1.DoubleSet(hF[1], 3 * 32, 0, ref index);
            // All MSG and frequency vectors hold 80 bins. Only 76 of them are copied out in
            // LF_ConvertOutput.
            Vecfun MSGomniOffv = new Vecfun(N_MSG_TOTAL_BINS);
            Vecfun MSGomniOnv = new Vecfun(N_MSG_TOTAL_BINS);
            Vecfun MSGdirOffv = new Vecfun(N_MSG_TOTAL_BINS);
            Vecfun MSGdirOnv = new Vecfun(N_MSG_TOTAL_BINS);
            Vecfun frequencyHzv = new Vecfun(N_MSG_TOTAL_BINS);
            bool feedbackPathEstimationSuccessful = false;

            // A fresh status record for each construction. Each stage writes its own flags into
            // it, and the MSG stage replaces the whole array at the end.
            OverallSuccessData = new OverallSuccess();
            msgHasBeenEstimated = false;

            bool inputSuccessful;
            if (JMA_OmniWeights != null)
            {
                inputSuccessful = LF_ConvertInput(stimulusAndMeasuredResponse, calibrationResponsedB, stimulusLeveldBFS,
                    ref stimulus, ref omniResponse, ref frontDipoleResponse, ref rearDipoleResponse, ref calibrationResponsedBv, ref OverallSuccessData);
            }
            else
            {
                inputSuccessful = LF_ConvertInput(stimulusAndMeasuredResponse, calibrationResponsedB, stimulusLeveldBFS,
                    ref stimulus, ref omniResponse, ref dirResponse, ref calibrationResponsedBv, ref OverallSuccessData);
            }
            if (inputSuccessful)
            {
                // Feedback path length is the stimulus length divided by 1.68, clamped to 88..160.
                // With the usual 320-sample stimulus, 320/1.68 is about 190, which is capped to
                // 160 taps.
                UInt32 lengthOfFeedbackPath = Math.Min(160, (uint)((float)stimulus.GetLength / 1.68f));
                lengthOfFeedbackPath = Math.Max(88, lengthOfFeedbackPath);
                _hOmniv = new Vecfun(lengthOfFeedbackPath);
                _hDirv = new Vecfun(lengthOfFeedbackPath);
                _hFrontDipolev = new Vecfun(lengthOfFeedbackPath);
                _hRearDipolev = new Vecfun(lengthOfFeedbackPath);

                // calculate feedback paths
                if (frontDipoleResponse == null)
                {
                    // Each call deconvolves one path per microphone into the _h fields and stores
                    // that microphone's ERLE in _erleFeedbackPathdB.
                    feedbackPathEstimationSuccessful = LF_FeedbackPathEstimate(stimulus, omniResponse, dirResponse, ref _erleFeedbackPathdB,
                        ref OverallSuccessData);
                }
                else
                {
                    feedbackPathEstimationSuccessful = LF_FeedbackPathEstimate(stimulus, omniResponse, frontDipoleResponse, rearDipoleResponse, ref _erleFeedbackPathdB,
                        ref OverallSuccessData);
                }

                // estimate msg
                if (feedbackPathEstimationSuccessful)
                {
                    // Eight status entries filled by the MSG estimation. LF_ConvertOutput then
                    // merges its own copy checks into them before they replace the overall status.
                    bool[] estimationSuccessful = new bool[8];
                    if (frontDipoleResponse == null)
                    {
                        LF_Estimate(_hOmniv, _hDirv, calibrationResponsedBv,
                            ref nBulkdelay, ref hF0, ref hF1, ref MSGomniOffv, ref MSGomniOnv, ref MSGdirOffv, ref MSGdirOnv, ref frequencyHzv, ref estimationSuccessful); //Directional			
                    }
                    else
                    {
                        LF_Estimate(_hOmniv, _hFrontDipolev, _hRearDipolev, calibrationResponsedBv,
                            ref nBulkdelay, ref hF0, ref hF1, ref MSGomniOffv, ref MSGomniOnv, ref MSGdirOffv, ref MSGdirOnv, ref frequencyHzv, ref estimationSuccessful); //JMA
                    }

                    // The output copy runs whatever MSG success flags were returned. Copy failures
                    // show up only as cleared entries in estimationSuccessful.
                    LF_ConvertOutput(hF0, hF1, MSGomniOffv, MSGomniOnv, MSGdirOffv, MSGdirOnv, frequencyHzv, msgOnalwaysBetterThanMSGOff,
                        ref hF, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref estimationSuccessful);
                    // Replaces the input and feedback path flags written earlier with the array
                    // produced by the MSG stage.
                    OverallSuccessData.GetSetOverallSuccessValue = estimationSuccessful;

                } //end feedbackPathEstimationSuccessful

            } //end if (inputSuccessful)
            else
            {
                // Zero-length paths mark that no feedback path was estimated. TimeDomainFilter
                // then returns empty arrays.
                _hOmniv = new Vecfun(0);
                _hDirv = new Vecfun(0);
                _hFrontDipolev = new Vecfun(0);
                _hRearDipolev = new Vecfun(0);
            }
            // The caller receives the status of the last stage that ran: input checks, feedback
            // path checks, or MSG estimation.
            overallSuccessValue = OverallSuccessData.GetSetOverallSuccessValue;
            // Converts back to the caller's bulk delay convention. A value of 28 used internally
            // is returned as 20. This runs on every path, including when estimation never started.
            nBulkdelay -= (UInt32)(-LC_BULKDELAY_OFFSET);
        } //constructor thisConstructor(double[][] stimulusAndMeasuredResponse, double[][] calibrationResponsedB, double stimulusLeveldBFS, ref UInt32 nBulkdelay, ref double[][] hF, ref double[] MSGomniOff, ref double[] MSGomniOn, ref double[] MSGdirOff, ref double[] MSGdirOn, ref double[] frequencyHz) 

        //------------------------------------------------------------------------
        public double[][] TimeDomainFilter
        {
            get
            {
                // Returns copies of the omni and directional paths as plain arrays. The counter i
                // is shared by both DoubleGet calls, and the directional copy uses the omni
                // length, which matches because both vectors are allocated with the same length.
                double[][] hTwoModes = new double[NUMBER_OF_INPUT_FILTERS][];
                UInt32 i = 0;
                hTwoModes[INDEX_OF_OMNI_FILTER] = new double[_hOmniv.GetLength];
                hTwoModes[INDEX_OF_DIRECTIONAL_FILTER] = new double[_hDirv.GetLength];

                _hOmniv.DoubleGet(ref hTwoModes[INDEX_OF_OMNI_FILTER], _hOmniv.GetLength, 0, ref i);
                _hDirv.DoubleGet(ref hTwoModes[INDEX_OF_DIRECTIONAL_FILTER], _hOmniv.GetLength, 0, ref i);
                return hTwoModes;
            }
        }// TimeDomainFilter()

        //------------------------------------------------------------------------
        public double[] ErledB
        {
            get
            {
                // Converts the four MSG ERLE values from linear to dB, so 100 becomes 20 dB. Zero
                // or negative values become -200 dB instead of going through the logarithm. Before
                // any estimate, Erle returns four 1.0 values, which become 0 dB here.
                double[] erleHandler = Erle;
                double minErleDB = -200.0;

                for (UInt32 erlExtr = 0; (ulong)erlExtr < (ulong)erleHandler.Length; erlExtr++)
                {
                    if (erleHandler[erlExtr] > 0)
                    {
                        erleHandler[erlExtr] = 10 * Math.Log10(erleHandler[erlExtr]);
                    }
                    else
                    {
                        erleHandler[erlExtr] = minErleDB;
                    }
                }

                // The result is the four MSG ERLEs in dB followed by the feedback path ERLEs,
                // which are already in dB. That gives 6 entries in directional mode and 7 in JMA
                // mode.
                double[] erledBTotal = new double[erleHandler.Length + _erleFeedbackPathdB.Length];

                erleHandler.CopyTo(erledBTotal, 0);

                for (UInt32 erlTotalGen = 0; (ulong)erlTotalGen < (ulong)_erleFeedbackPathdB.Length; erlTotalGen++)
                {
                    erledBTotal[erlTotalGen + erleHandler.Length] = _erleFeedbackPathdB[erlTotalGen];
                }

                return erledBTotal;
            }
        } //ErledB()

        //------------------------------------------------------------------------
        public double[] Erle
        {
            get
            {
                // Takes only the first four MSG ERLE values. When no MSG estimate exists, it
                // returns linear 1.0 for each, which is 0 dB in ErledB.
                double[] handler = new double[4];
                double fakeERLE = 1.0;

                if (msgHasBeenEstimated)
                {
                    float[] erleHandler = MSGPred_EstimateMSGData.Erle;
                    for (UInt32 erleExtr = 0; (ulong)erleExtr < (ulong)handler.Length; erleExtr++)
                    {
                        handler[erleExtr] = (double)erleHandler[erleExtr];
                    }
                }
                else
                {
                    for (UInt32 fakeERLEfill = 0; (ulong)fakeERLEfill < (ulong)handler.Length; fakeERLEfill++)
                    {
                        handler[fakeERLEfill] = fakeERLE;
                    }
                }

                return handler;
            }
        } //Erle()

        //------------------------------------------------------------------------
        public double[][] GetNlmsCoefficient
        {
            get
            {
                // The coefficients come from the MSG estimate object. Without an estimate, the
                // fallback is two zero arrays of 7*32 = 224 entries each.
                double[][] filterCoefficient = null;
                if (msgHasBeenEstimated)
                {
                    //Determine adaptation filter h_cms, i.e. the amount of adaptation filter coefs available from adaptation module for convolution
                    filterCoefficient = MSGPred_EstimateMSGData.GetNlmsCoefficient;
                }
                else
                {
                    filterCoefficient = new double[2][]; // two modes per default
                    for (UInt32 i = 0; i < 2; i++)
                    {
                        filterCoefficient[i] = new double[7 * 32];
                    }
                }
                return filterCoefficient;
            }
        } // GetNlmsCoefficient()

        /// <summary>
        /// Decides on a bulk delay for the directional and normal-hearing setups, then builds the
        /// MSG estimate. A caller value of 15..45 is trusted and shifted by +8. Any other value is
        /// replaced by centroid estimates on both paths. The omni and directional delays are then
        /// made equal before MsgPred_EstimateMSG runs.
        /// </summary>
        private void LF_Estimate(Vecfun hOmni, Vecfun hDir, Vecfun receiverLinearitydB,
            ref UInt32 nBulkdelay, ref Vecfun hFomni, ref Vecfun hFdir, ref Vecfun MSGomniOff, ref Vecfun MSGomniOn, ref Vecfun MSGdirOff, ref Vecfun MSGdirOn, ref Vecfun frequencyHz, ref bool[] successValue)
        {
            bool estimateBulkDelayOmniVecfun = false;
            bool estimateBulkDelayDirVecfun = false;
            // Compared against the 1/16384 floor. This result decides whether the directional
            // delay may stand in for a failed omni estimate.
            bool omniVecIsNotAZeroVector = hOmni.FloatCheckAllZeroVector(hOmni.GetLength, (float)(1.0 / 16384.0));

            UInt32 nBulkdelayDir = 0;
            // Compares against 23-8 = 15 and 53-8 = 45 in the caller's convention. A caller value
            // of 0 therefore triggers a fresh centroid estimate.
            if ((nBulkdelay < LC_MIN_BULKDELAY + LC_BULKDELAY_OFFSET) || (nBulkdelay > LC_MAX_BULKDELAY + LC_BULKDELAY_OFFSET))
            {
                estimateBulkDelayOmniVecfun = LF_EstimateBulkDelayCentroid(hOmni, ref nBulkdelay);
                estimateBulkDelayDirVecfun = LF_EstimateBulkDelayCentroid(hDir, ref nBulkdelayDir);
            }
            else
            {
                // Caller value in range: add 8 and mark both delays as valid without looking at
                // the feedback paths. For example, 20 becomes 28.
                nBulkdelay += (UInt32)(-LC_BULKDELAY_OFFSET);
                estimateBulkDelayDirVecfun = true;
                estimateBulkDelayOmniVecfun = true;
                nBulkdelayDir = nBulkdelay;
            }

            // Only one delay is passed on. If the omni estimate failed while the directional one
            // succeeded and the omni zero-vector check returned true, the directional delay and
            // its success are used. In every other case the omni delay and result are copied to
            // the directional side.
            if (!estimateBulkDelayOmniVecfun && (estimateBulkDelayDirVecfun != false) && (omniVecIsNotAZeroVector != false))
            {
                nBulkdelay = nBulkdelayDir;
                estimateBulkDelayOmniVecfun = estimateBulkDelayDirVecfun;
            }
            else
            {
                nBulkdelayDir = nBulkdelay;
                estimateBulkDelayDirVecfun = estimateBulkDelayOmniVecfun;
            }


            // The MSG estimate gets the steering vector, gain compensation and beta only in
            // directional mode. Normal-hearing mode uses the shorter constructor.
            if (steeringVector == null)
            {
                MSGPred_EstimateMSGData = new MsgPred_EstimateMSG(hOmni, hDir, nBulkdelay, estimateBulkDelayOmniVecfun, receiverLinearitydB,
                    ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref successValue);
            }
            else
            {
                MSGPred_EstimateMSGData = new MsgPred_EstimateMSG(hOmni, hDir, nBulkdelay, estimateBulkDelayOmniVecfun, receiverLinearitydB,
                    ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref successValue,
                    steeringVector, gainCompVector, betaInit);
            }
            // Set even when the MSG estimate reports failures, so the properties return the
            // estimate's ERLE and coefficients rather than the fallbacks.
            msgHasBeenEstimated = true;

            return;
        } //LF_Estimate()

        //============================================================================
        // function for JMA modes and dipole
        private void LF_Estimate(Vecfun hOmni, Vecfun hFrontDipole, Vecfun hRearDipole, Vecfun receiverLinearitydB,
            ref UInt32 nBulkdelay, ref Vecfun hFomni, ref Vecfun hFdir, ref Vecfun MSGomniOff, ref Vecfun MSGomniOn, ref Vecfun MSGdirOff, ref Vecfun MSGdirOn, ref Vecfun frequencyHz, ref bool[] successValue)
        {
            // JMA variant: only the omni path is used for the bulk delay. The front and rear
            // dipole paths go to the MSG estimate unchanged, together with the three JMA weight
            // vectors.
            bool estimateBulkDelayOmniVecfun = false;
            bool omniVecIsNotAZeroVector = hOmni.FloatCheckAllZeroVector(hOmni.GetLength, (float)(1.0 / 16384.0));

            // Same caller range 15..45 as the directional variant. Out-of-range values are
            // re-estimated from the omni path alone.
            if ((nBulkdelay < LC_MIN_BULKDELAY + LC_BULKDELAY_OFFSET) || (nBulkdelay > LC_MAX_BULKDELAY + LC_BULKDELAY_OFFSET))
            {
                estimateBulkDelayOmniVecfun = LF_EstimateBulkDelayCentroid(hOmni, ref nBulkdelay);
            }
            else
            {
                nBulkdelay += (UInt32)(-LC_BULKDELAY_OFFSET);
                estimateBulkDelayOmniVecfun = true;
            }


            MSGPred_EstimateMSGData = new MsgPred_EstimateMSG(hOmni, hFrontDipole, hRearDipole,
                JMA_OmniWeights, JMA_FrontDipoleWeights, JMA_RearDipoleWeights, nBulkdelay, estimateBulkDelayOmniVecfun, receiverLinearitydB,
                ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref successValue);

            msgHasBeenEstimated = true;

            return;
        } //LF_Estimate()

        /// <summary>
        /// Finds the bulk delay as the energy centroid near the strongest part of the path. First
        /// it slides a 20-tap mean of absolute values to find the first window with the largest
        /// mean. Then it takes a weighted centroid over the 21 taps starting there and subtracts 4.
        /// Returns false, with bulkDelay set, when the path fails its check, has no energy there,
        /// or the result falls outside 23..53.
        /// </summary>
        private bool LF_EstimateBulkDelayCentroid(Vecfun feedbackPath, ref UInt32 bulkDelay)
        {
            UInt32 Nfilter = feedbackPath.GetLength;
            // Number of 20-tap windows. A 160-tap path gives 140 windows, so the last window ends
            // exactly at tap 159.
            UInt32 NfilterCentroidFraction = Nfilter - 20;

            UInt32 indexGlobalMaximum = 0;
            float maxFilterEnergy = 0;
            // Preset so that a path failing the vector check still leaves a defined delay of 23,
            // while the method returns false.
            bulkDelay = LC_MIN_BULKDELAY;

            bool result = false;
            // Checks the path against a maximum magnitude of 2.0 and the 1/16384 floor. If this
            // fails, the centroid search is skipped.
            result = feedbackPath.FloatCheckVector(feedbackPath.GetLength, 2.0f, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
            if (result == true)
            {
                // moving average over filter coefs
                Vecfun centroidBulkDelay = new Vecfun(NfilterCentroidFraction);

                // Only a strictly larger mean moves the peak. When several windows tie, for
                // example windows that all contain one single nonzero tap, the earliest one wins.
                for (UInt32 i = 0; i < NfilterCentroidFraction; i++)
                {
                    centroidBulkDelay.FloatSetValue(0, i);
                    for (UInt32 j = i; j < i + 20; j++)
                    {
                        centroidBulkDelay.FloatSetValue(centroidBulkDelay.array[i] + Math.Abs(feedbackPath.array[j]), i);
                    }
                    centroidBulkDelay.FloatSetValue(centroidBulkDelay.array[i] / 20, i);
                    if (maxFilterEnergy < centroidBulkDelay.array[i])
                    {
                        indexGlobalMaximum = i;
                        maxFilterEnergy = centroidBulkDelay.array[i];
                    }
                } // for (UInt32 i = 0; i < NfilterCentroidFraction; i++) 

                // After this increment, indexGlobalMaximum is one past the window start p. The
                // loop below starts at p again, and the final formula subtracts the 1 back out.
                indexGlobalMaximum += 1; // because in MSG the bin numbers start from 1 and not from 0...

                // find centroid
                float centroid = 0;
                float centroidMultiplyAccu = 0;
                float centroidAccu = 0;
                float absCoeff = 0;
                // Visits taps p to p+20 with weights 1 to 21 (the weight is j-p+1). The highest
                // tap read is at most Nfilter-1, because p is at most Nfilter-21.
                for (UInt32 j = indexGlobalMaximum - 1; j < indexGlobalMaximum + 20; j++)
                {
                    absCoeff = Math.Abs(feedbackPath.array[j]);
                    centroidMultiplyAccu += absCoeff * (j + 1 - indexGlobalMaximum + 1);
                    centroidAccu += absCoeff;
                }

                if (centroidAccu > (float)(1.0 / 16384.0))
                {
                    // Result is floor(centroid weight) + p - 4. Worked case: a single nonzero tap
                    // at index 34 gives window start p = 15 and weight 20, so 20 + 15 - 4 = 31. In
                    // general a lone tap at k yields k - 3.
                    bulkDelay = (uint)Math.Floor(centroidMultiplyAccu / centroidAccu) + indexGlobalMaximum - 1;
                    // Subtracts 4 as an unsigned value. If the centroid sum is below 4 the result
                    // wraps to a huge number, which the range check below then rejects.
                    bulkDelay -= (UInt32)(-LC_BULK_DELAY_BIAS);
                }
                else
                {
                    // Near-zero energy in the centroid window: use the minimum delay and report
                    // failure.
                    bulkDelay = LC_MIN_BULKDELAY;
                    result = false;
                }

                // extra check: if part of the energy is in the first three bins then something went wrong...
                if ((bulkDelay < LC_MIN_BULKDELAY) || (bulkDelay > LC_MAX_BULKDELAY))
                {
                    result = false;
                }

            } // end if result == true
            return result;
        }//end LF_EstimateBulkDelayCentroid(Vecfun feedbackPath, ref uint bulkDelay)

        private bool LF_EstimateBulkDelay(Vecfun h, UInt32 nTaps, UInt32 nFBCTaps, ref UInt32 nBulkDelay)
        {
            float curEnergy;
            float energy;
            UInt32 nIndex;
            UInt32 n;
            Vecfun h2;
            bool result = false;

            result = h.FloatCheckVector(160, 2.0f, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor

            if (h.GetLength != nTaps)
            {
                result = false; // Test vecfun.FloatCheckVector internal ASSERT check
            }
            else if (result)
            {
                h2 = new Vecfun(nTaps);
                h2.FloatZero(nTaps);
                energy = 0;
                nIndex = 0;

                for (UInt32 i = 0; i < nTaps - (nFBCTaps + LC_LEADING_OFFSET); i++)
                {
                    curEnergy = 0;

                    for (n = 0; n < LC_SET_LENGTH; n++)
                    {
                        curEnergy = curEnergy + (float)Math.Abs(h.array[(int)(i + n + LC_LEADING_OFFSET)]);
                    }
                    h2.FloatSetValue(curEnergy, i);

                    if (curEnergy > energy)
                    {
                        energy = curEnergy;
                        nIndex = i;
                    }
                }

                nBulkDelay = nIndex;

                if ((energy > 0) && (nBulkDelay >= LC_MIN_BULKDELAY) && (nBulkDelay <= LC_MAX_BULKDELAY))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return (result);
        }//end LF_EstimateBulkDelay(Vecfun h, uint nTaps, uint nFBCTaps, ref uint nBulkDelay)

        /// <summary>
        /// Copies and validates the inputs for the directional and normal-hearing setups. Row 0 is
        /// the stimulus (or the default when empty), row 1 the omni response and row 2 the
        /// directional response. Calibration is output calibration row 0, optionally combined with
        /// mic calibration row 1. It records per-input status flags and returns true only if every
        /// check, after the one-microphone relaxations, passes.
        /// </summary>
        private bool LF_ConvertInput(Double[][] stimulusAndMeasuredResponse, Double[][] calibrationResponsedB, Double stimulusLeveldBFS,
            ref Vecfun stimulus, ref Vecfun omniResponse, ref Vecfun dirResponse, ref Vecfun calibrationResponsedBv, ref OverallSuccess OverallSuccessData)
        {

            bool inputSuccessful = false;
            //assert:  stimulusAndMeasuredResponse[][], calibrationResponsedB[][]

            bool omniVecIsNotAZeroVector = true;
            bool checkScalingForInputSignalOneSided = true;
            bool checkStimulusVecfun = false;
            bool checkOmniResponse = false;
            bool checkDirResponse = false;
            bool checkCalibrationResponsedB = false;
            bool checkScalingForStimulus = false;
            UInt32 tempCounter = 0;

            // A stimulus row whose length is neither 320 nor 0 is not copied. The check below then
            // runs on the vector as allocated.
            if (stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_STIMULUS)
            {
                // constructor, note: stimulusAndMeasuredResponse has the stimulus on the first position; otherwise, this constructor cannot be called.
                if (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS].Length == N_MAX_MEASURED_RESPONSE)
                {
                    stimulus.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS].Length), 0, ref tempCounter);
                }
                else if ((0 == stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS].Length))
                {
                    LF_GetDefaultStimulus(ref stimulus);
                }


                // The check runs on the unscaled stimulus, so values are judged against full scale
                // 1 before the 36 dB shift and the level gain are applied.
                checkStimulusVecfun = stimulus.FloatCheckVector(stimulus.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
            }

            if (stimulusLeveldBFS <= LC_MAX_STIMULUS_LEVEL_DBFS)
            {
                checkScalingForStimulus = true;

                if (checkScalingForStimulus)
                { //apply scaling only if it passed the vecfun check

                    if (checkStimulusVecfun)
                    {
                        // Adds the fixed 36.12 dB shift to the requested level, then converts the
                        // sum to a linear factor. Level 0 gives a factor of about 64; level 48
                        // gives about 64*251 ≈ 16076. The scaling is skipped if the stimulus
                        // failed its check, and that failure also fails the whole input.
                        stimulusLeveldBFS += 20 * LC_BITSHIFT_STIMULUS * (float)Math.Log10(2);
                        float testScale = (float)Math.Pow(10, (stimulusLeveldBFS * 0.05f));
                        stimulus.FloatScale(stimulus.GetLength, 0, testScale);
                    }
                }
            }

            // A missing or wrong-length omni row leaves checkOmniResponse false. The zero-vector
            // flag then keeps its default of true, which the relaxation rules below depend on.
            if ((stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE) && (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE].Length == N_MAX_MEASURED_RESPONSE))
            {
                omniResponse.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE].Length), 0, ref tempCounter);
                checkOmniResponse = omniResponse.FloatCheckVector(omniResponse.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
                omniVecIsNotAZeroVector = omniResponse.FloatCheckAllZeroVector(omniResponse.GetLength, (float)(1.0 / 16384.0));
            }

            if ((stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_DIR_RESPONSE) && (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_DIR_RESPONSE].Length == N_MAX_MEASURED_RESPONSE))
            {
                //assert: stimulusAndMeasuredResponse[2][] has same size as stimulus, i.e. N_MAX_MEASURED_RESPONSE
                dirResponse.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_DIR_RESPONSE], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_DIR_RESPONSE].Length), 0, ref tempCounter);
                checkDirResponse = dirResponse.FloatCheckVector(dirResponse.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
                // The zero-vector check result for the directional response feeds the rule that
                // lets an omni-only setup pass without a directional row.
                checkScalingForInputSignalOneSided = dirResponse.FloatCheckAllZeroVector(dirResponse.GetLength, (float)(1.0 / 16384.0));
            }

            // Output calibration row 0 must hold exactly 16 values, each checked against a maximum
            // of 12 with a floor of 0. Mic calibration row 1 is optional: if absent it is ignored,
            // and if present but invalid it clears the calibration flag.
            if ((0 < calibrationResponsedB.GetLength(0)) && ((N_CALIBRATION_DATA == calibrationResponsedB[MsgPred_Estimate.INDEX_OF_OUTPUTCALIBRATION].Length)))
            {
                calibrationResponsedBv.DoubleSet(calibrationResponsedB[MsgPred_Estimate.INDEX_OF_OUTPUTCALIBRATION], N_CALIBRATION_DATA, 0, ref tempCounter);
                checkCalibrationResponsedB = calibrationResponsedBv.FloatCheckVector(N_CALIBRATION_DATA, LC_MAX_CALIBRATION_VALUE, 0);
                if (checkCalibrationResponsedB && (calibrationResponsedB.GetLength(0) > MsgPred_Estimate.INDEX_OF_MICCALIBRATION) && (calibrationResponsedB[MsgPred_Estimate.INDEX_OF_MICCALIBRATION].Length == N_CALIBRATION_DATA))
                {
                    Vecfun calibrationResponsedBMicv = new Vecfun(N_CALIBRATION_DATA, calibrationResponsedB[MsgPred_Estimate.INDEX_OF_MICCALIBRATION]);
                    checkCalibrationResponsedB = checkCalibrationResponsedB & calibrationResponsedBMicv.FloatCheckVector(N_CALIBRATION_DATA, LC_MAX_CALIBRATION_VALUE, 0);

                    if (checkCalibrationResponsedB)
                    {
                        // Combines the mic calibration into the output calibration vector in
                        // place. The merged 16 values are what LF_Estimate receives as
                        // receiverLinearitydB.
                        calibrationResponsedBv.FloatAccumulation(N_CALIBRATION_DATA, 0, 0, calibrationResponsedBMicv);
                    }
                }

            }

            //In case a directional microphone is involved, we will ignore stimulus failures
            checkOmniResponse = checkOmniResponse || (checkDirResponse & omniVecIsNotAZeroVector);

            //In case the omni-directional microphone is used the dir response check can be omitted.
            checkDirResponse = checkDirResponse || (checkOmniResponse & checkScalingForInputSignalOneSided);

            // The relaxations above run in order: omni may pass via a valid directional response,
            // then directional may pass via the possibly relaxed omni result. Example: a valid
            // omni row with no directional row leaves checkDir false at first; the default-true
            // zero-vector flag then lets it pass. With both rows missing, both stay false.
            inputSuccessful = checkOmniResponse & checkDirResponse & checkCalibrationResponsedB & checkScalingForStimulus & checkStimulusVecfun;

            // The status array is fetched, changed and stored back, so that each flag sits at its
            // StatusCode position.
            bool[] successValueTemp = OverallSuccessData.GetSetOverallSuccessValue;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputStimulusFilterIsValid] = checkStimulusVecfun;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputOmniMicResponseFilterIsValid] = checkOmniResponse;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputDirMicResponseFilterIsValid] = checkDirResponse;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputCalibrationFilterIsValid] = checkCalibrationResponsedB;
            successValueTemp[(uint)OverallSuccess.StatusCode.StimulusLevelIsValid] = checkScalingForStimulus;
            // Preset to true here. The MSG stage later overwrites the whole status array,
            // including this entry.
            successValueTemp[(uint)OverallSuccess.StatusCode.BulkDelayEstimationIsValid] = true;
            OverallSuccessData.GetSetOverallSuccessValue = successValueTemp;

            return inputSuccessful;
        }//end LF_ConvertInput()

        //============================================================================ 
        // for the JMA and dipole microphone modes...
        private bool LF_ConvertInput(Double[][] stimulusAndMeasuredResponse, Double[][] calibrationResponsedB, Double stimulusLeveldBFS, ref Vecfun stimulus,
            ref Vecfun omniResponse, ref Vecfun frontDipoleResponse, ref Vecfun rearDipoleResponse, ref Vecfun calibrationResponsedBv, ref OverallSuccess OverallSuccessData)
        {

            // JMA variant: rows 1, 2 and 3 are the omni, front dipole and rear dipole responses.
            // Unlike the directional variant there is no relaxation, so all three responses must
            // pass their checks.
            bool inputSuccessful = false;
            //assert:  stimulusAndMeasuredResponse[][], calibrationResponsedB[][]

            bool omniVecIsNotAZeroVector = true;
            bool checkScalingForInputSignalOneSided = true;
            bool rearVecIsNotAZeroVector = true;
            bool checkStimulusVecfun = false;
            bool checkOmniResponse = false;
            bool checkFrontDeviceResponse = false;
            bool checkRearDipoleResponse = false;
            bool checkCalibrationMicResponse = false;
            bool checkScalingForStimulus = false;
            UInt32 tempCounter = 0;

            if (stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_STIMULUS)
            {
                // constructor, note: stimulusAndMeasuredResponse has the stimulus on the first position; otherwise, this constructor cannot be called.
                if (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS].Length == N_MAX_MEASURED_RESPONSE)
                {
                    stimulus.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS].Length), 0, ref tempCounter);
                }
                else if ((0 == stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_STIMULUS].Length))
                {
                    LF_GetDefaultStimulus(ref stimulus);
                }


                checkStimulusVecfun = stimulus.FloatCheckVector(stimulus.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
            }

            if (stimulusLeveldBFS <= LC_MAX_STIMULUS_LEVEL_DBFS)
            {
                checkScalingForStimulus = true;

                if (checkScalingForStimulus)
                { //apply scaling only if it passed the vecfun check

                    if (checkStimulusVecfun)
                    {
                        stimulusLeveldBFS += 20 * LC_BITSHIFT_STIMULUS * (float)Math.Log10(2);
                        float testScale = (float)Math.Pow(10, (stimulusLeveldBFS * 0.05f));
                        stimulus.FloatScale(stimulus.GetLength, 0, testScale);
                    }
                }
            }

            if ((stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE) && (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE].Length == N_MAX_MEASURED_RESPONSE))
            {
                omniResponse.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_OMNI_RESPONSE].Length), 0, ref tempCounter);
                checkOmniResponse = omniResponse.FloatCheckVector(omniResponse.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
                omniVecIsNotAZeroVector = omniResponse.FloatCheckAllZeroVector(omniResponse.GetLength, (float)(1.0 / 16384.0));
            }

            // Row 2 is the same index the directional variant reads as its directional response.
            if ((stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_FRONT_DIPOLE_RESPONSE) && (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_FRONT_DIPOLE_RESPONSE].Length == N_MAX_MEASURED_RESPONSE))
            {
                //assert: stimulusAndMeasuredResponse[2][] has same size as stimulus, i.e. N_MAX_MEASURED_RESPONSE
                frontDipoleResponse.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_FRONT_DIPOLE_RESPONSE], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_FRONT_DIPOLE_RESPONSE].Length), 0, ref tempCounter);
                checkFrontDeviceResponse = frontDipoleResponse.FloatCheckVector(frontDipoleResponse.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
                checkScalingForInputSignalOneSided = frontDipoleResponse.FloatCheckAllZeroVector(frontDipoleResponse.GetLength, (float)(1.0 / 16384.0));
            }

            if ((stimulusAndMeasuredResponse.GetLength(0) > MsgPred_Estimate.INDEX_OF_REAR_DIPOLE_RESPONSE) && (stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_REAR_DIPOLE_RESPONSE].Length == N_MAX_MEASURED_RESPONSE))
            {
                //assert: stimulusAndMeasuredResponse[3][] has same size as stimulus, i.e. N_MAX_MEASURED_RESPONSE
                rearDipoleResponse.DoubleSet(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_REAR_DIPOLE_RESPONSE], (UInt32)(stimulusAndMeasuredResponse[MsgPred_Estimate.INDEX_OF_REAR_DIPOLE_RESPONSE].Length), 0, ref tempCounter);
                checkRearDipoleResponse = rearDipoleResponse.FloatCheckVector(rearDipoleResponse.GetLength, LC_MAX_STIMULUS_VALUE, (float)(1.0 / 16384.0)); // 1.0/16384.0 dBFs floor
                rearVecIsNotAZeroVector = rearDipoleResponse.FloatCheckAllZeroVector(rearDipoleResponse.GetLength, (float)(1.0 / 16384.0));
            }

            // Calibration handling is the same as in the directional variant: 16 output values,
            // optional 16 mic values, both checked against 12 and combined on success.
            if ((0 < calibrationResponsedB.GetLength(0)) && ((N_CALIBRATION_DATA == calibrationResponsedB[MsgPred_Estimate.INDEX_OF_OUTPUTCALIBRATION].Length)))
            {
                calibrationResponsedBv.DoubleSet(calibrationResponsedB[MsgPred_Estimate.INDEX_OF_OUTPUTCALIBRATION], N_CALIBRATION_DATA, 0, ref tempCounter);
                checkCalibrationMicResponse = calibrationResponsedBv.FloatCheckVector(N_CALIBRATION_DATA, LC_MAX_CALIBRATION_VALUE, 0);
                if (checkCalibrationMicResponse && (calibrationResponsedB.GetLength(0) > MsgPred_Estimate.INDEX_OF_MICCALIBRATION) && (calibrationResponsedB[MsgPred_Estimate.INDEX_OF_MICCALIBRATION].Length == N_CALIBRATION_DATA))
                {
                    Vecfun calibrationResponsedBMicv = new Vecfun(N_CALIBRATION_DATA, calibrationResponsedB[MsgPred_Estimate.INDEX_OF_MICCALIBRATION]);
                    checkCalibrationMicResponse = checkCalibrationMicResponse & calibrationResponsedBMicv.FloatCheckVector(N_CALIBRATION_DATA, LC_MAX_CALIBRATION_VALUE, 0);

                    if (checkCalibrationMicResponse)
                    {
                        calibrationResponsedBv.FloatAccumulation(N_CALIBRATION_DATA, 0, 0, calibrationResponsedBMicv);
                    }
                }

            }

            inputSuccessful = checkOmniResponse & checkFrontDeviceResponse & checkRearDipoleResponse & checkCalibrationMicResponse & checkScalingForStimulus & checkStimulusVecfun;

            bool[] successValueTemp = OverallSuccessData.GetSetOverallSuccessValue;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputStimulusFilterIsValid] = checkStimulusVecfun;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputOmniMicResponseFilterIsValid] = checkOmniResponse;
            // No separate status codes exist for the two dipoles, so the directional microphone
            // flag is set only when both front and rear pass.
            successValueTemp[(uint)OverallSuccess.StatusCode.InputDirMicResponseFilterIsValid] = checkFrontDeviceResponse & checkRearDipoleResponse;
            successValueTemp[(uint)OverallSuccess.StatusCode.InputCalibrationFilterIsValid] = checkCalibrationMicResponse;
            successValueTemp[(uint)OverallSuccess.StatusCode.StimulusLevelIsValid] = checkScalingForStimulus;
            successValueTemp[(uint)OverallSuccess.StatusCode.BulkDelayEstimationIsValid] = true;
            OverallSuccessData.GetSetOverallSuccessValue = successValueTemp;

            return inputSuccessful;
        }//end LF_ConvertInput()

        //============================================================================

        private void LF_GetDefaultStimulus(ref Vecfun stimulus)
        {
            // Built-in stimulus used when the caller passes an empty stimulus row.
            float[] defaultStimulus = {
              -9.536743e-07f,2.336502e-05f,-1.430511e-06f,1.907349e-06f,-9.536743e-07f,-6.67572e-06f,-1.430511e-06f,-1.525879e-05f,0,-3.767014e-05f,-4.768372e-07f,7.629395e-06f,-4.768372e-07f,-1.335144e-05f,-9.536743e-07f,-2.193451e-05f,-9.536743e-07f,-3.051758e-05f,-1.430511e-06f,-5.149841e-05f,-1.907349e-06f,-6.198883e-06f,-1.907349e-06f,-2.765656e-05f,-2.384186e-06f,-3.862381e-05f,4.768372e-07f,-4.720688e-05f,0,-6.866455e-05f,0,-2.384186e-05f,-4.768372e-07f,-4.482269e-05f,-9.536743e-07f,-5.38826e-05f,-9.536743e-07f,-6.246567e-05f,-1.430511e-06f,-8.392334e-05f,-1.430511e-06f,-3.910065e-05f,-1.907349e-06f,-6.246567e-05f,-4.768372e-07f,-7.152557e-05f,-9.536743e-07f,-8.058548e-05f,-1.430511e-06f,-0.00010252f,-1.430511e-06f,-5.76973e-05f,-1.907349e-06f,-7.963181e-05f,-4.768372e-07f,-9.059906e-05f,-9.536743e-07f,-0.0001001358f,-9.536743e-07f,-0.0001225471f,0,-7.963181e-05f,-4.768372e-07f,-0.00010252f,-4.768372e-07f,-0.0001120567f,-9.536743e-07f,-0.0001225471f,-9.536743e-07f,-0.0001454353f,-1.430511e-06f,-0.0001020432f,-1.430511e-06f,-0.0001254082f,-1.907349e-06f,-0.0001358986f,-1.907349e-06f,-0.0001468658f,-9.536743e-07f,-0.0001721382f,-1.430511e-06f,-0.0001296997f,0,-0.0001554489f,-4.768372e-07f,-0.0001673698f,-4.768372e-07f,-0.0001792908f,-9.536743e-07f,-0.0002045631f,-9.536743e-07f,-0.0001635551f,-1.430511e-06f,-0.0001897812f,-1.907349e-06f,-0.0002031326f,-4.768372e-07f,-0.0002188683f,-9.536743e-07f,-0.000246048f,-9.536743e-07f,-0.0002069473f,-1.430511e-06f,-0.0002355576f,-1.430511e-06f,-0.00025177f,-1.907349e-06f,-0.0002689362f,-2.384186e-06f,-0.0002994537f,-2.384186e-06f,-0.0002660751f,-1.430511e-06f,-0.0002999306f,0,-0.0003209114f,-4.768372e-07f,-0.0003433228f,-4.768372e-07f,-0.0003800392f,-9.536743e-07f,-0.0003523827f,-1.430511e-06f,-0.0003929138f,-1.430511e-06f,-0.0004229546f,-1.907349e-06f,-0.0004563332f,-1.907349e-06f,-0.0005054474f,-2.384186e-06f,-0.0004940033f,-9.536743e-07f,-0.0005526543f,-1.430511e-06f,-0.0006051064f,-1.907349e-06f,-0.0006651878f,-1.907349e-06f,-0.000749588f,-9.536743e-07f,-0.0007796288f,-9.536743e-07f,-0.0008945465f,-1.430511e-06f,-0.001022339f,-1.430511e-06f,-0.001187325f,-4.768372e-07f,-0.001424313f,-9.536743e-07f,-0.001688957f,-9.536743e-07f,-0.002199173f,-1.430511e-06f,-0.003089428f,-1.430511e-06f,-0.005157471f,-1.907349e-06f,-0.01548624f,-1.907349e-06f,0.01548958f,-2.384186e-06f,0.005160809f,-2.384186e-06f,0.003092766f,-1.430511e-06f,0.002202511f,-1.907349e-06f,0.001689911f,-1.907349e-06f,0.001424789f,-2.384186e-06f,0.001189232f,-2.384186e-06f,0.001024246f,0,0.0008969307f,-4.768372e-07f,0.0007820129f,-4.768372e-07f,0.0007514954f,-9.536743e-07f,0.0006685257f,-9.536743e-07f,0.0006084442f,-1.430511e-06f,0.0005559921f,-1.430511e-06f,0.0004973412f,-1.907349e-06f,0.0005106926f,-1.907349e-06f,0.0004582405f,-2.384186e-06f,0.0004248619f,-2.861023e-06f,0.0003948212f,-2.861023e-06f,0.00035429f,-3.33786e-06f,0.0003824234f,-3.33786e-06f,0.0003457069f,-3.814697e-06f,0.0003232956f,-3.814697e-06f,0.0003018379f,-4.291534e-06f,0.000269413f,9.536743e-07f,0.0003013611f,9.536743e-07f,0.0002708435f,4.768372e-07f,0.0002541542f,4.768372e-07f,0.0002374649f,0,0.0002093315f,0,0.0002479553f,-4.768372e-07f,0.0002207756f,-9.536743e-07f,0.0002064705f,-9.536743e-07f,0.000190258f,-1.430511e-06f,0.0001645088f,-1.430511e-06f,0.0002055168f,-1.907349e-06f,0.0001802444f,-1.907349e-06f,0.0001678467f,-2.384186e-06f,0.0001559258f,-2.861023e-06f,0.0001316071f,-2.861023e-06f,0.0001740456f,-3.33786e-06f,0.0001502037f,-3.33786e-06f,0.0001392365f,-9.536743e-07f,0.000128746f,-9.536743e-07f,0.000105381f,-1.430511e-06f,0.0001487732f,-1.907349e-06f,0.000125885f,-1.907349e-06f,0.0001158714f,-2.384186e-06f,0.0001058578f,-2.384186e-06f,8.34465e-05f,-2.861023e-06f,0.0001273155f,-2.861023e-06f,0.0001020432f,-3.33786e-06f,9.250641e-05f,-3.33786e-06f,8.058548e-05f,-9.536743e-07f,5.817413e-05f,-1.430511e-06f,0.0001029968f,-1.430511e-06f,8.106232e-05f,-1.907349e-06f,7.200241e-05f,-1.907349e-06f,6.29425e-05f,-2.384186e-06f,4.148483e-05f,0,8.630753e-05f,0,6.484985e-05f,-4.768372e-07f,5.578995e-05f,-4.768372e-07f,4.720688e-05f,-9.536743e-07f,2.574921e-05f,-9.536743e-07f,7.104874e-05f,-1.430511e-06f,4.959106e-05f,-1.430511e-06f,4.1008e-05f,-1.907349e-06f,3.242493e-05f,-2.384186e-06f,8.106232e-06f,-2.384186e-06f,5.340576e-05f,-2.861023e-06f,3.242493e-05f,-2.861023e-06f,2.384186e-05f,-3.33786e-06f,1.525879e-05f,-3.33786e-06f,-5.722046e-06f,-3.814697e-06f,3.957748e-05f,-4.291534e-06f,1.859665e-05f,-4.291534e-06f,1.001358e-05f,-1.907349e-06f,1.907349e-06f,-1.907349e-06f,-1.907349e-05f };

            UInt32 tempCounter = 0;
            // Copies only if the target vector's length matches the table's length; otherwise the
            // stimulus is left as it was.
            if (stimulus.GetLength == defaultStimulus.Length)
            {
                stimulus.FloatSet(defaultStimulus, stimulus.GetLength, ref tempCounter);
            }


        }//end LF_GetDefaultStimulus(ref Vecfun stimulus)

        /// <summary>
        /// Deconvolves the omni and directional feedback paths into _hOmniv and _hDirv, storing
        /// ERLE in slots 0 and 1. It records each result in the status, and further estimation
        /// proceeds only if both are valid.
        /// </summary>
        private bool LF_FeedbackPathEstimate(Vecfun stimulus, Vecfun omniResponse, Vecfun dirResponse, ref float[] erledB, ref OverallSuccess OverallSuccessData)
        {
            bool omniFeedbackPathEstimationSuccessful = false;
            bool dirFeedbackPathEstimationSuccessful = false;

            // The paths are written into the fields directly through ref, so the hOmni and hDir
            // later passed to LF_Estimate are these same results.
            LF_FeedbackEstimateOneMode(stimulus, omniResponse, ref _hOmniv, ref erledB[MsgPred_Estimate.INDEX_OF_OMNI_FILTER], ref omniFeedbackPathEstimationSuccessful);
            LF_FeedbackEstimateOneMode(stimulus, dirResponse, ref _hDirv, ref erledB[MsgPred_Estimate.INDEX_OF_DIRECTIONAL_FILTER], ref dirFeedbackPathEstimationSuccessful);

            bool[] successValueTemp = OverallSuccessData.GetSetOverallSuccessValue;
            successValueTemp[(uint)OverallSuccess.StatusCode.OmnimicFeedbackPathIsValid] = omniFeedbackPathEstimationSuccessful;
            successValueTemp[(uint)OverallSuccess.StatusCode.DirMicFeedbackPathIsValid] = dirFeedbackPathEstimationSuccessful;
            OverallSuccessData.GetSetOverallSuccessValue = successValueTemp;

            return omniFeedbackPathEstimationSuccessful & dirFeedbackPathEstimationSuccessful;
        }//end LF_FeedbackPathEstimate(stimulus, omniResponse, dirResponse, ref _erleFeedbackPathdB);

        //============================================================================
        // for the JMA and dipole microphone modes
        private bool LF_FeedbackPathEstimate(Vecfun stimulus, Vecfun omniResponse, Vecfun frontDipoleResponse, Vecfun rearDipoleResponse, ref float[] erledB, ref OverallSuccess OverallSuccessData)
        {
            // JMA variant: three deconvolutions fill ERLE slots 0, 1 and 2, which is why JMA mode
            // allocates three slots. Front and rear share one status flag.
            bool omniFeedbackPathEstimationSuccessful = false;
            bool frontDipoleFeedbackPathEstimationSuccessful = false;
            bool rearDipoleFeedbackPathEstimationSuccessful = false;
            bool frontRearFeedbackPathSuccessful = false;

            LF_FeedbackEstimateOneMode(stimulus, omniResponse, ref _hOmniv, ref erledB[MsgPred_Estimate.INDEX_OF_OMNI_FILTER], ref omniFeedbackPathEstimationSuccessful);
            LF_FeedbackEstimateOneMode(stimulus, frontDipoleResponse, ref _hFrontDipolev, ref erledB[MsgPred_Estimate.INDEX_OF_OMNI_FILTER + 1], ref frontDipoleFeedbackPathEstimationSuccessful);
            LF_FeedbackEstimateOneMode(stimulus, rearDipoleResponse, ref _hRearDipolev, ref erledB[MsgPred_Estimate.INDEX_OF_OMNI_FILTER + 2], ref rearDipoleFeedbackPathEstimationSuccessful);
            frontRearFeedbackPathSuccessful = frontDipoleFeedbackPathEstimationSuccessful & rearDipoleFeedbackPathEstimationSuccessful;

            bool[] successValueTemp = OverallSuccessData.GetSetOverallSuccessValue;
            successValueTemp[(uint)OverallSuccess.StatusCode.OmnimicFeedbackPathIsValid] = omniFeedbackPathEstimationSuccessful;
            successValueTemp[(uint)OverallSuccess.StatusCode.DirMicFeedbackPathIsValid] = frontRearFeedbackPathSuccessful;
            OverallSuccessData.GetSetOverallSuccessValue = successValueTemp;

            return omniFeedbackPathEstimationSuccessful & frontRearFeedbackPathSuccessful;
        }//end LF_FeedbackPathEstimate(stimulus, omniResponse, frontDipoleResponse, rearDipoleResponse, ref _erleFeedbackPathdB);

        /// <summary>
        /// Estimates one feedback path by deconvolving the response with the stimulus and accepts
        /// it when the resulting ERLE is above 5 dB. A response that the zero-vector check flags is
        /// handled separately: its coefficients are zeroed and the path counts as valid.
        /// </summary>
        private void LF_FeedbackEstimateOneMode(Vecfun stimulus, Vecfun response, ref Vecfun hCoef, ref float erledB, ref bool validFeedbackPath)
        {
            // The response vector is changed in place below (mean removal), so the caller's
            // response Vecfun is centred after this call.
            bool zeroResponseException = response.FloatCheckAllZeroVector(response.GetLength, (float)(1.0 / 16384.0)); // operates on floats
            Deconvolve deconvolve = new Deconvolve();

            if (!zeroResponseException)
            {
                // redundancy for numerical issues:
                // always center time-domain signals to avoid numerical problems with products of several other large values 
                float responseMean = 0;
                response.FloatSum(response.GetLength, 0, ref responseMean);
                // Subtracts the mean from every sample. For example, a response of [1,3] has a
                // mean of 2 and becomes [-1,1].
                response.FloatAddValue(response.GetLength, 0, (-responseMean) / response.GetLength);

                // Deconvolve writes both the coefficients into hCoef and the ERLE in dB. The ERLE
                // decides validity below.
                deconvolve.Calculate(stimulus, response, ref hCoef, ref erledB);

                if (erledB > LC_MIN_ERLE_DB_FEEDBACK_ESTIMATE)
                {
                    validFeedbackPath = true;
                } //end if (erledB > LC_MIN_ERLE_DB_FEEDBACK_ESTIMATE)
                else
                {
                    validFeedbackPath = false;
                } // end else part of if (erledB > LC_MIN_ERLE_DB_FEEDBACK_ESTIMATE) 
            } //end if (!zeroResponseException)
            else
            {
                // For a zero response the ERLE slot keeps the value it already had (0 for a
                // freshly allocated array), yet the path is still marked valid.
                validFeedbackPath = true;
                hCoef.FloatZero(hCoef.GetLength);
            }
        }

        /// <summary>
        /// Returns the filter and MSG results to the caller. It interleaves the 96 filter values
        /// into pairs per block, copies them into hF[0] and hF[1], optionally combines MSG On with
        /// MSG Off, copies 76 bins starting at bin 1 into the output arrays, and ANDs the copy
        /// results into successValue.
        /// </summary>
        private void LF_ConvertOutput(Vecfun hFomniv, Vecfun hFdirv, Vecfun MSGomniOffv, Vecfun MSGomniOnv, Vecfun MSGdirOffv, Vecfun MSGdirOnv, Vecfun frequencyHzv, bool MSGOnalwaysBetterThanMSGOff,
            ref Double[][] hF, ref Double[] MSGomniOff, ref Double[] MSGomniOn, ref Double[] MSGdirOff, ref Double[] MSGdirOn, ref Double[] frequencyHz, ref bool[] successValue)
        {
            // The tap count is taken from the omni filter and is also used for the directional
            // copy.
            UInt32 nTaps = hFomniv.GetLength;

            UInt32 indexAccu = 0;
            UInt32 hFindex1 = 0;
            UInt32 indexValue = 0;
            UInt32 indexValue2 = 0;
            UInt32 indexValue3 = 0;
            UInt32 indexValue4 = 0;
            UInt32 indexValue5 = 0;

            bool success0Ok = false;
            bool success1Ok = false;
            bool success2Ok = false;
            bool success3Ok = false;
            bool success4Ok = false;
            bool success5Ok = false;
            bool success6Ok = false;

            //WOLA FDAF filter fit:
            LF_ReshuffleWOLAFDAFcoefs(hFomniv, 1.0f, ref hFomniv);
            // The input and output vector are the same instance. The reshuffle reads from hReal,
            // which is built from hFin before any write.
            LF_ReshuffleWOLAFDAFcoefs(hFdirv, 1.0f, ref hFdirv);

            // Each copy counts as successful only if its counter ends at the requested length.
            hFomniv.DoubleGet(ref hF[0], nTaps, 0, ref indexAccu);
            if (indexAccu == nTaps)
            {
                success0Ok = true;
            }
            hFdirv.DoubleGet(ref hF[1], nTaps, 0, ref hFindex1);
            if (hFindex1 == nTaps)
            {
                success1Ok = true;
            }
            if (MSGOnalwaysBetterThanMSGOff)
            {
                UInt32 hFindex = 0;
                // When MSG On is required to be at least as good as MSG Off, each On curve is
                // combined with its Off curve using FloatMaximum. hFindex is shared by both calls.
                MSGomniOnv.FloatMaximum(MSGomniOnv, MSGomniOnv.GetLength, MSGomniOffv, ref hFindex);
                MSGdirOnv.FloatMaximum(MSGdirOnv, MSGomniOnv.GetLength, MSGdirOffv, ref hFindex);
            }

            // Starts at bin 1 and copies 76 bins, so internal bins 1..76 become output indices
            // 0..75.
            MSGomniOffv.DoubleGet(ref MSGomniOff, MsgPred_Estimate.N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref indexValue); //Index to 1
            if (indexValue == MsgPred_Estimate.N_MSG_BINS)
            {
                success2Ok = true;
            }
            MSGomniOnv.DoubleGet(ref MSGomniOn, MsgPred_Estimate.N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref indexValue2);
            if (indexValue2 == MsgPred_Estimate.N_MSG_BINS)
            {
                success3Ok = true;
            }
            MSGdirOffv.DoubleGet(ref MSGdirOff, MsgPred_Estimate.N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref indexValue3);
            if (indexValue3 == MsgPred_Estimate.N_MSG_BINS)
            {
                success4Ok = true;
            }
            MSGdirOnv.DoubleGet(ref MSGdirOn, MsgPred_Estimate.N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref indexValue4);
            if (indexValue4 == MsgPred_Estimate.N_MSG_BINS)
            {
                success5Ok = true;
            }
            frequencyHzv.DoubleGet(ref frequencyHz, MsgPred_Estimate.N_MSG_BINS, MsgPred_Estimate.LC_FIRST_DISPLAY_INDEX, ref indexValue5);
            if (indexValue5 == MsgPred_Estimate.N_MSG_BINS)
            {
                success6Ok = true;
            }

            // The seven copy results are turned into eight flags by MaxStableGainSuccess. And then
            // merges them into the MSG estimation flags, so a copy failure clears the matching
            // entry.
            bool[] successFlags = new bool[8];
            MaxStableGainSuccess maxStableGainSuccessData = new MaxStableGainSuccess(true, success0Ok, success1Ok, success2Ok, success3Ok, success4Ok, success5Ok, success6Ok, ref successFlags);
            maxStableGainSuccessData.And(ref successValue, successFlags);
        } // LF_convertOutput() 

        //=====================

        private void LF_ReshuffleWOLAFDAFcoefs(Vecfun hFin, float wolaFDAFScale, ref Vecfun hFout)
        {
            // Treats the input as three blocks of aa values each and writes consecutive pairs from
            // the three blocks in turn. With 96 values, aa is 32 and the output starts
            // h[0],h[1],h[32],h[33],h[64],h[65],h[2],h[3],... up to 96 entries.
            Vecfun hReal = new Vecfun(hFin);
            UInt32 aa = hFin.GetLength / 3;
            UInt32 hFoutCounter = 0;
            for (UInt32 i = 0; i < (aa / 2); ++i)
            {
                for (UInt32 ii = 0; ii < 3; ++ii)
                {
                    // The scale factor multiplies every coefficient. LF_ConvertOutput passes 1.0,
                    // so only the order changes.
                    hFout.array[hFoutCounter++] = wolaFDAFScale * hReal.array[2 * i + (ii * aa)];       //even
                    hFout.array[hFoutCounter++] = wolaFDAFScale * hReal.array[2 * i + (ii * aa) + 1];     //odd
                }
            }
            return;
        }
    } // class MsgPred_Estimate
} // namespace Zenrovio.Hia.Engineering.Firmware.Tatra
