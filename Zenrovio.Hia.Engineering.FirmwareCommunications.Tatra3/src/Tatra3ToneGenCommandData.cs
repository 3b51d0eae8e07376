using System;
using System.Linq;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    public class Tatra3ToneGenCommandData : ToneGeneratorCommandData, IToneGeneratorCommandData, IToneGenDigitalData
    {
        public Tatra3ToneGenCommandData() : base()
        {
        }

        public Tatra3ToneGenCommandData(double interStimulusInterval, double rampDuration
            , double toneDuration, int minSequenceCount)
            : base(interStimulusInterval, rampDuration, toneDuration, minSequenceCount)
        {
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind)
        {
            return new Tatra3ToneGenFreqLevelData(Frequency, rewind);
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind)
        {
            return new Tatra3ToneGenFreqLevelData(Frequency, levelInSpl, acousticSensitivity, rewind);
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind)
        {
            return new Tatra3ToneGenFreqLevelData(Frequency, levelInDBFS, rewind);
        }

        private UInt32 m_DigitalInterStimulusInterval;
        /// <summary>
        /// Counter value of twice the interval in ms minus one, with a floor of 1: 10 ms gives 19
        /// and 0.2 ms gives 1; a negative interval gives 0x80000.
        /// </summary>
        public UInt32 DigitalInterStimulusInterval // convert from mS double to counter UInt32
        {
            get
            {
                if (InterStimulusInterval >= 0.0) // Range checking
                {
                    // Convert.ToUInt32 rounds to even, so 0.75 ms gives 0.5, which becomes 0,
                    // which is then raised to 1.
                    m_DigitalInterStimulusInterval = Convert.ToUInt32(Math.Max((InterStimulusInterval * 2.0) - 1.0, 0.0));

                    if (m_DigitalInterStimulusInterval == 0)
                    {
                        m_DigitalInterStimulusInterval = 1;
                    }
                }
                else
                {
                    m_DigitalInterStimulusInterval = 0x00080000;
                }

                return m_DigitalInterStimulusInterval;
            }
        }

        private UInt32 m_DigitalRampDuration;
        /// <summary>
        /// The counter falls as the ramp grows: 0x80000 divided by the ramp in ms, so 10 ms gives
        /// 52429 and a ramp of 0 gives the full 0x80000.
        /// </summary>
        public UInt32 DigitalRampDuration // convert from mS to counter UInt32
        {
            get
            {
                if (RampDuration > 0.0) // Range checking
                {
                    m_DigitalRampDuration = Convert.ToUInt32(0x00080000 / RampDuration);

                    // Reached only for ramps above 2*0x80000 ms, where the quotient rounds to 0.
                    if (m_DigitalRampDuration == 0)
                    {
                        m_DigitalRampDuration = 1;
                    }
                }
                else
                {
                    m_DigitalRampDuration = 0x00080000;
                }

                return m_DigitalRampDuration;
            }
        }

        private UInt32 m_DigitalToneDuration;
        /// <summary>
        /// Twice the duration in ms minus one, capped at 0x1FFF, so 100 ms gives 199 and anything
        /// at or above about 4096 ms gives the cap.
        /// </summary>
        public UInt32 DigitalToneDuration // convert from mS to counter UInt32
        {
            get
            {
                if (ToneDuration >= 0.001) // Range checking
                {
                    // Durations between 0.001 and 0.5 ms produce a negative value, which is
                    // clamped to 0 before Convert.ToUInt32.
                    m_DigitalToneDuration = Convert.ToUInt32(Math.Max((ToneDuration * 2.0) - 1.0, 0.0));

                    if (m_DigitalToneDuration > 0x01FFF)
                    {
                        m_DigitalToneDuration = 0x01FFF;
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
        /// Packet layout: an 18-byte header, then 9 bytes per tone, each counter written as three
        /// bytes MSB first. Two tones give 36 bytes.
        /// </summary>
        public byte[] GetSSIDataStream(out bool repeats)
        {
            // Tells the caller whether any tone asks for a rewind, so it can treat the sequence as
            // repeating.
            repeats = ToneGeneratorFreqLevelData.Any(t => t.Rewind);
            byte[] myBytes = new byte[18 + ToneGeneratorFreqLevelData.Count * 9];

            var myIndex = 0;

            myBytes[myIndex++] = 0xBE;        // Tone Generator Preamble LSB
            myBytes[myIndex++] = 0xEE;        // Tone Generator Preamble MSB
            myBytes[myIndex++] = 0xEF;        // Data Packet command
            // Only the low 24 bits of each counter fit; the ramp value can reach 0x80000, which
            // still fits.
            myBytes[myIndex++] = Convert.ToByte((DigitalRampDuration & 0x00FF0000) >> 16); // Ramp Counter, MSB
            myBytes[myIndex++] = Convert.ToByte((DigitalRampDuration & 0x0000FF00) >> 8);  // Ramp Counter
            myBytes[myIndex++] = Convert.ToByte(DigitalRampDuration & 0x000000FF);         // Ramp Counter, LSB
            myBytes[myIndex++] = Convert.ToByte((DigitalToneDuration & 0x00FF0000) >> 16); // Tone Duration Counter1, MSB
            myBytes[myIndex++] = Convert.ToByte((DigitalToneDuration & 0x0000FF00) >> 8);  // Tone Duration Counter1
            myBytes[myIndex++] = Convert.ToByte(DigitalToneDuration & 0x000000FF);         // Tone Duration Counter1, LSB
            myBytes[myIndex++] = 0;           // Tone Duration Counter2
            myBytes[myIndex++] = 0;           // Tone Duration Counter2
            myBytes[myIndex++] = 0x0011;      // CTRL word
            myBytes[myIndex++] = Convert.ToByte((DigitalInterStimulusInterval & 0x00FF0000) >> 16);    // Inter-stimulus Interval Counter, MSB
            myBytes[myIndex++] = Convert.ToByte((DigitalInterStimulusInterval & 0x0000FF00) >> 8);     // Inter-stimulus Interval Counter
            myBytes[myIndex++] = Convert.ToByte(DigitalInterStimulusInterval & 0x000000FF);            // Inter-stimulus Interval Counter, LSB
            // The masks leave the low 24 bits, but a negative MinSequenceCount makes
            // Convert.ToByte throw.
            myBytes[myIndex++] = Convert.ToByte((MinSequenceCount & 0x00FF0000) >> 16);   // Minimum sequence count, MSB
            myBytes[myIndex++] = Convert.ToByte((MinSequenceCount & 0x0000FF00) >> 8);    // Minimum sequence count
            myBytes[myIndex++] = Convert.ToByte(MinSequenceCount & 0x000000FF);           // Minimum sequence count, LSB

            for (int myFrequency = 0; myFrequency < ToneGeneratorFreqLevelData.Count; myFrequency++)
            {
                // Every tone must implement IDigitalFreqLevelData; a tone that does not gives null
                // and throws on the next line.
                var dfreq = ToneGeneratorFreqLevelData[myFrequency] as IDigitalFreqLevelData;
                myBytes[myIndex++] = Convert.ToByte((dfreq.Alpha & 0x00FF0000) >> 16); // Freq Coefficient 1, MSB
                myBytes[myIndex++] = Convert.ToByte((dfreq.Alpha & 0x0000FF00) >> 8);  // Freq Coefficient 1
                myBytes[myIndex++] = Convert.ToByte(dfreq.Alpha & 0x000000FF);         // Freq Coefficient 1, LSB
                myBytes[myIndex++] = Convert.ToByte((dfreq.Amplitude & 0x00FF0000) >> 16); // Amplitude level, MSB
                myBytes[myIndex++] = Convert.ToByte((dfreq.Amplitude & 0x0000FF00) >> 8); // Amplitude level
                myBytes[myIndex++] = Convert.ToByte(dfreq.Amplitude & 0x000000FF);        // Amplitude level, LSB

                byte ctrlWord = dfreq.RewindFlag;
                // Bit 0x02 marks the last tone as the end of the sequence, next to the rewind bit
                // 0x01 taken from the tone.
                if (myFrequency == ToneGeneratorFreqLevelData.Count - 1)  // set rewind not flag to end of sequence
                {
                    ctrlWord = (byte)(ctrlWord | 0x02);
                }

                myBytes[myIndex++] = 0;                     // Minimum sequence iteration count for this frequency (low bits)
                myBytes[myIndex++] = 0;                     // Minimum sequence iteration count for this frequency (high bits)
                myBytes[myIndex++] = ctrlWord;              // rewind flag
            }

            return myBytes;
        }

    }
}
