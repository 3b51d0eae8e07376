/*
 * Reports the CROS or BiCROS mode of each instrument memory as one report feature holding a single
 * sub-feature. It builds one value per memory, in the instrument's memory order. A disabled memory
 * gives the false text. Otherwise the memory's "CrosBiCrosMode" adjustment position is mapped to
 * report text.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringKey = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    public class CrosFeatureFactory : FittingReportFeatureFactory
    {
        private readonly IAudiologyInstrument instrument;

        public CrosFeatureFactory(IAudiologyInstrument instrument)
        {
            this.instrument = instrument;
        }

        public override FittingReportFeature Create()
        {
            // A plain hearing-aid configuration produces no feature; callers receive null and must
            // handle it.
            if (instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly)
                return null;

            // The value list has the same length and order as instrument.Memories, so each report
            // column lines up with one memory.
            var values = instrument.Memories.Select(memory =>
            {
                if (!memory.Enabled)
                    return new StringValue {Value = FalseStringValue};

                var value = GetStringForCrosAdjustment(memory.Adjustments["CrosBiCrosMode"]);
                return new StringValue {Value = value};
            }).ToList();

            var subFeatures = new List<FittingReportSubFeature>
            {
                new FittingReportSubFeature
                {
                    SubFeatureName = UITranslator.GetString(InspireStringKey.CROSADJUSTMENTPULLDOWN_LABEL),
                    SubFeatureType = FittingReportSubFeatureType.CrosMode,
                    Values = values
                }
            };

            return new FittingReportFeature
            {
                FeatureName = UITranslator.GetString(InspireStringKey.INSPIRECOMBINEDERRORS_HEADER_CROSCONFIGURATIONS),
                SubFeatures = subFeatures
            };
        }

        /// <summary>
        /// A missing or disabled adjustment gives NotAvailableStringValue. The CrosAtoB position
        /// gives fixed translated text. Both BiCROS positions give the adjustment's own
        /// PerformanceString. Any other position gives FalseStringValue.
        /// </summary>
        private static string GetStringForCrosAdjustment(IMemoryAdjustment adjustment)
        {
            if (adjustment == null || !adjustment.Enabled)
                return NotAvailableStringValue;

            switch (adjustment.Position)
            {
                case (int)CrosModes.CrosAtoB:
                    return UITranslator.GetString(InspireStringKey.CROSMODES_CROSATOB);

                case (int)CrosModes.BiCrosAtoBoth:
                    return adjustment.PerformanceString;

                case (int)CrosModes.BiCrosBtoBoth:
                    return adjustment.PerformanceString;

                default:
                    return FalseStringValue;
            }
        }
    }
}
