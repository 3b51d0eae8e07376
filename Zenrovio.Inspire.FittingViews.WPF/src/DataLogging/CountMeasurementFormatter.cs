/*
 * Turns a count into display text for one side, asking the injected callback whether that side
 * logged enough data.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class CountMeasurementFormatter : IMeasurementFormatter
    {
        private readonly Func<Side, bool> _getWasEnoughDataMeasuredFunc;

        public CountMeasurementFormatter(Func<Side, bool> getWasEnoughDataMeasuredFunc)
        {
            _getWasEnoughDataMeasuredFunc = getWasEnoughDataMeasuredFunc;
        }

        public string FormatMeasurement(Side side, double measurement)
        {
            // The checks run in order. Too little data gives the not-available text, and a value
            // strictly between 0 and 0.5 gives the less-than-half text. Anything else is rounded
            // away from zero in the current culture, so 2.5 shows "3" and 0 shows "0".
            return !_getWasEnoughDataMeasuredFunc(side) ? UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable) :
                (measurement > 0 && measurement < .5) ? UITranslator.GetString(InspireStringKeys.DataLogging_Percentage_LessThanHalf) :
                Math.Round(measurement, MidpointRounding.AwayFromZero).ToString(CultureInfo.CurrentCulture);
        }
    }
}
