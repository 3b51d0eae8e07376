/*
 * Holds three settable byte calibration values; the parameterless constructor leaves them zero,
 * and the other takes them in the order transmit power, RX AGC, modulation index.
 */
using System;

namespace Zenrovio.Sharc2SDK
{
    public class RFProfileCalibrationBlock
    {
        public RFProfileCalibrationBlock() { }

        public RFProfileCalibrationBlock(Byte transmitPower, Byte rx_agc, Byte modulation_index)
        {
            TransmitPower = transmitPower;
            RX_AGC = rx_agc;
            ModulationIndex = modulation_index;
        }

        public byte TransmitPower { get; set; }

        public byte RX_AGC { get; set; }

        public byte ModulationIndex { get; set; }
    }
}
