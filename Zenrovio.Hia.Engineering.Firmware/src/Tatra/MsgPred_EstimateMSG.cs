using System;

#region using directives

using Zenrovio.Hia.Engineering;

#endregion

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// This class estimates the maximum stable gain (MSG) of a hearing aid or hearing device.
    /// </summary>
    public class MsgPred_EstimateMSG
    {
        #region Constants
  
        /// <summary>The maximum absolute value of the impulse response of either the measured omni-directional or 
        /// directional microphone.</summary>     
        public const float LC_MAX_VALUE = 2;

        /// <summary>
        /// The magnitude of a peak in the impulse response is considered equal to or larger 
        /// than this value.
        /// </summary>   
        public const float LC_NONZERO_VALUE = 1.0f / (1L << 14);
        
        /// <summary>Number of inputs to FDAFs.</summary>   
        public const Int32 NUMBER_OF_INPUT_FILTERS = 2;
        
        /// <summary>Number of adaptive filters.</summary>  
        public const Int32 NUMBER_OF_ADAPTIVE_FILTERS = 2;        

        /// <summary>Number of erles.</summary>
        public const Int32 NUMBER_OF_ERLES = 4;

        /// <summary>Index to wola fdaf omni erle value.</summary>
        public const Int32 OMNI_WOLA_ERLE_INDEX = 0;

        /// <summary>Index to nlms omni erle value.</summary>
        public const Int32 OMNI_NLMS_ERLE_INDEX = 1;

        /// <summary>Index to wola fdaf dir erle value.</summary>
        public const Int32 DIR_WOLA_ERLE_INDEX = 2;

        /// <summary>Index to nlms dir erle value.</summary>
        public const Int32 DIR_NLMS_ERLE_INDEX = 3;

        /// <summary>A fixed sampling frequency.</summary>
        public const uint FSAMPLE_HZ = 16000;
        #endregion Constants

        #region Local variables
        /// <summary> The msg data pointer for the omni direction. </summary>
        private MsgPred MsgPredDataOmni;

        /// <summary> The msg data pointer for the directional. </summary>
        private MsgPred MsgPredDataDir;

        /// <summary> The msg data pointer for the directional. </summary>
        private MsgPred MsgPredDataDir2;

        /// <summary>
        ///  The block size of the processing (in samples), of the adaptive filter, 
        /// this parameter is identical to the Wola fft size and also to the number
        /// of wola filters.
        /// </summary>     
        private const int LC_N_BLOCKSIZE = 256;

        /// <summary> The insisted minimum gain improvement of the WOLAFDAF.</summary>
        private const float LC_WOLA_ERLE_MIN_DB = 3.0f;

        /// <summary> The insisted minimum gain improvement of the NLMS.</summary>
        private const float LC_NLMS_ERLE_MIN_DB = -200.0f;

        /// <summary> DC-level related to sample frequency. </summary>
        private const float LC_DC_FREQUENCY = 100.0f / 1000.0f;

        /// <summary> First relative frequency to update. </summary>
        /// NO EMPHASIS ON LOW FREQUENCIES
        private const float LC_FIRST_REL_FREQUENCY_TO_UPDATE = 250f / 2000f;

        // Validity checks for the WOLA FDAF coefficients

        /// <summary> A valid WOLA HF content.</summary>
        private const float LC_MAX_WOLA_HF_VALUE = 1.0f;

        /// <summary>
        /// A steering vector that calibrates the phase and direction of the reference 
        /// microphone signal to the phase and direction of the directional microphone signal.
        /// The steering vector multiplies the frequency response of the input signals on the reference microphone.
        /// </summary>
        public Vecfun steeringVector;

        public Vecfun gainCompVector;

        public Vecfun gainCompdB;
        /// <summary>
        /// initial leakage factor  Beta for DirImpulse response calculation
        /// </summary>
        public double betaInit;


        public Vecfun JMA_OmniWeights;
        public Vecfun JMA_FrontDipoleWeights;
        public Vecfun JMA_RearDipoleWeights;
        /// <summary>
        /// Directional impulse response estimated by the MSG algorithm
        /// </summary>
        private Vecfun DirImpulseResponse = new Vecfun(256);
        #endregion Local variables

        #region Constructors

        /// <summary>
        /// Constructor FreqMSGpred for Inspire. X-Value direction and dirchannel for JMA
        /// </summary>
        /// <param name="hOmni">idealized impulse response omnidirectional microphone.</param>
        /// <param name="hFrontDipole">idealized impulse response frontdipole microphone.</param>
        /// <param name="hRearDipole">idealized impulse response reardipole microphone.</param>
        /// <param name="jma_OmniWeights">weights for the omni signals for the JMA directional adaptor.</param>
        /// <param name="jma_FrontDipoleWeights">weights for the front dipole signals for the JMA directional adaptor.</param>
        /// <param name="jma_RearDipoleWeights">weights for the rear dipole signals for the JMA directional adaptor.</param>
        /// <param name="nBulkdelay">The bulkdelay</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="receiverLinearitydB">Input-over-output curve of the receiver at 63 dB SPL.</param>
        /// <param name="hFomni">The wola-fdaf coefficients for the omni channel.</param>
        /// <param name="hFdir">The wola-fdaf coefficients for the directional channel.</param>
        /// <param name="MSGomniOff">MSG-off estimation for the Omni channel</param>
        /// <param name="MSGomniOn">MSG-on estimation for the Omni channel.</param>
        /// <param name="MSGdirOff">MSG-off estimation for the directional channel.</param>
        /// <param name="MSGdirOn">MSG-on estimation for the directional channel.</param>
        /// <param name="frequencyHz">The frequency points where the MSG is calculated.</param>
        /// <param name="successValue">The success values as an array of booleans</param>
        public MsgPred_EstimateMSG(
            Vecfun hOmni,
            Vecfun hFrontDipole,
            Vecfun hRearDipole,
            Vecfun jma_OmniWeights,
            Vecfun jma_FrontDipoleWeights,
            Vecfun jma_RearDipoleWeights,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            ref Vecfun hFomni,
            ref Vecfun hFdir,
            ref Vecfun MSGomniOff,
            ref Vecfun MSGomniOn,
            ref Vecfun MSGdirOff,
            ref Vecfun MSGdirOn,
            ref Vecfun frequencyHz,
            ref bool[] successValue)
        {
            // The JMA weights are stored before the shared routine runs, because LF_Main selects
            // ProcessBlock_JMA by checking JMA_OmniWeights for null.
            this.JMA_OmniWeights = jma_OmniWeights;
            this.JMA_FrontDipoleWeights = jma_FrontDipoleWeights;
            this.JMA_RearDipoleWeights = jma_RearDipoleWeights;
            thisConstructor(
                hOmni,
                hFrontDipole,
                hRearDipole,
                nBulkdelay,
                validBulkdelay,
                receiverLinearitydB,
                ref hFomni,
                ref hFdir,
                ref MSGomniOff,
                ref MSGomniOn,
                ref MSGdirOff,
                ref MSGdirOn,
                ref frequencyHz,
                ref successValue);
        }

        /// <summary>
        /// Constructor for MsgPred_EstimateMSG
        /// </summary>
        /// <param name="hOmni">idealized impulse response omnidirectional microphone.</param>
        /// <param name="hDir">idealized impulse response directional microphone.</param>
        /// <param name="nBulkdelay">The bulkdelay</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="receiverLinearitydB">Input-output curve of the receiver.</param>
        /// <param name="hFomni">The wola-fdaf coefficients for the omni channel.</param>
        /// <param name="hFdir">The wola-fdaf coefficients for the directional channel.</param>
        /// <param name="MSGomniOff">MSG-off estimation for the Omni channel</param>
        /// <param name="MSGomniOn">MSG-on estimation for the Omni channel.</param>
        /// <param name="MSGdirOff">MSG-off estimation for the directional channel.</param>
        /// <param name="MSGdirOn">MSG-on estimation for the directional channel.</param>
        /// <param name="frequencyHz">The frequency points where the MSG is calculated.</param>
        /// <param name="successValue">The success values as an array of booleans</param>
        /// <param name="SteeringVector">A steering vector that calibrates the phase and amplitude.</param>
        /// <param name="GainCompVector"> A steering vector that calibrates the amplitude.</param>
        /// <param name="BetaInit"> The initial data for leakagefactor calculation.</param>
        public MsgPred_EstimateMSG(
            Vecfun hOmni,
            Vecfun hDir,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            ref Vecfun hFomni,
            ref Vecfun hFdir,
            ref Vecfun MSGomniOff,
            ref Vecfun MSGomniOn,
            ref Vecfun MSGdirOff,
            ref Vecfun MSGdirOn,
            ref Vecfun frequencyHz,
            ref bool[] successValue,
            Vecfun SteeringVector,
            Vecfun GainCompVector,
            double BetaInit)
        {
            // The steering data is stored before the shared routine runs, because LF_Init and
            // LF_Close branch on steeringVector being non-null.
            this.steeringVector = SteeringVector;
            this.gainCompVector = GainCompVector;
            this.betaInit = BetaInit;
            thisConstructor(
                hOmni,
                hDir,
                nBulkdelay,
                validBulkdelay,
                receiverLinearitydB,
                ref hFomni,
                ref hFdir,
                ref MSGomniOff,
                ref MSGomniOn,
                ref MSGdirOff,
                ref MSGdirOn,
                ref frequencyHz,
                ref successValue);
        }
        public MsgPred_EstimateMSG(
            Vecfun hOmni,
            Vecfun hDir,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            ref Vecfun hFomni,
            ref Vecfun hFdir,
            ref Vecfun MSGomniOff,
            ref Vecfun MSGomniOn,
            ref Vecfun MSGdirOff,
            ref Vecfun MSGdirOn,
            ref Vecfun frequencyHz,
            ref bool[] successValue)
        {
            thisConstructor(
                hOmni,
                hDir,
                nBulkdelay,
                validBulkdelay,
                receiverLinearitydB,
                ref hFomni,
                ref hFdir,
                ref MSGomniOff,
                ref MSGomniOn,
                ref MSGdirOff,
                ref MSGdirOn,
                ref frequencyHz,
                ref successValue);
        }

        #region ThisConstructor
        /// <summary>
        /// FreqMsgPred for Inspire.X-channel directional and dirchannel for JMA
        /// </summary>
        /// <param name="hOmni">idealized impulse response omnidirectional microphone.</param>
        /// <param name="hFrontDipole">idealized impulse response frontdipole microphone.</param>
        /// <param name="hRearDipole">idealized impulse response reardipole microphone.</param>
        /// <param name="nBulkdelay">The bulkdelay</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="receiverLinearitydB">Input-output curve of the receiver.</param>
        /// <param name="hFomni">The wola-fdaf coefficients for the omni channel.</param>
        /// <param name="hFdir">The wola-fdaf coefficients for the directional channel.</param>
        /// <param name="MSGomniOff">MSG-off estimation for the Omni channel</param>
        /// <param name="MSGomniOn">MSG-on estimation for the Omni channel.</param>
        /// <param name="MSGdirOff">MSG-off estimation for the directional channel.</param>
        /// <param name="MSGdirOn">MSG-on estimation for the directional channel.</param>
        /// <param name="frequencyHz">The frequency points where the MSG is calculated.</param>
        /// <param name="successValue">The success values as an array of booleans</param>
        private void thisConstructor(
            Vecfun hOmni,
            Vecfun hFrontDipole,
            Vecfun hRearDipole,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            ref Vecfun hFomni,
            ref Vecfun hFdir,
            ref Vecfun MSGomniOff,
            ref Vecfun MSGomniOn,
            ref Vecfun MSGdirOff,
            ref Vecfun MSGdirOn,
            ref Vecfun frequencyHz,
            ref bool[] successValue)
        {
            bool validImpulseResponseOmni = false;
            bool validImpulseResponseDirectional = false;
            bool allZeroImpulseResponseOmniYesNo = false;
            bool allZeroImpulseResponseDirectionalYesNo = false;

            uint[] nTapToUpdate = new uint[3];
            uint coefRound;

            // The first three entries of hFomni on entry carry the WOLA taps to update, not
            // coefficients. hFomni must hold at least three values. It is replaced by the
            // estimated coefficients in LF_Close.
            for (uint idum = 0; idum < nTapToUpdate.Length; ++idum)
            {
                nTapToUpdate[idum] = (uint)hFomni.array[idum];
            }

            // On entry hFdir[0] carries the rounding setting, not a coefficient. It is replaced by
            // the directional coefficients in LF_Close.
            coefRound = (uint)hFdir.array[0];

            // The order is fixed: LF_Init creates the MsgPred instances that LF_Main processes and
            // LF_Close reads.
            LF_Init(hOmni, hFrontDipole, hRearDipole, JMA_OmniWeights, JMA_FrontDipoleWeights, JMA_RearDipoleWeights, nBulkdelay, validBulkdelay,
                receiverLinearitydB, nTapToUpdate, coefRound, ref validImpulseResponseOmni, ref validImpulseResponseDirectional, ref allZeroImpulseResponseOmniYesNo, ref allZeroImpulseResponseDirectionalYesNo);

            LF_Main(validBulkdelay, validImpulseResponseOmni, validImpulseResponseDirectional);

            LF_Close(validBulkdelay, validImpulseResponseOmni, validImpulseResponseDirectional, allZeroImpulseResponseOmniYesNo, allZeroImpulseResponseDirectionalYesNo,
                ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref successValue);
        }

        /// <summary>
        /// This thisConstructor evaluates the maximum stable gain (MSG or the gain margin) of a directional hearing aid, against 
        /// omni-directional sound. It uses WOLA-FDAF to estimate the amplitudes of the path of the sound in the human head, 
        /// including a cylinder-like natural frequency respons, and a filtered reverberated version of this path.
        /// The MSG and related statistics are returned in this thisConstructor.  
        /// </summary>
        /// <param name="hOmni">idealized impulse response omnidirectional microphone.</param>
        /// <param name="hDir">idealized impulse response directional microphone.</param>
        /// <param name="nBulkdelay">The bulkdelay</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="receiverLinearitydB">Input-over-output curve of the receiver at 63 dB.</param>
        /// <param name="hFomni">The wola-fdaf coefficients for the omni channel.</param>
        /// <param name="hFdir">The wola-fdaf coefficients for the directional channel.</param>
        /// <param name="MSGomniOff">MSG-off estimation for the Omni channel</param>
        /// <param name="MSGomniOn">MSG-on estimation for the Omni channel.</param>
        /// <param name="MSGdirOff">MSG-off estimation for the directional channel.</param>
        /// <param name="MSGdirOn">MSG-on estimation for the directional channel.</param>
        /// <param name="frequencyHz">The frequency points where the MSG is calculated.</param>
        /// <param name="successValue">The success values as an array of booleans</param>
        private void thisConstructor(
            Vecfun hOmni,
            Vecfun hDir,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            ref Vecfun hFomni,
            ref Vecfun hFdir,
            ref Vecfun MSGomniOff,
            ref Vecfun MSGomniOn,
            ref Vecfun MSGdirOff,
            ref Vecfun MSGdirOn,
            ref Vecfun frequencyHz,
            ref bool[] successValue)
        {
            bool validImpulseResponseOmni = false;
            bool validImpulseResponseDirectional = false;
            bool allZeroImpulseResponseOmniYesNo = false;
            bool allZeroImpulseResponseDirectionalYesNo = false;

            uint[] nTapToUpdate = new uint[3];
            uint coefRound;

            // The first three entries of hFomni on entry carry the WOLA taps to update, not
            // coefficients. hFomni must hold at least three values. It is replaced by the
            // estimated coefficients in LF_Close.
            for (uint idum = 0; idum < nTapToUpdate.Length; ++idum)
            {
                nTapToUpdate[idum] = (uint)hFomni.array[idum];
            }

            // On entry hFdir[0] carries the rounding setting, not a coefficient. It is replaced by
            // the directional coefficients in LF_Close.
            coefRound = (uint)hFdir.array[0];

            // The order is fixed: LF_Init creates the MsgPred instances that LF_Main processes and
            // LF_Close reads.
            LF_Init(hOmni, hDir, nBulkdelay, validBulkdelay,
                receiverLinearitydB, nTapToUpdate, coefRound, ref validImpulseResponseOmni, ref validImpulseResponseDirectional, ref allZeroImpulseResponseOmniYesNo, ref allZeroImpulseResponseDirectionalYesNo);

            LF_Main(validBulkdelay, validImpulseResponseOmni, validImpulseResponseDirectional);

            LF_Close(validBulkdelay, validImpulseResponseOmni, validImpulseResponseDirectional, allZeroImpulseResponseOmniYesNo, allZeroImpulseResponseDirectionalYesNo,
                ref hFomni, ref hFdir, ref MSGomniOff, ref MSGomniOn, ref MSGdirOff, ref MSGdirOn, ref frequencyHz, ref successValue);
        }

        #endregion ThisConstructor
        #endregion Constructors

        #region Properties
        /// <summary> An array containing the erle values at the microphone.</summary>
        /// <returns>The erle values at the microphone.</returns>
        public float[] Erle
        {
            get
            {
                float[] erleValue = new float[NUMBER_OF_ERLES];
                // This can be read only after a constructor has completed, since the MsgPred
                // instances are created in LF_Init. For index meanings, see the *_ERLE_INDEX
                // constants.
                erleValue[OMNI_WOLA_ERLE_INDEX] = MsgPredDataOmni.wolaFdafERLE;
                erleValue[OMNI_NLMS_ERLE_INDEX] = MsgPredDataOmni.nlmsERLE;
                erleValue[DIR_WOLA_ERLE_INDEX] = MsgPredDataDir.wolaFdafERLE;
                erleValue[DIR_NLMS_ERLE_INDEX] = MsgPredDataDir.nlmsERLE;
                return erleValue;
            }
        }
        /// <summary> The coefficients of the nlms algorithm</summary>
        /// <returns>The coefficients for the omni (index 0) and directional (index 1) signal chain.</returns>
        public double[][] GetNlmsCoefficient
        {
            get
            {
                Vecfun hDelta0 = MsgPredDataOmni.GetNlmsCoefficient;
                Vecfun hDelta1 = MsgPredDataDir.GetNlmsCoefficient;

                uint calledBymodule = 0;

                // Index 0 is the omni chain and index 1 the directional chain. Each array is sized
                // to its own filter length.
                double[][] nlmsCoef = new double[NUMBER_OF_ADAPTIVE_FILTERS][];
                nlmsCoef[0] = new double[hDelta0.GetLength];
                nlmsCoef[1] = new double[hDelta1.GetLength];

                hDelta0.DoubleGet(ref nlmsCoef[0], hDelta0.GetLength, 0, ref calledBymodule);
                hDelta1.DoubleGet(ref nlmsCoef[1], hDelta1.GetLength, 0, ref calledBymodule);

                return nlmsCoef;
            }
        }
        #endregion Properties

        #region Local functions

        #region LF_Init

        /// <summary>
        /// Initialization.
        /// </summary>
        /// <param name="hOmni">idealized impulse response omnidirectional microphone.</param>
        /// <param name="hDir">idealized impulse response directional microphone.</param>
        /// <param name="nBulkdelay">The bulkdelay</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="receiverLinearitydB">Input-over-output curve of the receiver at 63 dB.</param>
        /// <param name="nTapToUpdate">For which WOLA-BIN coefficients to update.</param>
        /// <param name="coefRound">Number of lower bits to round off.</param>
        /// <param name="validImpulseResponseOmni">Boolean indicating that the omni impulse response is valid.</param>
        /// <param name="validImpulseResponseDir">Boolean indicating that the dir impulse response is valid.</param>
        /// <param name="allZeroImpulseResponseOmniYesNo">Boolean indicating that the omni impulse response=0.</param>
        /// <param name="allZeroImpulseResponseDirYesNo">Boolean indicating that the dir impulse response=0.</param>

        private void LF_Init(
            Vecfun hOmni,
            Vecfun hDir,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            uint[] nTapToUpdate,
            uint coefRound,
            ref bool validImpulseResponseOmni,
            ref bool validImpulseResponseDir,
            ref bool allZeroImpulseResponseOmniYesNo,
            ref bool allZeroImpulseResponseDirYesNo)
        {

            validImpulseResponseOmni = hOmni.FloatCheckVector(hOmni.GetLength, LC_MAX_VALUE, LC_NONZERO_VALUE);
            validImpulseResponseDir = hDir.FloatCheckVector(hDir.GetLength, LC_MAX_VALUE, LC_NONZERO_VALUE);

            allZeroImpulseResponseOmniYesNo = hOmni.FloatCheckAllZeroVector(hOmni.GetLength, LC_NONZERO_VALUE);
            allZeroImpulseResponseDirYesNo = hDir.FloatCheckAllZeroVector(hDir.GetLength, LC_NONZERO_VALUE);

            // Every MsgPred here is built with 160 as its first argument, together with the
            // 256-sample block size and the 16 kHz sampling rate.
            MsgPredDataOmni = new MsgPred(160, hOmni, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
            // All channels share the same tap-selection array instance that was read from hFomni,
            // so they update the same WOLA bins.
            MsgPredDataOmni.WhichWolaFDAFTapsToUpdate = nTapToUpdate;
            MsgPredDataOmni.CoefRound = coefRound;

            // Without a steering vector only two filters exist, and MsgPredDataDir2 stays null;
            // later code tests steeringVector before touching it.
            if (this.steeringVector == null)
            {
                MsgPredDataDir = new MsgPred(160, hDir, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
            }
            else
            {
                // With a steering vector, the directional channel is modelled from both the omni
                // and the directional response. The second instance is built from the same inputs
                // so LF_Main can derive a corrected directional impulse response from it.
                MsgPredDataDir = new MsgPred(160, hOmni, hDir, this.steeringVector, this.gainCompVector,
                                             this.betaInit, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);

                MsgPredDataDir2 = new MsgPred(160, hOmni, hDir, this.steeringVector, this.gainCompVector,
                                              this.betaInit, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
                MsgPredDataDir2.WhichWolaFDAFTapsToUpdate = nTapToUpdate;
                MsgPredDataDir2.CoefRound = coefRound;
            }

            // This assignment is shared by both branches above, so it must come after
            // MsgPredDataDir has been created.
            MsgPredDataDir.WhichWolaFDAFTapsToUpdate = nTapToUpdate;
            MsgPredDataDir.CoefRound = coefRound;

            //NO EMPHASIS ON LOW FREQUENCIES
            uint firstCoefficientToUpdate = 0;
            // This loop finds the first WOLA bin whose centre lies at or above
            // LC_FIRST_REL_FREQUENCY_TO_UPDATE (0.125), with bins 0.0625 wide. At k=0 the centre
            // is 0.5*0.0625=0.03125, at k=1 it is 0.09375, and at k=2 it is 0.15625, which stops
            // the loop, so the result is 2. The result can never exceed LC_N_BLOCKSIZE/16 = 16.
            for (float relFrequency = 0.0625f; (((float)firstCoefficientToUpdate + 0.5f) * relFrequency < LC_FIRST_REL_FREQUENCY_TO_UPDATE &&
                firstCoefficientToUpdate < LC_N_BLOCKSIZE / 16); ++firstCoefficientToUpdate)
            { }

            MsgPredDataOmni.FirstCoefficientToUpdate = firstCoefficientToUpdate;
            MsgPredDataOmni.ReceiverLinearitydB = receiverLinearitydB;

            MsgPredDataDir.FirstCoefficientToUpdate = firstCoefficientToUpdate;
            MsgPredDataDir.ReceiverLinearitydB = receiverLinearitydB;

            if (this.steeringVector != null)
            {
                MsgPredDataDir2.FirstCoefficientToUpdate = firstCoefficientToUpdate;
                MsgPredDataDir2.ReceiverLinearitydB = receiverLinearitydB;
            }

        }//LF_Init()

        /// <summary>
        /// Initialization.Instantiates member objects of class MsgPred.
        /// </summary>
        /// <param name="hOmni">idealized impulse response omnidirectional microphone.</param>
        /// <param name="hFrontDipole">idealized impulse response frontdipole microphone.</param>
        /// <param name="hRearDipole">idealized impulse response reardipole microphone.</param>
        /// <param name="JMA_OmniWeights">weights for the omni signals for the JMA directional adaptor.</param>
        /// <param name="JMA_FrontDipoleWeights">weights for the front dipole signals for the JMA directional adaptor.</param>
        /// <param name="JMA_RearDipoleWeights">weights for the rear dipole signals for the JMA directional adaptor.</param>
        /// <param name="nBulkdelay">The bulkdelay</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="receiverLinearitydB">Input-over-output curve of the receiver at 63 dB.</param>
        /// <param name="nTapToUpdate">For which WOLA-BIN coefficients to update.</param>
        /// <param name="coefRound">Number of lower bits to round off.</param>
        /// <param name="validImpulseResponseOmni">Boolean indicating that the omni impulse response is valid.</param>
        /// <param name="validImpulseResponseDir">Boolean indicating that the dir impulse response is valid.</param>
        /// <param name="allZeroImpulseResponseOmniYesNo">Boolean indicating that the omni impulse response=0.</param>
        /// <param name="allZeroImpulseResponseDirYesNo">Boolean indicating that the dir impulse response=0.</param>
        private void LF_Init(
            Vecfun hOmni,
            Vecfun hFrontDipole,
            Vecfun hRearDipole,
            Vecfun JMA_OmniWeights,
            Vecfun JMA_FrontDipoleWeights,
            Vecfun JMA_RearDipoleWeights,
            uint nBulkdelay,
            bool validBulkdelay,
            Vecfun receiverLinearitydB,
            uint[] nTapToUpdate,
            uint coefRound,
            ref bool validImpulseResponseOmni,
            ref bool validImpulseResponseDir,
            ref bool allZeroImpulseResponseOmniYesNo,
            ref bool allZeroImpulseResponseDirYesNo)
        {

            validImpulseResponseOmni = hOmni.FloatCheckVector(hOmni.GetLength, LC_MAX_VALUE, LC_NONZERO_VALUE);
            bool validFrontDipoleImpulseResponse = hFrontDipole.FloatCheckVector(
                hFrontDipole.GetLength, LC_MAX_VALUE, LC_NONZERO_VALUE);
            bool validRearDipoleImpulseResponse = hRearDipole.FloatCheckVector(
                hRearDipole.GetLength, LC_MAX_VALUE, LC_NONZERO_VALUE);
            // The directional path counts as valid only when both dipole responses pass the range
            // check.
            validImpulseResponseDir = validFrontDipoleImpulseResponse & validRearDipoleImpulseResponse;

            allZeroImpulseResponseOmniYesNo = hOmni.FloatCheckAllZeroVector(hOmni.GetLength, LC_NONZERO_VALUE);
            allZeroImpulseResponseDirYesNo = hFrontDipole.FloatCheckAllZeroVector(hFrontDipole.GetLength,
                                                                                  LC_NONZERO_VALUE);
            allZeroImpulseResponseDirYesNo &= hRearDipole.FloatCheckAllZeroVector(hRearDipole.GetLength, LC_NONZERO_VALUE);


            MsgPredDataOmni = new MsgPred(160, hOmni, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
            MsgPredDataOmni.WhichWolaFDAFTapsToUpdate = nTapToUpdate;
            MsgPredDataOmni.CoefRound = coefRound;

            // This JMA variant always creates MsgPredDataDir2, so LF_Main can always run the
            // impulse-response pass on it.
            MsgPredDataDir = new MsgPred(160, hOmni, hFrontDipole, hRearDipole, JMA_OmniWeights, JMA_FrontDipoleWeights,
                                       JMA_RearDipoleWeights, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
            MsgPredDataDir.WhichWolaFDAFTapsToUpdate = nTapToUpdate;
            MsgPredDataDir.CoefRound = coefRound;

            MsgPredDataDir2 = new MsgPred(160, hOmni, hFrontDipole, hRearDipole, JMA_OmniWeights, JMA_FrontDipoleWeights,
                                        JMA_RearDipoleWeights, nBulkdelay, LC_N_BLOCKSIZE, FSAMPLE_HZ);
            MsgPredDataDir2.WhichWolaFDAFTapsToUpdate = nTapToUpdate;
            MsgPredDataDir2.CoefRound = coefRound;

            //NO EMPHASIS ON LOW FREQUENCIES
            uint firstCoefficientToUpdate = 0;
            // This uses the same search as the two-input LF_Init: centre (k+0.5)*0.0625 must reach
            // 0.125, which gives 2, capped at 16.
            for (float relFrequency = 0.0625f; (((float)firstCoefficientToUpdate + 0.5f) * relFrequency < LC_FIRST_REL_FREQUENCY_TO_UPDATE &&
                firstCoefficientToUpdate < LC_N_BLOCKSIZE / 16); ++firstCoefficientToUpdate)
            { }

            MsgPredDataOmni.FirstCoefficientToUpdate = firstCoefficientToUpdate;
            MsgPredDataDir.FirstCoefficientToUpdate = firstCoefficientToUpdate;
            MsgPredDataDir2.FirstCoefficientToUpdate = firstCoefficientToUpdate;

            MsgPredDataOmni.ReceiverLinearitydB = receiverLinearitydB;
            MsgPredDataDir.ReceiverLinearitydB = receiverLinearitydB;
            MsgPredDataDir2.ReceiverLinearitydB = receiverLinearitydB;

        }//LF_Init()

        #endregion LF_Init

        /// <summary>
        /// Main.
        /// </summary>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="validImpulseResponseOmni">
        /// Boolean value indicating that the omni impulse response was considered valid.
        /// </param>
        /// <param name="validImpulseResponseDir">
        /// Boolean value indicating that the dir impulse response was considered valid.
        /// </param>
        private void LF_Main(bool validBulkdelay, bool validImpulseResponseOmni, bool validImpulseResponseDir)
        {

            bool validBock0 = false;
            bool validBock1 = false;
            bool validBlock = false;

            if (validImpulseResponseOmni && validBulkdelay != false)
            {
                validBock0 = true;
            }
            else
            {
                validBock0 = false;
            }
            if (validImpulseResponseDir && validBulkdelay != false)
            {
                validBock1 = true;
            }
            else
            {
                validBock1 = false;
            }
            if (validBock0 || validBock1)
            {
                validBlock = true;
            }
            else
            {
                validBlock = false;
            }

            // Each pass processes one block on both channels, and each ProcessBlock call updates
            // its own flag. The loop ends only when both flags are false. If neither channel was
            // valid on entry, no block is processed, and the MSG outputs come only from the
            // initial filter state.
            while (validBlock)
            {
                MsgPredDataOmni.ProcessBlock(ref validBock0);
                // A JMA setup is detected by the presence of JMA_OmniWeights and routes the
                // directional channel through the JMA block processor.
                if (this.JMA_OmniWeights == null)
                {
                    MsgPredDataDir.ProcessBlock(ref validBock1);
                }
                else
                {
                    MsgPredDataDir.ProcessBlock_JMA(ref validBock1);
                }
                if (!validBock0 && !validBock1)
                {
                    validBlock = false;
                }
            }

            // MsgPredDataDir2 exists in both of these cases. Its flag is forced true, so the
            // impulse-response pass runs even when the directional input was judged invalid. The
            // result must be copied into MsgPredDataDir before LF_Close, because GetMSG reads it
            // there.
            if (this.steeringVector != null || this.JMA_OmniWeights != null)
            {
                validBock1 = true;
                MsgPredDataDir2.ProcessBlockImpulseResponse(ref validBock1, ref DirImpulseResponse);
                MsgPredDataDir.CopyImpulseResponse(DirImpulseResponse);
            }
        }//LF_Main


        /// <summary>
        /// Close. Retrieve coefficients and MSG for the amplitude spectrum. 
        /// </summary>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="validImpulseResponseOmni">Boolean value indicating that the omni impulse response is valid.</param>
        /// <param name="validImpulseResponseDir">Boolean value indicating that the directional impulse response is valid.</param>
        /// <param name="allZeroImpulseResponseOmniYesNo">Boolean value indicating that the omni impulse response=0.</param>
        /// <param name="allZeroImpulseResponseDirYesNo">Boolean value indicating that the directional impulse response=0.</param>
        /// <param name="hFomni">The wola-fdaf coefficients for the omni channel.</param>
        /// <param name="hFdir">The wola-fdaf coefficients for the directional channel.</param>
        /// <param name="MSGomniOff">MSG-off estimation for the Omni channel</param>
        /// <param name="MSGomniOn">MSG-on estimation for the Omni channel.</param>
        /// <param name="MSGdirOff">MSG-off estimation for the directional channel.</param>
        /// <param name="MSGdirOn">MSG-on estimation for the directional channel.</param>
        /// <param name="frequencyHz">The frequency points where the MSG is calculated.</param>
        /// <param name="successValue">The success values as an array of booleans</param>
        private void LF_Close(bool validBulkdelay, bool validImpulseResponseOmni, bool validImpulseResponseDir,
            bool allZeroImpulseResponseOmniYesNo, bool allZeroImpulseResponseDirYesNo,
            ref Vecfun hFomni, ref Vecfun hFdir, ref Vecfun MSGomniOff, ref Vecfun MSGomniOn, ref Vecfun MSGdirOff, ref Vecfun MSGdirOn,
            ref Vecfun frequencyHz, ref bool[] successValue)
        {

            bool validWOLAFDAFcoefOmni = false;
            bool validWOLAFDAFcoefDir = false;
            bool validMSGoffOmni = false;
            bool validMSGonOmni = false;
            bool validMSGoffDir = false;
            bool validMSGonDir = false;
            bool validFrequency = false;

            // The caller's hFomni and hFdir references are replaced here, so the tap and rounding
            // settings they carried on entry are no longer reachable through them.
            hFomni = MsgPredDataOmni.GetWolaFdafCoefficients;
            validWOLAFDAFcoefOmni = LF_CheckValidityWolaCoef(validImpulseResponseOmni, validBulkdelay, MsgPredDataOmni.wolaFdafERLE,
                allZeroImpulseResponseOmniYesNo, hFomni);

            hFdir = MsgPredDataDir.GetWolaFdafCoefficients;
            validWOLAFDAFcoefDir = LF_CheckValidityWolaCoef(validImpulseResponseDir, validBulkdelay, MsgPredDataDir.wolaFdafERLE,
                allZeroImpulseResponseDirYesNo, hFdir);

            validMSGoffOmni = LF_CheckValidityMSGoff(validImpulseResponseOmni, validBulkdelay, allZeroImpulseResponseOmniYesNo);
            validMSGonOmni = LF_CheckValidityMSGon(validWOLAFDAFcoefOmni, MsgPredDataOmni.nlmsERLE, allZeroImpulseResponseOmniYesNo);

            validMSGoffDir = LF_CheckValidityMSGoff(validImpulseResponseDir, validBulkdelay, allZeroImpulseResponseDirYesNo);
            validMSGonDir = LF_CheckValidityMSGon(validWOLAFDAFcoefDir, MsgPredDataDir.nlmsERLE, allZeroImpulseResponseDirYesNo);

            // Correct validity for consistency with the bulkdelay.
            if (validImpulseResponseOmni)
            {
                if (validBulkdelay)
                {
                    validBulkdelay = true;
                }
            }

            // The reference grid has 80 points, from 100 Hz to 8000 Hz in 100 Hz steps.
            // validFrequency is true only when the caller's frequencyHz has exactly 80 entries.
            MakeInspireFrequencies makeInspireFrequencies = new MakeInspireFrequencies();
            Vecfun referenceFrequency = makeInspireFrequencies.GetFrequency;
            frequencyHz.FloatCopy(frequencyHz.GetLength, 0, 0, referenceFrequency);

            if (frequencyHz.GetLength == referenceFrequency.GetLength)
            {
                validFrequency = true;
            }
            else
            {
                validFrequency = false;
            }

            // This maps Hz to a fraction of Nyquist: 100 Hz becomes 100*2/16000 = 0.0125, and 8000
            // Hz becomes 1.0. The same frequencyHz contents were copied to the caller before
            // scaling.
            referenceFrequency.FloatScale(referenceFrequency.GetLength, 0, 2.0f / FSAMPLE_HZ);
            // An all-zero response makes MSG-off and MSG-on valid in the checks below, but here
            // the flags passed to GetMSG are still forced false for it.
            MsgPredDataOmni.GetMSG(referenceFrequency.GetLength, validMSGoffOmni && !allZeroImpulseResponseOmniYesNo,
                validMSGonOmni && !allZeroImpulseResponseOmniYesNo, ref MSGomniOff, ref MSGomniOn, referenceFrequency);
            if (this.steeringVector == null)
            {
                MsgPredDataDir.GetMSG(referenceFrequency.GetLength, validMSGoffDir && !allZeroImpulseResponseDirYesNo,
                validMSGonDir && !allZeroImpulseResponseDirYesNo, ref MSGdirOff, ref MSGdirOn, referenceFrequency);
            }
            else// Stereering vector was use, so in this case the Msg_Pred_On and off must use the CorrectedDir impulse response to define which filter coefficients are valid. Function overload
            {
                // This overload also receives the gain compensation and the corrected directional
                // response produced in LF_Main.
                MsgPredDataDir.GetMSG(referenceFrequency.GetLength, validMSGoffDir && !allZeroImpulseResponseDirYesNo,
                validMSGonDir && !allZeroImpulseResponseDirYesNo, ref MSGdirOff, ref MSGdirOn, referenceFrequency, this.gainCompVector, DirImpulseResponse);
            }

            // successValue must hold at least 8 entries; this constructor writes positions 0 to 7
            // in place.
            MaxStableGainSuccess msgSuccess = new MaxStableGainSuccess(validBulkdelay, validWOLAFDAFcoefOmni,
                validWOLAFDAFcoefDir, validMSGoffOmni, validMSGonOmni, validMSGoffDir, validMSGonDir, validFrequency, ref successValue);

        }// LF_Close()

        #region LF_CheckValidityWolaCoef

        /// <summary>
        /// Check validity WOLA coef.
        /// </summary>
        /// <param name="validImpulseResponse">
        /// Boolean value indicating that the impulse response was considered valid.
        /// </param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="wolaFdafERLE">Wola FDAF improvement using LEM-algorithm</param>
        /// <param name="allZeroImpulseResponseYesNo">Boolean indicating that the impulse response is allzero.</param>
        /// <param name="hF">Wola FDAF estimate of impulse response.</param>
        private bool LF_CheckValidityWolaCoef(bool validImpulseResponse, bool validBulkdelay, float wolaFdafERLE,
            bool allZeroImpulseResponseYesNo, Vecfun hF)
        {
            bool validWOLAFDAFcoef;
            if (validImpulseResponse && validBulkdelay != false)
            {
                validWOLAFDAFcoef = true;
            }
            else
            {
                validWOLAFDAFcoef = false;
            }

            // An ERLE of 3 dB corresponds to a linear ratio of about 2.0. A zero ERLE gives
            // negative infinity and fails, and so does a negative ERLE, which gives NaN. An
            // all-zero response is still accepted, because no echo means nothing to cancel.
            if (validWOLAFDAFcoef && 10.0f * (float)Math.Log10(wolaFdafERLE) > LC_WOLA_ERLE_MIN_DB)
            {
                validWOLAFDAFcoef = true;
            }
            else if (allZeroImpulseResponseYesNo)
            {
                validWOLAFDAFcoef = true;
            }
            else
            {
                validWOLAFDAFcoef = false;
            }

            float peakValue = 0;
            hF.FloatGetAbsoluteMaximum(hF.GetLength, ref peakValue);
            // The peak check runs last and overrides every earlier result, including the all-zero
            // case. Any coefficient with magnitude above 1.0 invalidates the set.
            if (peakValue > LC_MAX_WOLA_HF_VALUE)
            {
                validWOLAFDAFcoef = false;
            }
            return validWOLAFDAFcoef;
        }


        #endregion LF_CheckValidityWolaCoef

        #region LF_CheckValidityMSGoff

        /// <summary>
        /// Check validity of the MSG-off computation.
        /// </summary>
        /// <param name="validImpulseResponse">
        /// Boolean indicating whether the impulse response was valid.
        /// </param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="allZeroImpulseResponseYesNo">
        /// Boolean indicating whether the impulse response was all zero.
        /// </param>
        private bool LF_CheckValidityMSGoff(bool validImpulseResponse, bool validBulkdelay,
            bool allZeroImpulseResponseYesNo)
        {
            bool validMSGoff = true;
            // MSG-off needs only a valid response and bulk delay. An all-zero response is also
            // accepted.
            if (validImpulseResponse && validBulkdelay != false)
            {
                validMSGoff = true;
            }
            else if (allZeroImpulseResponseYesNo)
            {
                validMSGoff = true;
            }
            else
            {
                validMSGoff = false;
            }
            return validMSGoff;
        }


        #endregion LF_CheckValidityMSGoff

        #region LF_CheckValidityMSGon

        /// <summary>
        /// Check validity of the MSG-on computation.
        /// </summary>
        /// <param name="validWOLAFDAFcoef">Boolean for successful WOLA computation.</param>
        /// <param name="nlmsERLE">Erle after the LEM algorithm.</param>
        /// <param name="allZeroImpulseResponseYesNo">
        /// Boolean indicating that the impulse response is all zero.
        /// </param>
        private bool LF_CheckValidityMSGon(bool validWOLAFDAFcoef, float nlmsERLE, bool allZeroImpulseResponseYesNo)
        {
            bool validMSGon = validWOLAFDAFcoef;
            // The -200 dB floor is a linear ratio of 1e-20, so almost any positive NLMS ERLE
            // passes. A zero gives negative infinity and fails, and a negative value gives NaN and
            // fails. MSG-on can therefore be valid only when the WOLA coefficients are valid,
            // unless the response is all zero.
            if (validMSGon && 10.0f * (float)Math.Log10(nlmsERLE) > LC_NLMS_ERLE_MIN_DB)
            {
                validMSGon = true;
            }
            else if (allZeroImpulseResponseYesNo)
            {
                validMSGon = true;
            }
            else
            {
                validMSGon = false;
            }

            return validMSGon;
        }


        #endregion LF_CheckValidityMSGon
        #endregion Local functions

    }//class MsgPred_EstimateMSG

    /// <summary>
    /// This class provides a storing mechanism for the overall success of the algorithm
    /// because having many boolean written out as variables deteriorates readability 
    /// of the source code, while managing boolean with indices is very powerful.
    /// </summary>
    public partial class OverallSuccess
    {
        #region Constants

        /// <summary> The number of flags the container stores. </summary>
        /// <remarks> Whenever VALIDITY_FLAGS are increased then go to the function GetSetOverallSuccessValue, and modify it</remarks>
        public const uint VALIDITY_FLAGS = 16;

        /// <summary> Position of the stimulus validity. </summary>
        public const uint VALID_STIMULUS_POS = 0;

        /// <summary> Position of the omni-valdity. </summary>
        public const uint VALID_OMNIRESPONSE_POS = 1;

        /// <summary> Position of the directional validity. </summary>
        public const uint VALID_DIRRESPONSE_POS = 2;

        /// <summary> Position of the calibration validity. </summary>
        public const uint VALID_CALIBRATION_POS = 3;

        /// <summary> Position of the stimuluslevel validity. </summary>
        public const uint VALID_STIMULUS_LEVEL_POS = 4;

        /// <summary> Position of the P5 validity. </summary>
        public const uint VALID_P5 = 5;

        /// <summary> Position of the omniresponse-feedbackpathvalidity. </summary>
        public const uint VALID_OMNIFEEDBACK_PATH_POS = 6;

        /// <summary> Position of the dirresponse-feedbackpathvalidity. </summary>
        public const uint VALID_DIRFEEDBACK_PATH_POS = 7;

        //Input data for MSG prediction
        /// <summary> Position of the Bulkdelay validity. </summary>
        public const uint LC_BULKDELAY_POS = 8;

        // Validity checks for the WOLA FDAF coefficients
        /// <summary> Position of the omni-valdity. </summary>
        public const uint LC_WOLAFDAF_OMNI_POS = 9;

        /// <summary> Position of the directional validity. </summary>
        public const uint LC_WOLAFDAF_DIR_POS = 10;

        /// <summary> Position of the Msg-off-omnidirectional-validity. </summary>
        public const uint LC_MSGOFF_OMNI_POS = 11;

        /// <summary> Position of the Msg-on-omnidirectional-validity. </summary>
        public const uint LC_MSGON_OMNI_POS = 12;

        /// <summary> Position of the Msg-off-directional-validity. </summary>
        public const uint LC_MSGOFF_DIR_POS = 13;

        /// <summary> Position of the Msg-on-directional-validity. </summary>
        public const uint LC_MSGON_DIR_POS = 14;

        /// <summary> Position of the frequency validity. </summary>
        public const uint LC_FREQUENCY_POS = 15;

        #endregion Constants

        #region Members
        /// <summary> The boolean array containing the success values.</summary>
        bool[] _overallSuccessValue;
        #endregion Members

        #region Constructors

        /// <summary> Constructor. </summary>
        public OverallSuccess()
        {
            _overallSuccessValue = new bool[VALIDITY_FLAGS];
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="overallSuccessValue">
        /// A boolean array containing the overall success value. 
        /// </param>
        public OverallSuccess(bool[] overallSuccessValue)
        {
            // The array is allocated first so the setter has 16 slots to write into. Flags the
            // input does not cover stay false.
            _overallSuccessValue = new bool[VALIDITY_FLAGS];

            GetSetOverallSuccessValue = overallSuccessValue;

        }//OverallSuccess()
        #endregion Constructors

        #region Properties

        /// <summary>Version.</summary>
        /// <value>Get or set access to the boolean contents.</value>
        /// <remarks>return type can be changed to overallSuccessValueEXT,if required</remarks>
        public bool[] GetSetOverallSuccessValue
        {
            get
            {
                // A copy is returned so that callers cannot change the stored flags.
                bool[] overallSuccessValueEXT = new bool[VALIDITY_FLAGS];
                _overallSuccessValue.CopyTo(overallSuccessValueEXT, 0);
                return overallSuccessValueEXT;
            }

            set
            {
                // An 8-flag array is taken as MaxStableGainSuccess output and lands in positions 8
                // to 15, whose order matches MaxStableGainSuccess. A 16-flag array replaces
                // everything. Any other length is ignored without notice.
                if (_overallSuccessValue.Length > value.Length && value.Length == 8)
                {
                    _overallSuccessValue[8] = value[0];
                    _overallSuccessValue[9] = value[1];
                    _overallSuccessValue[10] = value[2];
                    _overallSuccessValue[11] = value[3];
                    _overallSuccessValue[12] = value[4];
                    _overallSuccessValue[13] = value[5];
                    _overallSuccessValue[14] = value[6];
                    _overallSuccessValue[15] = value[7];

                }
                else if (_overallSuccessValue.Length == value.Length && value.Length == VALIDITY_FLAGS)
                {
                    value.CopyTo(_overallSuccessValue, 0);
                }

            }
        }
        #endregion Properties

        #region Functions

        #region GetSuccessIndividual
        /// <summary>
        /// Read the boolean array into the separate parameters.
        /// </summary>
        /// <param name="validstimulus">Successflag for valid stimulus.</param>
        /// <param name="validomniresponse">Successflag for valid omni-response.</param>
        /// <param name="validdirresponse">Successflag for valid dir-response.</param>
        /// <param name="validcalibration">Successflag for valid calibration data.</param>
        /// <param name="validstimuluslevel">Successflag for valid stimulus level.</param>
        /// <param name="validP5">Successflag for valid P5.</param>
        /// <param name="validomnifeedbackpath">Successflag for valid omni feedbackpath.</param>
        /// <param name="validdirfeedbackpath">Successflag for valid directional feedbackpath.</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="validWOLAFDAFcoefOmni">Wola FDAF improvement using LMS-algorithm - omni</param>
        /// <param name="validWOLAFDAFcoefDir">Wola FDAF improvement using LMS-algorithm - libmic</param>
        /// <param name="validMSGoffOmni">Success of the MSG-OFF calculation for the omni channel.</param>
        /// <param name="validMSGonOmni">Success of the MSG-ON calculation for the omni channel.</param>
        /// <param name="validMSGoffDir">Success of the MSG-OFF calculation for the directional channel.</param>
        /// <param name="validMSGonDir">Success of the MSG-ON calculation for the directional channel.</param>
        /// <param name="validFrequency">Success of the frequency.</param>
        public void GetSuccessIndividual(
            ref bool validstimulus,
            ref bool validomniresponse,
            ref bool validdirresponse,
            ref bool validcalibration,
            ref bool validstimuluslevel,
            ref bool validP5,
            ref bool validomnifeedbackpath,
            ref bool validdirfeedbackpath,
            ref bool validBulkdelay,
            ref bool validWOLAFDAFcoefOmni,
            ref bool validWOLAFDAFcoefDir,
            ref bool validMSGoffOmni,
            ref bool validMSGonOmni,
            ref bool validMSGoffDir,
            ref bool validMSGonDir,
            ref bool validFrequency)
        {
            validstimulus = _overallSuccessValue[VALID_STIMULUS_POS];
            validomniresponse = _overallSuccessValue[VALID_OMNIRESPONSE_POS];
            validdirresponse = _overallSuccessValue[VALID_DIRRESPONSE_POS];
            validcalibration = _overallSuccessValue[VALID_CALIBRATION_POS];
            validstimuluslevel = _overallSuccessValue[VALID_STIMULUS_LEVEL_POS];
            validP5 = _overallSuccessValue[VALID_P5];
            validomnifeedbackpath = _overallSuccessValue[VALID_OMNIFEEDBACK_PATH_POS];
            validdirfeedbackpath = _overallSuccessValue[VALID_DIRFEEDBACK_PATH_POS];

            validBulkdelay = _overallSuccessValue[LC_BULKDELAY_POS];

            // Validity checks of the WOLA FDAF coefficients
            validWOLAFDAFcoefOmni = _overallSuccessValue[LC_WOLAFDAF_OMNI_POS];
            validWOLAFDAFcoefDir = _overallSuccessValue[LC_WOLAFDAF_DIR_POS];
            validMSGoffOmni = _overallSuccessValue[LC_MSGOFF_OMNI_POS];
            validMSGonOmni = _overallSuccessValue[LC_MSGON_OMNI_POS];
            validMSGoffDir = _overallSuccessValue[LC_MSGOFF_DIR_POS];
            validMSGonDir = _overallSuccessValue[LC_MSGON_DIR_POS];
            validFrequency = _overallSuccessValue[LC_FREQUENCY_POS];
        }

        #endregion GetSuccessIndividual

        #region Valid
        /// <summary>
        /// Convenience function that computes a global success from all success flags, using an 
        /// AND operator.
        /// </summary>
        /// <returns>Global success from all success flags.</returns>
        public bool Valid()
        {
            bool valid = true;
            // Every one of the 16 flags must be true. A container filled only from an 8-flag array
            // is therefore never valid, because positions 0 to 7 stay false.
            for (uint idum = 0; idum < VALIDITY_FLAGS; ++idum)
            {
                if (!_overallSuccessValue[idum])
                {
                    valid = false;
                }
            }

            return valid;
        }//Valid()

        #endregion Valid

        #endregion Functions

    }//class OverallSuccess

    /// <summary>
    /// This class provides a storing mechanism for the success of the maximum stable gain algorithm
    /// because having many boolean written out as variables deteriorates readability 
    /// of the source code, while managing boolean with indices is very powerful.
    /// </summary>
    public class MaxStableGainSuccess
    {
        #region Constants
        /// <summary>The number of flags the container stores.</summary>
        public const uint NUMBER_OF_VALUES = 8;

        /// <summary>Position of the Bulkdelay validity.</summary>
        public const uint BULKDELAY_POS = 0;

        // Validity checks for the WOLA FDAF coefficients
        /// <summary>Position of the omni-valdity.</summary>
        public const uint WOLAFDAF_OMNI_POS = 1;

        /// <summary>Position of the directional validity.</summary>
        public const uint WOLAFDAF_DIR_POS = 2;

        /// <summary>Position of the Msg-off-omnidirectional-validity.</summary>
        public const uint MSGOFF_OMNI_POS = 3;

        /// <summary>Position of the Msg-on-omnidirectional-validity.</summary>
        public const uint MSGON_OMNI_POS = 4;

        /// <summary>Position of the Msg-off-directional-validity.</summary>
        public const uint MSGOFF_DIR_POS = 5;

        /// <summary>Position of the Msg-on-directional-validity.</summary>
        public const uint MSGON_DIR_POS = 6;

        /// <summary>Position of the frequency validity.</summary>
        public const uint FREQUENCY_POS = 7;
        #endregion Constants

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="validBulkdelayOmni">Boolean value indicating the bulkdelay</param>
        /// <param name="validWOLAFDAFcoefOmni">Wola FDAF improvement using LEM-algorithm - omni</param>
        /// <param name="validWOLAFDAFcoefDir">Wola FDAF improvement using LEM-algorithm - libmic</param>
        /// <param name="validMSGoffOmni">Success of the MSG-OFF calculation for the omni channel.</param>
        /// <param name="validMSGonOmni">Success of the MSG-ON calculation for the omni channel.</param>
        /// <param name="validMSGoffDir">Success of the MSG-OFF calculation for the directional channel.</param>
        /// <param name="validMSGonDir">Success of the MSG-ON calculation for the directional channel.</param>
        /// <param name="validFrequency">Success of the frequency.</param>
        /// <param name="successValue">The array filled in by this constructor.</param>
        public MaxStableGainSuccess(
            bool validBulkdelayOmni,
            bool validWOLAFDAFcoefOmni,
            bool validWOLAFDAFcoefDir,
            bool validMSGoffOmni,
            bool validMSGonOmni,
            bool validMSGoffDir,
            bool validMSGonDir,
            bool validFrequency,
            ref bool[] successValue)
        {
            // The positions written here must match the *_POS constants and OverallSuccess
            // positions 8 to 15.
            successValue[0] = validBulkdelayOmni;
            successValue[1] = validWOLAFDAFcoefOmni;
            successValue[2] = validWOLAFDAFcoefDir;
            successValue[3] = validMSGoffOmni;
            successValue[4] = validMSGonOmni;
            successValue[5] = validMSGoffDir;
            successValue[6] = validMSGonDir;
            successValue[7] = validFrequency;
        }//MaxStableGainSuccess()

        /// <summary>
        /// Constructor from an array.
        /// </summary>
        /// <param name="successValue">The success value array that was created by another thisConstructor.</param>
        /// <param name="validBulkdelay">Boolean value indicating the bulkdelay</param>
        /// <param name="validWOLAFDAFcoefOmni">Wola FDAF improvement using LEM-algorithm - omni</param>
        /// <param name="validWOLAFDAFcoefDir">Wola FDAF improvement using LEM-algorithm - libmic</param>
        /// <param name="validMSGoffOmni">Success of the MSG-OFF calculation for the omni channel.</param>
        /// <param name="validMSGonOmni">Success of the MSG-ON calculation for the omni channel.</param>
        /// <param name="validMSGoffDir">Success of the MSG-OFF calculation for the directional channel.</param>
        /// <param name="validMSGonDir">Success of the MSG-ON calculation for the directional channel.</param>
        /// <param name="validFrequency">Success of the frequency.</param>
        public MaxStableGainSuccess(
            bool[] successValue,
            ref bool validBulkdelay,
            ref bool validWOLAFDAFcoefOmni,
            ref bool validWOLAFDAFcoefDir,
            ref bool validMSGoffOmni,
            ref bool validMSGonOmni,
            ref bool validMSGoffDir,
            ref bool validMSGonDir,
            ref bool validFrequency)
        {

            // Validity checks of the WOLA FDAF coefficients
            validBulkdelay = successValue[BULKDELAY_POS];
            validWOLAFDAFcoefOmni = successValue[WOLAFDAF_OMNI_POS];
            validWOLAFDAFcoefDir = successValue[WOLAFDAF_DIR_POS];
            validMSGoffOmni = successValue[MSGOFF_OMNI_POS];
            validMSGonOmni = successValue[MSGON_OMNI_POS];
            validMSGoffDir = successValue[MSGOFF_DIR_POS];
            validMSGonDir = successValue[MSGON_DIR_POS];
            validFrequency = successValue[FREQUENCY_POS];
        }
        #endregion Constructors

        #region Functions

        #region And
        /// <summary>
        /// Multiple the values of this instance with those of another instance.
        /// </summary>
        /// <param name="successValue">The instance of MsgdataSuccess to multiply with.</param>
        /// <param name="successValue2">The instance of MsgdataSuccess which is to be multiplied</param>
        public void And(ref bool[] successValue,bool[] successValue2)
        {
            // This combines the flags element by element with AND. Both arrays need at least
            // NUMBER_OF_VALUES (8) entries, and only successValue is modified.
            for (uint index = 0; index < NUMBER_OF_VALUES; ++index)
            {
                successValue[index] = successValue[index] && successValue2[index];
            }
        }//And()

        #endregion And
        #endregion Functions
    }//class MaxStableGainSuccess
    /// <summary>
    /// This class provides a vector with 80 frequencies to calculate the WOLA and MSG in.
    /// </summary>
    public class MakeInspireFrequencies
    {
        #region Constants
            /// <summary>The number of filters used in the algorithm.</summary>
            public const uint NUMBER_OF_INSPIRE_BINS = 80;
            /// <summary>Default value of the first index to consider.</summary>
            public const uint DEFAULT_FIRST_INDEX = 1;
            /// <summary>Default values of the last index to consider.</summary>
            public const uint DEFAULT_LAST_INDEX = 76;        
            /// <summary> The first frequency.</summary>
            private const uint FIRST_FREQUENCY_HZ = 100;
            /// <summary> The steps of 100 Hz.</summary>
            private const uint FREQUENCY_JUMP_HZ = 100;
            #endregion Constants

        #region Local variables
            /// <summary> A cached copy for vector with 80 frequency equally spaced by 100Hz.</summary>
            private Vecfun _frequencyHz; 
        #endregion Local variables

        #region Constructors
            
        /// <summary>
        /// Constructor 
        /// </summary>
        public MakeInspireFrequencies()
        {
            uint sequenceNr = 0;
            _frequencyHz = new Vecfun(NUMBER_OF_INSPIRE_BINS);

            uint curf = FIRST_FREQUENCY_HZ;
            // This fills 80 points: 100, 200, and so on up to 8000 Hz, where 100 + 79*100 = 8000,
            // which is the Nyquist frequency at 16 kHz.
            while ( sequenceNr < NUMBER_OF_INSPIRE_BINS )
            {
                _frequencyHz.FloatSetValue((float)curf, sequenceNr);
                ++sequenceNr;
                curf += FREQUENCY_JUMP_HZ;
            }
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// The frequency points, equally spaced by 100 Hz.
        /// </summary>
        public Vecfun GetFrequency
        {
            get 
            {
                // The cached vector itself is returned, not a copy, so scaling it changes this
                // instance's frequencies.
                return _frequencyHz;
            }
        }

       
        #endregion Properties
    }//class MakeInspireFrequencies 
}
