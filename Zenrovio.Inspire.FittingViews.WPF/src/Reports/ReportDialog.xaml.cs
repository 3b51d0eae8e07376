/*
 * Modal window that stacks report pages vertically in its content grid, putting a three-line
 * banner (separator, page number, separator) above each page. Pages are numbered in the order
 * AddPage is called, starting at 1.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports
{
    /// <summary>
    /// Interaction logic for ReportDialog.xaml
    /// </summary>
    public partial class ReportDialog : Window
    {
        /// <summary>
        /// Count of pages added so far; it supplies the number shown in each banner.
        /// </summary>
        private int numberOfPages;

        public ReportDialog()
        {
            InitializeComponent();
        }

        public void AddPage(FrameworkElement page)
        {
            // Incremented before the banner is built, so the first page reads PAGE 1.
            numberOfPages++;

            var elems = new List<FrameworkElement>
            {
                new System.Windows.Controls.TextBlock {Text="=================="},
                new System.Windows.Controls.TextBlock {Text=string.Format(CultureInfo.CurrentCulture, "PAGE {0}", numberOfPages)},
                new System.Windows.Controls.TextBlock {Text="=================="},
                page
            };

            foreach (var elem in elems)
            {
                // Each element gets its own auto-height row and goes into the row just added, so
                // elements stack in list order below any existing rows.
                content.RowDefinitions.Add(new System.Windows.Controls.RowDefinition { Height = GridLength.Auto });
                content.Children.Add(elem);
                System.Windows.Controls.Grid.SetRow(elem, content.RowDefinitions.Count - 1);
            }
        }
    }
}
