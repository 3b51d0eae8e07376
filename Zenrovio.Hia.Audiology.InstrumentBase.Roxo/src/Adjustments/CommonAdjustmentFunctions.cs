/*
 * Shared helpers for Roxo adjustments: one maps a memory index to its firmware custom-data memory,
 * and the other picks the winning position from per-position vote counts gathered over DSP
 * channels.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using Zenrovio.Hia.Engineering.Firmware.Memory;
    using System;
    using System.Globalization;

    internal class CommonAdjustmentFunctions
    {
        /// <summary>
        /// Indexes 0 to 3 map to the matching UPD custom-data memory; any other index, including a
        /// negative one, throws AudiologyException.
        /// </summary>
        public static MemoryTypeID GetFirmwareMemory(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case 0:
                    return MemoryTypeID.UPD0CustomData0;
                case 1:
                    return MemoryTypeID.UPD1CustomData0;
                case 2:
                    return MemoryTypeID.UPD2CustomData0;
                case 3:
                    return MemoryTypeID.UPD3CustomData0;
            }
            throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "Memory Index {0} is not valid.", new object[] { memoryIndex }));
        }

        /// <summary>
        /// Returns the index with the highest count, and ties go to the lowest index because the
        /// comparison is strict. For {0, 2, 2, 1} the result is 1, an empty array returns -1 and an
        /// array of all zeros returns 0.
        /// </summary>
        public static int VoteOnPosition(int[] positions)
        {
            int index;
            int maxVotes = -1;
            int winningPosition = -1;
            for (index = 0; index < positions.Length; ++index)
            {
                if (positions[index] > maxVotes)
                {
                    maxVotes = positions[index];
                    winningPosition = index;
                }
            }
            return winningPosition;
        }
    }
}
