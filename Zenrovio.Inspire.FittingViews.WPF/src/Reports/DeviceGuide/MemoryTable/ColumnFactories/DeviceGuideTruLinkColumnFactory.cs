/*
 * Fills the device guide column that names each memory. Offset environments show "---". A custom
 * memory shows the mobile memory name from CommonFittingDataFunctions, and any other memory takes
 * the iOS memory name the HIAInstrument gives for its index. The header is the DisplayTermTruLink
 * string unless the product family passes IsParisOrNewer2_4GHz, in which case it is
 * MainPageMobile.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideTruLinkColumnFactory : MemoryTableColumnFactory
    {
        protected override string GetValue(int index, IMemory memory, IAudiologyInstrument ai)
        {
            if (memory.MemoryEnvironmentType.IsOffsetEnvironment())
            {
                return "---";
            }
            else if (memory.IsCustomMemory)
            {
                return CommonFittingDataFunctions.GetCorrectMobileMemoryName(ai);
            }
            else
            {
                // This cast requires the instrument to be an HIAInstrument; any other
                // IAudiologyInstrument throws InvalidCastException here.
                return ((HIAInstrument)ai).GetiOSMemoryName(index);
            }
        }

        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            if (!ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.DisplayTermTruLink);
            }
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.MainPageMobile);
        }
    }
}
