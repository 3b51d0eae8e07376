/*
 * Produces the text shown for one memory in the column headed by the CROSbiCROS_Title string. The
 * checks run in a fixed order. A disabled memory shows the not-available string. An enabled
 * "CrosBiCrosMode" adjustment shows its own performance string. An auto-streaming memory shows the
 * automatic term, and anything else shows the off string.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideCrosModeColumnFactory : MemoryTableColumnFactory
    {
        protected override string GetValue(int index, IMemory memory, IAudiologyInstrument ai)
        {
            if (!memory.Enabled)
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.MainPageNotAvailable);
            }

            // A null result or a disabled adjustment falls through to the auto-streaming and off
            // cases.
            var enabledAdjustment = memory.Adjustments["CrosBiCrosMode"];
            if (enabledAdjustment != null && enabledAdjustment.Enabled)
            {
                return enabledAdjustment.PerformanceString;
            }

            if (memory.IsAutoStreamingMemory)
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.DisplayTermDeviceAutomatic);
            }
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.DeviceGuideOff);
        }

        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.CROSbiCROS_Title);
        }
    }
}
