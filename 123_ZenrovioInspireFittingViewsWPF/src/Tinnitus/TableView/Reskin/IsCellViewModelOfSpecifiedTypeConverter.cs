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
        /// A value that is an instance of the parameter type still comes back false when it is a
        /// single or a group cell.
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
                        isMatch = false;
                    }
                    else if (value is GroupCellViewModel)
                    {
                        isMatch = false;
                    }
                    else
                    {
                        // Any other value that matches the parameter type throws here, because
                        // this line is outside a try.
                        throw new InvalidOperationException();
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
