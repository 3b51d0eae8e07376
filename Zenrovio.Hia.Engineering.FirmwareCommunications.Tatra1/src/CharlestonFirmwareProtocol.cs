/*
 * Reads a block of real-time signal-processing values from the instrument and converts it into a
 * flat array of 138 doubles. ReadRealTimeData selects the programmer channel, reads the raw bytes
 * into the shared verify image, and copies 92 bytes out of it. It then hands them to the nested
 * CharlestonRealTimeData, whose UnpackBuffer decodes each field into typed arrays and whose
 * PackResult writes those arrays into fixed slots of the caller's array. UnpackBuffer must run
 * before PackResult, or every slot is written as zero or false.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Reflection;

using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.IO;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1
{
    [global::System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = false)]
    public class CharlestonFirmwareProtocol : Tatra1FirmwareProtocol
    {
        /// <summary>
        /// The caller's array must hold at least RealTimeArrayLength (138) entries, because
        /// PackResult writes fixed indices up to 137 without checking the length.
        /// </summary>
        protected override void ReadRealTimeData(ref double[] result)
        {
            // The channel is set before the read so that the driver talks to this instrument's
            // programmer channel and not to whichever channel was active last.
            base.Programmer.SetActiveChannel(base.InstrumentHandle.ProgrammerChannel);

            byte[] rawData = new byte[92];
            try
            {
                // Fills the verify image at offset 396, which is the same offset the next line
                // copies from, so the image must be at least 488 bytes long.
                base.ProtocolDriver.Read(396, 92, 396, base.SSIVerifyImage.Image);

                // The 92 bytes are copied into a local buffer so that the buffer offsets used in
                // UnpackBuffer start at zero.
                Array.Copy(base.SSIVerifyImage.Image, 396, rawData, 0, 92);
                CharlestonRealTimeData realTimeData = new CharlestonRealTimeData();
                realTimeData.UnpackBuffer(rawData);
                realTimeData.PackResult(ref result);

            }
            catch (Exception ex) { throw ex; }
        }

        protected override int RealTimeArrayLength
        {
            // Matches PackResult, whose highest slot is 137: 135 plus the last voice activity
            // index, 2.
            get { return 138; }
        }

        /// <summary>
        /// Holds one decoded snapshot; each call to ReadRealTimeData creates a fresh instance, so
        /// values never carry over between reads.
        /// </summary>
        class CharlestonRealTimeData
        {
            public CharlestonRealTimeData()
            {
            }

            /// <summary>
            /// Result layout: 0-15 output level, 16 broadband input, 17-32 expansion flags, 33 DD
            /// state, 34 adaptation status, 35-50 adaptation gain, 51-66 final gain, 67-82 fast log
            /// mean, 83-94 detector flags, 95-106 false alarm flags, 107-118 whoop attenuation,
            /// 119-134 SNR, 135-137 voice activity. Every slot from 0 to 137 is written exactly
            /// once.
            /// </summary>
            internal void PackResult(ref double[] result)
            {
                for (int i = 0; i < 16; ++i)
                {
                    result[i] = m_OutputLevel[i];                                           // Output Level (dB)
                    result[i + 17] = (m_ExpansionStatus[i] == true) ? 1.0 : 0.0;            // Expansion State, TRUE = 1.0
                    result[i + 35] = m_EnvironmentAdaptationGain[i];                        // Environmental Adaptation Gain
                    result[i + 51] = m_MecoFinalGain[i];                                    // Meco Final Gain
                    result[i + 67] = m_FastLogMean[i];                                      // Fast Log Mean
                    result[i + 119] = m_SignalToNoiseRatio[i];                              // SNR
                }

                result[16] = m_BroadbandInputLevel;                                     // Broadband Input Level (dB)
                result[33] = m_DynamicDirectionalityState;                              // DD State Value (n/a)
                result[34] = m_EnvironmentAdaptationStatus;                             // Environmental Adaptation

                for (int i = 0; i < 12; ++i)
                {
                    // The index i + 22 + 61 works out to i + 83, so the 12 detector flags land in
                    // slots 83-94, right after the fast log mean block.
                    result[i + 22 + 61] = (m_FBC_DetectorStatus[i] == true) ? 1.0 : 0.0;    // FBC Detector Status, TRUE = 1.0
                    result[i + 95] = (m_FBC_FalseAlarmDetectorStatus[i] == true) ? 1.0 : 0.0;  // FBC False Alarm Status, TRUE = 1.0
                    result[i + 107] = m_FBC_WhoopManagementGainAttenuation[i];              // FBC Whoop Gain Attenuation; in dB
                }

                for (int i = 0; i < 3; ++i)
                {
                    // The index i + 132 + 3 works out to i + 135, so the three voice activity
                    // values take slots 135-137.
                    result[i + 132 + 3] = m_VoiceActivityDetectorResult[i];                 // Voice Activity Detector
                }
            }

            /// <summary>
            /// The buffer must hold at least 90 bytes, since the highest index read is 89; bytes 84
            /// and 85 are not read.
            /// </summary>
            internal void UnpackBuffer(byte[] buffer)
            {
                //
                // Per channels (16), pack across 3 bytes: 
                //  1 byte - EDA gain
                //  1 byte - MECO Final Gain
                //  1 byte - Fast Log Mean
                for (int i = 0; i < 16; ++i)
                {
                    // Each channel takes three consecutive bytes, so channel 5 uses bytes 15, 16
                    // and 17, and the 16 channels together cover bytes 0-47.
                    int j = i * 3;

                    // EDA gain, 2X5 dB
                    m_EnvironmentAdaptationGain[i] = UnpackEDAGain(buffer[j]);

                    // MECO Final Gain, 16X18 dB
                    m_MecoFinalGain[i] = UnpackPositiveTuber(buffer[j + 1], 16.0) - 24.0824;    // need to normalize with star_meco_gain_offset_db, 24.0824

                    // Fast Log Mean (input), 16X18 dB
                    m_FastLogMean[i] = UnpackNegativeTuber(buffer[j + 2]);

                    //Output Level in dB
                    m_OutputLevel[i] = m_FastLogMean[i] + m_MecoFinalGain[i];
                }

                //
                // Expansion State, 16 bit
                m_ExpansionStatus[0] = (buffer[50] & 0x01) != 0;
                // Byte 50 carries channels 0-7 with bit 0 as channel 0, and byte 49 carries
                // channels 8-15, so the 16-bit field is stored with its low byte at the higher
                // address.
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

                //
                // Environmental Adaptation Status, need to mask the lower three bits
                m_EnvironmentAdaptationStatus = Convert.ToDouble(buffer[48] & 0x07);

                //
                // DD state, 0-255 mapped to 0-1
                m_DynamicDirectionalityState = Convert.ToDouble(buffer[53]) / 256.0;

                //
                // BB input
                m_BroadbandInputLevel = UnpackNegativeTuber(buffer[52]);

                //
                // FBC detector status, 12 bits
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

                //
                // FBC False Alarm Detector status, 12 bits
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

                //
                // FBC Whoop Gain Attenuation (linear to dB conversions)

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

                //
                // SNR Values, 3X- 18 dB
                // buffer, bytes 69 - 86:

                m_SignalToNoiseRatio[0] = UnpackSignedTuber(buffer[71], 16.0);
                m_SignalToNoiseRatio[1] = UnpackSignedTuber(buffer[70], 16.0);
                m_SignalToNoiseRatio[2] = UnpackSignedTuber(buffer[69], 16.0);
                m_SignalToNoiseRatio[3] = UnpackSignedTuber(buffer[74], 16.0);
                m_SignalToNoiseRatio[4] = UnpackSignedTuber(buffer[73], 16.0);
                m_SignalToNoiseRatio[5] = UnpackSignedTuber(buffer[72], 16.0);
                m_SignalToNoiseRatio[6] = UnpackSignedTuber(buffer[77], 16.0);
                m_SignalToNoiseRatio[7] = UnpackSignedTuber(buffer[76], 16.0);
                m_SignalToNoiseRatio[8] = UnpackSignedTuber(buffer[75], 16.0);
                m_SignalToNoiseRatio[9] = UnpackSignedTuber(buffer[80], 16.0);
                m_SignalToNoiseRatio[10] = UnpackSignedTuber(buffer[79], 16.0);
                m_SignalToNoiseRatio[11] = UnpackSignedTuber(buffer[78], 16.0);
                m_SignalToNoiseRatio[12] = UnpackSignedTuber(buffer[83], 16.0);
                m_SignalToNoiseRatio[13] = UnpackSignedTuber(buffer[82], 16.0);
                m_SignalToNoiseRatio[14] = UnpackSignedTuber(buffer[81], 16.0);
                m_SignalToNoiseRatio[15] = UnpackSignedTuber(buffer[86], 16.0);

                //
                // Voice Activity Detector, 3X 18 dB
                m_VoiceActivityDetectorResult[0] = UnpackSignedTuber(buffer[89], 32.0);
                m_VoiceActivityDetectorResult[1] = UnpackSignedTuber(buffer[88], 32.0);
                m_VoiceActivityDetectorResult[2] = UnpackSignedTuber(buffer[87], 32.0);

            }

            /// <summary>
            /// The result is never positive: a raw 32 gives -6.0206, and the largest byte, 255,
            /// gives about -47.98.
            /// </summary>
            private double UnpackEDAGain(byte data)
            {
                double result = Convert.ToDouble(data);                                 // convert to raw decimal
                result = (result * -6.0206) / 32.0;                                     // normalize to the engineering range and scale factor
                return (result);
            }

            /// <summary>
            /// With a scale of 16, a raw 64 gives 24.0824, which the caller's offset subtraction
            /// brings to exactly 0 dB.
            /// </summary>
            private double UnpackPositiveTuber(byte data, double scaleFactor)
            {
                double result = Convert.ToDouble(data);                                 // convert to raw decimal
                result = (result * 6.0206) / scaleFactor;                               // normalize to the engineering range and given scale factor
                return (result);
            }

            /// <summary>
            /// Subtracting 256 makes every byte negative: 240 becomes -16 and scales to -6.0206,
            /// while 0 becomes -256 and scales to about -96.33, the lowest value.
            /// </summary>
            private double UnpackNegativeTuber(byte data)
            {
                double result = Convert.ToDouble(data - 256);                           // c# in coding from twos-complement to signed decimal
                result = (result * 6.0206) / 16.0;                                      // normalize to the engineering range and scale factor
                return (result);
            }

            /// <summary>
            /// The cast reads the byte as signed: 0x10 gives 16, which scales to 6.0206 at scale
            /// 16, while 0x80 gives -128, which scales to -48.1648.
            /// </summary>
            private double UnpackSignedTuber(byte data, double scaleFactor)
            {
                double result = Convert.ToDouble(unchecked((sbyte)data));               // convert to raw decimal
                result = (result * 6.0206) / scaleFactor;                               // normalize to the engineering range and scale factor
                return (result);
            }

            /// <summary>
            /// A raw 127 gives 0 dB and a raw 255 gives about +6.05 dB. A raw 0 takes the 128
            /// branch, but Log10(0) returns negative infinity either way.
            /// </summary>
            private double UnpackLinearToDecibel(byte data)
            {
                double linearScaleFactor;
                double result = Convert.ToDouble(data);                                 // convert to raw decimal

                if (result > 0)
                    linearScaleFactor = 127.0;
                else
                    linearScaleFactor = 128.0;

                result = Math.Log10(result / linearScaleFactor) * 20.0;                 // normalize to the engineering range

                return (result);
            }

            #region Data Members
            /// <summary>
            /// The array lengths are fixed at 16 per-channel values, 12 detector-related values and
            /// 3 voice activity values; the loops in PackResult and UnpackBuffer depend on these
            /// sizes.
            /// </summary>
            double[] m_EnvironmentAdaptationGain = new double[16];
            bool[] m_ExpansionStatus = new bool[16];
            bool[] m_FBC_DetectorStatus = new bool[12];
            bool[] m_FBC_FalseAlarmDetectorStatus = new bool[12];
            double[] m_FBC_WhoopManagementGainAttenuation = new double[12];
            double[] m_FastLogMean = new double[16];
            double m_BroadbandInputLevel;
            double m_DynamicDirectionalityState;
            double m_EnvironmentAdaptationStatus;
            double[] m_MecoFinalGain = new double[16];
            double[] m_OutputLevel = new double[16];
            double[] m_SignalToNoiseRatio = new double[16];
            double[] m_VoiceActivityDetectorResult = new double[3];
            #endregion

        }
    }
}
