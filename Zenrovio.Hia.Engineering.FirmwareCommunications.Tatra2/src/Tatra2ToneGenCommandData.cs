/*
 * Converts tone-sequence timing into the fixed-point counts the Tatra2 tone generator takes, then
 * serializes those counts and every tone into one SSI byte stream. The Digital* getters recompute
 * from the base-class timing on every read, so GetSSIDataStream always sees current values. Each
 * tone row comes from an IDigitalFreqLevelData, which the ToneFactory overloads supply by creating
 * Tatra2ToneGenFreqLevelData objects.
 */
using System;
using System.Linq;
using log4net;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    public class Tatra2ToneGenCommandData : ToneGeneratorCommandData, IToneGenDigitalData
    {
        #region Private Properties

        /// <summary>
        /// These only hold the last computed value; each getter overwrites its field on every read.
        /// </summary>
        private uint m_DigitalInterStimulusInterval;
        private uint m_DigitalRampDuration;
        private uint m_DigitalToneDuration;

        #endregion

        #region Public Factory Methods

        public Tatra2ToneGenCommandData() : base() { } //default base constructor
        public Tatra2ToneGenCommandData(double interStimulusInterval,
            double rampDuration,
            double toneDuration,
            int minSequenceCount) : base(interStimulusInterval, rampDuration, toneDuration, minSequenceCount) { }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, Boolean rewind)
        {
            return new Tatra2ToneGenFreqLevelData(Frequency, rewind);
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, Boolean rewind)
        {
            return new Tatra2ToneGenFreqLevelData(Frequency, levelInSpl, acousticSensitivity, rewind);
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, Boolean rewind)
        {
            return new Tatra2ToneGenFreqLevelData(Frequency, levelInDBFS, rewind);
        }

        #endregion

        #region Public Properties

        public uint DigitalInterStimulusInterval
        {
            get
            {
                /* 4096 samples/128 ms = 32 samples/ms), Value is half cycle time. */
                if (InterStimulusInterval >= 0)
                {
                    // Computes twice the interval minus one, rounded and floored at 0. An interval
                    // of 100 gives 199, while 0 or 0.5 give 0, which the next line raises to 1.
                    // Negative intervals skip this and take the maximum, 524288.
                    m_DigitalInterStimulusInterval = Convert.ToUInt32(Math.Max((InterStimulusInterval * 2.0) - 1, 0));

                    if (m_DigitalInterStimulusInterval == 0) m_DigitalInterStimulusInterval = 1;
                }
                else
                {
                    /* Max value*/
                    m_DigitalInterStimulusInterval = Convert.ToUInt32(524288);
                }
                return m_DigitalInterStimulusInterval;
            }
        }

        public uint DigitalRampDuration
        {
            get
            {
                /* Convert ramp duration to samples.  Assumes the duration is in millisec.*/
                if (RampDuration > 0)
                {
                    // Longer ramps give smaller values; for example, 8 ms gives 65536.
                    m_DigitalRampDuration = Convert.ToUInt32(524288 / RampDuration);
                    // Very long ramps round to 0 and are raised to 1. A ramp of 0 or less takes
                    // 524288, the same value a 1 ms ramp gives.
                    if (m_DigitalRampDuration == 0) m_DigitalRampDuration = 1;
                }
                else
                {
                    /* Max value*/
                    m_DigitalRampDuration = Convert.ToUInt32(524288);
                }
                return m_DigitalRampDuration;
            }
        }
        public uint DigitalToneDuration
        {
            get
            {
                /* Value is half cycle time, 4096 samples/128 ms = 32 samples/ms). */
                if (ToneDuration >= 0.001)
                {
                    // Computes twice the duration minus one, rounded: 50 gives 99, and 5000 (9999)
                    // is capped at 8191. Unlike the interval, a result of 0 is kept, so 0.2 gives
                    // 0, while durations under 0.001 give 1.
                    m_DigitalToneDuration = Convert.ToUInt32(Math.Max((ToneDuration * 2.0) - 1, 0));
                    if (m_DigitalToneDuration > 8191) m_DigitalToneDuration = 8191;
                }
                else
                {
                    m_DigitalToneDuration = 1;
                }
                return m_DigitalToneDuration;
            }
        }
        
        #endregion
        
        #region Public Functions

        /// <summary>
        /// Builds 18 header bytes, then 9 bytes per tone, so two tones give 36 bytes. repeats is
        /// true when any tone has Rewind set. Multi-byte fields are written high byte first and
        /// keep only their low 24 bits.
        /// </summary>
        public byte[] GetSSIDataStream(out Boolean repeats)
        {
            repeats = ToneGeneratorFreqLevelData.Any(t => t.Rewind);

            // header row
            byte[] dataStream = new byte[18 + (ToneGeneratorFreqLevelData.Count * 9)];
            int i = 0;

            // The header is three marker bytes, ramp count (3), tone count (3), two zero bytes,
            // the constant 0x11, interval count (3) and MinSequenceCount (3): 3+3+3+2+1+3+3 = 18.
            dataStream[i++] = 0xBE; dataStream[i++] = 0xEE; dataStream[i++] = 0xEF;
            dataStream[i++] = Convert.ToByte((DigitalRampDuration & 0xFF0000) >> 16);
            dataStream[i++] = Convert.ToByte((DigitalRampDuration & 0x00FF00) >> 8);
            dataStream[i++] = Convert.ToByte(DigitalRampDuration & 0x0000FF);
            dataStream[i++] = Convert.ToByte((DigitalToneDuration & 0xFF0000) >> 16);
            dataStream[i++] = Convert.ToByte((DigitalToneDuration & 0x00FF00) >> 8);
            dataStream[i++] = Convert.ToByte(DigitalToneDuration & 0x0000FF);
            dataStream[i++] = 0x00; dataStream[i++] = 0x00;
            dataStream[i++] = 0x11;
            dataStream[i++] = Convert.ToByte((DigitalInterStimulusInterval & 0xFF0000) >> 16);
            dataStream[i++] = Convert.ToByte((DigitalInterStimulusInterval & 0x00FF00) >> 8);
            dataStream[i++] = Convert.ToByte(DigitalInterStimulusInterval & 0x0000FF);
            dataStream[i++] = Convert.ToByte((MinSequenceCount & 0xFF0000) >> 16);
            dataStream[i++] = Convert.ToByte((MinSequenceCount & 0x00FF00) >> 8);
            dataStream[i++] = Convert.ToByte(MinSequenceCount & 0x0000FF);

            // data rows - one per freq/level
            for (int t = 0; t < ToneGeneratorFreqLevelData.Count; t++)
            {
                // Tones built by the ToneFactory overloads implement this interface. Any other
                // element makes the as-cast return null, and the next line then throws
                // NullReferenceException.
                IDigitalFreqLevelData data = ToneGeneratorFreqLevelData[t] as IDigitalFreqLevelData;

                dataStream[i++] = Convert.ToByte((data.Alpha & 0xFF0000) >> 16);
                dataStream[i++] = Convert.ToByte((data.Alpha & 0x00FF00) >> 8);
                dataStream[i++] = Convert.ToByte(data.Alpha & 0x0000FF);

                dataStream[i++] = Convert.ToByte((data.Amplitude & 0xFF0000) >> 16);
                dataStream[i++] = Convert.ToByte((data.Amplitude & 0x00FF00) >> 8);
                dataStream[i++] = Convert.ToByte(data.Amplitude & 0x0000FF);

                Byte rowFlags = data.RewindFlag;

                // Bit 0x01 carries the tone's rewind flag and bit 0x02 marks the final row, so a
                // rewinding last tone gets 0x03.
                if (t == ToneGeneratorFreqLevelData.Count - 1)
                {
                    rowFlags |= 0x02;
                }

                dataStream[i++] = 0;
                dataStream[i++] = 0;
                dataStream[i++] = rowFlags;
            }

            // An empty tone list yields just the 18-byte header, with no row marked as last.
            return dataStream;
        }
        #endregion
    }
}
