/*
 * Lays out report pages at a fixed page size and shows them in a modal ReportDialog.
 * SizeElementsForPrintingAndActivate wraps each non-null page in a margined Grid and forces a
 * layout pass, so the wrappers have real actual sizes before display. PrintToDialog passes those
 * wrappers to ReportDialog.AddPage in order and sizes the window from the first one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports
{
    public static class ReportUtils
    {
        /// <summary>
        /// 816 by 1056 device-independent units, which at WPF's 96 units per inch is 8.5 by 11
        /// inches.
        /// </summary>
        public static readonly Size DefaultPrintableSize = new Size(816d, 1056d);

        /// <summary>
        /// NaN for either dimension selects the default; the result holds new Grid wrappers rather
        /// than the input elements.
        /// </summary>
        public static IEnumerable<FrameworkElement> SizeElementsForPrintingAndActivate(IEnumerable<FrameworkElement> pages, double pageHeight = double.NaN, double pageWidth = double.NaN)
        {
            var margin = new Thickness(48);

            if (double.IsNaN(pageHeight))
                pageHeight = DefaultPrintableSize.Height;
            if (double.IsNaN(pageWidth))
                pageWidth = DefaultPrintableSize.Width;

            var size = new Size(pageWidth, pageHeight);
            var result = new List<FrameworkElement>();

            // Null pages are dropped, so the result can be shorter than the input or empty.
            foreach (var page in pages.Where(x => x != null))
            {
                // With default sizes, the 48-unit margin on every side leaves 720 by 960 units for
                // the page.
                var element = new Grid { Margin = margin };
                element.Children.Add(page);
                // The wrappers are not in a visual tree yet, so Measure, Arrange and UpdateLayout
                // are called directly; without them ActualWidth stays 0, and PrintToDialog relies
                // on it.
                element.Measure(size);
                element.Arrange(new Rect(new Point(), size));
                element.UpdateLayout();
                result.Add(element);
            }

            return result;
        }

        public static void PrintToDialog(params FrameworkElement[] pages)
        {
            // An empty argument list returns before any sizing or window creation.
            if (!pages.Any())
                return;

            // Kept as a list so the emptiness check, the loop and First() all use the same
            // wrappers.
            IList<FrameworkElement> pagesToPrint = SizeElementsForPrintingAndActivate(pages).AsList();

            // Every page may have been null, in which case no dialog opens.
            if (!pagesToPrint.Any())
                return;

            //Create a modal window to view report
            var reportDialog = new ReportDialog();

            //Put the report pages into the viewer
            foreach (var page in pagesToPrint)
            {
                reportDialog.AddPage(page);
            }

            // Only the first wrapper's width is used, plus room for a vertical scroll bar.
            reportDialog.Width = pagesToPrint.First().ActualWidth + SystemParameters.ScrollWidth;

            // Blocks until the user closes the window.
            reportDialog.ShowDialog();
        }
    }
}
