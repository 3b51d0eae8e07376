/*
 * Converts between zero-based memory indices and MemoryType values, with -1 standing for all
 * memories. It also fixes rounding drift in integer percentage arrays, reads array slots with a
 * null result past the end, and builds display names for memories. The name formatter relies on
 * the index mapping to number memories from one. Unrecognised input in either conversion falls
 * back to the first memory.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Linq;
using System.Text;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    class DataLogHelper
    {
        /// <summary>
        /// Maps -1 to AllMemories and 0 to 3 to Memory1 through Memory4. Any other index, such as 7
        /// or -2, yields Memory1.
        /// </summary>
        internal static MemoryType GetMemoryType(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case -1:
                    return MemoryType.AllMemories;
                case 0:
                    return MemoryType.Memory1;
                case 1:
                    return MemoryType.Memory2;
                case 2:
                    return MemoryType.Memory3;
                case 3:
                    return MemoryType.Memory4;
                default:
                    return MemoryType.Memory1;
            }
        }

        /// <summary>
        /// Reverses GetMemoryType, so -1 marks AllMemories. Unmatched values return 0, the index of
        /// Memory1.
        /// </summary>
        internal static int GetMemoryIndex(MemoryType memoryType)
        {
            switch (memoryType)
            {
                case MemoryType.AllMemories:
                    return -1;
                case MemoryType.Memory1:
                    return 0;
                case MemoryType.Memory2:
                    return 1;
                case MemoryType.Memory3:
                    return 2;
                case MemoryType.Memory4:
                    return 3;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Adds the gap between 100 and the array's sum to its largest element so the array totals
        /// 100. For example, {33,33,33} sums to 99, so the first 33 becomes 34, because ties keep
        /// the earliest index. If no element is positive, the array is left untouched.
        /// </summary>
        internal static void CorrectPercentageRounding(int[] percentages)
        {
            int maxValue = 0;
            int maxValueIndex = -1;
            int sum = 0;
            for (int i = 0; i < percentages.Length; i++)
            {
                if (percentages[i] > maxValue)
                {
                    maxValue = percentages[i];
                    maxValueIndex = i;
                }
                sum += percentages[i];
            }
            if (maxValueIndex < 0)
            {
                return;
            }
            percentages[maxValueIndex] += 100 - sum;
        }

        internal static int? GetPercentValue(int[] percentages, int index)
        {
            // Indices at or past the end give null instead of an element, so callers can ask for
            // more slots than the array holds.
            if (index < percentages.Length)
            {
                return percentages[index];
            }
            return null;
        }

        internal static int? GetInputLevelValue(int[] levels, int index)
        {
            if (index < levels.Length)
            {
                return levels[index];
            }
            return null;
        }

        internal static string GetFormattedMemoryName(MemoryType type)
        {
            if (type == MemoryType.AllMemories)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Miscellaneous_TableTotal);
            }
            else
            {
                // For example, Memory3 has index 2, so it shows as the translated abbreviation
                // followed by " 3".
                return new StringBuilder().Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.Miscellaneous_MemoryAbbreviation)).Append(" ").Append(DataLogHelper.GetMemoryIndex(type) + 1).ToString();
            }
        }

    }
}
