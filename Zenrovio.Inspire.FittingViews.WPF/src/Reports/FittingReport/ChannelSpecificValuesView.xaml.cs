/*
 * Code-behind for a WPF user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// The channel specific values.
    /// </summary>
    public partial class ChannelSpecificValuesView : UserControl
    {
        public ChannelSpecificValuesView()
        {
            InitializeComponent();
        }
    }
}
