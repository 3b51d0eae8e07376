/*
 * Formats a percentage for one side, or the not-available text when the callback reports too
 * little data.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class PercentMeasurementFormatter : IMeasurementFormatter
    {
        private readonly Func<Side, bool> _GetWasEnoughDataMeasuredFunc;

        public PercentMeasurementFormatter(Func<Side, bool> getWasEnoughDataMeasuredFunc)
        {
            _GetWasEnoughDataMeasuredFunc = getWasEnoughDataMeasuredFunc;
        }

        public string FormatMeasurement(Side side, double measurement)
        {
            // Math.Truncate drops the fraction toward zero and there is no less-than-half case, so
            // 99.9 shows "99%" and 0.3 shows "0%".
            return !_GetWasEnoughDataMeasuredFunc(side) ? UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable) :
                String.Format(CultureInfo.CurrentCulture, "{0}%", Math.Truncate(measurement));
        }
    }
}
