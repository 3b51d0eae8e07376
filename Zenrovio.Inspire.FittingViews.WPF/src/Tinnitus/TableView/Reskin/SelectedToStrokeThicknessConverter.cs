/*
 * Maps a chosen flag and an enabled flag to a stroke thickness of 1.5 only when both are true, and
 * to 0.0 otherwise, including when either value is missing or not a bool.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    public class SelectedToStrokeThicknessConverter  : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A failed cast or a short array lands in the catch and gives 0.0 instead of an
            // exception.
            try
            {
                bool isChosen = (bool)values[0];
                if (!(bool)values[1])
                {
                    return 0.0;
                }
                else if (isChosen)
                {
                    return 1.5;
                }

                return 0.0;
            }
            catch
            {
                return 0.0;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
