using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.DataLog
{
    public partial class RoxoDataLogMemoryV1
    {
        /// <summary>
        /// The firmware block the log of this memory is read from: the one of the parent log.
        /// </summary>
        private MemoryTypeID DataLogMemoryBlock
        {
            get { return ((RoxoDataLogV1)m_parentDataLog).MemoryDataLogBlock; }
        }

        /// <summary>
        /// The average input level: the decibels of each firmware input level weighted by its
        /// ticks; 0 without ticks.
        /// </summary>
        private void CalculateAverageInputLevel()
        {
            double sumOfFwInputLevel = 0;
            double sumOfTicks = 0;
            foreach (FirmwareInputLevel firmwareInputLevel in Enum.GetValues(typeof(FirmwareInputLevel)))
            {
                sumOfFwInputLevel += m_firmwareInputLevelTicks[firmwareInputLevel] * m_firmwareInputLevelDecibels[firmwareInputLevel];
                sumOfTicks += m_firmwareInputLevelTicks[firmwareInputLevel];
            }
            m_averageInputLevel = sumOfTicks == 0 ? 0 : sumOfFwInputLevel / sumOfTicks;
        }
    }

    public partial class RoxoDataLogV1
    {
        /// <summary>
        /// The firmware block of the log, for its memories.
        /// </summary>
        internal MemoryTypeID MemoryDataLogBlock
        {
            get { return DataLogMemoryBlock; }
        }
    }
}
