using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Turns display text into a name a grid cell or automation label can carry: only its letters and
    /// digits are kept, e.g. "Noise Reduction (2)" gives "NoiseReduction2". Anything but a string
    /// passes through unchanged.
    /// </summary>
    public class StringToGridFriendlyNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string name = value as string;
            if (name == null)
            {
                return value;
            }
            return new string(name.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// The name is one way: the removed characters cannot be restored.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
