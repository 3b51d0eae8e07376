/*
 * Code-behind for a Button subclass whose look comes from XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for SpatialHearingIndicator.xaml
    /// </summary>
    public partial class SpatialHearingIndicator : Button
    {
        public SpatialHearingIndicator()
        {
            InitializeComponent();
        }
    }
}
