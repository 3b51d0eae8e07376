/*
 * Builds the direct audio input report feature for one instrument, with two sub-features whose
 * values run in memory order. The first holds each memory's selected DAI choice from the settings
 * view model's adjustment wrappers. The second holds each memory's dynamic FM setting from the
 * memory environment view models. Both lists are indexed by MemoryIndex, so their positions must
 * line up with the instrument's memories.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.DAISettings;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringKey = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    public class DaiFeatureFactory : FittingReportFeatureFactory
    {
        private readonly IAudiologyInstrument instrument;
        private readonly DAISettingsViewModel daiSettingsViewModel;

        public DaiFeatureFactory(IAudiologyInstrument instrument, DAISettingsViewModel daiSettingsViewModel)
        {
            this.instrument = instrument;
            this.daiSettingsViewModel = daiSettingsViewModel;
        }

        public override FittingReportFeature Create()
        {
            // Returns null, so no feature is shown, when advanced DAI is unavailable or there are
            // no adjustment wrappers at all.
            if (!daiSettingsViewModel.MemoryViewModel.IsDirectAudioInputAdvancedAvailable)
                return null;

            var daiAdjustmentWrappers = daiSettingsViewModel.DAIAdjustmentWrappers;
            if (daiAdjustmentWrappers == null || !daiAdjustmentWrappers.Any())
                return null;

            // Here a disabled memory gives the false text even when its index has no wrapper. An
            // enabled memory with no wrapper at its index stays NotAvailableStringValue.
            var daiValues = instrument.Memories.Select(memory =>
            {
                var value = NotAvailableStringValue;
                if (!memory.Enabled)
                    value = FalseStringValue;
                else if (daiAdjustmentWrappers.Count() > memory.MemoryIndex)
                {
                    // The wrapper is looked up by position, not by memory identity, so wrapper
                    // order must match MemoryIndex order.
                    var daiAdjustmentWrapper = daiAdjustmentWrappers[memory.MemoryIndex];
                    var selectedChoice = daiAdjustmentWrapper.GetSelectedChoice(instrument.Side);

                    if (selectedChoice != null && !string.IsNullOrWhiteSpace(value))
                        value = selectedChoice.Name;
                }

                return new StringValue {Value = value};
            }).ToList();

            var daiSettingSubFeature = new FittingReportSubFeature
            {
                SubFeatureName = UITranslator.GetString(InspireStringKey.REPORT_FITTING_DAI_SETTING),
                SubFeatureType = FittingReportSubFeatureType.DaiSetting,
                Values = daiValues
            };

            // The check order differs from the DAI list: bounds come before enabled state. A
            // disabled memory whose index is beyond the environment list therefore gives
            // NotAvailableStringValue, not FalseStringValue.
            var dynamicFmValues = instrument.Memories.Select(memory =>
            {
                var value = NotAvailableStringValue;
                var memoryEnvironments = daiSettingsViewModel.MemoryViewModel.BaseMemoryEnvironmentViewModels;

                if (memoryEnvironments.Count > memory.MemoryIndex)
                {
                    if (!memory.Enabled)
                        value = FalseStringValue;
                    else
                    {
                        var dynamicAdvantageViewModel = memoryEnvironments[memory.MemoryIndex].DynamicAdvantageViewModel;
                        // A missing dynamic-advantage view model, or no adjustment for this side,
                        // leaves the value as NotAvailableStringValue.
                        var adjustmentViewModel = dynamicAdvantageViewModel?.GetAdjustment(instrument.Side);
                        if (adjustmentViewModel != null)
                            value = GetStringValueForAdjustmentViewModel(adjustmentViewModel);
                    }
                }

                return new StringValue {Value = value};
            }).ToList();

            var dynamicFmSetting = new FittingReportSubFeature
            {
                SubFeatureName = UITranslator.GetString(InspireStringKey.MEMORIES_DYNAMICADVANTAGE_SETTING),
                SubFeatureType = FittingReportSubFeatureType.DynamicFm,
                Values = dynamicFmValues
            };

            var subFeatures = new List<FittingReportSubFeature>
            {
                daiSettingSubFeature, dynamicFmSetting
            };

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKey.INSPIRECAPSMAN_MAINFRAME_SET_DAIMENUITEM_TEXT),
                SubFeatures = subFeatures
            };
        }
    }
}
