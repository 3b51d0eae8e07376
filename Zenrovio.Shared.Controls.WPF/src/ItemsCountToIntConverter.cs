/*
 * Maps a count to one of two configurable integers: an int input is taken as the count and any
 * other enumerable is counted by a full pass, then the count is compared with CountTrigger. With
 * the defaults this yields 1 for one or more items and 0 for none. Null or any other type falls
 * through to OnLessThan, and conversion back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Shared.Controls.WPF
{
    public class ItemsCountToIntConverter : IValueConverter
    {
        #region Attributes
        public ItemsCountToIntConverter()
        {
            this.CountTrigger = 1;
            this.OnGreaterThanOrEqualTo = 1;
            this.OnLessThan = 0;
        }

        public int CountTrigger { get; set; }
        public int OnGreaterThanOrEqualTo { get; set; }
        public int OnLessThan { get; set; }
        #endregion

        #region Public Methods
        public object Convert(object values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // first check if var is int.
            if (values is int)
            {
                return (int)values >= this.CountTrigger ? this.OnGreaterThanOrEqualTo : this.OnLessThan;
            }

            IEnumerable enumerable = values as IEnumerable;
            // Each call enumerates the sequence from the start, so a lazy query is run once per
            // conversion.
            if (enumerable != null)
            {
                int count = 0;
                foreach (var item in enumerable)
                {
                    count++;
                }
                return count >= this.CountTrigger ? this.OnGreaterThanOrEqualTo : this.OnLessThan;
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
