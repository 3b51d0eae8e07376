/*
 * Turns measurements into strings, either a per-side double or a generic reference-type value.
 */
using Zenrovio.Hia.Audiology;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public interface IMeasurementFormatter
    {
        string FormatMeasurement( Side side, double measurement );
    }

    public interface IMeasurementFormatter<T> where T : class
    {
        string FormatMeasurement( T measurement );
    }
}
