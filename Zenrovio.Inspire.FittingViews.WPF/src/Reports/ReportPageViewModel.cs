/*
 * Plain data holder pairing a page's visual element with the view model behind it; it raises no
 * change notifications.
 */
using System.Windows;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports
{
    public class ReportPageViewModel
    {
        public FrameworkElement Content { get; set; }
        public ViewModelBase ContentViewModel { get; set; }
    }
}
