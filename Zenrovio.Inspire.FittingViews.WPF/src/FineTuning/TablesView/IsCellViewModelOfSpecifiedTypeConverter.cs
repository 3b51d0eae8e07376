/*
 * Returns whether a table cell view model is of the Type passed as the converter parameter and is
 * also on the side of the MPO limit selected by IsMaxOutputCell.
 */
using System;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class IsCellViewModelOfSpecifiedTypeConverter : System.Windows.Data.IValueConverter
    {
        public IsCellViewModelOfSpecifiedTypeConverter()
        {
            IsMaxOutputCell = false;
        }

        public bool IsMaxOutputCell { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A parameter that is not a Type gives false, and a null value fails IsInstanceOfType
            // and gives false as well.
            if (parameter is Type)
            {
                bool isInstance = ((Type)parameter).IsInstanceOfType(value);
                if (isInstance)
                {
                    if (value is SingleCellViewModel)
                    {
                        // This evaluates as (level == MPO_LIMIT) == IsMaxOutputCell: with
                        // IsMaxOutputCell false, an MPO_LIMIT cell gives false and any other level
                        // gives true.
                        isInstance = ((SingleCellViewModel)value).CurveInputLevel == CurveInputLevel.MPO_LIMIT == IsMaxOutputCell;
                    }
                    else if (value is GroupCellViewModel)
                    {
                        isInstance = ((GroupCellViewModel)value).CurveInputLevel == CurveInputLevel.MPO_LIMIT == IsMaxOutputCell;
                    }
                    else
                    {
                        // A value that matches the requested type but is neither a
                        // SingleCellViewModel nor a GroupCellViewModel throws instead of returning
                        // a result.
                        throw new InvalidOperationException();
                    }
                }
                return isInstance;
            }
            return false;
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
