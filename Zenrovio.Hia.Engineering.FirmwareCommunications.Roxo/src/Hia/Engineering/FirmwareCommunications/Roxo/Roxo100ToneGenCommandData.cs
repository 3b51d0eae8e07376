using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// This class defines the Roxo100 Tone Command Data.
    /// </summary>
    public class Roxo100ToneGenCommandData : ToneGeneratorCommandData, IToneGeneratorCommandData, IToneGenDigitalData
    {
        private UInt16 m_DigitalInterStimulusInterval;
        private UInt16 m_DigitalRampDuration;
        private UInt16 m_DigitalToneDuration;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Roxo100ToneGenCommandData() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="interStimulusInterval"></param>
        /// <param name="rampDuration"></param>
        /// <param name="toneDuration"></param>
        /// <param name="minSequenceCount"></param>
        public Roxo100ToneGenCommandData(double interStimulusInterval,
                                          double rampDuration,
                                          double toneDuration,
                                          int minSequenceCount) 
                                          : base(interStimulusInterval,
                                                 rampDuration,
                                                 toneDuration,
                                                 minSequenceCount)
        {
        }

        /// <summary>
        /// This method returns a new frequency level object.
        /// </summary>
        /// <param name="Frequency"></param>
        /// <param name="rewind"></param>
        /// <returns></returns>
        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind)
        {
            return new Roxo100ToneGenFreqLevelData(Frequency, rewind);
        }
        /// <summary>
        /// This method returns a new frequency level object.
        /// </summary>
        /// <param name="Frequency"></param>
        /// <param name="levelInSpl"></param>
        /// <param name="acousticSensitivity"></param>
        /// <param name="rewind"></param>
        /// <returns></returns>
        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind)
        {
            return new Roxo100ToneGenFreqLevelData(Frequency, levelInSpl, acousticSensitivity, rewind);
        }

        /// <summary>
        /// This method returns a new frequency level object.
        /// </summary>
        /// <param name="Frequency"></param>
        /// <param name="levelInDBFS"></param>
        /// <param name="rewind"></param>
        /// <returns></returns>
        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind)
        {
            return new Roxo100ToneGenFreqLevelData(Frequency, levelInDBFS, rewind);
        }

        /// <summary>
        /// This property defines a digital value for the inter-stimulus interval.
        /// </summary>
        public UInt16 DigitalInterStimulusInterval
        {
            get
            {
                if (base.InterStimulusInterval >= 1)
                {
                    // Convert.ToUInt16 rounds and throws OverflowException above 65535, so
                    // intervals past about 32768 throw before the clamp below is reached.
                    m_DigitalInterStimulusInterval = Convert.ToUInt16((base.InterStimulusInterval * 2) - 1);
                    // Values are held to 32767 so the field stays within a signed 16-bit range.
                    if (m_DigitalInterStimulusInterval > Int16.MaxValue)
                    {
                        m_DigitalInterStimulusInterval = (UInt16)Int16.MaxValue;
                    }
                }
                else
                {
                    // Intervals under 1 all map to the smallest value, 1.
                    m_DigitalInterStimulusInterval = 1;
                }

                return m_DigitalInterStimulusInterval;
            }
        }

        /// <summary>
        /// This property defines a digital value for the ramp-up and down duration.
        /// </summary>
        public UInt16 DigitalRampDuration
        {
            get
            {
                // NOTE: a zero or negative RampDuration maps to the maximum ramp.
                if (base.RampDuration > 0)
                {
                    // The value is the inverse of the ramp length: a ramp of 8 gives 2048 / 8 =
                    // 256. A ramp below about 0.031 makes Convert.ToUInt16 overflow and throw.
                    m_DigitalRampDuration = Convert.ToUInt16((2048.0 / base.RampDuration));
                    // A very long ramp rounds to 0, which is raised to 1 to keep the step above
                    // zero.
                    if (m_DigitalRampDuration == 0)
                    {
                        m_DigitalRampDuration = 1;
                    }
                }
                else
                {
                    m_DigitalRampDuration = (UInt16)Int16.MaxValue;
                }

                return m_DigitalRampDuration;
            }
        }

        /// <summary>
        /// This property defines a digital value for the tone duration.
        /// </summary>
        public UInt16 DigitalToneDuration
        {
            get
            {
                if (base.ToneDuration >= 1.0)
                {
                    // A duration of 10 gives 10 * 2 - 1 = 19; the same overflow and clamp rules as
                    // the interval apply.
                    m_DigitalToneDuration = Convert.ToUInt16((base.ToneDuration * 2.0) - 1);
                    if (m_DigitalToneDuration > Int16.MaxValue)
                    {
                        m_DigitalToneDuration = (UInt16)Int16.MaxValue;
                    }
                }
                else
                {
                    m_DigitalToneDuration = 1;
                }

                return m_DigitalToneDuration;
            }
        }

        /// <summary>
        /// This method converts the specified data values to the byte array required for
        /// transfer to the instrument.
        /// </summary>
        /// <returns>byte[] - containing the tone generator data.</returns>
        public byte[] GetSSIDataStream()
        {
            // A 12-byte header followed by 8 bytes for each tone channel; two channels give 28
            // bytes.
            int len = 12 + (base.ToneGeneratorFreqLevelData.Count * 8);

            byte[] returnData = new byte[len];


            int index = 0;
            // The comments on these header bytes name LSB first, but the code writes the high byte
            // of each value first.
            returnData[index++] = 0xBE;                                                         // MNCode LSB
            returnData[index++] = 0xEF;                                                         // MNCode MSB

            returnData[index++] = Convert.ToByte((this.DigitalRampDuration & 0xFF00) >> 8);    // LsbTRwPnts
            returnData[index++] = Convert.ToByte((this.DigitalRampDuration & 0x00FF));         // MsbTRwPnts
            returnData[index++] = Convert.ToByte((this.DigitalToneDuration & 0xFF00) >> 8);    // LsbTStPnts
            returnData[index++] = Convert.ToByte((this.DigitalToneDuration & 0x00FF));         // MsbTStPnts

            returnData[index++] = 0;                                                            // LsbCompRamp
            // This field always holds the fixed value 0x0001.
            returnData[index++] = 1;                                                            // MsbCompRampo

            returnData[index++] = Convert.ToByte((this.DigitalInterStimulusInterval & 0xFF00) >> 8);     // LsbTotalpnt
            returnData[index++] = Convert.ToByte((this.DigitalInterStimulusInterval & 0x00FF));          // MsbTotalpnt
            // Only the low 16 bits of the sequence count are sent.
            returnData[index++] = Convert.ToByte((base.MinSequenceCount & 0xFF00) >> 8);       // LsbTotal_Cnt
            returnData[index++] = Convert.ToByte((base.MinSequenceCount & 0x00FF));            // MsbTotal_Cnt

            for (int toneChannel = 0; toneChannel < base.ToneGeneratorFreqLevelData.Count; toneChannel++)
            {
                // Each tone must implement IDigitalFreqLevelData; any other entry makes this cast
                // null and the next line throws.
                IDigitalFreqLevelData toneFreqLevelData = base.ToneGeneratorFreqLevelData[toneChannel] as IDigitalFreqLevelData;

                returnData[index++] = Convert.ToByte((toneFreqLevelData.Alpha & 0xFF00) >> 8);
                returnData[index++] = Convert.ToByte((toneFreqLevelData.Alpha & 0x00FF));
                returnData[index++] = Convert.ToByte((toneFreqLevelData.State1 & 0xFF00) >> 8);
                returnData[index++] = Convert.ToByte((toneFreqLevelData.State1 & 0x00FF));
                returnData[index++] = Convert.ToByte((toneFreqLevelData.Amplitude & 0xFF00) >> 8);
                returnData[index++] = Convert.ToByte((toneFreqLevelData.Amplitude & 0x00FF));

                Byte rewindFlag = toneFreqLevelData.RewindFlag;
                // Bit 0x02 marks the last channel, so the chip can find where the list ends; bit
                // 0x01 carries the rewind setting.
                if (toneChannel == (base.ToneGeneratorFreqLevelData.Count - 1))
                {
                    rewindFlag = (Byte)(rewindFlag | 0x02);      // Flags the last tone channel.
                }

                returnData[index++] = 0;                                                  // LSB Pad byte
                returnData[index++] = rewindFlag;                                               // MSB RewindRpt & EndToneCnt
            }


            return returnData;
        }
    }
}
