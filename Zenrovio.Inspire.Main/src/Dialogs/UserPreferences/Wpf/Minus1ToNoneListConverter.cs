/*
 * Turns an options table into a one-column "name" table for a binding. It takes each row's second
 * column and replaces the value "-1" with a translated display text. Conversion works in one
 * direction only.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Data;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    /// <summary>
    /// Converter to be used in bindings. Converts a datatable that has (-1, value) rows to one that has (none, value) rows in it.
    /// </summary>
    public class Minus1ToNoneListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            DataTable options = (DataTable)value;

            DataTable retVal = new DataTable();
            retVal.Columns.Add("name");
            foreach (DataRow row in options.Rows)
            {
                // The comparison is with the string "-1", so a numeric -1 in that column passes
                // through unchanged.
                if (row.ItemArray[1].Equals("-1"))
                    retVal.Rows.Add(new object[] { UITranslator.GetString(InspireStringEnums.InspireStringKeys.UserPrefDeleteAction_V1576) });
                else
                    retVal.Rows.Add(new object[] { row.ItemArray[1] });
            }

            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
