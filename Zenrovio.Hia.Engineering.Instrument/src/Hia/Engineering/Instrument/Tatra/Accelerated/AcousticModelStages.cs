/*
 * Defines the two acoustic model stage names as string constants and lists them in order, mic
 * output level first, then acoustic output.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra.Accelerated
{
    public static class AcousticModelStages
    {
        public const string CalcMicOutputLevel = "CalculateMicOutput";
        public const string CalcAcousticOutput = "CalcAcousticOutput";

        /// <summary>
        /// Each enumeration reruns the iterator and yields both names again, always in this fixed
        /// order.
        /// </summary>
        public static IEnumerable<string> Stages
        {
            get
            {
                yield return CalcMicOutputLevel;
                yield return CalcAcousticOutput;
            }

        }
       
    }
}
