/*
 * Formats a percentage for one side of a fixed memory. The result is gated first by the position
 * callback and then by the data callback, both given the memory index stored at construction.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class DAIPercentMeasurementFormatter : IMeasurementFormatter
    {
        private readonly Func<Side, int, bool> _getWasEnoughDataMeasuredFunc;
        private readonly Func<Side, int, int> _getDAIPositionFunc;
        private readonly int _memoryIndex;

        public DAIPercentMeasurementFormatter(Func<Side, int, bool> getWasEnoughDataMeasuredFunc, Func<Side, int, int> getDAIPositionFunc, int memoryIndex)
        {
            _getWasEnoughDataMeasuredFunc = getWasEnoughDataMeasuredFunc;
            _getDAIPositionFunc = getDAIPositionFunc;
            _memoryIndex = memoryIndex;
        }


        public string FormatMeasurement(Side side, double measurement)
        {
            //Reversing these if statements results in DAI not working.
            if (_getDAIPositionFunc(side, _memoryIndex) == 0)
            {
                return UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable);
            }

            if (!_getWasEnoughDataMeasuredFunc(side, _memoryIndex))
            {
                return UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable);
            }

            // Unlike the input-level formatter, zero passes through and shows as "0%". Values
            // strictly between 0 and 0.5 give the less-than-half text, and others are rounded away
            // from zero, so 49.5 shows "50%" and 12.4 shows "12%".
            return (measurement > 0 && measurement < .5) ?
                UITranslator.GetString(InspireStringKeys.DataLogging_Percentage_LessThanHalf) :
                String.Format(CultureInfo.CurrentCulture, "{0}%", Math.Round(measurement, MidpointRounding.AwayFromZero));
        }
    }
}
