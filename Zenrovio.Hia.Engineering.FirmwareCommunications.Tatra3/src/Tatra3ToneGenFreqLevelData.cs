/*
 * Converts one tone's frequency, level and rewind setting into the integer coefficients that
 * Tatra3ToneGenCommandData packs into the SSI tone stream.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    public class Tatra3ToneGenFreqLevelData : ToneGeneratorFreqLevelData, IDigitalFreqLevelData
    {
        public Tatra3ToneGenFreqLevelData() : base()
        {

        }

        public Tatra3ToneGenFreqLevelData(double frequency, bool rewind) : base(frequency, rewind)
        {

        }

        public Tatra3ToneGenFreqLevelData(double frequency, double levelInDB, bool rewind) : base(frequency, levelInDB, rewind)
        {

        }

        public Tatra3ToneGenFreqLevelData(double frequency, double levelInDBSPL, double acousticSensitivity, bool rewind) : base(frequency, levelInDBSPL, acousticSensitivity, rewind)
        {
        }

        private Int32 m_Alpha;
        public Int32 Alpha   // Frequency coefficient (alpha)
        {
            get
            {
                // Alpha is recomputed from Frequency on every read, so a value given to the setter
                // is overwritten on the next get.
                ConvertFrequencyToCoefficients();
                return m_Alpha;
            }
            set { m_Alpha = value; }
        }

        public Int32 State1  // Initial signal one state - should always be 0
        {
            get
            {
                return 0;
            }
        }

        private Int32 m_Amplitude;
        public Int32 Amplitude   // Amplitude scale
        {
            get
            {
                double amplitude;

                // A negative dBFS level becomes a linear gain: -6 dBFS gives about 0.501, or about
                // 4.2 million after scaling. A level of 0 dBFS or above is capped at the fixed
                // maximum below.
                if (LevelInDBFS < 0.0)
                {
                    amplitude = Math.Pow(10, (LevelInDBFS / 20.0));
                }
                else
                {
                    amplitude = 0.9935735; // maximum amplitude
                }

                m_Amplitude = ConvertToDigital(amplitude);
                return m_Amplitude;
            }
        }

        public byte RewindFlag  // flag indicating whether there is a seamless rewind prior to this sequence of tones.
        {
            get
            {
                return (byte)(Rewind ? 0x01 : 0x00);
            }
        }

        private void ConvertFrequencyToCoefficients()
        {
            // Multiplies Frequency by 0.032 and rounds a .5 tie to even: 1000 Hz gives 32, and
            // 1015.625 Hz (32.5) also gives 32.
            m_Alpha = Convert.ToInt32(Math.Round(Frequency * 0.032));
        }

        private Int32 ConvertToDigital(double param)
        {
            // Scales the linear gain by 2^23; Convert.ToInt32 rounds the product to the nearest
            // integer.
            return Convert.ToInt32(param * 8388608.0);
        }
    }
}
