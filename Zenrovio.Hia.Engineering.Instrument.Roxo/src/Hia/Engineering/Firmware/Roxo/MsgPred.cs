using System;
using System.Linq;

using Zenrovio.Hia.Engineering.Firmware.Roxo;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    /**
     * @class       MsgPred
     * @brief       class to model the transfer characteristic of the
     *              speaker-to-microphone path.<br>
     */
    public class MsgPred
    {
        /********************* public constants ************************/

        /**
         *  Please see documentation for
         *  corresponding properties for details.
         */
        public const int MAXIMUM_TIME_DOMAIN_TAPS = 128;    /**< Maximum Time Domain Tap      */
        public const int MINIMUM_TIME_DOMAIN_TAPS = 88;     /**< Minimum Time Domain Tap      */
        public const int WOLA_FFT_LENGTH = 32;              /**< FFT Length                   */
        public const int WOLA_FDAF_TAPS = 2;                /**< FDAF taps                    */
        public const int WOLA_FDAF_REAL_AND_IMAG_COMPONENTS = 32;   /**< Real and imaginary components*/
        public const int WOLA_FDAF_COMPLEX_COMPONENTS = 16; /**< Complex components           */
        public const int WOLA_FDAF_ARRAY_LENGTH = 64;       /**< WOLA FDAF array length       */
        public const int WOLA_FDAF_FIRST_CHANNEL = 2;       /**< Wola Fdaf first channel      */
        public const int WOLA_FDAF_IMAG_OFFSET = 1;         /**< Wola Fdaf integer offset     */
        public const int WOLA_FDAF_NUMBER_OF_BINS = 17;     /**< Wola Fdaf number of bins     */

        /********************* private constants ************************/

        private const float LC_NLMS_ERLE_MIN_DB = 10.0f;          /**< NLMS can adapt if allpass    */
        private const float LC_MAXIMUM_SAMPLE_VALUE = 32767.0f;   /**< Maximum sample value         */
        /// <summary>
        /// LC_MAX_RUN_TIME and LC_NLMS_ERLE_MIN_DB are read as ordinary numbers here; the run
        /// length below is set by relativeDelayNlmsData instead.
        /// </summary>
        private const int LC_MAX_RUN_TIME = 8;                  /**< Configuration parameter; the predictor will be stopped after canonicalMaximumRunTime/2 seconds configured in time domain */
        /// <summary>
        /// A stage stops adapting once its ERLE falls by more than this factor from one block to
        /// the next.
        /// </summary>
        private const float LC_EPS = 1.001f;                    /**< ERLE and SVS only changed if it increased by a factor of LC_EPS */

        private const uint LC_WOLA_ANALYSIS_LENGTH = 64;
        private const uint LC_WOLA_SYNTHESIS_LENGTH = 32;
        private const uint LC_WOLA_BLOCK_LENGTH = 8;
        private const int LC_WOLA_STACKING = 0;
        private const float LC_WOLA_FDAF_ADAPTATION_SPEED = 0.010f;
        private const float LC_WOLA_FDAF_ECHO_RETURN_LOSS = 1.0f;
        private const uint LC_WOLA_FDAF_DELAY = 40;

        private const float LC_NLMS_ECHO_RETURN_LOSS = 1.0f;
        private const float LC_NLMS_REL_ADAPTATION_SPEED = 0.010f;

        private const float LC_MAX_MAX_STABLE_GAIN_DB = 100.0f;   /**< Limit of Maximum Stable Gain     */
        private const float LC_MIN_MAX_STABLE_GAIN_DB = 0.0f;    /**< Limit of Maximum Stable Gain     */

        private const uint LC_RANDOM_SEED = 1;     /**< Seed for random number generation                              */
        private const float LC_SIGMOID_TAU = 192.0f;   /**< Smoothness Parameter of the sigmoid interpolation function     */

        /*********************** Constants ***************************/
        /**
         *  The following are various data structures as they
         *  are used in most digital signal processing algorithms:<br>
         *  * <code>TdtFilt</code> -- programmable FIR filter<br>
         *  * <code>Nlms</code> -- classical LMS adaptive filter algorithm<br>
         *  * <code>WolaAf</code> -- adaptive filter in WOLA filter bank<br>
         *  .
         */
        private TdtFilt TdtFiltData;
        private Nlms NlmsData;
        public float wolaFdafERLE;
        public float nlmsERLE;
        private WolaAf WolaAfData;
        private Delay DelayWolaData;
        private Delay DelayNlmsData;
        private WolaToolbox inputHandle;
        private WolaToolbox desiredHandle;
        private uint blockSize;
        private float wolaFdafEchoReturnLoss;
        private float nlmsEchoReturnLoss;
        private bool wolaFdafupdateYesNo;
        private bool updateNlmsYesNo;
        private UInt32 seed;
        private UInt64 wolaFdafBlockNumber;
        private UInt64 nlmsBlockNumber;
        private UInt64 maximumBlockNumber;
        private Vecfun receiverLinearitydB;

        /**
         * @brief 	Constructor
         *      DO NOT USE THE RETURN VALUES UNTIL CALLING PROCESSBLOCK OR CALCULATE_GAIN <br>
         *	Initializes tap length, coefficients, 
         *	delay, block size, sample frequency and maximum value <br>
         * @retval	void
         */
        public MsgPred(uint numberOfTimeDomainTaps, Vecfun coef, uint bulkDelayIn, uint blockSizeIn, uint fSampleHzIn)
        {
            // The value 8 is used both as the NLMS delay in samples and as the run-length
            // multiplier.
            uint relativeDelayNlmsData = 8;

            this.blockSize = blockSizeIn;
            this.wolaFdafERLE = 1.0f;
            this.nlmsERLE = 1.0f;
            this.wolaFdafEchoReturnLoss = 1.0f;
            this.nlmsEchoReturnLoss = 1.0f;
            this.seed = LC_RANDOM_SEED;
            this.wolaFdafBlockNumber = 0;
            this.nlmsBlockNumber = 0;
            this.updateNlmsYesNo = false;
            this.wolaFdafupdateYesNo = true;
            // maximumBlockNumber is 8 × (blocks per second + 1), e.g. 16000 Hz with blocks of 32
            // gives 8 × 501 = 4008 blocks for each stage.
            this.maximumBlockNumber = relativeDelayNlmsData * (fSampleHzIn / blockSizeIn + 1);
            this.receiverLinearitydB = new Vecfun(0);

            this.DelayWolaData = new Delay(bulkDelayIn);
            this.DelayNlmsData = new Delay(relativeDelayNlmsData);
            this.TdtFiltData = new TdtFilt(numberOfTimeDomainTaps, coef);
            this.inputHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            this.desiredHandle = new WolaToolbox(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH);
            // wolaFdafEchoReturnLoss is assigned above, so the filter starts with 1.0 and not the
            // default zero.
            this.WolaAfData = new WolaAf(LC_WOLA_ANALYSIS_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_BLOCK_LENGTH, LC_WOLA_SYNTHESIS_LENGTH, LC_WOLA_STACKING, WOLA_FDAF_TAPS, blockSizeIn, fSampleHzIn, LC_WOLA_FDAF_ADAPTATION_SPEED, wolaFdafEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE);
            // The NLMS filter gets the WOLA analysis length of 64 on top of the time-domain taps.
            this.NlmsData = new Nlms(numberOfTimeDomainTaps + LC_WOLA_ANALYSIS_LENGTH, fSampleHzIn, LC_NLMS_REL_ADAPTATION_SPEED, nlmsEchoReturnLoss, LC_MAXIMUM_SAMPLE_VALUE);

            // NlmsData.Length is the taps plus 64, so this check can never pass and the NLMS
            // filter always starts from zero coefficients.
            if (NlmsData.Length == numberOfTimeDomainTaps)
            {
                NlmsData.Coefficient = coef;
            }
        }

        /**
         * @brief 	Call the procedures that perform the speaker-to-microphone path estimation <br>
         * 
         *	Generates noise input signal 'input'<br>
         *	Filters it with the time domain filter<br>
         *	Delays the input signal by 'bulkDelay'<br>
         *	Wola analysis and forward FFT<br>
         *	NLMS or FDAF is called<br>
         *	Calculates the ERLE in time and if checks if NLMS or FDAF should continue<br>
         *	Updates block number and checks if maximum is reached<br>
         *	
         * @param 	goOn	boolean that determines whether points are added or not <br>
         * @retval	goOn	boolean that has been changed if process has finished
         */
        public void ProcessBlock(ref bool goOn)
        {
            float erlefdaf, erlenlms;
            Vecfun input = new Vecfun(blockSize);
            Vecfun inputBlock = new Vecfun(blockSize);
            Vecfun input1block = new Vecfun(blockSize);
            Vecfun microphoneBlock = new Vecfun(blockSize);
            Vecfun microphoneIdeal1 = new Vecfun(blockSize);
            Vecfun desiredBlock = new Vecfun(blockSize);

            // goOn=false given from outside stops all adaptation, while the filtering and ERLE
            // updates still run.
            if (goOn == false)
            {
                this.wolaFdafupdateYesNo = false;
                this.updateNlmsYesNo = false;
            }

            // The seed is passed by ref so that the noise sequence carries on from block to block,
            // starting the same way from LC_RANDOM_SEED.
            input.FloatCreateNoise(blockSize, LC_MAXIMUM_SAMPLE_VALUE, ref this.seed);
            // The simulated microphone signal is the noise passed through the programmed
            // time-domain path.
            TdtFiltData.FilterBlock(input, ref microphoneIdeal1);

            DelayWolaData.ProcessBlock(input, ref inputBlock);
            DelayNlmsData.ProcessBlock(input, ref input1block);

            WolaAfData.ProcessBlockTime(inputBlock, microphoneIdeal1, this.wolaFdafupdateYesNo, ref inputHandle, ref desiredHandle, ref microphoneBlock);

            // The ERLE from before this block is kept to detect a drop once it is recomputed.
            erlefdaf = this.wolaFdafERLE;

            microphoneIdeal1.FloatScale(microphoneIdeal1.GetLength, 0, (float)(desiredHandle.GetScaleFactor));		// needed to use complex multiplication
            microphoneBlock.FloatCalculateERLE(this.blockSize, microphoneIdeal1, ref this.wolaFdafERLE);
            // The echo-return-loss input for the next block is scaled by the new ERLE.
            WolaAfData.echoReturnLoss = this.wolaFdafEchoReturnLoss * this.wolaFdafERLE;

            if (this.wolaFdafupdateYesNo == true)
            {
                this.wolaFdafBlockNumber += 1;
                if (this.wolaFdafBlockNumber > this.maximumBlockNumber)
                {
                    this.wolaFdafupdateYesNo = false;
                }
                // Adaptation stops when the ERLE falls, and NLMS is then switched on, so the two
                // stages run one after the other.
                if (erlefdaf > this.wolaFdafERLE * LC_EPS)
                {
                    this.wolaFdafupdateYesNo = false;
                }
                if (this.wolaFdafupdateYesNo == false)
                {
                    this.updateNlmsYesNo = true;
                }
            }

            // The NLMS input is scaled by the same WOLA factor as the desired signal, so their
            // levels match.
            input1block.FloatScale(blockSize, 0, (float)(desiredHandle.GetScaleFactor));
            erlenlms = this.nlmsERLE;
            // NLMS models the residue left by the WOLA stage, using the noise delayed by 8
            // samples.
            NlmsData.ProcessBlock(input1block, microphoneBlock, updateNlmsYesNo, ref desiredBlock);
            desiredBlock.FloatCalculateERLE(this.blockSize, microphoneBlock, ref this.nlmsERLE);
            NlmsData.echoReturnLoss = this.nlmsERLE * nlmsEchoReturnLoss;

            if ((this.wolaFdafupdateYesNo == false) && (this.updateNlmsYesNo == true))
            {
                this.nlmsBlockNumber += 1;

                if (this.nlmsBlockNumber > this.maximumBlockNumber)
                {
                    this.updateNlmsYesNo = false;
                }
                // NLMS stops on an ERLE drop only once the ERLE is above 10 dB; the limit on the
                // block count applies in every case.
                if ((erlenlms > this.nlmsERLE * LC_EPS) && (LC_NLMS_ERLE_MIN_DB * (float)(Math.Log10(this.nlmsERLE)) > LC_NLMS_ERLE_MIN_DB))
                {
                    this.updateNlmsYesNo = false;
                }
            }
            // With a time-domain filter of length zero, the process ends after this block.
            if ((((this.wolaFdafupdateYesNo == false) && (this.updateNlmsYesNo == false))) || TdtFiltData.GetFilterLength == 0)
            {
                goOn = false;
            }
        }

        /**
         * @brief 	Evlauate FDAF coefficients<br>
         *
         *	evaluate frequency domain filter coefficients<br>
         *	extract wola section information
         *	
         * @param 	Nothing
         * @retval	returnValue	Return msg data
         */
        public Vecfun GetWolaFdafCoefficients
        {
            get
            {
                float real, imag;
                uint index = 0;
                WolaFunComplexMatrix coefficients = WolaAfData.GetCoefficients;
                Vecfun returnValue = new Vecfun(LC_WOLA_ANALYSIS_LENGTH);
                for (uint count = 0; count < WolaAfData.GetNumberOfTaps; count++)
                {
                    // Only the first half of the FFT bins is exported, with real and imaginary
                    // values interleaved per tap into a vector of 64.
                    for (uint count1 = 0; count1 < WolaAfData.GetFftLength / 2; count1++)
                    {
                        real = (float)(coefficients.complexMatrix[count].ComplexGetRealValue(count1));
                        imag = (float)(coefficients.complexMatrix[count].ComplexGetImagValue(count1));
                        returnValue.FloatSetValue(real, index++);
                        returnValue.FloatSetValue(imag, index++);
                    }
                }
                return returnValue;
            }
        }

        /**
        * @brief 	Get MSG depending on which is valid<br>
        *
        *	Reduces calculated MSG to 'numberOfMsgBins' bins
        *	
        * @param 	numberOfMSGbins		Number of MSG bins<br>
        * @param   validMSGoff			True if MSG Off is valid<br>
        * @param   validMSGon			True if MSG On is valid<br>
        * @param   frequencyRel			Relative frequencies of the MSG bins
        * @retval	msgdBoff            MSG Off<br>
        * @retval	msgdBon				MSG On
        */
        public void GetMSG(uint numberOfMSGbins, bool validMSGoff, bool validMSGon, ref Vecfun msgdBoff, ref Vecfun msgdBon, Vecfun frequencyRel)
        {
            // The smallest power of two of at least 4 that holds the longer filter, e.g. 216 taps
            // give 256.
            uint fftLength = 4;
            while (fftLength < Math.Max(TdtFiltData.GetFilterLength, NlmsData.Length))
            {
                fftLength <<= 1;
            }

            Vecfun msgFulldB = new Vecfun(fftLength);

            if (validMSGoff)
            {
                uint cf = 0;
                Vecfun timeDomainCoefficients = TdtFiltData.GetCoefficients;
                this.CalculateMSG(timeDomainCoefficients, fftLength, ref msgFulldB);
                // The MSG is clamped to the range 0–100 dB.
                msgFulldB.FloatMinimum(msgFulldB, fftLength, LC_MAX_MAX_STABLE_GAIN_DB, ref cf);	//Maximum Stable Gain
                msgFulldB.FloatMaximum(msgFulldB, fftLength, LC_MIN_MAX_STABLE_GAIN_DB, ref cf);	//Maximum Stable Gain
            }
            else
            {
                // All fftLength elements of msgFulldB are cleared to zero.
                msgFulldB.FloatZero(fftLength);
            }

            Vecfun msgShortdB = new Vecfun(WOLA_FDAF_NUMBER_OF_BINS);
            Vecfun frequencyRelMin = new Vecfun(WOLA_FDAF_NUMBER_OF_BINS);
            this.LF_GetMinimumMSG(fftLength, WOLA_FDAF_NUMBER_OF_BINS, msgFulldB, ref msgShortdB, ref frequencyRelMin);

            if (validMSGoff)
            {
                // The receiver linearity in dB is subtracted from the reduced MSG bins.
                msgShortdB.FloatSubtract(this.GetReceiverLinearitydBlength, msgShortdB, this.ReceiverLinearitydB);
            }

            this.LF_Interpolate(msgShortdB, frequencyRelMin, WOLA_FDAF_NUMBER_OF_BINS, numberOfMSGbins, ref msgdBoff, frequencyRel);

            if (validMSGon)
            {
                // The second pass reuses msgFulldB, msgShortdB and frequencyRelMin, so the 'off'
                // result must be interpolated before this point.
                uint cf = 0;
                Vecfun timeDomainCoefficients = NlmsData.Coefficient;
                this.CalculateMSG(timeDomainCoefficients, fftLength, ref msgFulldB);
                msgFulldB.FloatMinimum(msgFulldB, fftLength, LC_MAX_MAX_STABLE_GAIN_DB, ref cf);	//Maximum Stable Gain
                msgFulldB.FloatMaximum(msgFulldB, fftLength, LC_MIN_MAX_STABLE_GAIN_DB, ref cf);	//Maximum Stable Gain
            }
            else
            {
                msgFulldB.FloatZero(fftLength);
            }

            this.LF_GetMinimumMSG(fftLength, WOLA_FDAF_NUMBER_OF_BINS, msgFulldB, ref msgShortdB, ref frequencyRelMin);

            if (validMSGon)
            {
                msgShortdB.FloatSubtract(this.GetReceiverLinearitydBlength, msgShortdB, this.ReceiverLinearitydB);
            }

            this.LF_Interpolate(msgShortdB, frequencyRelMin, WOLA_FDAF_NUMBER_OF_BINS, numberOfMSGbins, ref msgdBon, frequencyRel);
        }

        /**
         * @brief 	Calculate the MSG <br>
         * 
         *	Calculates the power spectrum (synonym: periodogram) of the system<p>
         *  and returns the MSG (Maximum Stable Gain) in dB<br>
         *	
         * @param 	coefficients    Time domain coefficirnts<br>
         * @param	fftLength		Length of FFT
         * @retval	msgdB			Return MSG in dB<br>
         */
        public void CalculateMSG(Vecfun coefficients, uint fftLength, ref Vecfun msgdB)
        {
            FFT fft = new FFT(fftLength);
            // The coefficients are zero-padded to fftLength; copying more coefficients than
            // fftLength would overflow.
            msgdB.FloatZero(fftLength);
            msgdB.FloatCopy(coefficients.GetLength, 0, 0, coefficients);
            fft.RealInputFFT(msgdB, ref msgdB);
            // Power is |H|² per bin from DC to Nyquist, in place in the packed layout.
            fft.CalcPower(msgdB, ref msgdB);
            msgdB.FloatdB10(fftLength / 2 + 1, msgdB);
            // MSG = −10·log10|H|², so a path gain of −20 dB gives an MSG of 20 dB.
            msgdB.FloatScale(fftLength / 2 + 1, 0, -1.0f);
            // Only bins 0..N/2 carry MSG values, so the leftover entries from N/2+1 on are
            // cleared.
            msgdB.FloatZero(fftLength / 2 - 1, fftLength / 2 + 1);
        }

        /**
          * @brief 	get Property of the FirstCoefficientToUpdate <br>
          * 
          *	Set and Get first coefficient to be updated i.e. having left index coefficientToUpdate <p>
          *	
          * @param 	coefficientToUpdate	Determine which coefficient is to be updated
          * @retval	coefficientToUpdate	First coefficient value determine to be updated 
         */
        public uint FirstCoefficientToUpdate
        {
            set { this.WolaAfData.FirstCoefficientToUpdate = value; }
            get { return this.WolaAfData.FirstCoefficientToUpdate; }
        }

        /**
          * @brief 	Set and get ReceiverLinearitydB <br>
          * 
          *	This function sets and gets ReceiverLinearitydB
          *	
          * @param 	value	ReceiverLinearitydB to be set
          * @retval	receiverLinearitydB	ReceiverLinearitydB to be gotten 
         */
        public Vecfun ReceiverLinearitydB
        {
            set { this.receiverLinearitydB = value; }
            get { return this.receiverLinearitydB; }
        }

        /**
          * @brief 	Get a length of ReceiverLinearitydB <br>
          * 
          *	This function returns the length of ReceiverLinearitydB
          *	
          * @retval	receiverLinearitydB.length Length of ReceiverLinearitydB
         */
        public uint GetReceiverLinearitydBlength
        {
            get { return this.receiverLinearitydB.GetLength; }
        }

        /********************************* PRIVATE FUNCTIONS *****************************************/

        /**
         * @brief 	Get minimum MSG in frequency bins<br>
         * 
         *	Calculates MSG of data in 'numberOfMSGbins' bins<br>
         *	
         * @param 	fftLength			Length of FFT<br>
         * @param	numberOfMSGbins		Number of MSG bins<br>
         * @param	msgFulldB			Full MSG in dB
         * @retval	msgShortdB			MSG of data in 'numberOfMSGbins' bins<br>
         * @retval	frequencyRel		Relative frequency of 'numberOfMSGbins' bins<br>
         */
        private void LF_GetMinimumMSG(uint fftLength, uint numberOfMSGbins, Vecfun msgFulldB, ref Vecfun msgShortdB, ref Vecfun frequencyRel)
        {
            // The full spectrum has N/2+1 bins from DC to Nyquist; with 17 short bins both grids
            // are mapped onto 0..1.
            uint numberOfMSGfullBins = (fftLength / 2 + 1);

            uint fullBin = 0;
            float minimumHigh;
            float minimumLow;
            float frequencyShort;
            float frequencyFull;
            float currentResult;

            for (uint shortBin = 0; ((shortBin < numberOfMSGbins) && (fullBin < numberOfMSGfullBins)); shortBin++)
            {
                // Both frequency grids are relative, with 0 at DC and 1 at Nyquist.
                frequencyShort = (float)(shortBin) / (numberOfMSGbins - 1);// relative frequency
                minimumLow = (float)(shortBin + 1) / (numberOfMSGbins - 1);
                // Each short bin takes the minimum of the full bins nearer to it than to the next
                // short bin; the first one is seeded with the current full bin.
                minimumHigh = msgFulldB.array[fullBin];
                // case "relative frequency" left actual frequency
                for (frequencyFull = (float)(fullBin) / (numberOfMSGfullBins - 1); (frequencyFull - frequencyShort) < (minimumLow - frequencyFull) & (fullBin < numberOfMSGfullBins); fullBin++, frequencyFull = (float)(fullBin) / (numberOfMSGfullBins - 1))
                {
                    minimumHigh = Math.Min(minimumHigh, msgFulldB.array[fullBin]);	//  MINIMUM  the  interval
                }

                currentResult = minimumHigh;
                msgShortdB.FloatSetValue(currentResult, shortBin);
                frequencyRel.FloatSetValue(frequencyShort, shortBin);
            }
        }

        /**
         * @brief 	Interpolate the data <br>
         * 
         *	Interpolates data for a corresponding interpolation method<br>
         *	
         * @param 	msgdBmin			MSGmin data<br>
         * @param	frequencyRelMin		Relative frequency<br>
         * @param 	numberOfMSGminBins	Number of bins of minimum MSG<br>
         * @param	numberOfMSGbins		Number of MSG bins<br>
         * @retval	msgdB				Interpolated data<br>
         * @param	frequencyRel		Relative frequency<br>
         */
        private void LF_Interpolate(Vecfun msgdBmin, Vecfun frequencyRelMin, uint numberOfMSGminBins, uint numberOfMSGbins, ref Vecfun msgdB, Vecfun frequencyRel)
        {
            // The method is fixed to sigmoid; the linear branch is never reached.
            uint canonicalInterpolationMethod = 2; //sigmoid

            if (canonicalInterpolationMethod == 1)
            {
                msgdB.FloatLinearInterpolate(frequencyRelMin, msgdBmin, numberOfMSGminBins, frequencyRel, numberOfMSGbins);
                return;
            }

            if (canonicalInterpolationMethod == 2)	// sigmoid
            {
                msgdB.FloatInterpolateSigmoid(frequencyRelMin, msgdBmin, numberOfMSGminBins, frequencyRel, numberOfMSGbins, LC_SIGMOID_TAU);
            }
        }

    }
}
