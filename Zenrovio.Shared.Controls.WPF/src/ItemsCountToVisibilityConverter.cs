/*
 * Turns a count into a Visibility: any enumerable is counted by walking it, an int is used
 * directly, and the count is compared with CountTrigger. The defaults run opposite to a plain
 * "show when there are items" reading, so one or more items gives Hidden and an empty collection
 * gives Visible. Null or any other type gives OnLessThan.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Shared.Controls.WPF
{
    public class ItemsCountToVisibilityConverter : IValueConverter
    {
        #region Attributes
        public ItemsCountToVisibilityConverter()
        {
            this.CountTrigger = 1;
            this.OnGreaterThanOrEqualTo = Visibility.Hidden;
            this.OnLessThan = Visibility.Visible;
        }

        public int CountTrigger { get; set; }
        public Visibility OnGreaterThanOrEqualTo { get; set; }
        public Visibility OnLessThan { get; set; }
        #endregion

        #region Public Methods
        public object Convert(object values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            IEnumerable enumerable = values as IEnumerable;
            if (enumerable != null)
            {
                int count = 0;
                foreach (var item in enumerable)
                {
                    count++;
                }
                return count >= this.CountTrigger ? this.OnGreaterThanOrEqualTo : this.OnLessThan;
            }

            // then check if var is int.
            if (values is int)
            {
                // The enumerable test comes first, but the order does not matter because a boxed
                // int is never IEnumerable.
                return (int)values >= this.CountTrigger ? this.OnGreaterThanOrEqualTo : this.OnLessThan;
            }


            // otherwise 
            return this.OnLessThan;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
