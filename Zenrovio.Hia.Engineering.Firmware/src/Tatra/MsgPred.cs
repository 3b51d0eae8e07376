/*
 * Trains two adaptive filters against a known feedback path that is driven by the class's own
 * pseudo-random noise, then turns filter coefficients into per-frequency MSG curves. Each
 * ProcessBlock call makes one noise block and filters it through one to three TdtFilt paths to
 * form the target. It delays the noise and adapts the WolaAf frequency-domain filter for a fixed
 * budget of blocks. After that, the Nlms time-domain filter learns the WolaAf output until its own
 * budget runs out or its ERLE drops, and then goOn is cleared. Which constructor ran decides which
 * TdtFilt slots are filled, and the null checks on those slots pick the branches in ProcessBlock,
 * ProcessBlockImpulseResponse and GetMSG. GetMSG reads the path and Nlms coefficients, converts
 * them with CalculateMSG, reduces them to 17 bands and interpolates them onto the caller's
 * frequency grid.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public class MsgPred
    {
        public const Boolean Write_Debug_Files = false;

        public const int MAXIMUM_TIME_DOMAIN_TAPS = 160;
        public const int MINIMUM_TIME_DOMAIN_TAPS = 88;

        public const int WOLA_FFT_LENGTH = 32;


        private const int LC_TATRA_TAPS = 3;
        private const int LC_RENO_TAPS = 2;
        /// <summary>
        /// Ties the WolaAf tap count to LC_TATRA_TAPS (3), the same number that sizes TdtFiltData.
        /// </summary>
        public const int WOLA_FDAF_TAPS = LC_TATRA_TAPS;

        public const int WOLA_FDAF_REAL_AND_IMAG_COMPONENTS = 32;
        public const int WOLA_FDAF_COMPLEX_COMPONENTS = WOLA_FDAF_REAL_AND_IMAG_COMPONENTS / 2;
        /// <summary>
        /// 3 taps times 32 interleaved real/imag values gives 96 entries, the length of the vector
        /// built by GetWolaFdafCoefficients.
        /// </summary>
        public const int WOLA_FDAF_ARRAY_LENGTH = WOLA_FDAF_TAPS * WOLA_FDAF_REAL_AND_IMAG_COMPONENTS;

        public const int WOLA_FDAF_FIRST_CHANNEL = 2;
        public const int WOLA_FDAF_IMAG_OFFSET = 1;

        /// <summary>
        /// Band count that LF_GetMinimumMSG reduces a full spectrum to; the bands' lower edges are
        /// 0, 1/16, ..., 1 relative to the top FFT bin.
        /// </summary>
        public const int WOLA_FDAF_NUMBER_OF_BINS = 17;


        public float wolaFdafERLE;  // \in [1.0f, infinity)
        public float nlmsERLE;      // \in [1.0f, infinity)


        /// <summary>
        /// Used as 10·log10(ERLE) &gt; 10, so the drop-based Nlms stop only applies once the linear
        /// ERLE exceeds 10.
        /// </summary>
        private const float LC_NLMS_ERLE_MIN_DB = 10.0f;

        private const float LC_MAXIMUM_SAMPLE_VALUE = 32767.0f;

        /// <summary>
        /// Also used as the fixed Nlms bulk delay and as the multiplier in maximumBlockNumber.
        /// </summary>
        private const int LC_MAX_RUN_TIME = 8;        // Maximum Run Time in Blocks

        /// <summary>
        /// Relative tolerance: Nlms adaptation stops on a drop only when the previous ERLE exceeds
        /// the new one by more than 0.1%.
        /// </summary>
        private const float LC_EPS = 1.001f;

        /// <summary>
        /// Geometry shared by every WolaToolbox handle and by WolaAf; the block length below is the
        /// same 8 as LC_MAX_RUN_TIME.
        /// </summary>
        private const uint LC_WOLA_ANALYSIS_LENGTH = 64;
        private const uint LC_WOLA_SYNTHESIS_LENGTH = 32;
        private const uint LC_WOLA_BLOCK_LENGTH = LC_MAX_RUN_TIME;
        private const int LC_WOLA_STACKING = 0;

        private const float LC_WOLA_FDAF_ADAPTATION_SPEED = 0.01f;
        private const float LC_WOLA_FDAF_ECHO_RETURN_LOSS = 1.0f;
        private const uint LC_WOLA_FDAF_DELAY = 40;

        private const float LC_NLMS_ECHO_RETURN_LOSS = 1.0f;
        private const float LC_NLMS_REL_ADAPTATION_SPEED = 0.01f;

        /// <summary>
        /// Clip bounds in GetMSG: every full-resolution curve is capped at 100 dB and floored at 0
        /// dB.
        /// </summary>
        private const float LC_MAX_MAX_STABLE_GAIN_DB = 100.0f;
        private const float LC_MIN_MAX_STABLE_GAIN_DB = 0.0f;
        /// <summary>
        /// Starting value of seed, so each new instance reproduces the same noise sequence.
        /// </summary>
        private const uint LC_RANDOM_SEED = 1;

        /// <summary>
        /// Tau passed to FloatInterpolateSigmoid in LF_Interpolate.
        /// </summary>
        private const float LC_SIGMOID_TAU = 192.0f;


        /// <summary>
        /// Slot 0 is filled by every constructor. Slot 1 is filled by the two- and three-path
        /// constructors or by CopyImpulseResponse, and slot 2 only by the three-path constructor.
        /// Nulls in slots 1 and 2 select the single-, two- or three-path branches.
        /// </summary>
        private TdtFilt[] TdtFiltData = new TdtFilt[LC_TATRA_TAPS];

        private Nlms NlmsData;

        private WolaAf WolaAfData;


        /// <summary>
        /// Delays the WolaAf input by bulkDelayIn; the Nlms copy uses the fixed LC_MAX_RUN_TIME
        /// delay.
        /// </summary>
        private Delay DelayWolaData;
        private Delay DelayNlmsData;


        /// <summary>
        /// The omni and dir handles are created only by the two- and three-path constructors, and
        /// the dipole handles only by the three-path one. The inputHandle scale factor also scales
        /// the Nlms maximum sample value.
        /// </summary>
        private WolaToolbox inputHandle, desiredHandle, desiredOmniHandle, desiredDirHandle, desiredFrontDipoleHandle, desiredRearDipoleHandle;


        private uint blockSize;


        private float wolaFdafEchoReturnLoss, nlmsEchoReturnLoss;


        /// <summary>
        /// WOLA adaptation starts on and Nlms off. Nlms is switched on only in the block where WOLA
        /// switches off, so once both are false they stay false.
        /// </summary>
        private Boolean wolaFdafupdateYesNo, updateNlmsYesNo;


        /// <summary>
        /// Shared noise state for ProcessBlock, ProcessBlock_JMA and ProcessBlockImpulseResponse;
        /// every call advances it.
        /// </summary>
        private uint seed;


        /// <summary>
        /// Per-phase block counters and their common limit, set in the constructors.
        /// </summary>
        private uint wolaFdafBlockNumber, nlmsBlockNumber, maximumBlockNumber;


        /// <summary>
        /// Starts with zero length, so the subtraction in GetMSG covers no entries until a vector
        /// is assigned.
        /// </summary>
        private Vecfun receiverLinearitydB;


        /// <summary>
        /// Set only by the two-path constructor and read by the two-path WolaAf calls.
        /// </summary>
        Vecfun steeringVector;
        Vecfun gainCompVector;
        double betaInit;

        /// <summary>
        /// Set only by the three-path constructor and read by ProcessBlock_JMA and the three-path
        /// impulse-response branch.
        /// </summary>
        Vecfun jma_OmniWeights;
        Vecfun jma_FrontDipoleWeights;
        Vecfun jma_RearDipoleWeights;


        // Constructor

        public MsgPred(uint numberOfTimeDomainTaps,
                              Vecfun coef, uint bulkDelayIn, uint blockSizeIn, uint fSampleHzIn)
        {
            // Single-path setup: only slot 0 gets a filter, and only the input and desired handles
            // are built.
            uint nlmsBulkDelay = LC_MAX_RUN_TIME;

            blockSize = blockSizeIn;

            wolaFdafERLE = 1.0f;
            nlmsERLE = 1.0f;

            wolaFdafEchoReturnLoss = LC_WOLA_FDAF_ECHO_RETURN_LOSS;
            nlmsEchoReturnLoss = LC_NLMS_ECHO_RETURN_LOSS;

            seed = LC_RANDOM_SEED;

            wolaFdafBlockNumber = 0;
            nlmsBlockNumber = 0;

            updateNlmsYesNo = false;
            wolaFdafupdateYesNo = true;

            // fSampleHzIn / blockSizeIn is integer division and blockSizeIn must be nonzero; e.g.
            // 16000 Hz with blocks of 8 gives 8·(2000+1) = 16008 blocks per phase.
            maximumBlockNumber = LC_MAX_RUN_TIME * (fSampleHzIn / blockSizeIn + 1);

            receiverLinearitydB = new Vecfun(0);

            DelayWolaData = new Delay(bulkDelayIn);
            DelayNlmsData = new Delay(nlmsBulkDelay);

            TdtFiltData[0] = new TdtFilt(numberOfTimeDomainTaps, coef);

            // Leaving slot 1 null is what routes ProcessBlock and GetMSG to their single-path
            // branches.
            TdtFiltData[1] = null;

            inputHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);

            WolaAfData = new WolaAf(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_STACKING, WOLA_FDAF_TAPS, blockSizeIn, fSampleHzIn, LC_WOLA_FDAF_ADAPTATION_SPEED, wolaFdafEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE);

            // Nlms length is the path length plus the 64-sample analysis length (160 taps gives
            // 224). Its amplitude bound is 32767 times the inputHandle scale factor.
            NlmsData = new Nlms(numberOfTimeDomainTaps + LC_WOLA_ANALYSIS_LENGTH, fSampleHzIn, LC_NLMS_REL_ADAPTATION_SPEED, nlmsEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE * (Single)inputHandle.GetScaleFactor);
         
            if (NlmsData.Length == (float)numberOfTimeDomainTaps)
            {
                NlmsData.Coefficient = coef;
            }
        }


        
        /// <summary>
        /// Two-path setup: an omni path and a directional path form the WolaAf targets, combined
        /// with the steering vector and betaInit; slot 2 stays null.
        /// </summary>
        public MsgPred(uint numberOfTimeDomainTaps, Vecfun coefOmni, Vecfun coefDir, Vecfun SteeringVector, Vecfun GainCompVector, double BetaInit
                           , uint bulkDelayIn, uint blockSizeIn, uint fSampleHzIn)
        {
            steeringVector = SteeringVector;
            betaInit = BetaInit;
            gainCompVector = GainCompVector;

            uint nlmsBulkDelay = LC_MAX_RUN_TIME;

            blockSize = blockSizeIn;

            wolaFdafERLE = 1.0f;
            nlmsERLE = 1.0f;

            wolaFdafEchoReturnLoss = LC_WOLA_FDAF_ECHO_RETURN_LOSS;
            nlmsEchoReturnLoss = LC_NLMS_ECHO_RETURN_LOSS;

            seed = LC_RANDOM_SEED;

            wolaFdafBlockNumber = 0;
            nlmsBlockNumber = 0;

            updateNlmsYesNo = false;
            wolaFdafupdateYesNo = true;

            maximumBlockNumber = LC_MAX_RUN_TIME * (fSampleHzIn / blockSizeIn + 1);
            receiverLinearitydB = new Vecfun(0);

            DelayWolaData = new Delay(bulkDelayIn);
            DelayNlmsData = new Delay(nlmsBulkDelay);

            TdtFiltData[0] = new TdtFilt(numberOfTimeDomainTaps, coefOmni);
            TdtFiltData[1] = new TdtFilt(numberOfTimeDomainTaps, coefDir);

            inputHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredOmniHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredDirHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);


            WolaAfData = new WolaAf(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_STACKING, WOLA_FDAF_TAPS, blockSizeIn, fSampleHzIn, LC_WOLA_FDAF_ADAPTATION_SPEED, wolaFdafEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE);

            NlmsData = new Nlms(numberOfTimeDomainTaps + LC_WOLA_ANALYSIS_LENGTH, fSampleHzIn, LC_NLMS_REL_ADAPTATION_SPEED, nlmsEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE * (Single)inputHandle.GetScaleFactor);
        
            if (NlmsData.Length == (float)numberOfTimeDomainTaps)
            {
                NlmsData.Coefficient = coefOmni;
            }
        }


        /// <summary>
        /// Three-path setup: omni, front and rear dipole paths with their weights, for use with
        /// ProcessBlock_JMA.
        /// </summary>
        public MsgPred(uint numberOfTimeDomainTaps, Vecfun coefOmni, Vecfun coefFrontDipole, Vecfun coefRearDipole, Vecfun JMA_OmniWeights, Vecfun JMA_FrontDipoleWeights, Vecfun JMA_RearDipoleWeights 
                           , uint bulkDelayIn, uint blockSizeIn, uint fSampleHzIn)
        {
            jma_OmniWeights = JMA_OmniWeights;
            jma_FrontDipoleWeights = JMA_FrontDipoleWeights;
            jma_RearDipoleWeights = JMA_RearDipoleWeights;

            uint nlmsBulkDelay = LC_MAX_RUN_TIME;

            blockSize = blockSizeIn;

            wolaFdafERLE = 1.0f;
            nlmsERLE = 1.0f;

            wolaFdafEchoReturnLoss = LC_WOLA_FDAF_ECHO_RETURN_LOSS;
            nlmsEchoReturnLoss = LC_NLMS_ECHO_RETURN_LOSS;

            seed = LC_RANDOM_SEED;

            wolaFdafBlockNumber = 0;
            nlmsBlockNumber = 0;

            updateNlmsYesNo = false;
            wolaFdafupdateYesNo = true;

            maximumBlockNumber = LC_MAX_RUN_TIME * (fSampleHzIn / blockSizeIn + 1);

            receiverLinearitydB = new Vecfun(0);

            DelayWolaData = new Delay(bulkDelayIn);
            DelayNlmsData = new Delay(nlmsBulkDelay);

            TdtFiltData[0] = new TdtFilt(numberOfTimeDomainTaps, coefOmni);
            TdtFiltData[1] = new TdtFilt(numberOfTimeDomainTaps, coefFrontDipole);
            TdtFiltData[2] = new TdtFilt(numberOfTimeDomainTaps, coefRearDipole);

            inputHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredOmniHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredDirHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredFrontDipoleHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredRearDipoleHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            desiredHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);


            WolaAfData = new WolaAf(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_STACKING, WOLA_FDAF_TAPS, blockSizeIn, fSampleHzIn, LC_WOLA_FDAF_ADAPTATION_SPEED, wolaFdafEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE);

            NlmsData = new Nlms(numberOfTimeDomainTaps + LC_WOLA_ANALYSIS_LENGTH, fSampleHzIn, LC_NLMS_REL_ADAPTATION_SPEED, nlmsEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE * (Single)inputHandle.GetScaleFactor);

            if (NlmsData.Length == (float)numberOfTimeDomainTaps)
            {
                NlmsData.Coefficient = coefOmni;
            }
        }
        



        // Main

        public void ProcessBlock(ref Boolean goOn)
        {
            // Runs one block: noise, path filtering, delays, WolaAf, then Nlms, and updates both
            // ERLE values and the phase flags. goOn is in/out, and the method clears it when
            // training is over.
            Single wolaFdafERLE_p;
            Single nlmsERLE_p;

            Vecfun nsi;             // Local noise inputIdList, size of inputSignal
            Vecfun nsiDelayNlms;    // Nsi with Nlms specific delaye, size of inputSignal
            Vecfun inputSignal;     // Local NearSide inputIdList after Delayed
            Vecfun outputSignal;    // Local data for outputIdList of filter, size of inputSignal
            Vecfun error;           // Local data for error between outputIdList and target, size of inputSignal
            Vecfun wolaError;       // Local data for target and error of the WOLA filter, size of inputSignal

            Vecfun h0;
            Vecfun h1;
            Vecfun h2;


            // Entering with goOn false switches off both flags for good, so the filters still run
            // but never adapt again.
            if (!goOn)
            {
                wolaFdafupdateYesNo = false;
                updateNlmsYesNo = false;
            }

            // Fresh buffers every call, each blockSize samples long.
            nsi = new Vecfun(blockSize);
            nsiDelayNlms = new Vecfun(blockSize);
            inputSignal = new Vecfun(blockSize);
            outputSignal = new Vecfun(blockSize);
            error = new Vecfun(blockSize);
            wolaError = new Vecfun(blockSize);

            h0 = new Vecfun(blockSize);
            h1 = new Vecfun(blockSize);
            h2 = new Vecfun(blockSize);

            // Noise of amplitude 32767; seed advances so each block differs.
            nsi.FloatCreateNoise(blockSize, LC_MAXIMUM_SAMPLE_VALUE, ref seed);

            // Single path: the filtered noise goes into wolaError and serves as the WolaAf target.
            if (null == TdtFiltData[1])
            {
                TdtFiltData[0].FilterBlock(nsi, ref wolaError);
            }
            else if (null == TdtFiltData[2])
            {
                TdtFiltData[0].FilterBlock(nsi, ref h0);
                TdtFiltData[1].FilterBlock(nsi, ref h1);
            }
            else
            {
                TdtFiltData[0].FilterBlock(nsi, ref h0);
                TdtFiltData[1].FilterBlock(nsi, ref h1);
                TdtFiltData[2].FilterBlock(nsi, ref h2);
            }
            // The WolaAf input and the Nlms input are the same noise with different delays.
            DelayWolaData.ProcessBlock(nsi, ref inputSignal);
            DelayNlmsData.ProcessBlock(nsi, ref nsiDelayNlms);

            Single scale;

            if (null == TdtFiltData[1])
            {
                // Only the single-path case rescales by the desiredHandle factor; the multi-path
                // case uses scale 1.
                WolaAfData.ProcessBlockTime(inputSignal, wolaError, wolaFdafupdateYesNo, ref inputHandle, ref desiredHandle, ref outputSignal);
                scale = (Single)desiredHandle.GetScaleFactor;
            }
            else
            {
                if (null == TdtFiltData[2])
                {
                    // Two-path WolaAf call writes both its output and wolaError.
                    WolaAfData.ProcessBlockTime(inputSignal, h0, h1, steeringVector, betaInit, wolaFdafupdateYesNo, ref inputHandle, ref desiredOmniHandle, ref desiredDirHandle, ref desiredHandle, ref outputSignal, ref wolaError);
                }                

                scale = 1.0f;
            }

            wolaFdafERLE_p = wolaFdafERLE;

            wolaError.FloatScale(wolaError.GetLength, 0, scale);
            // Updates wolaFdafERLE in place from outputSignal and wolaError.
            outputSignal.FloatCalculateERLE(blockSize, wolaError, ref wolaFdafERLE);

            // Feeds the current ERLE back into WolaAf's echoReturnLoss, since the base loss is
            // 1.0.
            WolaAfData.echoReturnLoss = wolaFdafEchoReturnLoss * wolaFdafERLE;


            // With maximumBlockNumber 16008, the counter passes the limit on call 16009. WOLA has
            // adapted in that call, and Nlms is switched on for that same call.
            if (wolaFdafupdateYesNo)
            {
                wolaFdafBlockNumber++;

                if (wolaFdafBlockNumber > maximumBlockNumber)
                {
                    wolaFdafupdateYesNo = false;
                }

                if (false == wolaFdafupdateYesNo)
                {
                    updateNlmsYesNo = true;
                }
            }


            // The Nlms input gets the same scale as the WOLA target.
            nsiDelayNlms.FloatScale(blockSize, 0, scale);

            nlmsERLE_p = nlmsERLE;

            // Nlms learns to reproduce the WolaAf output from the delayed noise; its mismatch
            // lands in error.
            NlmsData.ProcessBlock(nsiDelayNlms, outputSignal, updateNlmsYesNo, ref error);
            // Updates nlmsERLE from error against outputSignal.
            error.FloatCalculateERLE(blockSize, outputSignal, ref nlmsERLE);
            
            NlmsData.echoReturnLoss = nlmsERLE * nlmsEchoReturnLoss;


            // Nlms phase: counts blocks and stops at the same block limit as WOLA, or earlier on
            // an ERLE drop.
            if ((false == wolaFdafupdateYesNo) && (true == updateNlmsYesNo))
            {
                nlmsBlockNumber++;


                if (nlmsBlockNumber > maximumBlockNumber)
                {
                    updateNlmsYesNo = false;
                }

                // E.g. previous ERLE 20, new 19.9: 19.9·1.001 ≈ 19.92 < 20 and 10·log10(19.9) ≈ 13
                // > 10, so adaptation stops. At ERLE 8 no drop stops it.
                if ((nlmsERLE_p > nlmsERLE * LC_EPS) && (LC_NLMS_ERLE_MIN_DB * (Single)Math.Log10(nlmsERLE) > LC_NLMS_ERLE_MIN_DB))
                {
                    updateNlmsYesNo = false;
                }
            }

            // Training also ends at once if the slot 0 filter has zero length.
            if (((false == wolaFdafupdateYesNo) && (false == updateNlmsYesNo)) || (0 == TdtFiltData[0].GetFilterLength))
            {
                goOn = false;
            }
        }

        public void ProcessBlock_JMA(ref Boolean goOn)
        {
            // Three-path version of ProcessBlock. It needs the three-path constructor because it
            // dereferences all three slots and the JMA weights. The phase and ERLE logic is the
            // same, with scale fixed at 1.
            Single wolaFdafERLE_p;
            Single nlmsERLE_p;

            Vecfun nsi;             // Local noise inputIdList, size of inputSignal
            Vecfun nsiDelayNlms;    // Nsi with Nlms specific delaye, size of inputSignal
            Vecfun inputSignal;     // Local NearSide inputIdList after Delayed
            Vecfun outputSignal;    // Local data for outputIdList of filter, size of inputSignal
            Vecfun error;           // Local data for error between outputIdList and target, size of inputSignal
            Vecfun wolaError;       // Local data for error of the WOLA filter, size of inputSignal

            Vecfun h0;
            Vecfun h1;
            Vecfun h2;


            if (!goOn)
            {
                wolaFdafupdateYesNo = false;
                updateNlmsYesNo = false;
            }

            nsi = new Vecfun(blockSize);
            nsiDelayNlms = new Vecfun(blockSize);
            inputSignal = new Vecfun(blockSize);
            outputSignal = new Vecfun(blockSize);
            error = new Vecfun(blockSize);
            wolaError = new Vecfun(blockSize);

            nsi.FloatCreateNoise(blockSize, LC_MAXIMUM_SAMPLE_VALUE, ref seed);

            h0 = new Vecfun(blockSize);
            h1 = new Vecfun(blockSize);
            h2 = new Vecfun(blockSize);

            TdtFiltData[0].FilterBlock(nsi, ref h0);
            TdtFiltData[1].FilterBlock(nsi, ref h1);
            TdtFiltData[2].FilterBlock(nsi, ref h2);

            DelayWolaData.ProcessBlock(nsi, ref inputSignal);
            DelayNlmsData.ProcessBlock(nsi, ref nsiDelayNlms);

            WolaAfData.ProcessBlockTime(inputSignal, h0, h1, h2, jma_OmniWeights, jma_FrontDipoleWeights, jma_RearDipoleWeights, wolaFdafupdateYesNo, ref inputHandle, ref desiredOmniHandle, ref desiredFrontDipoleHandle, ref desiredRearDipoleHandle, ref desiredDirHandle, ref desiredHandle, ref outputSignal, ref wolaError);
            Single scale = 1.0f;

            wolaFdafERLE_p = wolaFdafERLE;

            wolaError.FloatScale(wolaError.GetLength, 0, scale);
            outputSignal.FloatCalculateERLE(blockSize, wolaError, ref wolaFdafERLE);

            WolaAfData.echoReturnLoss = wolaFdafEchoReturnLoss * wolaFdafERLE;

            if (wolaFdafupdateYesNo)
            {
                wolaFdafBlockNumber++;

                if (wolaFdafBlockNumber > maximumBlockNumber)
                {
                    wolaFdafupdateYesNo = false;
                }

                if (false == wolaFdafupdateYesNo)
                {
                    updateNlmsYesNo = true;
                }
            }


            nsiDelayNlms.FloatScale(blockSize, 0, scale);

            nlmsERLE_p = nlmsERLE;

            NlmsData.ProcessBlock(nsiDelayNlms, outputSignal, updateNlmsYesNo, ref error);
            error.FloatCalculateERLE(blockSize, outputSignal, ref nlmsERLE);

            NlmsData.echoReturnLoss = nlmsERLE * nlmsEchoReturnLoss;


            if ((false == wolaFdafupdateYesNo) && (true == updateNlmsYesNo))
            {
                nlmsBlockNumber++;


                if (nlmsBlockNumber > maximumBlockNumber)
                {
                    updateNlmsYesNo = false;
                }

                if ((nlmsERLE_p > nlmsERLE * LC_EPS) && (LC_NLMS_ERLE_MIN_DB * (Single)Math.Log10(nlmsERLE) > LC_NLMS_ERLE_MIN_DB))
                {
                    updateNlmsYesNo = false;
                }
            }

            if (((false == wolaFdafupdateYesNo) && (false == updateNlmsYesNo)) || (0 == TdtFiltData[0].GetFilterLength))
            {
                goOn = false;
            }
        }



        /// <summary>
        /// Replaces slot 1 with a filter as long as the given vector. After the single-path
        /// constructor, this moves ProcessBlock and GetMSG onto their two-path branches.
        /// </summary>
        public void CopyImpulseResponse(Vecfun DirImpulseResponse)
        {
            TdtFiltData[1] = new TdtFilt(DirImpulseResponse.GetLength, DirImpulseResponse);
        }



        /// <summary>
        /// Runs one block with a unit sample at index 0 through the paths, with WOLA adaptation
        /// off. It scales WolaAf's last output by the desiredHandle factor and copies it into
        /// ImpulseResponse. Slot 1 must be filled; goOn is not touched.
        /// </summary>
        public void ProcessBlockImpulseResponse(ref Boolean goOn, ref Vecfun ImpulseResponse)
        {
            Vecfun inputSignal;
            Vecfun outputSignal;
            Vecfun impulseResponseBlock;
            Vecfun h0;
            Vecfun h1;
            Vecfun ImpulseResponseFrontDipole;
            Vecfun ImpulseResponseRearDipole;
            Vecfun randomNoise;


            randomNoise = new Vecfun(blockSize);
            inputSignal = new Vecfun(blockSize);
            outputSignal = new Vecfun(blockSize);
            impulseResponseBlock = new Vecfun(blockSize);
            h0 = new Vecfun(blockSize);
            h1 = new Vecfun(blockSize);
            ImpulseResponseFrontDipole = new Vecfun(blockSize);
            ImpulseResponseRearDipole = new Vecfun(blockSize);

            // After the noise and FloatSet calls, sample 0 is forced to 1 so the TdtFilt calls see
            // it as the impulse.
            randomNoise.FloatCreateNoise(blockSize, LC_MAXIMUM_SAMPLE_VALUE, ref seed);
            randomNoise.FloatSet(randomNoise.array, 0, ref seed);
            randomNoise.array[0] = 1f;


            Single scale;
            if (null == TdtFiltData[2])
            {
                TdtFiltData[0].FilterBlock(randomNoise, ref h0); // NearSide h0 = H
                TdtFiltData[1].FilterBlock(randomNoise, ref h1);

                // Sample 0 is cleared after path filtering and before the WolaAf call.
                randomNoise.array[0] = 0f;


                // This writes the field, so later ProcessBlock calls no longer adapt WolaAf. If
                // Nlms was not yet on, it never turns on, because that only happens at the WOLA
                // switch-off.
                wolaFdafupdateYesNo = false; //turn off updating
                WolaAfData.ProcessBlockTime(randomNoise, h0, h1, steeringVector, betaInit, wolaFdafupdateYesNo, ref inputHandle, ref desiredOmniHandle, ref desiredDirHandle, ref desiredHandle, ref outputSignal, ref impulseResponseBlock);

                scale = (Single)desiredHandle.GetScaleFactor;
            }
            else
            {
                TdtFiltData[0].FilterBlock(randomNoise, ref h0);
                TdtFiltData[1].FilterBlock(randomNoise, ref ImpulseResponseFrontDipole);
                TdtFiltData[2].FilterBlock(randomNoise, ref ImpulseResponseRearDipole);

                randomNoise.array[0] = 0f;

                wolaFdafupdateYesNo = false; //turn off updating
                WolaAfData.ProcessBlockTime(inputSignal, h0, ImpulseResponseFrontDipole, ImpulseResponseRearDipole, jma_OmniWeights, jma_FrontDipoleWeights, jma_RearDipoleWeights, wolaFdafupdateYesNo, ref inputHandle, ref desiredOmniHandle, ref desiredFrontDipoleHandle, ref desiredRearDipoleHandle, ref desiredDirHandle, ref desiredHandle, ref outputSignal, ref impulseResponseBlock);

                scale = (Single)desiredHandle.GetScaleFactor;
            }


            // Copies impulseResponseBlock.GetLength values into the caller's vector from offset 0.
            impulseResponseBlock.FloatScale(impulseResponseBlock.GetLength, 0, scale);
            ImpulseResponse.FloatCopy(impulseResponseBlock.GetLength, 0, 0, impulseResponseBlock);

        }


        // Getters


        public Vecfun GetWolaFdafCoefficients
        {
            // Flattens the WolaAf coefficients tap by tap, with real and imaginary parts
            // interleaved. With 16 bins per tap, tap jj bin kk lands at 2·(16·jj+kk) and the
            // imaginary part one slot later (WOLA_FDAF_IMAG_OFFSET). Only the first GetFftLength/2
            // bins are exported.
            get
            {
                Single coefreal, coefimag;
                uint ii = 0;
                WolaFunComplexMatrix wcmcoef = WolaAfData.GetCoefficients;
                Vecfun fdafCoef = new Vecfun(WOLA_FDAF_ARRAY_LENGTH);


                for (uint jj = 0; jj < WolaAfData.GetNumberOfTaps; jj++)
                {
                    for (uint kk = 0; kk < WolaAfData.GetFftLength / 2; kk++)
                    {
                        coefreal = (float)wcmcoef.complexMatrix[jj].ComplexGetRealValue(kk);
                        coefimag = (float)wcmcoef.complexMatrix[jj].ComplexGetImagValue(kk);

                        fdafCoef.FloatSetValue(coefreal, ii++);
                        fdafCoef.FloatSetValue(coefimag, ii++);
                    }
                }
                return fdafCoef;
            }
        }

        public Vecfun GetNlmsCoefficient
        {
            get
            {
                return NlmsData.Coefficient;
            }
        }



        /// <summary>
        /// Builds two curves on the caller's grid: msgdBoff from the TdtFilt path and msgdBon from
        /// the Nlms filter. An invalid flag yields a curve computed from all-zero dB values without
        /// the linearity subtraction.
        /// </summary>
        public void GetMSG(UInt32 numberOfMSGbins, Boolean validMSGoff, Boolean validMSGon, ref Vecfun msgdBoff, ref Vecfun msgdBon, Vecfun frequencyRel)
        {
            Vecfun msgFulldB;
            Vecfun msgShortdB;
            Vecfun frequencyRelMin;

            UInt32 tmpTapNum;

            // Uses the directional path when slot 1 exists, otherwise the single path.
            if (null == TdtFiltData[1])
            {
                tmpTapNum = 0;
            }
            else
            {
                tmpTapNum = 1;
            }

            // Smallest power of two, at least 4, that covers both filters; e.g. a 160-tap path and
            // 224 Nlms taps give 256.
            UInt32 fftLength = 4;
            while (Math.Max(TdtFiltData[tmpTapNum].GetFilterLength, NlmsData.Length) > fftLength) { fftLength <<= 1; }  // makes sure fftLength is a power of 2

            msgFulldB = new Vecfun(fftLength);

            if (validMSGoff)
            {
                UInt32 dummy = 0;
                Vecfun coefficients = TdtFiltData[tmpTapNum].GetCoefficients;
                CalculateMSG(coefficients, fftLength, ref msgFulldB);

                // Caps at 100 dB and floors at 0 dB; the index returned through dummy is
                // discarded.
                msgFulldB.FloatMinimum(msgFulldB, fftLength, LC_MAX_MAX_STABLE_GAIN_DB, ref dummy);
                msgFulldB.FloatMaximum(msgFulldB, fftLength, LC_MIN_MAX_STABLE_GAIN_DB, ref dummy);
            }
            else
            {
                msgFulldB.FloatZero(fftLength);
            }

            msgShortdB = new Vecfun(WOLA_FDAF_NUMBER_OF_BINS);
            frequencyRelMin = new Vecfun(WOLA_FDAF_NUMBER_OF_BINS);

            // Reduces fftLength/2+1 bins to 17 band minima and their lower-edge frequencies.
            LF_GetMinimumMSG(fftLength, WOLA_FDAF_NUMBER_OF_BINS, msgFulldB, ref msgShortdB, ref frequencyRelMin);

            if (validMSGoff)
            {
                // Subtracts as many entries as ReceiverLinearitydB holds, none by default.
                msgShortdB.FloatSubtract(ReceiverLinearitydB.GetLength, msgShortdB, ReceiverLinearitydB);
            }

            LF_Interpolate(msgShortdB, frequencyRelMin, WOLA_FDAF_NUMBER_OF_BINS, numberOfMSGbins, ref msgdBoff, frequencyRel);


            // Reuses msgFulldB and msgShortdB for the Nlms curve.
            if (validMSGon)
            {
                UInt32 dummy = 0;
                Vecfun coefficients = NlmsData.Coefficient;
                CalculateMSG(coefficients, fftLength, ref msgFulldB);

                msgFulldB.FloatMinimum(msgFulldB, fftLength, LC_MAX_MAX_STABLE_GAIN_DB, ref dummy);
                msgFulldB.FloatMaximum(msgFulldB, fftLength, LC_MIN_MAX_STABLE_GAIN_DB, ref dummy);
            }
            else
            {
                msgFulldB.FloatZero(fftLength);
            }

            LF_GetMinimumMSG(fftLength, WOLA_FDAF_NUMBER_OF_BINS, msgFulldB, ref msgShortdB, ref frequencyRelMin);

            if (validMSGon)
            {
                msgShortdB.FloatSubtract(ReceiverLinearitydB.GetLength, msgShortdB, ReceiverLinearitydB);
            }

            LF_Interpolate(msgShortdB, frequencyRelMin, WOLA_FDAF_NUMBER_OF_BINS, numberOfMSGbins, ref msgdBon, frequencyRel);
        }

        /// <summary>
        /// Same as the other overload, but the off curve comes from DirImpulseResponse and both
        /// curves also subtract GainCompVector.
        /// </summary>
        public void GetMSG(UInt32 numberOfMSGbins, Boolean validMSGoff, Boolean validMSGon, ref Vecfun msgdBoff, ref Vecfun msgdBon, Vecfun frequencyRel, Vecfun GainCompVector, Vecfun DirImpulseResponse)
        {
            Vecfun msgFulldB;
            Vecfun msgShortdB;
            Vecfun frequencyRelMin;

            UInt32 tmpTapNum;

            if (null == TdtFiltData[1])
            {
                tmpTapNum = 0;
            }
            else
            {
                tmpTapNum = 1;
            }

            UInt32 fftLength = 4;
            while (Math.Max(TdtFiltData[tmpTapNum].GetFilterLength, NlmsData.Length) > fftLength) { fftLength <<= 1; }  // makes sure fftLength is a power of 2

            // Doubled FFT length, e.g. 224 taps gives 256 and then 512.
            fftLength *= 2;


            msgFulldB = new Vecfun(fftLength);

            if (validMSGoff)
            {
                UInt32 dummy = 0;
                // DirImpulseResponse must fit within fftLength for the zero-padded copy in
                // CalculateMSG.
                Vecfun coefficients = DirImpulseResponse;
                CalculateMSG(coefficients, fftLength, ref msgFulldB);

                msgFulldB.FloatMinimum(msgFulldB, fftLength, LC_MAX_MAX_STABLE_GAIN_DB, ref dummy);
                msgFulldB.FloatMaximum(msgFulldB, fftLength, LC_MIN_MAX_STABLE_GAIN_DB, ref dummy);
            }
            else
            {
                msgFulldB.FloatZero(fftLength);
            }

            msgShortdB = new Vecfun(WOLA_FDAF_NUMBER_OF_BINS);
            frequencyRelMin = new Vecfun(WOLA_FDAF_NUMBER_OF_BINS);

            LF_GetMinimumMSG(fftLength, WOLA_FDAF_NUMBER_OF_BINS, msgFulldB, ref msgShortdB, ref frequencyRelMin);

            if (validMSGoff)
            {
                msgShortdB.FloatSubtract(ReceiverLinearitydB.GetLength, msgShortdB, ReceiverLinearitydB);
                // GainCompVector is subtracted over ReceiverLinearitydB's length, so that length
                // sets how many entries both subtractions touch.
                msgShortdB.FloatSubtract(ReceiverLinearitydB.GetLength, msgShortdB, GainCompVector);
            }

            LF_Interpolate(msgShortdB, frequencyRelMin, WOLA_FDAF_NUMBER_OF_BINS, numberOfMSGbins, ref msgdBoff, frequencyRel);


            if (validMSGon)
            {
                UInt32 dummy = 0;
                Vecfun coefficients = NlmsData.Coefficient;
                CalculateMSG(coefficients, fftLength, ref msgFulldB);

                msgFulldB.FloatMinimum(msgFulldB, fftLength, LC_MAX_MAX_STABLE_GAIN_DB, ref dummy);
                msgFulldB.FloatMaximum(msgFulldB, fftLength, LC_MIN_MAX_STABLE_GAIN_DB, ref dummy);
            }
            else
            {
                msgFulldB.FloatZero(fftLength);
            }

            LF_GetMinimumMSG(fftLength, WOLA_FDAF_NUMBER_OF_BINS, msgFulldB, ref msgShortdB, ref frequencyRelMin);

            if (validMSGon)
            {
                msgShortdB.FloatSubtract(ReceiverLinearitydB.GetLength, msgShortdB, ReceiverLinearitydB);
                msgShortdB.FloatSubtract(ReceiverLinearitydB.GetLength, msgShortdB, GainCompVector);
            }

            LF_Interpolate(msgShortdB, frequencyRelMin, WOLA_FDAF_NUMBER_OF_BINS, numberOfMSGbins, ref msgdBon, frequencyRel);
        }

        /// <summary>
        /// Zero-pads the coefficients to fftLength, takes the real FFT power per bin, and stores
        /// the negated 10·log10 power. A bin power of 0.01 becomes 20 dB, while a power above 1
        /// gives a negative value that GetMSG floors to 0. The coefficients must not be longer than
        /// fftLength.
        /// </summary>
        public void CalculateMSG(Vecfun coefficients, uint fftLength, ref Vecfun msgdB)
        {
            FFT fft = new FFT(fftLength);


            // The zeroing first makes the copy a zero-padded impulse response.
            msgdB.FloatZero(fftLength);
            msgdB.FloatCopy(coefficients.GetLength, 0, 0, coefficients);
            fft.RealInputFFT(msgdB, ref msgdB);
            fft.CalcPower(msgdB, ref msgdB);
            // Only the fftLength/2+1 bins from DC to the top bin are converted.
            msgdB.FloatdB10(fftLength / 2 + 1, msgdB);
            msgdB.FloatScale(fftLength / 2 + 1, 0, -1.0f);

            // fftLength/2-1 plus fftLength/2+1 equals fftLength, so this covers the tail past the
            // converted bins.
            msgdB.FloatZero(fftLength/2-1, fftLength/2+1);
        }

        




        /// <summary>
        /// Passes straight through to WolaAf.
        /// </summary>
        public uint FirstCoefficientToUpdate
        {
            get
            {
                return WolaAfData.FirstCoefficientToUpdate;
            }
            set
            {
                WolaAfData.FirstCoefficientToUpdate = value;
            }
        }


        /// <summary>
        /// Per-band dB values subtracted from both GetMSG curves; the length should not exceed the
        /// 17 bands.
        /// </summary>
        public Vecfun ReceiverLinearitydB
        {
            get
            {
                return receiverLinearitydB;
            }
            set
            {
                receiverLinearitydB = value;
            }
        }

        public uint GetReceiverLinearitydBlength
        {
            get { return receiverLinearitydB.GetLength; }
        }

        /// <summary>
        /// Changes the window only on inputHandle and desiredHandle, not on the omni, dir or dipole
        /// handles.
        /// </summary>
        public void SetTatraWindow()
        {
            inputHandle.SetTatraWindow();
            desiredHandle.SetTatraWindow();
        }


        /// <summary>
        /// Passes straight through to WolaAf.
        /// </summary>
        public uint NumberOfWolaFDAFTapsToUpdate
        {
            get
            {
                return WolaAfData.NumberOfTapsToUpdate;
            }
            set
            {
                WolaAfData.NumberOfTapsToUpdate = value;
            }
        }


        /// <summary>
        /// Passes straight through to WolaAf.
        /// </summary>
        public uint[] WhichWolaFDAFTapsToUpdate
        {
            get
            {
                return WolaAfData.WhichTapsToUpdate;
            }
            set
            {
                WolaAfData.WhichTapsToUpdate = value;
            }
        }

        /// <summary>
        /// Passes straight through to WolaAf.
        /// </summary>
        public uint CoefRound
        {
            get
            {
                return WolaAfData.CoefRound;
            }
            set
            {
                WolaAfData.CoefRound = value;
            }
        }







        // Local Functions



        private void LF_GetMinimumMSG(uint fftLength, uint numberOfMSGbins, Vecfun msgFulldB, ref Vecfun msgShortdB, ref Vecfun frequencyRel)
        {
            // For each band ii, the band's lower edge is ii/(n-1) and its upper edge (ii+1)/(n-1).
            // The method takes the minimum over full bins whose relative frequency lies below the
            // band's midpoint. With 129 bins and 17 bands, band 0 takes bins 0–3, band 1 takes
            // bins 4–11, and band 16 takes bins 124–128.
            uint ii;
            uint msgFulldBLength;
            float msgMin;
            float bandwidthNaturalHishi, bandwidthNaturalHi;
            uint kk = 0;
            uint numberOfMSGcmpxBins;

            msgFulldBLength = fftLength / 2 + 1;
            numberOfMSGcmpxBins = numberOfMSGbins;

            for (ii = 0; ii < numberOfMSGcmpxBins && kk < msgFulldBLength; ii++)
            {
                // Seeded with the next unconsumed bin, so a band that consumes no bins still gets
                // that bin's value.
                msgMin = msgFulldB.array[kk];
                bandwidthNaturalHishi = (float)ii / (numberOfMSGcmpxBins - 1);
                bandwidthNaturalHi = (float)(ii + 1) / (numberOfMSGcmpxBins - 1);
                float binFreq;
                {
                    // binFreq − lo < hi − binFreq is the same as binFreq < (lo+hi)/2, so each band
                    // takes the bins up to its midpoint.
                    while ((binFreq = (float)kk / (msgFulldBLength - 1)) - bandwidthNaturalHishi < bandwidthNaturalHi - binFreq && kk < msgFulldBLength) //This is the measured bin freq - inner bin width < outer bin width - measured bin freq
                    {
                        msgMin = (float)Math.Min(msgMin, msgFulldB.array[kk]);

                        kk++;
                    }
                    msgShortdB.FloatSetValue(msgMin, ii); //msgShortdB[ii] = msgMin;
                    // Records the lower edge, giving 0, 1/16, ..., 1 for 17 bands.
                    frequencyRel.FloatSetValue(bandwidthNaturalHishi, ii); //frequencyRel[ii] = bandwidthNaturalHishi;
                }
            }
        }

        private void LF_Interpolate(Vecfun msgdBmin, Vecfun frequencyRelMin, uint numberOfMSGminBins, uint numberOfMSGbins, ref Vecfun msgdB, Vecfun frequencyRel)
        {
            // Interpolates the band minima onto numberOfMSGbins target frequencies using the
            // sigmoid tau.
            msgdB.FloatInterpolateSigmoid(frequencyRelMin, msgdBmin, numberOfMSGminBins, frequencyRel, numberOfMSGbins, LC_SIGMOID_TAU);
        }
    }
}
