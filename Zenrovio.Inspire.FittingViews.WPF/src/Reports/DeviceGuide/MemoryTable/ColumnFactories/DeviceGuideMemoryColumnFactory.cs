/*
 * Builds the memory and streaming columns of the device guide memory table from an instrument's
 * memories. The abstract base walks every memory in order, drops auto-streaming memories when the
 * instrument lacks the stream sound memory feature, and asks the subclass for each cell's text and
 * optional template name; row indices count only kept memories. The memory column shows a
 * one-based number or, for custom memories on 2.4 GHz wireless families, the mobile memory name,
 * and uses a separate template for auto-streaming memories. The stream column shows a marked or
 * unmarked checkbox string.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using System.Globalization;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideMemoryColumnFactory : MemoryTableColumnFactory
    {
        public static readonly string StreamingTemplateName = "streamingTemplate";

        protected override string GetValue(int index, IMemory memory, IAudiologyInstrument ai)
        {
            if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily()
                && memory.IsCustomMemory)
            {
                return CommonFittingDataFunctions.GetCorrectMobileMemoryName(ai);
            }
            // MemoryIndex is zero-based, so index 0 shows as 1, formatted with the current
            // culture.
            return (index + 1).ToString(CultureInfo.CurrentCulture);
        }

        protected override string GetTemplateNameOverride(int index, IMemory memory)
        {
            // Null means no override, matching the base default.
            return memory.IsAutoStreamingMemory ? StreamingTemplateName : null;
        }

        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.Memory);
        }
    }

    public class DeviceGuideStreamColumnFactory : MemoryTableColumnFactory
    {
        private readonly WirelessConfigurationAccessoriesViewModel _accessoriesViewModel;

        public DeviceGuideStreamColumnFactory(WirelessConfigurationAccessoriesViewModel accessoriesViewModel)
        {
            _accessoriesViewModel = accessoriesViewModel;
        }

        protected override string GetValue(int index, IMemory memory, IAudiologyInstrument ai)
        {
            // Both labels come from the shared translator, so the cell holds localized text rather
            // than a bool.
            return GetStreamingStringValue(_accessoriesViewModel, memory, ai)
                ? DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.CheckBox_Marked)
                : DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.CheckBox_Unmarked);
        }

        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.StreamingMemory);
        }

        /// <summary>
        /// True only when the SurfLink string equals the report's true value; virtual so a subclass
        /// can change the test.
        /// </summary>
        protected virtual bool GetStreamingStringValue(WirelessConfigurationAccessoriesViewModel accessoriesViewModel, IMemory memory, IAudiologyInstrument instrument)
        {
            return StreamingFeatureFactory.GetSurfLinkStringValue(accessoriesViewModel, memory, instrument)
                   == FittingReportFeatureFactory.TrueStringValue;
        }
    }

    public abstract class MemoryTableColumnFactory : GenericTableColumnFactory
    {
        protected abstract string GetValue(int index, IMemory memory, IAudiologyInstrument ai);

        protected override IEnumerable<TemplateNameAndValue> GetTemplatesAndValuesForInstrument(IAudiologyInstrument ai)
        {
            var counter = 0;
            var templatesAndValues = new List<TemplateNameAndValue>();
            foreach (var memory in ai.GetAllMemories())
            {
                // Skipped memories take no row number, so rows stay contiguous: memories 0, 1 and
                // 2 with 1 skipped give rows 0 and 1 showing memories 0 and 2.
                if (memory.IsAutoStreamingMemory
                    && !ai.Has(AudiologyFeature.Wireless_StreamSoundMemory))
                {
                    continue;
                }
                // Post-increment of counter: this entry gets the current count as its RowIndex,
                // then counter moves on for the next kept memory.
                var entry = new TemplateNameAndValue
                {
                    Value = GetValue(memory.MemoryIndex, memory, ai),
                    TemplateNameOverride = GetTemplateNameOverride(memory.MemoryIndex, memory),
                    RowIndex = counter++
                };
                templatesAndValues.Add(entry);
            }
            return templatesAndValues;
        }
        protected virtual string GetTemplateNameOverride(int index, IMemory memory)
        {
            return null;
        }
    }
}
