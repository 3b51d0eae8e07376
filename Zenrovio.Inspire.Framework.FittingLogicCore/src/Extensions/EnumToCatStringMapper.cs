using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;


namespace Zenrovio.Inspire.Framework.FittingLogicCore.Extensions
{
    /// <summary>
    /// Extension class to map any enums to category strings
    /// </summary>
    public static class EnumToCatStringMapper
    {
        /// <summary>
        /// provide extension to get category string from RealTimeDataType enum type
        /// </summary>
        /// <param name="rt"></param>
        /// <returns></returns>
        public static string GetCatString(this RealTimeDataType rt)
        {
            // Unknown data types give an empty string, not an exception, so callers must handle an
            // empty category.
            switch (rt)
            {
                case RealTimeDataType.InputAndGain:
                    /// Input AND gain
                    return UITranslator.GetString(InspireStringEnums.FittingStrings.RealtimeInputAndGain);

                case RealTimeDataType.Input:
                    /// Input
                    return UITranslator.GetString(InspireStringEnums.FittingStrings.RealTime_Input);

                case RealTimeDataType.Output:
                    /// output
                    return UITranslator.GetString(InspireStringEnums.FittingStrings.RealTimeOutput);

                default:
                    return string.Empty;
            }
        }
    }
}
