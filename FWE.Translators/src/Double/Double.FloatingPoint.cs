using System;
using System.Collections.Generic;

namespace FWE.Translators.Double
{
    /// <summary>
    /// Identity translator: ParamToDsp and DspToParam return their input unchanged, so the round
    /// trip is exact for every double, including NaN, infinities and negative zero.
    /// </summary>
    public class FloatingPoint : Translator<double>
    {
        /// <summary>
        /// Creates a FloatingPoint translator
        /// </summary>
        /// <param name="dictionary">The dictionary data for this translator</param>
        public FloatingPoint(IDictionary<string, object> dictionary) : base(dictionary) { }

        /// <summary>
        /// Simply passes the value through
        /// </summary>
        /// <param name="paramValue">The raw user space value</param>
        /// <returns>The raw user space value</returns>
        public override double ParamToDsp(double paramValue)
        {
            // No clamping or scaling here, so out-of-range values reach the DSP as given.
            return paramValue;
        }

        /// <summary>
        /// Simply passes the value through
        /// </summary>
        /// <param name="dspValue">The raw dsp space value</param>
        /// <returns>The raw dsp space value</returns>
        public override double DspToParam(double dspValue)
        {
            return dspValue;
        }
    }
}
