/*
 * Runs a frequency-domain adaptive filter that estimates the desired signal from the input and
 * outputs their difference as the error. ProcessBlockTime slices a time block into blockLength
 * pieces and analyzes input and desired through the two WolaToolbox handles. It then passes the
 * bins to ProcessBlockFreq and synthesizes the error back into the error Vecfun. ProcessBlockFreq
 * forms the filter output from the current input frame and the older frames in inputBuffer,
 * subtracts it from desired and updates the smoothed powers. When updating is on, it also adds a
 * power-normalized step to the coefficients. Coefficients, input history and powers persist across
 * calls, so blocks must arrive in time order.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    public class WolaAf // adaptive filter, thread 0
    {// WolaXCN.hpp, CWolaAF class
        /// <summary>
        /// Read on every update by LF_dividepower, where it weights error power against input
        /// power, so a change takes effect on the next block.
        /// </summary>
        public double echoReturnLoss;

        private const float LC_SMOOTHING_TIMECONSTANT = 0.00955f;
        private const uint LC_FIRST_COEFFICIENT_TO_UPDATE = 0;
        private const double LC_MAX_COEF_VALUE = 1.0;
        private const uint LC_COEF_BITS = 15;

        /// <summary>
        /// Only 0 enables the work in LF_updatepower and LF_dividepower; any other value leaves
        /// their outputs untouched.
        /// </summary>
        private Int32 stacking;
        private UInt32 blockSize;
        private double adaptationSpeed;
        private double powerOffset;
        private UInt32 firstCoefficientToUpdate;
        private double powerSmoothingCoefficient;
        private WolaFunComplexMatrix coefficients;
        /// <summary>
        /// Holds numberOfTaps-1 past input frames, newest at index 0, so tap k reads index k-1.
        /// </summary>
        private WolaFunComplexMatrix inputBuffer;
        private WolaFunReal errorPower;
        /// <summary>
        /// Holds one power vector per tap, each one slot longer than the bin count to carry the
        /// imaginary part of bin 0 separately.
        /// </summary>
        private WolaFunRealMatrix inputPower;
        private Boolean roundCoefYesNo;

        public WolaAf(UInt32 analysisLengthIn, UInt32 synthesisLengthIn, UInt32 blockLengthIn, UInt32 fftLengthIn, Int32 stackingIn, UInt32 numberOfTapsIn,
                    UInt32 blockSizeIn, UInt32 sampleFrequencyHzIn, float relativeAdaptationSpeedIn, float echoReturnLossIn, float maximumSampleValueIn)
        {
            UInt32 numberOfWolaElements = fftLengthIn / 2;
            stacking = stackingIn;
            blockSize = blockSizeIn;
            // Normalizes the step by the tap count. Example: relative speed 0.5 with 4 taps gives
            // 0.25.
            adaptationSpeed = 2.0 * relativeAdaptationSpeedIn / numberOfTapsIn;
            echoReturnLoss = echoReturnLossIn;
            // One-pole smoothing factor for a time constant of LC_SMOOTHING_TIMECONSTANT seconds
            // at the given rate. Example: blockLength 16 at 16000 Hz gives 16/152.8 ≈ 0.1047 and a
            // coefficient of about 0.0994.
            powerSmoothingCoefficient = 1.0 - Math.Exp(-((double)blockLengthIn) / (LC_SMOOTHING_TIMECONSTANT * ((float)sampleFrequencyHzIn)));
            // A floor added to every power update that keeps the normalization denominators above
            // zero. Example: a maximum sample value of 1 gives 0.001.
            powerOffset = 0.001 * maximumSampleValueIn * maximumSampleValueIn;
            firstCoefficientToUpdate = 0;
            roundCoefYesNo = false;
            inputPower = new WolaFunRealMatrix(numberOfWolaElements + 1, numberOfTapsIn);
            // Power estimates start at maximumSampleValueIn, and the smoother pulls them toward
            // the measured power.
            inputPower.Set(numberOfWolaElements + 1, numberOfTapsIn, maximumSampleValueIn);
            errorPower = new WolaFunReal(numberOfWolaElements + 1);
            errorPower.Set(numberOfWolaElements + 1, maximumSampleValueIn);
            inputBuffer = new WolaFunComplexMatrix(numberOfWolaElements, numberOfTapsIn - 1);
            inputBuffer.SetScalar(numberOfWolaElements, numberOfTapsIn - 1, 0, 0);
            coefficients = new WolaFunComplexMatrix(numberOfWolaElements, numberOfTapsIn);
            // Coefficients are set to the scalar 0, 0, so until the first update the error equals
            // the desired signal.
            coefficients.SetScalar(numberOfWolaElements, numberOfTapsIn, 0, 0);
        }

        public UInt32 GetFftLength
        {
            get
            {
                // Coefficient vectors hold fftLength/2 complex bins, as set in the constructor, so
                // doubling recovers the FFT length. Example: fftLength 128 gives 64 bins.
                return coefficients.complexMatrix[0].GetComplexLength * 2;
            }
        }

        public UInt32 GetNumberOfTaps
        {
            get
            {
                return coefficients.GetNumberOfVectors;
            }
        }

        public void ProcessBlockTime(Vecfun input, Vecfun desired, Boolean updateYesNo, ref WolaToolbox inputHandle, ref WolaToolbox desiredHandle, ref Vecfun error)
        {
            UInt32 blockLength = desiredHandle.GetBlockLength;
            WolaFunComplex inputWola = new WolaFunComplex(inputHandle.GetFFTLength / 2);
            WolaFunComplex desiredWola = new WolaFunComplex(desiredHandle.GetFFTLength / 2);
            // No separate error buffer is allocated: errorWola starts as the same object as
            // desiredWola.
            WolaFunComplex errorWola = desiredWola;
            UInt32 blockCounter;
            WolaFunReal temporaryTime = new WolaFunReal(blockLength);
            Boolean errorOut;

            // Steps through the block in blockLength pieces. Example: blockSize 64 with
            // blockLength 16 gives passes at offsets 0, 16, 32 and 48.
            for (blockCounter = 0; blockCounter < blockSize; blockCounter += blockLength)
            {
                temporaryTime.ConvertVecfun2WolaReal(blockLength, blockCounter, input);
                errorOut = inputHandle.Analyze(temporaryTime, ref inputWola);

                // temporaryTime is reused for desired after input has been analyzed, and again for
                // the synthesized error.
                temporaryTime.ConvertVecfun2WolaReal(blockLength, blockCounter, desired);

                errorOut = desiredHandle.Analyze(temporaryTime, ref desiredWola);
                ProcessBlockFreq(inputWola, desiredWola, updateYesNo, ref errorWola);

                errorOut = desiredHandle.Synthesize(errorWola, ref temporaryTime);
                temporaryTime.ConvertWolaReal2Vecfun(blockLength, blockCounter, ref error);
            }
        }

        public void ProcessBlockFreq(WolaFunComplex inputWola, WolaFunComplex desiredWola, Boolean updateYesNo, ref WolaFunComplex errorWola)
        {
            UInt32 numberOfWolaElements = GetFftLength / 2;
            WolaFunComplexMatrix coefficientsUpdate = new WolaFunComplexMatrix(numberOfWolaElements, GetNumberOfTaps);
            // mixOutput is the same object as update vector 0, so the error must be formed before
            // the update below overwrites that vector.
            WolaFunComplex mixOutput = coefficientsUpdate.complexMatrix[0];
            mixOutput.ComplexMultiply(inputWola, coefficients.complexMatrix[0]);
            // Tap k pairs coefficient k with the input frame from k blocks earlier, held in
            // inputBuffer at k-1; tap 0 uses the current frame.
            for (UInt32 vector = 1; vector < GetNumberOfTaps; vector++)
            {
                mixOutput.ComplexMultiplyAdd(inputBuffer.complexMatrix[vector - 1], coefficients.complexMatrix[vector]);
            }

            errorWola.ComplexSubtract(desiredWola, mixOutput);
            LF_updatepower(numberOfWolaElements, stacking, errorWola, powerOffset, powerSmoothingCoefficient, ref errorPower);
            // Shifts the per-tap input powers one tap older, working backwards so each is copied
            // before it is overwritten, then tap 0 is refreshed from the current frame. Example
            // with 3 taps: power 1 goes to 2, then 0 goes to 1.
            for (Int32 vector = (int)GetNumberOfTaps - 2; vector >= 0; vector--)
            {
                inputPower.realMatrix[vector + 1].Copy((numberOfWolaElements + 1), 0, 0, inputPower.realMatrix[vector]);
            }
            LF_updatepower(numberOfWolaElements, stacking, inputWola, powerOffset, powerSmoothingCoefficient, ref inputPower.realMatrix[0]);

            if ((updateYesNo))
            {
                for (UInt32 vector = 0; vector < GetNumberOfTaps; vector++)
                {
                    if (vector == 0)
                    {
                        // Each tap's raw step is the error times the conjugate of that tap's input
                        // frame, then normalized and scaled by adaptationSpeed.
                        coefficientsUpdate.complexMatrix[0].ComplexMultiplyConjugate(errorWola, inputWola);
                    }
                    else
                    {
                        coefficientsUpdate.complexMatrix[vector].ComplexMultiplyConjugate(errorWola, inputBuffer.complexMatrix[vector - 1]);
                    }
                    // Input and output are the same object, so each bin is scaled in place.
                    LF_dividepower(numberOfWolaElements, stacking,
                        coefficientsUpdate.complexMatrix[vector],
                        inputPower.realMatrix[vector],
                        errorPower, echoReturnLoss,
                        ref coefficientsUpdate.complexMatrix[vector]);
                    coefficientsUpdate.complexMatrix[vector].ComplexRealScale(adaptationSpeed, coefficientsUpdate.complexMatrix[vector]); // mu
                }
                coefficients.Add(GetNumberOfTaps, firstCoefficientToUpdate, coefficientsUpdate, coefficients);
                if (roundCoefYesNo)
                {
                    for (UInt32 vector = 0; vector < coefficients.GetNumberOfVectors; vector++)
                    {
                        coefficients.complexMatrix[vector].ComplexRoundTwoBits(LC_MAX_COEF_VALUE, LC_COEF_BITS);
                    }
                }
            }
            if (GetNumberOfTaps > 1)
            {
                // The history shift comes after the update, so each tap was updated with the frame
                // it filtered. It starts at numberOfTaps-3 because the buffer has numberOfTaps-1
                // vectors. With 3 taps, index 0 moves to 1 and the new frame goes to 0; with 1 tap
                // there is no buffer.
                for (Int32 vector = ((int)GetNumberOfTaps - 3); vector >= 0; vector--)
                {
                    inputBuffer.complexMatrix[vector + 1].ComplexCopy(inputBuffer.complexMatrix[vector]);
                }
                inputBuffer.complexMatrix[0].ComplexCopy(inputWola);
            }
        }

        public WolaFunComplexMatrix GetCoefficients
        {
            get
            {
                return coefficients;
            }
        }

        public UInt32 FirstCoefficientToUpdate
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

        /// <summary>
        /// Converts each tap between its complex bins and a real vector of GetFftLength samples
        /// through the FFT helper. The getter builds new objects on every call, and the setter
        /// overwrites every tap.
        /// </summary>
        public VecfunMatrix TimeCoefficients
        {
            get
            {
                Vecfun temporaryComplex = new Vecfun(GetFftLength);
                VecfunMatrix coef = new VecfunMatrix(GetNumberOfTaps, GetFftLength);
                FFT fftHandle = new FFT(GetFftLength);
                for (Int32 vector = 0; vector < GetNumberOfTaps; vector++)
                {
                    coefficients.complexMatrix[vector].CopyComplexToVecfun(ref temporaryComplex);
                    fftHandle.complex2realIFFT(temporaryComplex, ref coef.vecfunArray[vector]);
                }
                return coef;
            }
            set
            {
                Vecfun temporaryComplex = new Vecfun(GetFftLength);
                FFT fftHandle = new FFT(GetFftLength);
                for (Int32 vector = 0; vector < GetNumberOfTaps; vector++)
                {
                    fftHandle.RealInputFFT(value.vecfunArray[vector], ref temporaryComplex);
                    coefficients.complexMatrix[vector].CopyVecfunToComplex(temporaryComplex);
                }
            }
        }

        /// <summary>
        /// Smooths each bin's power as power += c*(|x|^2 + offset - power). Example: c 0.1, power
        /// 1, |x|^2 0.5, offset 0.001 give 0.9501. The imaginary part of bin 0 is tracked alone in
        /// the slot at numberOfElements.
        /// </summary>
        private void LF_updatepower(UInt32 numberOfElements, Int32 stacking, WolaFunComplex signalWola, double powerOffset, double powerSmoothingCoefficient, ref WolaFunReal signalPower)
        { // WolaXCN.cpp, CWolaUpdatePowerWola
            if (stacking == 0)
            {
                double valueReal = signalWola.ComplexGetRealValue(0);
                double valueImag;
                double power = signalPower.realArray[0];
                power += powerSmoothingCoefficient * (valueReal * valueReal + powerOffset - power);
                signalPower.SetValue(0, power);
                valueImag = signalWola.ComplexGetImagValue(0);
                power = signalPower.realArray[numberOfElements];
                power += powerSmoothingCoefficient * (valueImag * valueImag + powerOffset - power);
                signalPower.realArray[numberOfElements] = power;
                for (UInt32 element = 0; element < numberOfElements; element++)
                {
                    valueReal = signalWola.ComplexGetRealValue(element);
                    valueImag = signalWola.ComplexGetImagValue(element);
                    power = signalPower.realArray[element];
                    power += powerSmoothingCoefficient * (valueReal * valueReal + valueImag * valueImag + powerOffset - power);
                    signalPower.realArray[element] = power;
                }
            }
        }

        private void LF_dividepower(UInt32 numberOfElements, Int32 stacking, WolaFunComplex coefficientsUpdateIn,
            WolaFunReal inputPower, WolaFunReal errorPower, double echoReturnLoss, ref WolaFunComplex coefficientsUpdateOut)
        { // WolaXCN.cpp, CWolaDividePowerWola
            if (stacking == 0)
            {
                double coef = coefficientsUpdateIn.ComplexGetRealValue(0);
                double inverseCoef;
                double errorPowerValue;
                double inputPowerValue;
                errorPowerValue = errorPower.realArray[0];
                inputPowerValue = inputPower.realArray[0];
                // Divides by the larger of echoReturnLoss times error power and input power.
                // Example: echoReturnLoss 2, error power 0.1, input power 0.05: max(0.2, 0.05) =
                // 0.2, so the step is scaled by 5.
                inverseCoef = 1.0f / System.Math.Max(echoReturnLoss * errorPowerValue, inputPowerValue);
                coef = coef * inverseCoef;
                coefficientsUpdateOut.ComplexSetRealValue(coef, 0);

                // The imaginary part of bin 0 uses the powers in the extra slot at
                // numberOfElements, matching LF_updatepower.
                coef = coefficientsUpdateIn.ComplexGetImagValue(0);
                errorPowerValue = errorPower.realArray[numberOfElements];
                inputPowerValue = inputPower.realArray[numberOfElements];
                inverseCoef = 1.0f / System.Math.Max(echoReturnLoss * errorPowerValue, inputPowerValue);
                coef *= inverseCoef;
                coefficientsUpdateOut.ComplexSetImagValue(coef, 0);

                // The remaining bins scale real and imaginary parts by one shared factor; the loop
                // starts at 1 because bin 0 was handled above.
                for (UInt32 element = 1; element < numberOfElements; element++)
                {
                    errorPowerValue = errorPower.realArray[element];
                    inputPowerValue = inputPower.realArray[element];
                    inverseCoef = 1.0f / System.Math.Max(echoReturnLoss * errorPowerValue, inputPowerValue);

                    coef = coefficientsUpdateIn.ComplexGetRealValue(element);
                    coef *= inverseCoef;
                    coefficientsUpdateOut.ComplexSetRealValue(coef, element);

                    coef = coefficientsUpdateIn.ComplexGetImagValue(element);
                    coef *= inverseCoef;
                    coefficientsUpdateOut.ComplexSetImagValue(coef, element);
                }
            }
        }
    }
}
