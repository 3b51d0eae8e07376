/*
 * Runs an FIR filter over successive blocks, keeping a history buffer one shorter than the
 * coefficient count, so a signal split into blocks is filtered as one continuous stream. The
 * coefficients are copied in once at construction.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// This is a C# class that is used to simulate basic filtering functions
    /// including FIR.
    /// </summary>
    /// 
    public class TdtFilt
    {
        private Vecfun coefficients;
        private Vecfun inputBuffer;

        private const Single LC_SMOOTH_COEFFICIENT = 0.000021f;

        public TdtFilt(uint numberOfCoefficients, Vecfun coefficientsIn)
        {
            // With zero coefficients the buffer stays null, because numberOfCoefficients - 1 would
            // wrap around as an unsigned value.
            if (numberOfCoefficients >= 1)
            {
                inputBuffer = new Vecfun(numberOfCoefficients - 1);
            }

            coefficients = new Vecfun(numberOfCoefficients);
            coefficients.FloatCopy(numberOfCoefficients, 0, 0, coefficientsIn);
        }

        public uint GetFilterLength
        {
            get { return coefficients.GetLength; }
        }

        public void FilterBlock(Vecfun input, ref Vecfun output)
        {
            // This block is filtered against the previous history before the buffer is updated.
            // Reversing the order would treat the current samples as their own history.
            output.FloatFilterBufferArray(inputBuffer, input, coefficients);
            inputBuffer.FloatUpdateBuffer(input);
        }

        public Vecfun GetCoefficients { get { return coefficients; } }
    }
}
