/*
 * Decodes a fixed-layout byte buffer of real-time values into per-band and per-channel doubles and
 * flags, then lays them out in one flat double array. UnpackBuffer fills the private arrays and
 * scalars from fixed byte offsets, turning each byte into a scaled double with the static Unpack
 * helpers. PackResult then copies those fields into the caller's array at fixed indices. The
 * fields are the only state the two calls share, so calling PackResult before any UnpackBuffer
 * yields all zeros. Flags are kept as bools and packed as 1.0 or 0.0.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    using log4net;
    using System;

    internal class FlorenceRealTimeData
    {
        /// <summary>
        /// Band arrays hold 16 entries and FBC arrays 12; the loops and offsets in both
        /// UnpackBuffer and PackResult assume these sizes.
        /// </summary>
        private readonly double[] m_EnvironmentAdaptationGain = new double[0x10];
        private double m_BroadbandInputLevel;
        private double m_EnvironmentAdaptationStatus;
        private readonly bool[] m_ExpansionStatus = new bool[0x10];
        private readonly bool[] m_FBC_DetectorStatus = new bool[12];
        private readonly bool[] m_FBC_FalseAlarmDetectorStatus = new bool[12];
        private readonly double[] m_FBC_WhoopManagementGainAttenuation = new double[12];
        private readonly double[] m_FastLogMean = new double[0x10];
        private readonly double[] m_MecoFinalGain = new double[0x10];
        private readonly double[] m_OutputLevel = new double[0x10];
        private readonly double[] m_SignalToNoiseRatio = new double[0x10];
        private readonly double[] m_VoiceActivityDetectorResult = new double[3];
        /// <summary>
        /// Writes 138 values, indices 0 through 0x89, into result in place without reassigning it,
        /// so the caller must allocate at least that length or an IndexOutOfRangeException is
        /// thrown. The layout is 0..15 output level, 16 broadband input, 17..32 expansion flags, 33
        /// fixed 0.0, 34 adaptation status, 35..50 adaptation gain, 51..66 Meco gain, 67..82 fast
        /// log mean, 83..94 detector flags, 95..106 false-alarm flags, 107..118 whoop attenuation,
        /// 119..134 SNR and 135..137 voice activity.
        /// </summary>
        internal void PackResult(ref double[] result)
        {
            for (int i = 0x0; i < 0x10; i++)
            {
                result[i] = this.m_OutputLevel[i];
                // Offset 0x11 skips index 16, which holds the broadband level, so band 0's flag
                // lands at 17 and band 15's at 32.
                result[i + 0x11] = this.m_ExpansionStatus[i] ? 1.0 : 0.0;
                result[i + 0x23] = this.m_EnvironmentAdaptationGain[i];
                result[i + 0x33] = this.m_MecoFinalGain[i];
                result[i + 0x43] = this.m_FastLogMean[i];
                result[i + 0x77] = this.m_SignalToNoiseRatio[i];
            }
            result[0x10] = this.m_BroadbandInputLevel;
            // Index 0x21 has no source field and is always set to 0.0, clearing whatever the
            // caller's array held there.
            result[0x21] = 0.0;
            result[0x22] = this.m_EnvironmentAdaptationStatus;
            for (int j = 0x0; j < 12; j++)
            {
                result[0x53 + j] = this.m_FBC_DetectorStatus[j] ? 1.0 : 0.0;
                result[0x5f + j] = this.m_FBC_FalseAlarmDetectorStatus[j] ? 1.0 : 0.0;
                result[0x6b + j] = this.m_FBC_WhoopManagementGainAttenuation[j];
            }
            for (int k = 0x0; k < 3; k++)
            {
                result[0x87 + k] = this.m_VoiceActivityDetectorResult[k];
            }
        }

        /// <summary>
        /// Reads bytes up to index 0x59, so buffer needs at least 90 bytes; a shorter one throws
        /// partway through, after some fields have already been overwritten. Bytes 0..47 are 16
        /// three-byte groups, one per band; for example, band 2 uses bytes 6, 7 and 8. Several
        /// later regions are read highest address first within each group of three.
        /// </summary>
        internal void UnpackBuffer(byte[] buffer)
        {
            for (int i = 0x0; i < 0x10; i++)
            {
                int bandOffset = i * 3;
                this.m_EnvironmentAdaptationGain[i] = UnpackEDAGain(buffer[bandOffset]);
                // Scale 16 maps bytes 0..255 to 0..95.95, so after the offset the result spans
                // about -24.08 to 71.87; byte 64 gives 24.0824 - 24.0824 = 0.0.
                this.m_MecoFinalGain[i] = UnpackPositiveTuber(buffer[bandOffset + 1], 16.0) - 24.0824;
                this.m_FastLogMean[i] = UnpackNegativeTuber(buffer[bandOffset + 2]);
                // Derived rather than read, so it relies on the Meco gain and fast log mean of the
                // same band having been decoded on the lines just above.
                this.m_OutputLevel[i] = this.m_FastLogMean[i] + this.m_MecoFinalGain[i];
            }
            // Bands 0..7 come from byte 50, least significant bit first, and bands 8..15 from the
            // byte before it, 0x31.
            this.m_ExpansionStatus[0] = (buffer[50] & 1) != 0;
            this.m_ExpansionStatus[1] = (buffer[50] & 2) != 0;
            this.m_ExpansionStatus[2] = (buffer[50] & 4) != 0;
            this.m_ExpansionStatus[3] = (buffer[50] & 8) != 0;
            this.m_ExpansionStatus[4] = (buffer[50] & 0x10) != 0;
            this.m_ExpansionStatus[5] = (buffer[50] & 0x20) != 0;
            this.m_ExpansionStatus[6] = (buffer[50] & 0x40) != 0;
            this.m_ExpansionStatus[7] = (buffer[50] & 0x80) != 0;
            this.m_ExpansionStatus[8] = (buffer[0x31] & 1) != 0;
            this.m_ExpansionStatus[9] = (buffer[0x31] & 2) != 0;
            this.m_ExpansionStatus[10] = (buffer[0x31] & 4) != 0;
            this.m_ExpansionStatus[11] = (buffer[0x31] & 8) != 0;
            this.m_ExpansionStatus[12] = (buffer[0x31] & 0x10) != 0;
            this.m_ExpansionStatus[13] = (buffer[0x31] & 0x20) != 0;
            this.m_ExpansionStatus[14] = (buffer[0x31] & 0x40) != 0;
            this.m_ExpansionStatus[15] = (buffer[0x31] & 0x80) != 0;
            // Only the low three bits count, giving 0 to 7; byte 0x0D, for instance, yields 5.
            this.m_EnvironmentAdaptationStatus = Convert.ToDouble((int)(buffer[0x30] & 7));
            this.m_BroadbandInputLevel = UnpackNegativeTuber(buffer[0x34]);
            // Detectors 0..7 come from byte 0x38 and 8..11 from the low nibble of 0x37; the high
            // nibble of 0x37 and all of 0x36 hold the twelve false-alarm flags, so byte 0x37 feeds
            // both arrays.
            this.m_FBC_DetectorStatus[0] = (buffer[0x38] & 1) != 0;
            this.m_FBC_DetectorStatus[1] = (buffer[0x38] & 2) != 0;
            this.m_FBC_DetectorStatus[2] = (buffer[0x38] & 4) != 0;
            this.m_FBC_DetectorStatus[3] = (buffer[0x38] & 8) != 0;
            this.m_FBC_DetectorStatus[4] = (buffer[0x38] & 0x10) != 0;
            this.m_FBC_DetectorStatus[5] = (buffer[0x38] & 0x20) != 0;
            this.m_FBC_DetectorStatus[6] = (buffer[0x38] & 0x40) != 0;
            this.m_FBC_DetectorStatus[7] = (buffer[0x38] & 0x80) != 0;
            this.m_FBC_DetectorStatus[8] = (buffer[0x37] & 1) != 0;
            this.m_FBC_DetectorStatus[9] = (buffer[0x37] & 2) != 0;
            this.m_FBC_DetectorStatus[10] = (buffer[0x37] & 4) != 0;
            this.m_FBC_DetectorStatus[11] = (buffer[0x37] & 8) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[0] = (buffer[0x37] & 0x10) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[1] = (buffer[0x37] & 0x20) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[2] = (buffer[0x37] & 0x40) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[3] = (buffer[0x37] & 0x80) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[4] = (buffer[0x36] & 1) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[5] = (buffer[0x36] & 2) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[6] = (buffer[0x36] & 4) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[7] = (buffer[0x36] & 8) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[8] = (buffer[0x36] & 0x10) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[9] = (buffer[0x36] & 0x20) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[10] = (buffer[0x36] & 0x40) != 0;
            this.m_FBC_FalseAlarmDetectorStatus[11] = (buffer[0x36] & 0x80) != 0;
            // Bytes 0x39..0x44 are read in reversed groups of three, so index 0 is byte 0x3b and
            // index 3 is byte 0x3e.
            this.m_FBC_WhoopManagementGainAttenuation[0] = UnpackLinearToDecibel(buffer[0x3b]);
            this.m_FBC_WhoopManagementGainAttenuation[1] = UnpackLinearToDecibel(buffer[0x3a]);
            this.m_FBC_WhoopManagementGainAttenuation[2] = UnpackLinearToDecibel(buffer[0x39]);
            this.m_FBC_WhoopManagementGainAttenuation[3] = UnpackLinearToDecibel(buffer[0x3e]);
            this.m_FBC_WhoopManagementGainAttenuation[4] = UnpackLinearToDecibel(buffer[0x3d]);
            this.m_FBC_WhoopManagementGainAttenuation[5] = UnpackLinearToDecibel(buffer[0x3c]);
            this.m_FBC_WhoopManagementGainAttenuation[6] = UnpackLinearToDecibel(buffer[0x41]);
            this.m_FBC_WhoopManagementGainAttenuation[7] = UnpackLinearToDecibel(buffer[0x40]);
            this.m_FBC_WhoopManagementGainAttenuation[8] = UnpackLinearToDecibel(buffer[0x3f]);
            this.m_FBC_WhoopManagementGainAttenuation[9] = UnpackLinearToDecibel(buffer[0x44]);
            this.m_FBC_WhoopManagementGainAttenuation[10] = UnpackLinearToDecibel(buffer[0x43]);
            this.m_FBC_WhoopManagementGainAttenuation[11] = UnpackLinearToDecibel(buffer[0x42]);
            // Signed bytes laid out the same reversed way from 0x45 upward; index 15 is taken from
            // 0x56 alone.
            this.m_SignalToNoiseRatio[0] = UnpackSignedTuber(buffer[0x47], 16.0);
            this.m_SignalToNoiseRatio[1] = UnpackSignedTuber(buffer[70], 16.0);
            this.m_SignalToNoiseRatio[2] = UnpackSignedTuber(buffer[0x45], 16.0);
            this.m_SignalToNoiseRatio[3] = UnpackSignedTuber(buffer[0x4a], 16.0);
            this.m_SignalToNoiseRatio[4] = UnpackSignedTuber(buffer[0x49], 16.0);
            this.m_SignalToNoiseRatio[5] = UnpackSignedTuber(buffer[0x48], 16.0);
            this.m_SignalToNoiseRatio[6] = UnpackSignedTuber(buffer[0x4d], 16.0);
            this.m_SignalToNoiseRatio[7] = UnpackSignedTuber(buffer[0x4c], 16.0);
            this.m_SignalToNoiseRatio[8] = UnpackSignedTuber(buffer[0x4b], 16.0);
            this.m_SignalToNoiseRatio[9] = UnpackSignedTuber(buffer[80], 16.0);
            this.m_SignalToNoiseRatio[10] = UnpackSignedTuber(buffer[0x4f], 16.0);
            this.m_SignalToNoiseRatio[11] = UnpackSignedTuber(buffer[0x4e], 16.0);
            this.m_SignalToNoiseRatio[12] = UnpackSignedTuber(buffer[0x53], 16.0);
            this.m_SignalToNoiseRatio[13] = UnpackSignedTuber(buffer[0x52], 16.0);
            this.m_SignalToNoiseRatio[14] = UnpackSignedTuber(buffer[0x51], 16.0);
            this.m_SignalToNoiseRatio[15] = UnpackSignedTuber(buffer[0x56], 16.0);
            // Scale 32 halves the step used for SNR, so these values span about -24.08 to 23.89.
            this.m_VoiceActivityDetectorResult[0] = UnpackSignedTuber(buffer[0x59], 32.0);
            this.m_VoiceActivityDetectorResult[1] = UnpackSignedTuber(buffer[0x58], 32.0);
            this.m_VoiceActivityDetectorResult[2] = UnpackSignedTuber(buffer[0x57], 32.0);
        }

        /// <summary>
        /// Maps byte 0 to 0.0, falling in steps of 6.0206/32 to about -47.98 at 255; byte 32 gives
        /// -6.0206.
        /// </summary>
        private static double UnpackEDAGain(byte data)
        {
            return ((Convert.ToDouble(data) * -6.0206) / 32.0);
        }

        /// <summary>
        /// Treats 127 as full scale, so 127 gives 0.0 and 255 about +6.05. Only a zero byte takes
        /// the 128 branch, and since Math.Log10(0) is negative infinity, zero decodes to negative
        /// infinity.
        /// </summary>
        private static double UnpackLinearToDecibel(byte data)
        {
            double d = Convert.ToDouble(data);
            double fullScale = (d <= 0.0) ? 128.0 : 127.0;
            return (Math.Log10(d / fullScale) * 20.0);
        }

        /// <summary>
        /// Subtracting 0x100 maps every byte to -256..-1, so the result is always negative: 0 gives
        /// about -96.33 and 255 about -0.38.
        /// </summary>
        private static double UnpackNegativeTuber(byte data)
        {
            return ((Convert.ToDouble((int)(data - 0x100)) * 6.0206) / 16.0);
        }

        /// <summary>
        /// Treats the byte as unsigned; with scale 16, byte 32 gives 12.0412.
        /// </summary>
        private static double UnpackPositiveTuber(byte data, double scaleFactor)
        {
            return ((Convert.ToDouble(data) * 6.0206) / scaleFactor);
        }

        /// <summary>
        /// The sbyte cast reinterprets 0x80..0xFF as -128..-1, so with scale 16, byte 0xF0 gives
        /// -16 * 6.0206 / 16 = -6.0206, and the full range is about -48.16 to 47.79.
        /// </summary>
        private static double UnpackSignedTuber(byte data, double scaleFactor)
        {
            return ((Convert.ToDouble((sbyte)data) * 6.0206) / scaleFactor);
        }
    }
}
