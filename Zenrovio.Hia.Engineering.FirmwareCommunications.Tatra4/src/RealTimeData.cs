/*
 * Decodes a raw real-time byte buffer into per-channel and broadband values, then flattens them
 * into a double array. UnpackBuffer fills the private arrays and scalars from fixed byte offsets
 * using the static unpack helpers. PackResult later copies that same state out, so it reports
 * whatever the last UnpackBuffer call stored, or zeros if none has run.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    using System;

    /// <summary>
    /// Represents realtime data.
    /// </summary>
    public class RealTimeData
    {
        private const int _channelCount = 24;

        private readonly double[] _environmentAdaptationGain = new double[_channelCount];
        private readonly double[] _mecoFinalGain = new double[_channelCount];
        private readonly double[] _fastLogMean = new double[_channelCount];
        private readonly bool[] _expansionStatus = new bool[_channelCount];
        private readonly double[] _outputLevel = new double[_channelCount];

        private double _environmentAdaptationStatus;
        private double _directionalityWeightFactor;
        private double _broadbandInputLevel;
        private double _transitionWeight;

        /// <summary>
        /// Packs the results.
        /// </summary>
        /// <param name="result"> The results. </param>
        public void PackResult(ref double[] result)
        {
            // result must hold at least 124 entries: five blocks of 24 (output level, expansion
            // flag as 1.0 or 0.0, environment adaptation gain, meco final gain, fast log mean),
            // then four scalars. Channel 3's expansion flag, for example, goes to index 27.
            for (int channel = 0; channel < _channelCount; channel++)
            {
                result[channel]                    = _outputLevel[channel];
                result[channel + _channelCount] = _expansionStatus[channel] ? 1.0 : 0.0;
                result[channel + (_channelCount * 2)] = _environmentAdaptationGain[channel];
                result[channel + (_channelCount * 3)] = _mecoFinalGain[channel];
                result[channel + (_channelCount * 4)] = _fastLogMean[channel];
            }

            // The scalars start at 120, so they land at indices 120 to 123.
            var index = _channelCount * 5;
            result[index++] = _broadbandInputLevel;
            result[index++] = _environmentAdaptationStatus;
            result[index++] = _directionalityWeightFactor;
            result[index++] = _transitionWeight;
        }

        /// <summary>
        /// Unpack real time data buffer into properties.
        /// </summary>
        /// <param name="buffer"> Buffer to be unpacked. </param>
        public void UnpackBuffer(byte[] buffer)
        {
            // buffer must hold at least 79 bytes, since byte 78 is read; bytes 0 to 71 carry three
            // bytes per channel.
            for (int channel = 0; channel < _channelCount; channel++)
            {
                int index = channel * 3;

                _environmentAdaptationGain[channel] = UnpackEDAGain(buffer[index]);
                // A byte of 64 gives 64 * 6.0206 / 16 - 24.0824 = 0.
                _mecoFinalGain[channel] = UnpackPositiveTuber(buffer[index + 1], 16) - 24.0824;
                _fastLogMean[channel] = UnpackNegativeTuber(buffer[index + 2]);
                // Sums the two values just stored for this channel, so it must stay after those
                // two lines.
                _outputLevel[channel] = _fastLogMean[channel] + _mecoFinalGain[channel];

                // Expansion flags are one bit per channel, counting back from byte 75: channels 0
                // to 7 use byte 75, 8 to 15 byte 74, 16 to 23 byte 73. Channel 10 reads bit 2 of
                // byte 74.
                int j = 75 - (channel / 8);
                int k = channel % 8;

                _expansionStatus[channel] = (buffer[j] & (1 << k)) != 0;
            }

            // Only the low seven bits of byte 72 count, so 200 gives 72.
            _environmentAdaptationStatus = Convert.ToDouble(buffer[72] & 127);
            _directionalityWeightFactor = Convert.ToDouble(buffer[76]) / 256;
            _broadbandInputLevel = UnpackNegativeTuber(buffer[77]);
            _transitionWeight = Convert.ToDouble(buffer[78]) / 256;
        }

        private static double UnpackEDAGain(byte data)
        {
            return Convert.ToDouble(data) * -6.0206 / 32.0;
        }

        private static double UnpackLinearToDecibel(byte data)
        {
            // Note that Pasm sharc impl has special case handling if the data was over 0.
            var linValue = Convert.ToDouble(data);
            var divisor = linValue > 0 ? 127.0 : 128.0;
            var combinedValue = linValue / divisor;

            // Could also use Math.Log(combinedValue, 10.0) but is slower.
            return Math.Log10(combinedValue) * 20.0;
        }

        private static double UnpackNegativeTuber(byte data)
        {
            // Subtracts 256 first, so every byte maps to zero or below: 240 gives -16 * 6.0206 /
            // 16 = -6.0206, and 0 gives -96.3296.
            return Convert.ToDouble(data - 256) * 6.0206 / 16.0;
        }

        private static double UnpackPositiveTuber(byte data, double scaleFactor)
        {
            return Convert.ToDouble(data) * 6.0206 / scaleFactor;
        }

        private static double UnpackSignedTuber(byte data, double scaleFactor)
        {
            return unchecked((sbyte)data) * 6.0206 / scaleFactor;
        }
    }
}
