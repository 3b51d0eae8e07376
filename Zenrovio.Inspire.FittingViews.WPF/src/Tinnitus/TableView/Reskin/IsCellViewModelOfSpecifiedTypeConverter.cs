using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    /// <summary>
    /// Classifies single vs. group cell view models against the
    /// type passed as converter parameter.
    /// </summary>
    public class IsCellViewModelOfSpecifiedTypeConverter  : IValueConverter
    {
        public IsCellViewModelOfSpecifiedTypeConverter()
        {
            IsMaxOutputCell = false;
        }

        /// <summary>
        /// Indicates if the cell in question IS the max_output cell
        /// </summary>
        public Boolean IsMaxOutputCell {get;set; }

        /// <summary>
        /// A single or group cell that is an instance of the parameter type matches only when
        /// IsMaxOutputCell is false, because tinnitus cells have no maximum-output level.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is Type)
            {
                var isMatch = ((Type)parameter).IsInstanceOfType(value);
                if (isMatch)
                {
                    if (value is SingleCellViewModel)
                    {
                        isMatch = !IsMaxOutputCell;
                    }
                    else if (value is GroupCellViewModel)
                    {
                        isMatch = !IsMaxOutputCell;
                    }
                    else
                    {
                        // Any other value that matches the parameter type is also a match.
                        isMatch = true;
                    }
                }

                return isMatch;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
