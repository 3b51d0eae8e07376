/*
 * Turns the base class's frequency and dBFS level into the three 16-bit tone coefficients that
 * Roxo100ToneGenCommandData reads through IDigitalFreqLevelData when it packs each channel into
 * the SSI stream. Every read of Alpha, State1 or Amplitude reruns ConvertFrequencyToCoefficients,
 * which recomputes all three fields from the current base values. ConvertToDigital scales each
 * fraction by 32768 into an Int16.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// This class defines the Roxo 100 Tone Generator Frequency and Level Data.
    /// </summary>
    public class Roxo100ToneGenFreqLevelData : ToneGeneratorFreqLevelData, IDigitalFreqLevelData
    {
        private Int16 m_Alpha;
        private Int16 m_State1;
        private Int16 m_Amplitude;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Roxo100ToneGenFreqLevelData() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="rewind"></param>
        public Roxo100ToneGenFreqLevelData(double frequency, bool rewind) : base(frequency, rewind)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="levelInDB"></param>
        /// <param name="rewind"></param>
        public Roxo100ToneGenFreqLevelData(double frequency, double levelInDB, bool rewind) : base(frequency, levelInDB, rewind)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="levelInDBSPL"></param>
        /// <param name="acousticSensitivity"></param>
        /// <param name="rewind"></param>
        public Roxo100ToneGenFreqLevelData(double frequency,
                                                double levelInDBSPL,
                                                double acousticSensitivity,
                                                bool rewind)
            : base(frequency, levelInDBSPL, acousticSensitivity, rewind)
        {
        }

        /// <summary>
        /// This method returns alpha.  Sets it.
        /// </summary>
        public Int16 Alpha
        {
            get
            {
                this.ConvertFrequencyToCoefficients();
                return m_Alpha;
            }
            // A value set here lasts only until the next read of Alpha, State1 or Amplitude, since
            // each getter recomputes m_Alpha.
            set
            {
                m_Alpha = value;
            }
        }

        /// <summary>
        /// This method returns State 1.
        /// </summary>
        public Int16 State1
        {
            get
            {
                this.ConvertFrequencyToCoefficients();
                return m_State1;
            }
        }

        /// <summary>
        /// This method returns Amplitude.
        /// </summary>
        public Int16 Amplitude
        {
            get
            {
                this.ConvertFrequencyToCoefficients();
                return m_Amplitude;
            }
        }

        public Byte RewindFlag
        {
            get
            {
                // Sets bit 0x01. GetSSIDataStream also sets bit 0x02 in this byte for the last
                // channel.
                return (Byte)((base.Rewind) ? 0x01 : 0x00);
            }
        }

        private void ConvertFrequencyToCoefficients()
        {
            // Hard coded constants.
            double a1Digital = 0.8;
            double clipWarning = 0;
            double sampleRate = 16000;

            // At or below -40 dBFS, the amplitude stays at its -38 floor, and the level moves into
            // State1 instead. For example, -50 gives a1Digital = 10^(-12/20) ≈ 0.251 and Amplitude
            // ≈ 206.
            if (base.LevelInDBFS <= -40)
            {
                a1Digital = Math.Pow(10, ((base.LevelInDBFS + 38) / 20));
                clipWarning = -38;
            }
            else
            {
                a1Digital = 0.8;
                // For example, -20 dBFS gives clipWarning = -18.0618, so Amplitude = 10^(-0.903)/2
                // = 0.0625, which scales to 2048.
                clipWarning = base.LevelInDBFS + 1.9382;
            }

            double x = Math.PI * 2;

            // The cap keeps a cosine of 1 (frequency 0) below 1.0, because 1.0 * 32768 is outside
            // Int16. At 1000 Hz, the cosine is 0.92388, which gives 30274.
            m_Alpha = ConvertToDigital(Math.Min(Math.Cos(x * base.Frequency / sampleRate), 32767.0 / 32768.0));
            // At 1000 Hz and -20 dBFS, this gives 0.8 * 0.38268 = 0.30615, which becomes 10032.
            m_State1 = ConvertToDigital(a1Digital * Math.Sin(x * base.Frequency / sampleRate));
            m_Amplitude = ConvertToDigital((Math.Pow(10.0, clipWarning / 20.0) / 2.0));
        }

        private Int16 ConvertToDigital(double param)
        {
            // Convert.ToInt16 rounds to the nearest integer, with ties going to even. It throws
            // OverflowException outside -32768..32767, so a param at or above 1.0 throws.
            Int16 retVal = System.Convert.ToInt16(param * 32768.0);
            return retVal;
        }
    }
}
