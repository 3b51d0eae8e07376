/*
 * Formats an input level for one side as a whole number followed by the translated units text, or
 * the not-available text when the callback reports too little data.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class LevelMeasurementFormatter : IMeasurementFormatter
    {
        private readonly Func<Side, bool> _GetWasEnoughDataMeasuredFunc;

        public LevelMeasurementFormatter(Func<Side, bool> getWasEnoughDataMeasuredFunc)
        {
            _GetWasEnoughDataMeasuredFunc = getWasEnoughDataMeasuredFunc;
        }

        public string FormatMeasurement(Side side, double measurement)
        {
            // Convert.ToInt32 rounds a double to the nearest integer with halves going to the even
            // number, so 64.5 shows 64 and 65.5 shows 66.
            return !_GetWasEnoughDataMeasuredFunc(side) ? UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable) :
                String.Format(CultureInfo.CurrentCulture, "{0} {1}", 
                    Convert.ToInt32(measurement),
                    UITranslator.GetString(InspireStringKeys.DatalogginPreAmplificationDisplay_InputLevel_UnitsDisplay));
        }
    }
}
