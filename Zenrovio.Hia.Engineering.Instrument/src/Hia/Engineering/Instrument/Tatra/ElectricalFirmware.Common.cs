/*
 * Holds a fixed grid of N_MAX_FREQ frequencies spread linearly from 100 Hz to 8000 Hz, built once
 * in the constructor, and checks caller frequency vectors against that grid. Both CheckFrequencyHz
 * overloads go through one private helper, and the one-argument form assumes pure-tone stimulus.
 * Frequency indexes are looked up in the same grid.
 */
using System;
using Zenrovio.Hia;

using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    public class ElectricalFirmwareTatraCommon
    {        
        private const uint LC_FSAMPLE_HZ = 16000;    // DSP sample rate (8000, 12000 or 16000 Hz)
        private const Double LC_DEFAULT_LEVEL_DB = 0;
        private const float LC_FIRST_FREQUENCY_HZ = 100;  // first possible frequency response frequency in Hz        
        private const float LC_LAST_FREQUENCY_HZ = 8000;   // last possible frequency response frequency in Hz

        protected Vecfun _frequencyHz;                  // frequency response frequencies in Hz

        public const uint N_MAX_FREQ = 80;
        
        /// <summary>
        /// Filling the grid here means every check and lookup sees the same 80 values from
        /// construction on.
        /// </summary>
        public ElectricalFirmwareTatraCommon()
        {
            _frequencyHz = new Vecfun(N_MAX_FREQ);
            _frequencyHz.FloatLinspace(LC_FIRST_FREQUENCY_HZ, LC_LAST_FREQUENCY_HZ, N_MAX_FREQ);
        }

        public bool CheckFrequencyHz(Vecfun frequencyHz)
        {
            Boolean checkBool = LF_CheckFrequencyHz(frequencyHz, StimulisMode.Puretone);

            return checkBool;
        }

        public bool CheckFrequencyHz(Vecfun frequencyHz, StimulisMode stimulisMode)
        {
            Boolean checkBool = LF_CheckFrequencyHz(frequencyHz, stimulisMode);

            return checkBool;
        }

        public Vecfun GetFrequencyHz
        {
            get
            {
                return _frequencyHz;
            }
        }

        /// <summary>
        /// The index comes back through the ref argument, and the returned flag says whether the
        /// grid lookup succeeded.
        /// </summary>
        public Boolean getFrequencyIndex(float frequencyHz, ref uint index)
        {
            Boolean checkBool = _frequencyHz.FloatFindValue(frequencyHz, ref index);

            return checkBool;
        }

        /// <summary>
        /// 8000 Hz is half the 16000 Hz sample rate, so the grid's last point sits at the Nyquist
        /// limit.
        /// </summary>
        public float getNyquistHz
        {
            get
            {
                return LC_LAST_FREQUENCY_HZ;
            }
        }

        /// <summary>
        /// Both stimulus modes run the same whole-vector comparison against the grid, so the mode
        /// does not change the result.
        /// </summary>
        private Boolean LF_CheckFrequencyHz(Vecfun frequencyHz, StimulisMode stimulisMode)
        {
            Boolean checkBool = true;

            if (stimulisMode == StimulisMode.Puretone)
            {
                checkBool = _frequencyHz.FloatCompare(frequencyHz);
            }
            else
            {
                checkBool = _frequencyHz.FloatCompare(frequencyHz);
            }

            return checkBool;
        }

    }
}
