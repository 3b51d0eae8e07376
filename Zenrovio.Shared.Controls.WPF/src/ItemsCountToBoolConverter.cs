/*
 * Maps a count to one of two bool values: an int is taken as the count itself and any other
 * enumerable is counted by walking it, then the count is compared with CountTrigger. With the
 * defaults an empty collection gives false and one with at least one item gives true. Null or any
 * other type gives false whatever the settings are, and conversion back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Shared.Controls.WPF
{
    public class ItemsCountToBoolConverter : IValueConverter
    {
        #region Attributes
        public ItemsCountToBoolConverter()
        {
            this.CountTrigger = 1;
            this.OnGreaterThanOrEqualTo = true;
            this.OnLessThan = false;
        }

        public int CountTrigger { get; set; }
        public bool OnGreaterThanOrEqualTo { get; set; }
        public bool OnLessThan { get; set; }
        #endregion

        #region Public Methods
        public object Convert(object values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // first check if var is int.
            if (values is int)
            {
                // Example: with CountTrigger 3 an input of 2 gives OnLessThan.
                return (int)values >= this.CountTrigger ? this.OnGreaterThanOrEqualTo : this.OnLessThan;
            }

            IEnumerable enumerable = values as IEnumerable;
            if (enumerable != null)
            {
                int count = 0;
                foreach (var item in enumerable)
                {
                    count++;
                }
                // A string is enumerable too, so it is judged by its number of characters.
                return count >= this.CountTrigger ? this.OnGreaterThanOrEqualTo : this.OnLessThan;
            }

            // otherwise say false
            return false;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
