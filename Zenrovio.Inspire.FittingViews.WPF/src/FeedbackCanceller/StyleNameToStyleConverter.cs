/*
 * Maps a run style name to a Style for one-way bindings: exactly "HyperLink" gives the HyperLink
 * style, and anything else, null included, gives Normal. Both styles are assigned from outside.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
   public class StyleNameToStyleConverter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         if (value != null && !string.IsNullOrEmpty(value.ToString()) && value.ToString() == "HyperLink")
         {
            return HyperLink;
         }
         return Normal;
      }

      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }

      public Style Normal { get; set; }

      public Style HyperLink { get; set; }
   }
}
