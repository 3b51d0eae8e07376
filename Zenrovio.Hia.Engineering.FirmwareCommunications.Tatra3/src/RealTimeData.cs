 /*
  * Decodes one raw byte frame of real-time status into per-channel and broadband values, then
  * flattens them into a single array of doubles. UnpackBuffer fills the instance fields from the
  * buffer through the Unpack helpers. PackResult later copies those same fields to fixed slots of
  * a caller's array, so it reflects whatever frame was unpacked last. On output, boolean flags
  * become 1 or 0, and byte-coded values become scaled doubles.
  */
 using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    class RealTimeData
    {
        internal double[] m_EnvironmentAdaptationGain = new double[16];
        internal bool[] m_ExpansionStatus = new bool[16];
        internal bool[] m_FBC_DetectorStatus = new bool[12];
        internal bool[] m_FBC_FalseAlarmDetectorStatus = new bool[12];
        internal double[] m_FBC_WhoopManagementGainAttenuation = new double[12];
        internal double[] m_FastLogMean = new double[16];
        internal double m_BroadbandInputLevel = 0.0;
        internal double m_DynamicDirectionalityState = 0.0;
        internal double m_EnvironmentAdaptationStatus = 0.0;
        internal double[] m_MecoFinalGain = new double[16];
        internal double[] m_OutputLevel = new double[16];
        internal double[] m_SignalToNoiseRatio = new double[16];
        internal double[] m_VoiceActivityDetectorResult = new double[3];

        /// <summary>
        /// Writes slots 0 through 137 with no gaps, so result needs at least 138 elements or an
        /// IndexOutOfRangeException is thrown. The layout is: 0-15 output level, 16 broadband
        /// input, 17-32 expansion flags, 33 directionality, 34 adaptation status, 35-50 adaptation
        /// gain, 51-66 final gain, 67-82 fast log mean, 83-94 detector flags, 95-106 false alarm
        /// flags, 107-118 attenuation, 119-134 SNR, 135-137 voice activity.
        /// </summary>
        internal void PackResult(ref double[] result)
        {
            for (int iChannelIndex = 0; iChannelIndex < 16; iChannelIndex++)
            {
                result[iChannelIndex] = m_OutputLevel[iChannelIndex];
                // The offset of 17 rather than 16 leaves slot 16 free for the broadband level,
                // which is written after the loop.
                result[iChannelIndex + 17] = (m_ExpansionStatus[iChannelIndex] ? 1 : 0);
                result[iChannelIndex + 35] = m_EnvironmentAdaptationGain[iChannelIndex];
                result[iChannelIndex + 51] = m_MecoFinalGain[iChannelIndex];
                result[iChannelIndex + 67] = m_FastLogMean[iChannelIndex];
                result[iChannelIndex + 119] = m_SignalToNoiseRatio[iChannelIndex];
            }
            result[16] = m_BroadbandInputLevel;
            result[33] = m_DynamicDirectionalityState;
            result[34] = m_EnvironmentAdaptationStatus;
            for (int iChannelIndex = 0; iChannelIndex < 12; iChannelIndex++)
            {
                result[iChannelIndex + 83] = (m_FBC_DetectorStatus[iChannelIndex] ? 1 : 0);
                result[iChannelIndex + 95] = (m_FBC_FalseAlarmDetectorStatus[iChannelIndex] ? 1 : 0);
                result[iChannelIndex + 107] = m_FBC_WhoopManagementGainAttenuation[iChannelIndex];
            }
            for (int iChannelIndex = 0; iChannelIndex < 3; iChannelIndex++)
            {
                result[iChannelIndex + 135] = m_VoiceActivityDetectorResult[iChannelIndex];
            }
        }

        /// <summary>
        /// Reads bytes 0 through 89, so buffer needs at least 90 bytes; byte 51 is never read.
        /// Fields are overwritten in place, so a short buffer throws partway through and leaves the
        /// earlier fields already updated.
        /// </summary>
        internal void UnpackBuffer(byte[] buffer)
        {
            for (int channelIndex = 0; channelIndex < 16; channelIndex++)
            {
                // Each channel owns three consecutive bytes. For example, channel 2 uses bytes 6,
                // 7 and 8 for adaptation gain, final gain and fast log mean.
                int bufferIndex = channelIndex * 3;
                m_EnvironmentAdaptationGain[channelIndex] = UnpackEDAGain(buffer[bufferIndex]);
                // With a scale of 16, byte 64 gives 64*6.0206/16 = 24.0824, so the subtraction
                // yields 0. Byte 0 gives -24.0824 and byte 255 about 71.87.
                m_MecoFinalGain[channelIndex] = UnpackPositiveTuber(buffer[bufferIndex + 1], 16) - 24.0824;
                m_FastLogMean[channelIndex] = UnpackNegativeTuber(buffer[bufferIndex + 2]);
                // Must come after the two lines above because it sums the values just decoded for
                // this channel.
                m_OutputLevel[channelIndex] = m_FastLogMean[channelIndex] + m_MecoFinalGain[channelIndex];
            }
            // Channels 0-7 take their flags from byte 50 and channels 8-15 from byte 49. Bit 0
            // maps to the lowest channel of each group.
            m_ExpansionStatus[0] = (buffer[50] & 0x01) != 0;
            m_ExpansionStatus[1] = (buffer[50] & 0x02) != 0;
            m_ExpansionStatus[2] = (buffer[50] & 0x04) != 0;
            m_ExpansionStatus[3] = (buffer[50] & 0x08) != 0;
            m_ExpansionStatus[4] = (buffer[50] & 0x10) != 0;
            m_ExpansionStatus[5] = (buffer[50] & 0x20) != 0;
            m_ExpansionStatus[6] = (buffer[50] & 0x40) != 0;
            m_ExpansionStatus[7] = (buffer[50] & 0x80) != 0;
            m_ExpansionStatus[8] = (buffer[49] & 0x01) != 0;
            m_ExpansionStatus[9] = (buffer[49] & 0x02) != 0;
            m_ExpansionStatus[10] = (buffer[49] & 0x04) != 0;
            m_ExpansionStatus[11] = (buffer[49] & 0x08) != 0;
            m_ExpansionStatus[12] = (buffer[49] & 0x10) != 0;
            m_ExpansionStatus[13] = (buffer[49] & 0x20) != 0;
            m_ExpansionStatus[14] = (buffer[49] & 0x40) != 0;
            m_ExpansionStatus[15] = (buffer[49] & 0x80) != 0;

            // Only the low three bits count, so the status is a whole number from 0 through 7.
            m_EnvironmentAdaptationStatus = Convert.ToDouble(buffer[48] & 0x07);
            // Dividing by 256 gives a range from 0 to 255/256, about 0.996, so the state never
            // reaches 1.
            m_DynamicDirectionalityState = Convert.ToDouble(buffer[53]) / 256.0;
            m_BroadbandInputLevel = UnpackNegativeTuber(buffer[52]);

            // Detector flags use byte 56 and the low nibble of byte 55. The false alarm flags
            // continue from the high nibble of byte 55 into byte 54.
            m_FBC_DetectorStatus[0] = (buffer[56] & 0x01) != 0;
            m_FBC_DetectorStatus[1] = (buffer[56] & 0x02) != 0;
            m_FBC_DetectorStatus[2] = (buffer[56] & 0x04) != 0;
            m_FBC_DetectorStatus[3] = (buffer[56] & 0x08) != 0;
            m_FBC_DetectorStatus[4] = (buffer[56] & 0x10) != 0;
            m_FBC_DetectorStatus[5] = (buffer[56] & 0x20) != 0;
            m_FBC_DetectorStatus[6] = (buffer[56] & 0x40) != 0;
            m_FBC_DetectorStatus[7] = (buffer[56] & 0x80) != 0;

            m_FBC_DetectorStatus[8] = (buffer[55] & 0x01) != 0;
            m_FBC_DetectorStatus[9] = (buffer[55] & 0x02) != 0;
            m_FBC_DetectorStatus[10] = (buffer[55] & 0x04) != 0;
            m_FBC_DetectorStatus[11] = (buffer[55] & 0x08) != 0;

            m_FBC_FalseAlarmDetectorStatus[0] = (buffer[55] & 0x10) != 0;
            m_FBC_FalseAlarmDetectorStatus[1] = (buffer[55] & 0x20) != 0;
            m_FBC_FalseAlarmDetectorStatus[2] = (buffer[55] & 0x40) != 0;
            m_FBC_FalseAlarmDetectorStatus[3] = (buffer[55] & 0x80) != 0;
            m_FBC_FalseAlarmDetectorStatus[4] = (buffer[54] & 0x01) != 0;
            m_FBC_FalseAlarmDetectorStatus[5] = (buffer[54] & 0x02) != 0;
            m_FBC_FalseAlarmDetectorStatus[6] = (buffer[54] & 0x04) != 0;
            m_FBC_FalseAlarmDetectorStatus[7] = (buffer[54] & 0x08) != 0;
            m_FBC_FalseAlarmDetectorStatus[8] = (buffer[54] & 0x10) != 0;
            m_FBC_FalseAlarmDetectorStatus[9] = (buffer[54] & 0x20) != 0;
            m_FBC_FalseAlarmDetectorStatus[10] = (buffer[54] & 0x40) != 0;
            m_FBC_FalseAlarmDetectorStatus[11] = (buffer[54] & 0x80) != 0;

            // Channels come in groups of three whose bytes run in descending order. Group 0 uses
            // bytes 59, 58 and 57, group 1 uses 62, 61 and 60, and so on up to byte 68.
            m_FBC_WhoopManagementGainAttenuation[0] = UnpackLinearToDecibel(buffer[59]);
            m_FBC_WhoopManagementGainAttenuation[1] = UnpackLinearToDecibel(buffer[58]);
            m_FBC_WhoopManagementGainAttenuation[2] = UnpackLinearToDecibel(buffer[57]);
            m_FBC_WhoopManagementGainAttenuation[3] = UnpackLinearToDecibel(buffer[62]);
            m_FBC_WhoopManagementGainAttenuation[4] = UnpackLinearToDecibel(buffer[61]);
            m_FBC_WhoopManagementGainAttenuation[5] = UnpackLinearToDecibel(buffer[60]);
            m_FBC_WhoopManagementGainAttenuation[6] = UnpackLinearToDecibel(buffer[65]);
            m_FBC_WhoopManagementGainAttenuation[7] = UnpackLinearToDecibel(buffer[64]);
            m_FBC_WhoopManagementGainAttenuation[8] = UnpackLinearToDecibel(buffer[63]);
            m_FBC_WhoopManagementGainAttenuation[9] = UnpackLinearToDecibel(buffer[68]);
            m_FBC_WhoopManagementGainAttenuation[10] = UnpackLinearToDecibel(buffer[67]);
            m_FBC_WhoopManagementGainAttenuation[11] = UnpackLinearToDecibel(buffer[66]);

            // Uses the same descending triplet order as the attenuation bytes, covering bytes 69
            // to 86. Channel 15 is alone in the last group and takes byte 86.
            m_SignalToNoiseRatio[0] = UnpackSignedTuber(buffer[71], 16);
            m_SignalToNoiseRatio[1] = UnpackSignedTuber(buffer[70], 16);
            m_SignalToNoiseRatio[2] = UnpackSignedTuber(buffer[69], 16);
            m_SignalToNoiseRatio[3] = UnpackSignedTuber(buffer[74], 16);
            m_SignalToNoiseRatio[4] = UnpackSignedTuber(buffer[73], 16);
            m_SignalToNoiseRatio[5] = UnpackSignedTuber(buffer[72], 16);
            m_SignalToNoiseRatio[6] = UnpackSignedTuber(buffer[77], 16);
            m_SignalToNoiseRatio[7] = UnpackSignedTuber(buffer[76], 16);
            m_SignalToNoiseRatio[8] = UnpackSignedTuber(buffer[75], 16);
            m_SignalToNoiseRatio[9] = UnpackSignedTuber(buffer[80], 16);
            m_SignalToNoiseRatio[10] = UnpackSignedTuber(buffer[79], 16);
            m_SignalToNoiseRatio[11] = UnpackSignedTuber(buffer[78], 16);
            m_SignalToNoiseRatio[12] = UnpackSignedTuber(buffer[83], 16);
            m_SignalToNoiseRatio[13] = UnpackSignedTuber(buffer[82], 16);
            m_SignalToNoiseRatio[14] = UnpackSignedTuber(buffer[81], 16);
            m_SignalToNoiseRatio[15] = UnpackSignedTuber(buffer[86], 16);

            // A scale of 32 halves the step used for the SNR values. Byte 200 reads as -56 and
            // gives about -10.54.
            m_VoiceActivityDetectorResult[0] = UnpackSignedTuber(buffer[89], 32);
            m_VoiceActivityDetectorResult[1] = UnpackSignedTuber(buffer[88], 32);
            m_VoiceActivityDetectorResult[2] = UnpackSignedTuber(buffer[87], 32);
        }

        internal double UnpackEDAGain(byte data)
        {
            // Byte 0 maps to 0, and larger bytes give more negative results: 32 gives -6.0206 and
            // 255 about -47.98.
            return Convert.ToDouble(data) * -6.0206 / 32.0;
        }

        internal double UnpackLinearToDecibel(byte data)
        {
            double factor = Convert.ToDouble(data);
            double den = 128.0;
            // A zero byte keeps the 128 divisor, but Log10(0) is negative infinity, so the method
            // returns -Infinity for it.
            if (factor > 0.0)
            {
                den = 127.0;
            }
            // Nonzero bytes are divided by 127, so 127 gives 0, 64 about -5.95 and 255 about
            // +6.05.
            return Math.Log10(factor / den) * 20.0;
        }

        internal double UnpackNegativeTuber(byte data)
        {
            // Subtracting 256 before scaling makes every result negative: 0 gives -96.33, 240
            // gives -6.0206 and 255 about -0.376.
            return Convert.ToDouble(data - 256) * 6.0206 / 16.0;
        }

        internal double UnpackPositiveTuber(byte data, double scaleFactor)
        {
            // Plain unsigned scaling; with a scaleFactor of 16, each step of the byte adds about
            // 0.376.
            return Convert.ToDouble(data) * 6.0206 / scaleFactor;
        }

        internal double UnpackSignedTuber(byte data, double scaleFactor)
        {
            // The sbyte cast reads bytes 128-255 as -128 to -1. So 200 becomes -56, which gives
            // about -21.07 with a scale of 16.
            return Convert.ToDouble((sbyte)(data)) * 6.0206 / scaleFactor;
        }
    }
}
