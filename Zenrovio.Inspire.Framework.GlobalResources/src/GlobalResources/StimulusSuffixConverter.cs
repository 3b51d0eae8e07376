using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.GlobalResources
{
    /// <summary>
    /// The suffix after an indicator column's header: once the column's stimulus has been played (true),
    /// the translation of the key "StimulusSuffix"; otherwise nothing.
    /// </summary>
    public class StimulusSuffixConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool played && played ? UITranslator.GetString("StimulusSuffix") : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
