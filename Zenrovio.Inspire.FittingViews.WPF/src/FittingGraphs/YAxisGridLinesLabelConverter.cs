using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// This converter returns a the double value formatted appropriately for small grid marks on the power, gain and ssr graphs.
    /// </summary>
    public class YAxisGridLinesLabelConverter : IValueConverter
    {
        /// <summary>
        /// Non-double input gives an empty label. Zero is labelled with the translated max stable
        /// gain text, not a number.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is double)
            {
                double intValue = (double)value;
                if (intValue == 0)
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FF_Control_Max_SS_Gain);

                // The second section of "{0:0;0}" drops the minus sign, so -10 shows as "10";
                // values are rounded to whole numbers.
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0;0}", intValue);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
