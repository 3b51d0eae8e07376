/*
 * Delays a sample stream by delayLength samples across calls: the buffer carries the newest
 * earlier samples, each output block begins with them, and the buffer is then refilled from the
 * current input.
 */
namespace Zenrovio.Hia.Engineering.Firmware.Roxo {
    public class Delay {
        Vecfun buffer;

        public Delay(uint delayLength) {
            buffer = new Vecfun(delayLength);
        }
        public void ProcessBlock(Vecfun dataIn, ref Vecfun dataOut) {
            uint dataInLength = dataIn.GetLength;
            uint bufferLength = buffer.GetLength;
            // Blocks longer than the delay also pass input straight through to dataOut.
            if (dataInLength > bufferLength) {
                dataOut.FloatCopy(bufferLength, 0, 0, buffer);
                dataOut.FloatCopy(dataInLength - bufferLength, bufferLength, 0, dataIn);
                buffer.FloatCopy(dataInLength, 0, dataInLength - bufferLength, dataIn);
            } else {
                dataOut.FloatCopy(dataInLength, 0, 0, buffer);
                buffer.FloatMove(bufferLength - dataInLength, 0, dataInLength);
                buffer.FloatCopy(dataInLength, bufferLength - dataInLength, 0, dataIn);
            }
        }
    }
}
