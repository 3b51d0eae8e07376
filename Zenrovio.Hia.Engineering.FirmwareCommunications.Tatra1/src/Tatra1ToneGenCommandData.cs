using System;
using System.Linq;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra1
{
    /// <summary>
    /// A Tatra1 custom tone sequence and its SSI data packet in the Tatra family's layout: an
    /// 18-byte header of 24-bit counters, then 9 bytes per tone.
    /// </summary>
    public class Tatra1ToneGenCommandData : ToneGeneratorCommandData, IToneGenDigitalData
    {
        public Tatra1ToneGenCommandData() : base()
        {
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, bool rewind)
        {
            return new Tatra1ToneGenFreqLevelData(Frequency, rewind);
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInSpl, double acousticSensitivity, bool rewind)
        {
            return new Tatra1ToneGenFreqLevelData(Frequency, levelInSpl, acousticSensitivity, rewind);
        }

        public override IToneGeneratorFreqLevelData ToneFactory(double Frequency, double levelInDBFS, bool rewind)
        {
            return new Tatra1ToneGenFreqLevelData(Frequency, levelInDBFS, rewind);
        }

        /// <summary>Half-millisecond counter, at least 1; a negative interval gives the maximum 0x80000.</summary>
        public uint DigitalInterStimulusInterval
        {
            get
            {
                if (InterStimulusInterval < 0.0)
                {
                    return 0x00080000;
                }

                return Math.Max(Convert.ToUInt32(Math.Max((InterStimulusInterval * 2.0) - 1.0, 0.0)), 1u);
            }
        }

        /// <summary>0x80000 divided by the ramp in ms, at least 1; no ramp gives 0x80000.</summary>
        public uint DigitalRampDuration
        {
            get
            {
                if (RampDuration <= 0.0)
                {
                    return 0x00080000;
                }

                return Math.Max(Convert.ToUInt32(0x00080000 / RampDuration), 1u);
            }
        }

        /// <summary>Half-millisecond counter, at most 0x1FFF; a duration under 0.001 ms gives 1.</summary>
        public uint DigitalToneDuration
        {
            get
            {
                if (ToneDuration < 0.001)
                {
                    return 1;
                }

                return Math.Min(Convert.ToUInt32(Math.Max((ToneDuration * 2.0) - 1.0, 0.0)), 0x01FFFu);
            }
        }

        public byte[] GetSSIDataStream(out bool repeats)
        {
            repeats = ToneGeneratorFreqLevelData.Any(t => t.Rewind);
            byte[] bytes = new byte[18 + ToneGeneratorFreqLevelData.Count * 9];
            int index = 0;

            bytes[index++] = 0xBE;   // Tone Generator Preamble LSB
            bytes[index++] = 0xEE;   // Tone Generator Preamble MSB
            bytes[index++] = 0xEF;   // Data Packet command
            index = Put24(bytes, index, DigitalRampDuration);
            index = Put24(bytes, index, DigitalToneDuration);
            bytes[index++] = 0;      // Tone Duration Counter2
            bytes[index++] = 0;
            bytes[index++] = 0x11;   // CTRL word
            index = Put24(bytes, index, DigitalInterStimulusInterval);
            index = Put24(bytes, index, (uint)MinSequenceCount);

            for (int tone = 0; tone < ToneGeneratorFreqLevelData.Count; tone++)
            {
                Tatra1ToneGenFreqLevelData data = (Tatra1ToneGenFreqLevelData)ToneGeneratorFreqLevelData[tone];
                index = Put24(bytes, index, (uint)data.Alpha);
                index = Put24(bytes, index, (uint)data.Amplitude);
                byte ctrlWord = data.RewindFlag;
                if (tone == ToneGeneratorFreqLevelData.Count - 1)
                {
                    ctrlWord |= 0x02;   // end of sequence
                }

                bytes[index++] = 0;
                bytes[index++] = 0;
                bytes[index++] = ctrlWord;
            }

            return bytes;
        }

        private static int Put24(byte[] bytes, int index, uint value)
        {
            bytes[index++] = (byte)((value >> 16) & 0xFF);
            bytes[index++] = (byte)((value >> 8) & 0xFF);
            bytes[index++] = (byte)(value & 0xFF);
            return index;
        }
    }

    /// <summary>
    /// One Tatra1 tone: the frequency coefficient (0.032 per Hz) and the 24-bit amplitude
    /// (10^(dBFS/20) scaled by 2^23, held just below full scale from 0 dBFS up).
    /// </summary>
    public class Tatra1ToneGenFreqLevelData : ToneGeneratorFreqLevelData
    {
        public Tatra1ToneGenFreqLevelData(double frequency, bool rewind) : base(frequency, rewind)
        {
        }

        public Tatra1ToneGenFreqLevelData(double frequency, double levelInDB, bool rewind) : base(frequency, levelInDB, rewind)
        {
        }

        public Tatra1ToneGenFreqLevelData(double frequency, double levelInDBSPL, double acousticSensitivity, bool rewind)
            : base(frequency, levelInDBSPL, acousticSensitivity, rewind)
        {
        }

        public int Alpha
        {
            get { return Convert.ToInt32(Math.Round(Frequency * 0.032)); }
        }

        public int Amplitude
        {
            get
            {
                double amplitude = LevelInDBFS < 0.0 ? Math.Pow(10, LevelInDBFS / 20.0) : 0.9935735;
                return Convert.ToInt32(amplitude * 8388608.0);
            }
        }

        public byte RewindFlag
        {
            get { return (byte)(Rewind ? 0x01 : 0x00); }
        }
    }
}
