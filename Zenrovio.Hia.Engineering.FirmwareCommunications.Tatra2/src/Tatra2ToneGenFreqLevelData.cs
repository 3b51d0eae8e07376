/*
 * Per-tone frequency and level data, converted on demand into the integer coefficient and
 * amplitude that Tatra2ToneGenCommandData writes into each stream row. Both values are recomputed
 * from the base-class Frequency and LevelInDBFS on every read.
 */
using System;
using log4net;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    public class Tatra2ToneGenFreqLevelData : ToneGeneratorFreqLevelData, IDigitalFreqLevelData
    {
        #region Private Properties

        private int m_Alpha;
        private int m_Amplitude;        

        #endregion

        #region Public Factory Methods

        public Tatra2ToneGenFreqLevelData() : base() { } //default base constructor
        public Tatra2ToneGenFreqLevelData(double frequency, Boolean rewind) : base(frequency, rewind) { }
        public Tatra2ToneGenFreqLevelData(double frequency, double levelInDB, Boolean rewind) : base(frequency, levelInDB, rewind) { }
        public Tatra2ToneGenFreqLevelData(double frequency, double levelInDBSPL, double acousticSensitivity, Boolean rewind) : base(frequency, levelInDBSPL, acousticSensitivity, rewind) { }

        #endregion

        #region Public Properties

        public int Alpha
        {
            get
            {
                // Recomputed on every read, so a value stored through the setter is replaced the
                // next time Alpha is read.
                ConvertFrequencyToCoefficients();
                return m_Alpha;
            }
            set
            {
                m_Alpha = value;
            }
        }

        public int State1
        {
            get
            {
                return 0;
            }
        }

        public int Amplitude
        {
            get
            {
                double amplitude;
                /* For 2048 point buffer at 16k sample rate. Ramping help with spectral splatter. */
                if (LevelInDBFS < 0.0)
                {
                    // A level below 0 dBFS becomes a linear factor: -20 dB gives 0.1, which
                    // ConvertToDigital turns into 838861.
                    amplitude = System.Math.Pow(10.0, (LevelInDBFS / 20.0));
                }
                else
                {
                    /* the max value that can be represented (243 in Q31 format) after full scale normalization.*/
                    amplitude = 0.9935735;
                }
                // Every level at or above 0 dBFS gives the same fixed factor. Every result stays
                // below 2^23, which fits the row's three amplitude bytes.
                m_Amplitude = ConvertToDigital(amplitude);

                return m_Amplitude;
            }
        }

        public byte RewindFlag
        {
            get
            {
                // Returns 1 when Rewind is set and 0 otherwise; the value becomes bit 0x01 of the
                // row flags.
                return (byte)(Rewind == true ? 1 : 0);
            }
        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Rounds frequency times 0.032: 1000 Hz gives 32, and 440 Hz gives 14 (from 14.08).
        /// </summary>
        private void ConvertFrequencyToCoefficients()
        {
            /* Used to determine 2048 buffer for 16k sample rate on tone generator for digital loading. */
            m_Alpha = Convert.ToInt32(System.Math.Round(Frequency * 0.032));
        }

        /// <summary>
        /// Scales by 2^23 and rounds to the nearest integer, so a factor of 0.5 gives 4194304.
        /// </summary>
        private int ConvertToDigital(double param)
        {
            return Convert.ToInt32(param * 8388608); /*8388608=2^23 Q31 format*/
        }
        #endregion
    }
}
