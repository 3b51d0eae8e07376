using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// The tooltip translator that the skin holds under the key "UITranslatorTooltip": the tooltip is the text that
    /// <see cref="UITranslator"/> gives for the key handed in as the converter parameter (a <see cref="THIAIDStrings"/>
    /// name); the bound value only ties the tooltip to its binding.
    /// </summary>
    public class UITranslatorTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return UITranslator.GetString((string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
