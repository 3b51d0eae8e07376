using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// Creates a bolded textblock in a string with bolding of three strings
    /// </summary>
    public class CreateSpecialBoldedTextBlockConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A missing slot in values throws, and so does a non-string one; the catch below
                // turns either into an empty TextBlock.
                string text = (string) values[0];
                string strtoBold1 = (string) values[1];
                string strtoBold2 = (string) values[2];
                string strtoBold3 = (string) values[3];

                // If any of the four strings is null, an empty block is shown rather than unbolded
                // text.
                if ((null == text) || (null == strtoBold1) || (null == strtoBold2) || (null == strtoBold3))
                {
                    return new TextBlock();
                }

                var tbl = new TextBlock
                {
                    TextWrapping = System.Windows.TextWrapping.Wrap,
                    Margin = new Thickness(21, 11, 11, 11)
                };

                // insert the magic character in, splitting the string
                if (strtoBold1.Length > 0) text = text.Replace(strtoBold1, "#" + strtoBold1 + "#");
                // The replacements run in order, so a later bold string that sits inside an
                // earlier one gets marked again, splitting it into smaller pieces.
                if (strtoBold2.Length > 0) text = text.Replace(strtoBold2, "#" + strtoBold2 + "#");
                if (strtoBold3.Length > 0) text = text.Replace(strtoBold3, "#" + strtoBold3 + "#");
                
                // put the bolded parts into the text block
                foreach (string txt in text.Split('#'))
                {
                    // A piece is bolded only if it equals a bold string exactly. "#" already in
                    // the text also splits it, and an empty bold string matches the empty pieces.
                    if (txt == strtoBold1 || txt == strtoBold2 || txt == strtoBold3)
                    { // bold
                        // Example: text "Use A and B", bold "A", "B", "C" gives Runs "Use ",
                        // "A"(bold), " and ", "B"(bold), "".
                        tbl.Inlines.Add(new Run() { Text = txt, FontWeight = FontWeights.Bold });                        
                    }
                    else
                    { // normal
                        tbl.Inlines.Add(new Run() { Text = txt, FontWeight = FontWeights.Normal });
                    }
                }

                return tbl;
            }
            catch
            {
                // Any failure yields an empty TextBlock, so a bad binding shows nothing instead of
                // throwing in the UI.
                return new TextBlock();
            }

        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <exception cref="System.NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
