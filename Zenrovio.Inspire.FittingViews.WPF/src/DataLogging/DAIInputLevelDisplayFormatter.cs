/*
 * Formats an input level for one side of a fixed memory, passing the memory index stored at
 * construction to both injected callbacks. A zero position, too little data or a zero measurement
 * all give the same not-available text; anything else is shown as a shifted whole number.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class DAIInputLevelDisplayFormatter : IMeasurementFormatter
    {
        private readonly Func<Side, int, bool> _getWasEnoughDataMeasuredFunc;
        private readonly Func<Side, int, int> _getDAIPositionFunc;
        private readonly int _memoryIndex;

        public DAIInputLevelDisplayFormatter(Func<Side, int, bool> getWasEnoughDataMeasuredFunc, Func<Side, int, int> getDAIPositionFunc, int memoryIndex)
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

            // Only an exact zero is treated as no reading; a tiny nonzero value still passes.
            if (measurement == 0)
            {
                return UITranslator.GetString(InspireStringKeys.DataLogging_Stat_NotAvailable);
            }

            // The cast truncates toward zero before 30 is added, so 12.7 shows "42" and -5.9 shows
            // "25".
            return ((int)measurement + 30).ToString(CultureInfo.CurrentCulture);
        }
    }
}
