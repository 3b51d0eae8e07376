using System;
using System.Text;
using Zenrovio.Hia.Fitting.Reports.Utils;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    public class CountMeasurementFormatter
    {
        public static string FormatMeasurement(double measurement)
        {
            // This rule states that for very small measurements (< 0.5), a value of 'n.m.' should be reported.
            // for all other measurements, the measurement is rounded to a whole number.
            if (measurement > 0 && measurement < 0.5)
            {
                // Values strictly between 0 and 0.5 would round to 0, so they report the
                // not-measured text instead; zero and negative values still go through rounding.
                return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIAQuickFitValueNotMeasured250);
            }
            // Midpoint values round up in size, so 2.5 gives "3" and -2.5 gives "-3"; invariant
            // culture keeps the output free of locale group separators.
            return Math.Round(measurement, MidpointRounding.AwayFromZero).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
