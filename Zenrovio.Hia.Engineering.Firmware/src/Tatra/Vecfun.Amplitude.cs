using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public partial class Vecfun
    {
        /// <summary>
        /// Converts vector dB values to linear amplitude: 20 dB gives 10^(20/20) = 10.
        /// </summary>
        /// <param name="numberOfElements">Number of elements to convert.</param>
        /// <param name="source">Vector to take values from.</param>
        public void FloatdBToAmp(uint numberOfElements, Vecfun source)
        {
            for (uint element = 0; element < numberOfElements; element++)
            {
                this.array[element] = (float)Math.Pow(10, source.array[element] * 0.05);
            }
        }
    }
}
