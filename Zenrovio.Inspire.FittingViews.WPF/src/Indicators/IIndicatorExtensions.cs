/*
 * Extension helpers that read indicator state: whether an indicator is switched on, which memory
 * slot a memory indicator maps to, and that memory's current environment name. Both index mappings
 * return -1 for IDs outside their cases.
 */
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public static class IIndicatorExtensions
    {
        /// <summary>
        /// Tolerates null: a null indicator or a null Enable counts as off, and only Enable
        /// position 1 counts as on.
        /// </summary>
        public static bool IsEnabled(this IIndicator thisIndicator)
        {
            return (thisIndicator != null &&
                thisIndicator.Enable != null &&
                thisIndicator.Enable.Position == 1);
        }


        public static string MemoryEnvironmentName(this IIndicator thisIndicator, IAudiologyInstrument ai)
        {
            // Memory1 maps to 0, which reads ai.GetMemory(0). A non-memory ID gives -1 and an
            // empty name without touching ai.
            int memoryEnvironmentenvironment = thisIndicator.MemoryEnvironmentIndex();
            if (memoryEnvironmentenvironment >= 0)
                return ai.GetMemory(memoryEnvironmentenvironment).CurrentEnvironmentName;

            return string.Empty;
        }

        public static int MemoryEnvironmentIndex(this IIndicator thisIndicator)
        {
            switch (thisIndicator.ID)
            {
                case IndicatorID.Memory1:
                    return 0;
                case IndicatorID.Memory2:
                    return 1;
                case IndicatorID.Memory3:
                    return 2;
                case IndicatorID.Memory4:
                    return 3;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Only the two HubAssist IDs map, to 5 and 6. Unlike IsEnabled, this method and
        /// MemoryEnvironmentIndex read ID directly, so they need a non-null indicator.
        /// </summary>
        public static int TruLinkStreamBoostIndicatorIndex(this IIndicator thisIndicator)
        {
            switch (thisIndicator.ID)
            {
                case IndicatorID.HubAssist1:
                    return 5;
                case IndicatorID.HubAssist2:
                    return 6;
                default:
                    return -1;
            }
        }
    }
}
