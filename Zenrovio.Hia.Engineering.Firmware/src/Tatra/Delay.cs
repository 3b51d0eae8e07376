using System;
using Zenrovio.Hia.Engineering.Firmware.Tatra;
/* Class of vector delay.
 * Memory buffer to keep state of delay between program calls is initialized in constructor.
 * Output value is determined by the size of input vector by first populating from buffer and then from the input to mimic behavior of hardware
 * Memory buffer is populated by last samples of input vector independent of its size.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Class for vector delay.
    /// </summary>
    public class Delay
    {
        private Vecfun buffer;
        /// <summary>
        /// Constructor for Delay class.
        /// Initializes memory buffer to keep state of delay between program calls.
        /// </summary>
        public Delay(uint delayLength)
        {
            // The buffer starts at zeros, so the first delayLength output samples are zero.
            buffer = new Vecfun(delayLength);
            return;
        }
        /// <summary>
        /// Delay functionality on vectors.
        /// Output value is determined by the size of input vector by first populating from buffer and then from the input to mimic behavior of hardware.
        /// Memory buffer is populated by last samples of input vector independent of its size.
        /// </summary>
        public void ProcessBlock(Vecfun dataIn, ref Vecfun dataOut)
        {
            uint il = dataIn.GetLength;
            uint bl = buffer.GetLength;
            //compare sizes of input and buffer
            if (il > bl)
            {
                //copy buffer to output
                dataOut.FloatCopy(bl, 0, 0, buffer);
                //copy input to remainder of output
                dataOut.FloatCopy(il - bl, bl, 0, dataIn);
                //copy last samples of input to buffer
                buffer.FloatCopy(il, 0, il - bl, dataIn);
            }
            else
            {
                //copy buffer to output
                dataOut.FloatCopy(il, 0, 0, buffer);
                //move samples in buffer by the input size
                buffer.FloatMove(bl - il, 0, il);
                //copy the whole input to the buffer
                buffer.FloatCopy(il, bl - il, 0, dataIn);
            }
            return;
        }
    }
}
