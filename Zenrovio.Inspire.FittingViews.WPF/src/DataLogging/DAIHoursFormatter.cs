/*
 * Formats an hours value for one side, where a negative value selects the DAI-off text and the
 * callback decides whether the side has enough data.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class DAIHoursFormatter : IMeasurementFormatter
    {
        private readonly Func<Side, bool> _GetWasEnoughDataMeasuredFunc;

        public DAIHoursFormatter(Func<Side, bool> getWasEnoughDataMeasuredFunc)
        {
            _GetWasEnoughDataMeasuredFunc = getWasEnoughDataMeasuredFunc;
        }

        public string FormatMeasurement(Side side, double measurement)
        {            
            // This runs before the data check, so a negative value shows the off text even when
            // the side lacks enough data.
            if (measurement < 0)
            {
                return UITranslator.GetString(InspireStringKeys.DataLogging_DAIOff);
            }

            if (!_GetWasEnoughDataMeasuredFunc(side))
            {
                return UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable);
            }

            // Values strictly between 0 and 0.5 get the less-than-half text. Otherwise the value
            // is rounded away from zero to an integer and put into the translated hours format, so
            // 7.5 becomes 8 and 0 stays 0.
            return (measurement > 0 && measurement < .5) ?
                UITranslator.GetString(InspireStringKeys.DataLogging_Percentage_LessThanHalf) :
                String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.DataLogging_Hours_Percent), 
                    Convert.ToInt32(Math.Round(measurement, MidpointRounding.AwayFromZero)));
        }
    }
}
