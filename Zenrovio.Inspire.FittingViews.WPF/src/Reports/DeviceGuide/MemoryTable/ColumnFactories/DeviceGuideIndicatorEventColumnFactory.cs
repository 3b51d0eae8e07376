/*
 * Builds the indicators column of the device guide table as row values, one per individual
 * indicator in the composite indicator view model given at construction, each showing that
 * indicator's label. Because the values come from that one shared view model, the left and right
 * instruments yield equal lists, which GenericTableColumnFactory then shows as a single column.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideIndicatorEventColumnFactory : GenericTableColumnFactory
    {
        private readonly CompositeIndicatorViewModel _compositeIndicatorViewModel;

        public DeviceGuideIndicatorEventColumnFactory(CompositeIndicatorViewModel compositeIndicatorViewModel)
        {
            // Failing at construction keeps a missing view model from surfacing later, while rows
            // are being built.
            if (compositeIndicatorViewModel == null)
            {
                throw new ArgumentNullException("compositeIndicatorViewModel");
            }

            _compositeIndicatorViewModel = compositeIndicatorViewModel;
        }

        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorsLabel);
        }

        protected override IEnumerable<TemplateNameAndValue> GetTemplatesAndValuesForInstrument(IAudiologyInstrument ai)
        {
            // RowIndex counts up from 0 in the view model's enumeration order, so the first
            // indicator lands in row 0 and the second in row 1.
            var index = 0;
            var templatesAndValues = new List<TemplateNameAndValue>();
            foreach (var indicator in _compositeIndicatorViewModel.IndividualIndicators)
            {
                var templateNameAndValue = new TemplateNameAndValue
                {
                    Value = indicator.Label,
                    TemplateNameOverride = null,
                    RowIndex = index++,
                };
                templatesAndValues.Add(templateNameAndValue);
            }
            return templatesAndValues;
        }
    }
}
