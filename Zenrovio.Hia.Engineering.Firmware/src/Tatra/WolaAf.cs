/*
 * Runs a multi-tap adaptive filter on the complex spectra of a weighted overlap-add filter bank.
 * Time blocks are analyzed into spectra. The filter predicts the desired spectrum from the current
 * input spectrum and the spectra of earlier blocks, and the prediction error is synthesized back
 * into time samples. WolaAf keeps per-bin coefficients, a delay line of past input spectra and
 * smoothed per-bin powers across calls, so blocks must arrive in stream order. Each coefficient
 * update is the error times the conjugate input, divided per bin by the larger of the scaled error
 * power and the input power. The helper vector classes supply element-wise arithmetic in a layout
 * where element 0 of a complex vector packs two independent real values.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Every complex vector holds fftLength/2 elements, and every power vector holds one more. The
    /// constructor fixes these sizes, so spectra passed in later must have the same length.
    /// </summary>
    public class WolaAf
    {
        // -- members initialized by the constructor --
        int stacking;                           /*!< stacking scheme (currently only WOLA_EVEN is implemented) */
        /// <summary>
        /// The time-domain loops walk through this count one filter-bank block length at a time.
        /// For example, 256 samples with a block length of 64 give four passes.
        /// </summary>
        uint blockSize;                         /*!< block size: the number of samples in input, output and desired that are processed per call of this function */
        /// <summary>
        /// Stored already divided by the tap count (see constructor), so it is the step size
        /// applied directly to each normalized update.
        /// </summary>
        double adaptationSpeed;                 /*!< the relative adaptation speed */
        /// <summary>
        /// Multiplies the smoothed error power in LF_dividepower. A larger value lets a loud error
        /// dominate the divisor, which shrinks the update.
        /// </summary>
        public double echoReturnLoss;           /*!< the echo return loss (i.e. the approximate ratio between the desired signal and the control signal) */
        public const double MAX_COEF_VALUE = 1;
        /// <summary>
        /// Added to every squared magnitude before smoothing. The smoothed powers therefore settle
        /// no lower than this offset.
        /// </summary>
        double powerOffset;                     /*!< for internal use*/
        /// <summary>
        /// One-pole smoothing weight applied once per processed block. It is derived from the block
        /// length and sample rate in the constructor.
        /// </summary>
        double powerSmoothingCoefficient;       /*!< for internal use */
        /// <summary>
        /// complexMatrix[k] is the spectrum of tap k, which multiplies the input spectrum delayed
        /// by k blocks.
        /// </summary>
        WolaFunComplexMatrix coefficients;      /*!< the Wola adaptive filter coefficients: a set of vectors with fft-length complex coefficients stored in a WolaFunComplexMatrix */
        /// <summary>
        /// complexMatrix[k] holds the input spectrum from k+1 blocks ago. Tap 0 uses the current
        /// input directly, so one vector fewer than the number of taps is kept.
        /// </summary>
        WolaFunComplexMatrix inputBuffer;       /*!< for internal use */
        /// <summary>
        /// The last entry, at index fftLength/2, tracks the power of the second real value packed
        /// into element 0.
        /// </summary>
        WolaFunReal errorPower;                 /*!< for internal use */
        /// <summary>
        /// realMatrix[k] tracks the power of the input delayed by k blocks, matching coefficient
        /// tap k. It is shifted one slot per call, in step with inputBuffer.
        /// </summary>
        WolaFunRealMatrix inputPower;           /*!< for internal use */

        /// <summary>
        /// Passed as the first element index to Complex_Add when coefficients are updated, so lower
        /// elements keep their values. Element 0, with both its packed values, adapts only when
        /// this is 0.
        /// </summary>
        uint firstCoefficientToUpdate;/* first coefficient to update (default 0 in "Constructor") */
        private const float LC_SMOOTHING_TIMECONSTANT = 0.00955f; /* time-constant in seconds used to calculate the smoothed power values: with a bandwidth of 570 Hz corresponds to an impulse response of 15 samples at 16 kHz sample rate. Note that this parameter has become independent of the FEC block_length */
        private const uint LC_FIRST_COEFFICIENT_TO_UPDATE = 0;  /* the coefficient with this index and higher than this index are updated according to the NLMS recipe, all other coefficients keep their original value */
        private const uint LC_COEF_BITS = 23;        /* the coefficients are stored with this number of bits left of the binary point */
        private const uint LC_COEF_ULTIMATE_BITS = (100);   /* the coefficients are stored with this number of bits right of the binary point */

        /// <summary>
        /// Turned on by the CoefRound setter. When true, all coefficients are snapped to a grid
        /// after every update.
        /// </summary>
        private bool roundCoefYesNo;            /* round coef? */
        /// <summary>
        /// Number of fractional bits in the rounding grid. It starts at LC_COEF_ULTIMATE_BITS, a
        /// value at which rounding stays off.
        /// </summary>
        private uint nCoefRound;                /* coef round */
        /// <summary>
        /// One flag per tap. A tap adapts only when its flag is exactly 1; any other value freezes
        /// it.
        /// </summary>
        private uint[] _tapsToUpdate;

        /// <summary>
        /// History and coefficients start at zero. Powers start at maximumSampleValueIn, so the
        /// first normalized updates are divided by a non-zero value.
        /// </summary>
        public WolaAf(uint analysisLengthIn, uint synthesisLengthIn, uint blockLengthIn, uint fftLengthIn,
                                int stackingIn, uint numberOfTapsIn, uint blockSizeIn, uint sampleFrequencyHzIn, float relativeAdaptationSpeedIn, float echoReturnLossIn,
                                float maximumSampleValueIn)
        {
            // For example, an fftLengthIn of 512 gives 256 complex elements per vector and power
            // vectors of 257 entries.
            uint numberOfFftElements = fftLengthIn / 2;  // convert complex FFT length to number of elements
            stacking = stackingIn;
            blockSize = blockSizeIn;
            // For example, a relative speed of 0.5 with 4 taps gives 2*0.5/4 = 0.25. Adding taps
            // shrinks the per-tap step.
            adaptationSpeed = 2 * relativeAdaptationSpeedIn / numberOfTapsIn;
            echoReturnLoss = echoReturnLossIn;
            // Unary minus on the uint block length promotes it to a signed type, so the exponent
            // is negative. For example, a block length of 64 at 16000 Hz gives 64/(0.00955*16000)
            // = 0.419 and exp(-0.419) = 0.658, so the coefficient is about 0.342.
            powerSmoothingCoefficient = 1 - Math.Exp(-blockLengthIn / (double)(LC_SMOOTHING_TIMECONSTANT * sampleFrequencyHzIn));
            // For example, a maximum sample value of 1 gives an offset of 0.001.
            powerOffset = 1E-3 * maximumSampleValueIn * maximumSampleValueIn;
            firstCoefficientToUpdate = LC_FIRST_COEFFICIENT_TO_UPDATE;
            roundCoefYesNo = false;
            nCoefRound = LC_COEF_ULTIMATE_BITS;
            // Every tap starts enabled for adaptation.
            _tapsToUpdate = new uint[numberOfTapsIn];
            for (uint n = 0; n < numberOfTapsIn; n++)
            {
                _tapsToUpdate[n] = 1;
            }

            inputPower = new WolaFunRealMatrix(numberOfFftElements + 1, numberOfTapsIn);        /* one power value for each signal value */
            inputPower.Set(numberOfFftElements + 1, numberOfTapsIn, maximumSampleValueIn);    /* initialize input power non-zero to avoid division by zero */

            errorPower = new WolaFunReal(numberOfFftElements + 1);                         
            errorPower.Set(numberOfFftElements + 1, maximumSampleValueIn);                    /* initialize error power non-zero to avoid division by zero */

            inputBuffer = new WolaFunComplexMatrix(numberOfFftElements, numberOfTapsIn - 1);/* number of old buffers is one smaller than the number of input channel: the first buffer has no history, last buffer are not needed anymore */
            inputBuffer.SetScalar(numberOfFftElements, numberOfTapsIn - 1, 0.0f, 0.0f);

            coefficients = new WolaFunComplexMatrix(numberOfFftElements, numberOfTapsIn);
            // With zero coefficients the first prediction is zero, so the first error equals the
            // desired spectrum.
            coefficients.SetScalar(numberOfFftElements, numberOfTapsIn, 0.0f, 0.0f);
        }

        /// <summary>
        /// Rebuilt from the coefficient vector length, so it is always even. An fftLengthIn of 513
        /// still reports 512.
        /// </summary>
        public uint GetFftLength
        {
            get
            {
                return (2 * coefficients.complexMatrix[0].GetComplexLength);
            }
        }

        public uint GetNumberOfTaps
        {
            get
            {
                return coefficients.GetNumberOfVectors;
            }
        }

        public uint NumberOfTapsToUpdate
        {
            get
            {
                uint nToUpdate = 0;
                for (uint n = 0; n < GetNumberOfTaps; n++)
                {
                    if (_tapsToUpdate[n] == 1)
                    { nToUpdate = n; }
                }
                return nToUpdate;
            }
            // Enables the first value taps and disables the rest; values above the tap count are
            // clamped. For example, value 2 with 4 taps gives flags 1,1,0,0.
            set
            {
                uint n = 0;
                for (n = 0; n < Math.Min(value, GetNumberOfTaps); n++)
                {
                    _tapsToUpdate[n] = 1;
                }
                for (; n < GetNumberOfTaps; n++)
                {
                    _tapsToUpdate[n] = 0;
                }
            }
        }

        /// <summary>
        /// The getter returns the live flag array, so writing into it changes which taps adapt.
        /// </summary>
        public uint[] WhichTapsToUpdate
        {
            get
            {
                return _tapsToUpdate;
            }
            // Copies as many flags as fit and clears the remaining taps. A shorter array therefore
            // disables the trailing taps.
            set
            {
                uint n = 0;
                for (n = 0; n < Math.Min(value.Length, GetNumberOfTaps); n++)
                {
                    _tapsToUpdate[n] = value[n];
                }
                for (; n < GetNumberOfTaps; n++)
                {
                    _tapsToUpdate[n] = 0;
                }
            }
        }

        /*! this C function implements a real-valued multi-channel adaptive filter, operating in a WOLA system, without redundancy (i.e. analysis and synthesis window have the same size).
		    the number of channels of the input signal "input" is called L, and the number of coefficient vectors "coefficients" is called number_of_taps.
            */
        public void ProcessBlockTime(Vecfun input, Vecfun desired, bool updateYesNo, ref WolaToolbox inputHandle, ref WolaToolbox desiredHandle, ref Vecfun error)
        {
            // Spectra are sized from the handles' FFT length, while ProcessBlockFreq indexes by
            // the filter's own length, so the two lengths need to agree.
            uint numberOfTimeElements = desiredHandle.GetBlockLength;
            WolaFunComplex inputWola = new WolaFunComplex(inputHandle.GetFFTLength / 2);
            WolaFunComplex desiredWola = new WolaFunComplex(desiredHandle.GetFFTLength / 2);
            // errorWola and desiredWola are the same object, so ProcessBlockFreq writes the error
            // over the desired spectrum. This works because ComplexSubtract reads each element
            // before writing it, and the next pass analyzes the desired signal into the object
            // again.
            WolaFunComplex errorWola = desiredWola;
            WolaFunReal signal = new WolaFunReal(numberOfTimeElements);

            // For example, blockSize 256 with a block length of 64 runs four passes, at sample
            // offsets 0, 64, 128 and 192.
            for (uint n = 0; n < blockSize; n += numberOfTimeElements)
            {              // n = sample number
                // One signal buffer is reused for input, desired and output in turn, so each
                // Analyze consumes it before it is refilled.
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, n, input);
                bool tmp1 = inputHandle.Analyze(signal, ref inputWola);
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, n, desired);
                bool tmp2 = desiredHandle.Analyze(signal, ref desiredWola);
                ProcessBlockFreq(inputWola, desiredWola, updateYesNo, ref errorWola);
                // The error is synthesized through the desired signal's handle and written back at
                // the same offset n.
                tmp2 = desiredHandle.Synthesize(errorWola, ref signal);
                signal.ConvertWolaReal2Vecfun(numberOfTimeElements, n, ref error);
            }
        }

        /*! this C function implements a real-valued multi-channel adaptive filter, operating in a WOLA system, without redundancy (i.e. analysis and synthesis window have the same size).
		    the number of channels of the input signal "input" is called L, and the number of coefficient vectors "coefficients" is called number_of_taps.
            */
        public void ProcessBlockFreq(WolaFunComplex inputWola, WolaFunComplex desiredWola, bool updateYesNo, ref WolaFunComplex errorWola)
        {
            // Forms the error as desired minus the sum over taps of coefficient times the input
            // delayed by the tap index. It then advances the powers, optionally updates the
            // coefficients, and shifts the delay line, in that order.
            uint numberOfFftElements = GetFftLength / 2;
            // Allocated on every call. Vector 0 first accumulates the prediction and is
            // overwritten by the tap-0 update only after the error exists.
            WolaFunComplexMatrix updateCoefs = new WolaFunComplexMatrix(numberOfFftElements, GetNumberOfTaps); /* complex coefficients to store the update coefficients and its temporary values */
            WolaFunComplex predictedDesired = updateCoefs.complexMatrix[0];

            /* Predict desired signal. If gain in filter then error signal basically bypasses AF and is equal to desired signal  */
            predictedDesired.ComplexMultiply(inputWola, coefficients.complexMatrix[0]);
            // Tap n uses inputBuffer[n-1], the input from n blocks ago. The buffer is shifted only
            // at the end of this method, so here it still holds earlier calls' inputs.
            for (uint n = 1; n < GetNumberOfTaps; ++n)
            {
                predictedDesired.ComplexMultiplyAdd(inputBuffer.complexMatrix[n - 1], coefficients.complexMatrix[n]);
            }
            // The error is formed before any update, so this call's output uses the coefficients
            // left by the previous call.
            errorWola.ComplexSubtract(desiredWola, predictedDesired);

            // The error power takes in this block's error before the update is divided by it.
            LF_updatepower(numberOfFftElements, stacking, errorWola, powerOffset, powerSmoothingCoefficient, ref errorPower);
            // Shifts the per-tap input powers by one delay step, starting from the oldest slot so
            // nothing is overwritten before it is copied. For example, with 3 taps, slot 2 takes
            // slot 1 and then slot 1 takes slot 0, and the oldest power is dropped.
            for (int n = (int)GetNumberOfTaps - 2; n >= 0; --n)
            {
                inputPower.realMatrix[n + 1].Copy(numberOfFftElements + 1, 0, 0, inputPower.realMatrix[n]); // input power has numberOfFftElements+1 values !
            }
            // Slot 0 then receives the current input's power, so slot k describes the input seen
            // by tap k.
            LF_updatepower(numberOfFftElements, stacking, inputWola, powerOffset, powerSmoothingCoefficient, ref inputPower.realMatrix[0]);

            // When updateYesNo is false the coefficients stay fixed, but the powers and delay line
            // still advance, so a later update sees current history.
            if (updateYesNo)
            {
                for (uint n = 0; n < GetNumberOfTaps; ++n)
                {
                    if (n == 0)
                    {
                        // Tap 0 correlates the error with the current input. Vector 0 can be
                        // overwritten now because the prediction is no longer needed.
                        updateCoefs.complexMatrix[0].ComplexMultiplyConjugate(errorWola, inputWola);
                    }
                    else
                    {
                        updateCoefs.complexMatrix[n].ComplexMultiplyConjugate(errorWola, inputBuffer.complexMatrix[n - 1]);
                    }
                    // Each tap is divided by its own delayed input power and by the error power
                    // shared by all taps. Input and output are the same vector, which
                    // LF_dividepower handles element by element.
                    LF_dividepower(numberOfFftElements, stacking, updateCoefs.complexMatrix[n], inputPower.realMatrix[n], errorPower, echoReturnLoss, ref updateCoefs.complexMatrix[n]);
                    // Altogether the update is adaptationSpeed * E * conj(X) /
                    // max(echoReturnLoss*Pe, Px) per bin. E is the error, X the tap's input, Pe
                    // the error power and Px the tap's input power.
                    updateCoefs.complexMatrix[n].ComplexRealScale(adaptationSpeed, updateCoefs.complexMatrix[n]);
                }

                // Updates are computed for every tap but added only to taps whose flag is 1.
                for (uint n = 0; n < GetNumberOfTaps; ++n)
                {
                    if (_tapsToUpdate[n] == 1)
                    {
                        coefficients.complexMatrix[n].Complex_Add(firstCoefficientToUpdate, coefficients.complexMatrix[n], updateCoefs.complexMatrix[n]);/* update selected coefficients only */
                    }
                }

                // Rounding runs only on update calls and covers all taps, frozen ones included.
                if (roundCoefYesNo == true)
                {
                    for (uint n = 0; n < coefficients.GetNumberOfVectors; n++)
                    {
                        // With maxValue 1, each coefficient is rounded to the nearest multiple of
                        // 2^-nCoefRound.
                        coefficients.complexMatrix[n].ComplexRoundTwoBits(1, nCoefRound);
                    }
                }
            }
            /* update input buffer */
            if (GetNumberOfTaps > 1)
            {
                // For 2 taps, the uint result of 2-3 wraps and the int cast makes it -1, so the
                // loop is skipped and only slot 0 is written. For 4 taps it runs n=1 and then n=0,
                // moving slot 1 to 2 and slot 0 to 1. The surrounding check covers 1 tap, where
                // the buffer has no vectors.
                for (int n = (int)(GetNumberOfTaps - 3); n >= 0; --n)//- 3 because: -1 as arraysizes are 1 larger than indeces -1 because the next loop starts at n=i+1 -1 becaus there is 1 less residual delay lines than taps (first tap does not need a residual delayline)
                {
                    inputBuffer.complexMatrix[n + 1].ComplexCopy(inputBuffer.complexMatrix[n]);
                }
                // The current input becomes the one-block-old input for the next call.
                inputBuffer.complexMatrix[0].ComplexCopy(inputWola);
            }
        }

        /*! This function provides a beamformer using the adaptive filter */
        public void ProcessBlockTime(Vecfun input,
                                            Vecfun desiredOmni,
                                            Vecfun desiredDir,
                                            Vecfun SteeringVector,
                                            double BetaInit,
                                            bool updateYesNo,
                                            ref WolaToolbox inputHandle,
                                            ref WolaToolbox desiredOmniHandle,
                                            ref WolaToolbox desiredDirHandle,
                                            ref WolaToolbox desiredHandle,
                                            ref Vecfun error,
                                            ref Vecfun desired)
        {
            // Builds a beamformer output from the omni and directional spectra and uses it as the
            // adaptive filter's desired signal. error receives the filter's error, and desired
            // receives the beamformer output.
            uint numberOfTimeElements = desiredOmniHandle.GetBlockLength;
            WolaFunComplex inputWola = new WolaFunComplex(inputHandle.GetFFTLength / 2);
            WolaFunComplex desiredOmniWola = new WolaFunComplex(desiredOmniHandle.GetFFTLength / 2);      /* complex vector used for Wola data processing */
            WolaFunComplex desiredDirWola = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            WolaFunComplex errorWola = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            WolaFunComplex error_Wola;
            WolaFunReal signal = new WolaFunReal(numberOfTimeElements);      /* real vector used for Wola data processing (size equals block length dependent of the type of leading edge Window) */

            //Beamforming
            WolaFunComplex SteeringVec = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            // The steering spectrum is loaded once per call, from the layout of real parts
            // followed by imaginary parts.
            SteeringVec.CopyVecfunToComplex(SteeringVector);

            // error_Wola aliases desiredOmniWola, so the filter's error overwrites the omni
            // spectrum after the target has been built from it. The next pass analyzes the omni
            // signal into it again.
            error_Wola = desiredOmniWola;
            for (uint sampleNumber = 0; sampleNumber < blockSize; sampleNumber += numberOfTimeElements)
            {
                /* INPUT WOLA TRANSFORM */
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, input);
                bool tmp1 = inputHandle.Analyze(signal, ref inputWola);
                /* DESIRED WOLA TRANSFORM */
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, desiredOmni);
                bool tmp2 = desiredOmniHandle.Analyze(signal, ref desiredOmniWola);
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, desiredDir);
                bool tmp3 = desiredDirHandle.Analyze(signal, ref desiredDirWola);

                //new delayed approach, done in GSC
                 errorWola.ComplexMultiply(desiredOmniWola, SteeringVec);
                 // After this and the next two steps, errorWola = omni - BetaInit*(dir - omni*S),
                 // where S is the steering spectrum.
                 errorWola.ComplexSubtract(desiredDirWola, errorWola);
                 errorWola.ComplexRealScale(-BetaInit, errorWola);
                 errorWola.Complex_Add(0, desiredOmniWola, errorWola);
                 //to have division by two due to the later summation in GSC
                 desiredDirWola.ComplexMultiply(desiredDirWola, SteeringVec);
                 errorWola.ComplexSubtract(errorWola, desiredDirWola);
                 // The result is 0.5*(omni - BetaInit*(dir - omni*S) - dir*S). For example, with
                 // S=1, BetaInit=0 and omni=dir=1 in a bin, this gives 0.5*(1-1) = 0.
                 errorWola.ComplexRealScale(0.5, errorWola);

                // ProcessBlockFreq only reads errorWola as its desired input and writes the error
                // into error_Wola, so the beamformer output survives for synthesis below.
                ProcessBlockFreq(inputWola, errorWola, updateYesNo, ref error_Wola);

                /* OUTPUT WOLA TRANSFORM */
                desiredOmniHandle.Synthesize(error_Wola, ref signal);
                signal.ConvertWolaReal2Vecfun(numberOfTimeElements, sampleNumber, ref error);
                desiredHandle.Synthesize(errorWola, ref signal);
                signal.ConvertWolaReal2Vecfun(numberOfTimeElements, sampleNumber, ref desired);
            }
        }

        /*! This function provides a beamformer using the adaptive filter */
        public void ProcessBlockTime(Vecfun input,
                                            Vecfun desiredOmni,
                                            Vecfun desiredFrontDipole,
                                            Vecfun desiredRearDipole,
                                            Vecfun jma_OmniWeights,
                                            Vecfun jma_FrontDipoleWeights,
                                            Vecfun jma_RearDipoleWeights,
                                            bool updateYesNo,
                                            ref WolaToolbox inputHandle,
                                            ref WolaToolbox desiredOmniHandle,
                                            ref WolaToolbox desiredFrontDipoleHandle,
                                            ref WolaToolbox desiredRearDipoleHandle,
                                            ref WolaToolbox desiredDirHandle,
                                            ref WolaToolbox desiredHandle,
                                            ref Vecfun error,
                                            ref Vecfun desired)
        {
            // Builds the desired spectrum as a per-bin weighted sum of the omni, front-dipole and
            // rear-dipole spectra. It then runs the adaptive filter against that sum.
            uint numberOfTimeElements = desiredOmniHandle.GetBlockLength;
            WolaFunComplex inputWola = new WolaFunComplex(inputHandle.GetFFTLength / 2);
            WolaFunComplex desiredOmniWola = new WolaFunComplex(desiredOmniHandle.GetFFTLength / 2);      /* complex vector used for Wola data processing */
            WolaFunComplex desiredFrontDipoleWola = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            WolaFunComplex desiredRearDipoleWola = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            WolaFunComplex desiredOmniDipoleWola = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            WolaFunComplex desiredOmnipOmniApproxWola = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            WolaFunComplex error_Wola;
            WolaFunReal signal = new WolaFunReal(numberOfTimeElements);      /* real vector used for Wola data processing (size equals block length dependent of the type of leading edge Window) */

            //MMSEBF
            WolaFunComplex omniWeigs = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            // The weight spectra are loaded once per call, from the layout of real parts followed
            // by imaginary parts. They stay fixed for every block in the call.
            omniWeigs.CopyVecfunToComplex(jma_OmniWeights);

            WolaFunComplex dipolFWeigs = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            dipolFWeigs.CopyVecfunToComplex(jma_FrontDipoleWeights);

            WolaFunComplex dipolRWeigs = new WolaFunComplex(desiredDirHandle.GetFFTLength / 2);
            dipolRWeigs.CopyVecfunToComplex(jma_RearDipoleWeights);

            // As in the other beamformer overload, the filter's error is written into the omni
            // spectrum object.
            error_Wola = desiredOmniWola;
            for (uint sampleNumber = 0; sampleNumber < blockSize; sampleNumber += numberOfTimeElements)
            {
                /* INPUT WOLA TRANSFORM */
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, input);
                bool tmp1 = inputHandle.Analyze(signal, ref inputWola);
                /* DESIRED WOLA TRANSFORM */
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, desiredOmni);
                bool tmp2 = desiredOmniHandle.Analyze(signal, ref desiredOmniWola);
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, desiredFrontDipole);
                bool tmp3 = desiredFrontDipoleHandle.Analyze(signal, ref desiredFrontDipoleWola);
                signal.ConvertVecfun2WolaReal(numberOfTimeElements, sampleNumber, desiredRearDipole);
                bool tmp4 = desiredRearDipoleHandle.Analyze(signal, ref desiredRearDipoleWola);

                //MMSEBF
                desiredOmnipOmniApproxWola.ComplexMultiply(desiredOmniWola, omniWeigs);
                desiredOmnipOmniApproxWola.ComplexMultiplyAdd(desiredFrontDipoleWola, dipolFWeigs);
                desiredOmnipOmniApproxWola.ComplexMultiplyAdd(desiredRearDipoleWola, dipolRWeigs);

                ProcessBlockFreq(inputWola, desiredOmnipOmniApproxWola, updateYesNo, ref error_Wola);

                /* OUTPUT WOLA TRANSFORM */
                desiredOmniHandle.Synthesize(error_Wola, ref signal);
                signal.ConvertWolaReal2Vecfun(numberOfTimeElements, sampleNumber, ref error);
                // desired receives the weighted-sum target, while error above receives the
                // filter's error.
                desiredHandle.Synthesize(desiredOmnipOmniApproxWola, ref signal);
                signal.ConvertWolaReal2Vecfun(numberOfTimeElements, sampleNumber, ref desired);
            }
        }

        /*! this function provides access to the underlying WolaFunComplexMatrix object */
        public WolaFunComplexMatrix GetCoefficients
        {
            get
            {
                return coefficients;
            }
        }

        public uint FirstCoefficientToUpdate
        {
            get
            {
                return firstCoefficientToUpdate;
            }
            set
            {
                firstCoefficientToUpdate = value;
            }
        }

        public VecfunMatrix TimeCoefficients
        {
            get
            {
                // Each tap spectrum is laid out as real parts followed by imaginary parts, with
                // element 0's packed imaginary value at index fftLength/2. It is then
                // inverse-transformed into fftLength real taps.
                Vecfun complexCoefficientArray = new Vecfun(GetFftLength);
                // One row per tap, each GetFftLength samples long.
                VecfunMatrix realCoefficientMatrix = new VecfunMatrix(GetNumberOfTaps, GetFftLength);
                FFT fftObject = new FFT(GetFftLength);
                for (int n = 0; n < GetNumberOfTaps; ++n)
                {
                    coefficients.complexMatrix[n].CopyComplexToVecfun(ref complexCoefficientArray);
                    fftObject.complex2realIFFT(complexCoefficientArray, ref realCoefficientMatrix.vecfunArray[n]);
                }
                return realCoefficientMatrix;
            }
            set
            {
                // Each row of value is forward-transformed and unpacked from the same
                // real-then-imaginary layout, so value needs at least GetNumberOfTaps rows.
                Vecfun complexCoefficientArray = new Vecfun(GetFftLength);
                FFT fftObject = new FFT(GetFftLength);
                for (int n = 0; n < GetNumberOfTaps; ++n)
                {
                    fftObject.RealInputFFT(value.vecfunArray[n], ref complexCoefficientArray);
                    coefficients.complexMatrix[n].CopyVecfunToComplex(complexCoefficientArray);
                }
            }
        }

        public uint CoefRound
        {
            get
            {
                return nCoefRound;
            }
            set
            {
                // Stores value-1 as the number of fraction bits. Rounding is on only when that is
                // below 99: value 16 rounds to multiples of 2^-15, and 100 or more turns rounding
                // off. Value 0 wraps the uint to its maximum and also turns rounding off.
                nCoefRound = value - 1;

                if (nCoefRound >= (LC_COEF_ULTIMATE_BITS - 1))
                {
                    roundCoefYesNo = false;
                }
                else
                {
                    roundCoefYesNo = true;
                }
            }
        }

        /// <summary>
        /// Exponential smoothing per bin: P += c*(|X|^2 + powerOffset - P), where c is the
        /// smoothing coefficient. For example, P=1, |X|^2=0, offset 0.001 and c=0.342 give 0.658.
        /// signalPower needs numberOfElements+1 entries.
        /// </summary>
        void LF_updatepower(uint numberOfElements, int stacking, WolaFunComplex signalWola, double powerOffset, double powerSmoothingCoefficient, ref WolaFunReal signalPower)
        {
            if (stacking == WolaFunComplex.WOLA_EVEN)
            {

                // Element 0's real value is smoothed into slot 0. Its imaginary value is a
                // separate real-valued bin, smoothed into the extra slot numberOfElements.
                double inputSamples = signalWola.ComplexGetRealValue(0);

                double powerAccu = signalPower.realArray[0];
                powerAccu = powerAccu + powerSmoothingCoefficient * (inputSamples * inputSamples + powerOffset - powerAccu);
                signalPower.SetValue(0, powerAccu);

                inputSamples = signalWola.ComplexGetImagValue(0);
                powerAccu = signalPower.realArray[numberOfElements];
                powerAccu = powerAccu + powerSmoothingCoefficient * (inputSamples * inputSamples + powerOffset - powerAccu);
                signalPower.realArray[numberOfElements] = powerAccu;

                // Bins below numberOfElements are smoothed with the full squared magnitude
                // re^2+im^2.
                for (uint n = 0; n < numberOfElements; n++)
                {

                    inputSamples = signalWola.ComplexGetRealValue(n);
                    double inputSamplesImag = signalWola.ComplexGetImagValue(n);
                    powerAccu = signalPower.realArray[n];
                    powerAccu = powerAccu + powerSmoothingCoefficient * (inputSamples * inputSamples + inputSamplesImag * inputSamplesImag + powerOffset - powerAccu);
                    signalPower.realArray[n] = powerAccu;

                }

            }
        }


        /// <summary>
        /// Divides each update element by max(echoReturnLoss*errorPower, inputPower) for its bin.
        /// For example, a return loss of 2, error power 0.5 and input power 0.3 divide by 1.0,
        /// while an input power of 4 divides by 4. Both powers are initialized and offset above
        /// zero, so the divisor is positive.
        /// </summary>
        void LF_dividepower(uint numberOfElements, int stacking, WolaFunComplex coefficientsUpdateIn, WolaFunReal inputPower, WolaFunReal errorPower, double echoReturnLoss, ref WolaFunComplex coefficientsUpdateOut)
        {
            if (stacking == WolaFunComplex.WOLA_EVEN)
            {

                // Element 0's two packed values are scaled separately: the real part uses power
                // slot 0, and the imaginary part uses slot numberOfElements.
                double coefAccu = coefficientsUpdateIn.ComplexGetRealValue(0);

                // E[yy*], E[xx*] | E[xx*] = F(1-cos(x))    DIRAC 3.5 max inc demodulate 
                double errr = errorPower.realArray[0];
                double inpr = inputPower.realArray[0];
                double divisor = (1.0 / Math.Max(echoReturnLoss * errr, inpr));
                // E[yx] Div(...)
                coefAccu = coefAccu * divisor;
                coefficientsUpdateOut.ComplexSetRealValue(coefAccu, 0);


                coefAccu = coefficientsUpdateIn.ComplexGetImagValue(0);

                errr = errorPower.realArray[numberOfElements];
                inpr = inputPower.realArray[numberOfElements];
                divisor = (1.0 / Math.Max(echoReturnLoss * errr, inpr));

                // E[yy*], E[xx*] 
                coefAccu = coefAccu * divisor;
                coefficientsUpdateOut.ComplexSetImagValue(coefAccu, 0);


                // The remaining elements are complex, and both parts share one divisor.
                for (uint n = 1; n < numberOfElements; ++n)
                {
                    errr = errorPower.realArray[n];
                    inpr = inputPower.realArray[n];
                    divisor = (1.0 / Math.Max(echoReturnLoss * errr, inpr));

                    coefAccu = coefficientsUpdateIn.ComplexGetRealValue(n);
                    // E[yy*], E[xx*] 
                    coefAccu = coefAccu * divisor;
                    coefficientsUpdateOut.ComplexSetRealValue(coefAccu, n);
                    coefAccu = coefficientsUpdateIn.ComplexGetImagValue(n);
                    coefAccu = coefAccu * divisor;
                    coefficientsUpdateOut.ComplexSetImagValue(coefAccu, n);
                }
            }
        }
    }

    /// <summary>
    /// A fixed set of real vectors of equal length. ProcessBlockFreq can pass an element by ref
    /// because only the array field is readonly, not its elements.
    /// </summary>
    public class WolaFunRealMatrix
    {
        public readonly WolaFunReal[] realMatrix;

        public WolaFunRealMatrix(uint numberOfElements, uint numberOfVectors)
        {
            realMatrix = new WolaFunReal[numberOfVectors];
            for(uint n=0;n< numberOfVectors;n++)
            {
                realMatrix[n] = new WolaFunReal(numberOfElements);
            }
        }
        /// <summary>
        /// Fills the first numberOfElements entries of the first numberOfVectors vectors with
        /// realValue.
        /// </summary>
        public void Set(uint numberOfElements, uint numberOfVectors, float realValue)
        {
            for (uint n = 0; n < numberOfVectors; n++)
            {
                realMatrix[n].Set(numberOfElements, realValue);
            }
        }
    }

    /// <summary>
    /// Fixed-length double vector. Its methods take explicit counts and offsets and rely on the
    /// array's own index checks.
    /// </summary>
    public class WolaFunReal
    {
        public readonly double[] realArray;
        public WolaFunReal(uint arrayLength)
        {
            realArray = new double[arrayLength];
        }
        public void Set(uint numberOfElements, float realValue)
        {
            for (uint n = 0; n < numberOfElements; n++)
            {
                realArray[n] = realValue;
            }
        }
        public void SetValue(uint index, double realValue)
        {
            realArray[index] = realValue;
        }
        public void Accumulate(uint numberOfElements, uint firstElementDestination, uint firstElementSource, WolaFunReal source)
        {
            for (uint n = 0; n < numberOfElements; n++)
            {
                realArray[n + firstElementDestination] += source.realArray[n + firstElementSource];
            }
        }
        public void Multiply(uint numberOfElements, WolaFunReal factor1, WolaFunReal factor2)
        {
            for (uint n = 0; n < numberOfElements; n++)
            {
                realArray[n] = factor1.realArray[n] * factor2.realArray[n];
            }
        }
        /// <summary>
        /// Keeps the newest samples at the end of the buffer. For example, a buffer of 8 and a
        /// block of 3 move entries 3..7 to 0..4 and write input 0..2 into 5..7. A block of 10
        /// instead copies its last 8 samples, input 2..9.
        /// </summary>
        public void UpdateBuffer(uint blockLength, WolaFunReal inputBlock)
        { // assumes blockLength <= buffer_length
            uint bufferLength = (uint)realArray.Length;
            if (blockLength < bufferLength)
            {
                this.Move(bufferLength - blockLength, 0, blockLength);
                this.Copy(blockLength, bufferLength - blockLength, 0, inputBlock);
            }
            else
            {
                this.Copy(bufferLength, 0, blockLength - bufferLength, inputBlock);
            }
        }
        /// <summary>
        /// Picks the copy direction so overlapping ranges move correctly: forward when moving
        /// toward lower indices, backward otherwise.
        /// </summary>
        public void Move(uint numberOfElements, uint firstElementDestination, uint firstElementSource)
        {
            if (firstElementDestination < firstElementSource)
            {
                for (uint n = 0; n < numberOfElements; n++)
                {
                    realArray[n + firstElementDestination] = realArray[n + firstElementSource];
                }
            }
            else
            {
                // Counts down with an int so the loop can end below zero, where a uint counter
                // would wrap.
                for (int n = (int)numberOfElements - 1; n >= 0; --n)
                {
                    realArray[n + firstElementDestination] = realArray[n + firstElementSource];
                }
            }
        }
        public void Copy(uint numberOfElements, uint firstElementDestination, uint firstElementSource, WolaFunReal source)
        {
            for (uint n = 0; n < numberOfElements; n++)
            {
                realArray[n + firstElementDestination] = source.realArray[n + firstElementSource];
            }
        }
        /// <summary>
        /// Reads numberOfElements samples, starting at firstElementSource in source, into the start
        /// of this vector.
        /// </summary>
        public void ConvertVecfun2WolaReal(uint numberOfElements, uint firstElementSource, Vecfun source)
        {
            for (uint n = 0; n < numberOfElements; n++)
            {
                realArray[n] = source.array[n + firstElementSource];
            }
        }
        public void ConvertWolaReal2Vecfun(uint numberOfElements, uint firstElementDestination, ref Vecfun destination)
        {
            for (uint n = 0; n < numberOfElements; n++)
            {
                // Each double is narrowed to float on the way out.
                destination.FloatSetValue((float)realArray[n], n + firstElementDestination);
            }
        }

    }


    public class WolaFunComplexMatrix
    {
        public WolaFunComplex[] complexMatrix;
        uint _numberOfVectors;
        public WolaFunComplexMatrix(uint numberOfElements, uint numberOfVectors)
        {
            _numberOfVectors = numberOfVectors;
            complexMatrix = new WolaFunComplex[numberOfVectors];
            for (uint n = 0; n < numberOfVectors; n++)
            {
                complexMatrix[n] = new WolaFunComplex(numberOfElements);
            }
        }

        public uint GetNumberOfVectors
        {
            get
            {
                return _numberOfVectors;
            }
        }

        /// <summary>
        /// Passes firstElement through to Complex_Add for each of the first numberOfVectors
        /// vectors.
        /// </summary>
        public void Add(uint numberOfVectors, uint firstElement, WolaFunComplexMatrix addend1, WolaFunComplexMatrix addend2)
        {
            for (uint n = 0; n < numberOfVectors; n++)
            {
                complexMatrix[n].Complex_Add(firstElement, addend1.complexMatrix[n], addend2.complexMatrix[n]);
            }
        }
        public void SetScalar(uint numberOfElements, uint numberOfVectors, float realValue, float imagValue)
        {
            for (uint n = 0; n < numberOfVectors; n++)
            {
                complexMatrix[n].ComplexSetScalar(realValue, imagValue);
            }
        }
        /// <summary>
        /// Each ComplexCopy copies this vector's full length from the matching source vector.
        /// </summary>
        public void Copy(uint numberOfElements, uint numberOfVectors, WolaFunComplexMatrix source)
        {
            for (uint n = 0; n < numberOfVectors; n++)
            {
                complexMatrix[n].ComplexCopy(source.complexMatrix[n]);
            }
        }

    }


    // this class encapsulates a single complex-valued vector and all operators that we need to process it in a frequency adaptive filter
    public partial class WolaFunComplex
    {
        public const int WOLA_EVEN = 0;        /*!< stacking: even positions contain real parts, odd positions the imaginary parts */
        public const int WOLA_ODD = 1;        /*! reserved for possible future use; not implemented */
        public const int WOLA_REAL_IMAG = 2; /*!< stacking: all real parts are stored in the lower half, all imaginary parts in the upper half */
        //!< this enumeration / list of values is used in constructors to choose between the different stacking schemes */

        double[] realArray;	/*!< the real parts of this complex valued vector */
        double[] imagArray;	/*!< the imaginary parts of this complex valued vector */
        public readonly int stacking; /*!< signifies the stacking used to store the complex vector (currently only WOLA_EVEN can be used) */
        /*!< the constructor initializes all values, and allocates memory */
        public uint GetComplexLength
        {
            get
            {
                return (uint)realArray.Length;
            }
        }

        /// <summary>
        /// The shown constructor sets WOLA_EVEN. The arithmetic and layout methods below act only
        /// when stacking has that value.
        /// </summary>
        public WolaFunComplex(uint numberOfElements)
        {
            realArray = new double[numberOfElements];
            imagArray = new double[numberOfElements];
            stacking = WOLA_EVEN;
        }

        /// <summary>
        /// Element-wise complex product, except element 0, whose two packed real values are
        /// multiplied part by part. The length comes from factor1. The target may be one of the
        /// factors, since each element is read before it is written.
        /// </summary>
        public void ComplexMultiply(WolaFunComplex factor1, WolaFunComplex factor2)
        {
            if (stacking == WOLA_EVEN)
            {

                double real1 = factor1.ComplexGetRealValue(0);
                double real2 = factor2.ComplexGetRealValue(0);
                realArray[0] = real1 * real2;

                double imag1 = factor1.ComplexGetImagValue(0);
                double imag2 = factor2.ComplexGetImagValue(0);
                imagArray[0] = imag1 * imag2;


                for (uint n = 1; n < factor1.GetComplexLength; ++n)
                {
                    real1 = factor1.ComplexGetRealValue(n);
                    real2 = factor2.ComplexGetRealValue(n);
                    imag1 = factor1.ComplexGetImagValue(n);
                    imag2 = factor2.ComplexGetImagValue(n);
                    realArray[n] = real1 * real2 - imag1 * imag2;
                    imagArray[n] = imag1 * real2 + real1 * imag2;
                }
            }

        }

        /// <summary>
        /// Element-wise difference, element 0 included. The target may alias either operand.
        /// </summary>
        public void ComplexSubtract(WolaFunComplex minuend, WolaFunComplex subtrahend)
        {
            if (stacking == WOLA_EVEN)
            {

                double real1 = minuend.ComplexGetRealValue(0);
                double real2 = subtrahend.ComplexGetRealValue(0);
                realArray[0] = real1 - real2;


                double imag1 = minuend.ComplexGetImagValue(0);
                double imag2 = subtrahend.ComplexGetImagValue(0);
                imagArray[0] = imag1 - imag2;


                for (uint n = 1; n < minuend.GetComplexLength; ++n)
                {
                    real1 = minuend.ComplexGetRealValue(n);
                    real2 = subtrahend.ComplexGetRealValue(n);
                    imag1 = minuend.ComplexGetImagValue(n);
                    imag2 = subtrahend.ComplexGetImagValue(n);
                    realArray[n] = real1 - real2;
                    imagArray[n] = imag1 - imag2;
                }
            }
        }
        /// <summary>
        /// Covers this vector's length. ProcessBlockFreq and the beamformers call it in place, with
        /// input equal to this vector.
        /// </summary>
        public void ComplexRealScale(double scale, WolaFunComplex input)
        {
            if (stacking == WOLA_EVEN)
            {
                for (uint n = 0; n < GetComplexLength; ++n)
                {
                    double inputSampleReal = input.ComplexGetRealValue(n);
                    double inputSampleImag = input.ComplexGetImagValue(n);
                    realArray[n] = inputSampleReal * scale;
                    imagArray[n] = inputSampleImag * scale;
                }
            }
        }
        /// <summary>
        /// Computes factor1 times the conjugate of factor2 per element. For example,
        /// (1+2i)*conj(3+4i) = (3+8) + (6-4)i = 11+2i. Element 0's packed values are multiplied
        /// part by part, without conjugation.
        /// </summary>
        public void ComplexMultiplyConjugate(WolaFunComplex factor1, WolaFunComplex factor2)
        {

            if (stacking == WOLA_EVEN)
            {

                double real1 = factor1.ComplexGetRealValue(0);
                double real2 = factor2.ComplexGetRealValue(0);
                realArray[0] = real1 * real2;

                double imag1 = factor1.ComplexGetImagValue(0);
                double imag2 = factor2.ComplexGetImagValue(0);
                imagArray[0] = imag1 * imag2;


                for (uint n = 1; n < GetComplexLength; ++n)
                {
                    real1 = factor1.ComplexGetRealValue(n);
                    real2 = factor2.ComplexGetRealValue(n);
                    imag1 = factor1.ComplexGetImagValue(n);
                    imag2 = factor2.ComplexGetImagValue(n);
                    realArray[n] = real1 * real2 + imag1 * imag2;
                    imagArray[n] = imag1 * real2 - real1 * imag2;
                }
            }
        }

        /// <summary>
        /// Adds factor1*factor2 into the current contents, with element 0 handled as in
        /// ComplexMultiply. ProcessBlockFreq uses it to sum the tap contributions.
        /// </summary>
        public void ComplexMultiplyAdd(WolaFunComplex factor1, WolaFunComplex factor2)
        {
            if (stacking == WOLA_EVEN)
            {

                double real1 = factor1.ComplexGetRealValue(0);
                double real2 = factor2.ComplexGetRealValue(0);
                realArray[0] = realArray[0] + real1 * real2;

                double imag1 = factor1.ComplexGetImagValue(0);
                double imag2 = factor2.ComplexGetImagValue(0);
                imagArray[0] = imagArray[0] + imag1 * imag2;

                for (uint n = 1; n < factor1.GetComplexLength; n++)
                {
                    real1 = factor1.ComplexGetRealValue(n);
                    real2 = factor2.ComplexGetRealValue(n);
                    imag1 = factor1.ComplexGetImagValue(n);
                    imag2 = factor2.ComplexGetImagValue(n);
                    realArray[n] = realArray[n] + real1 * real2 - imag1 * imag2;
                    imagArray[n] = imagArray[n] + imag1 * real2 + real1 * imag2;
                }
            }
        }
        public void ComplexSetScalar(float realValue, float imagValue)
        {
            if (stacking == WOLA_EVEN)
            {
                realArray[0] = realValue;
                imagArray[0] = realValue;
                for (uint n = 1; n < GetComplexLength; n++)
                {
                    realArray[n] = realValue;
                    imagArray[n] = imagValue;
                }
            }
        }

        /// <summary>
        /// Elements below firstElement keep their previous values in this vector. Element 0 is
        /// written only when firstElement is 0. For example, firstElement 3 writes elements 3 and
        /// up.
        /// </summary>
        public void Complex_Add(uint firstElement, WolaFunComplex addend1, WolaFunComplex addend2)
        {
            if (stacking == WOLA_EVEN)
            {

                if (firstElement == 0)
                {
                    double real1 = addend1.ComplexGetRealValue(0);
                    double real2 = addend2.ComplexGetRealValue(0);
                    realArray[0] = real1 + real2;

                    double imag1 = addend1.ComplexGetImagValue(0);
                    double imag2 = addend2.ComplexGetImagValue(0);
                    imagArray[0] = imag1 + imag2;
                }

                for (uint n = Math.Max(1, firstElement); n < GetComplexLength; ++n)
                {
                    double real1 = addend1.ComplexGetRealValue(n);
                    double real2 = addend2.ComplexGetRealValue(n);
                    double imag1 = addend1.ComplexGetImagValue(n);
                    double imag2 = addend2.ComplexGetImagValue(n);
                    realArray[n] = real1 + real2;
                    imagArray[n] = imag1 + imag2;
                }
            }
        }

        /// <summary>
        /// Copies this vector's length from source, with no stacking check.
        /// </summary>
        public void ComplexCopy(WolaFunComplex source)
        {
            for (uint n = 0; n < GetComplexLength; ++n)
            {
                realArray[n] = source.ComplexGetRealValue(n);
                imagArray[n] = source.ComplexGetImagValue(n);
            }
        }
        /// <summary>
        /// Writes real parts to the lower half of destination and imaginary parts to the upper
        /// half, with element 0's imaginary value at index halfLength. Values are narrowed to
        /// float.
        /// </summary>
        public void CopyComplexToVecfun(ref Vecfun destination)
        {
            if (stacking == WOLA_EVEN)
            {
                uint halfLength = destination.GetLength / 2;
                destination.FloatSetValue((float)realArray[0], 0);
                destination.FloatSetValue((float)imagArray[0], halfLength);
                for (uint n = 1; n < GetComplexLength; ++n)
                {
                    destination.FloatSetValue((float)realArray[n], n);
                    destination.FloatSetValue((float)imagArray[n], n + halfLength);
                }
            }
        }

        /// <summary>
        /// Inverse of CopyComplexToVecfun: reads real parts from the lower half of source and
        /// imaginary parts from the upper half, taking element 0's imaginary value from index
        /// halfLength.
        /// </summary>
        public void CopyVecfunToComplex(Vecfun source)
        {
            if (stacking == WOLA_EVEN)
            {
                uint halfLength = source.GetLength / 2;
                realArray[0] = source.array[0];
                imagArray[0] = source.array[halfLength];
                for (uint n = 1; n < GetComplexLength; ++n)
                {
                    realArray[n] = source.array[n];
                    imagArray[n] = source.array[n + halfLength];
                }
            }
        }

        /// <summary>
        /// power needs GetComplexLength+1 entries, and the last receives the square of element 0's
        /// imaginary value. Unlike LF_updatepower, this gives instantaneous values with no
        /// smoothing.
        /// </summary>
        public void ComplexCalculatePower(ref WolaFunReal power)
        {
            if (stacking == WOLA_EVEN)
            {

                power.realArray[0] = realArray[0] * realArray[0];
                power.realArray[GetComplexLength] = imagArray[0] * imagArray[0];
                for (uint n = 1; n < GetComplexLength; ++n)
                {
                    power.realArray[n] = realArray[n] * realArray[n] + imagArray[n] * imagArray[n];
                }
            }
        }

        public double ComplexGetRealValue(uint index)
        {
            double outDoub = realArray[index];
            return outDoub;
        }
        public double ComplexGetImagValue(uint index)
        {
            double outDoub = imagArray[index];
            return outDoub;
        }
        public void ComplexSetRealValue(double realValue, uint index)
        {
            realArray[index] = realValue;
        }
        public void ComplexSetImagValue(double imagValue, uint index)
        {
            imagArray[index] = imagValue;
        }
        /// <summary>
        /// Rounds each part to the nearest multiple of maxValue/2^nBits, with halves rounded up.
        /// For example, maxValue 1 and nBits 3 turn 0.30 into floor(2.4+0.5)/8 = 0.25, and -0.30
        /// into floor(-1.9)/8 = -0.25.
        /// </summary>
        public void ComplexRoundTwoBits(double maxValue, uint nBits)
        {
            // scale up to a int grid (floor,etc only works on ints)
            // floor then down scale by original grid then back to original scaling

            double scale = (1 << (int)nBits) / maxValue;
            double invscale = maxValue / (1 << (int)nBits);

            for (uint i = 0; i < GetComplexLength; i++)
            {
                double @out = System.Math.Floor(realArray[i] * scale + 0.5) * invscale;
                realArray[i] = @out;
                @out = System.Math.Floor(imagArray[i] * scale + 0.5) * invscale;
                imagArray[i] = @out;
            }
        }
    }
}
