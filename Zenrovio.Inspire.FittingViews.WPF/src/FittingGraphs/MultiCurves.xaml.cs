/*
 * A graph items panel whose content is defined entirely in its markup; the constructor just loads
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for MultiCurves.xaml
    /// </summary>
    public partial class MultiCurves : Graphing.GraphItemsPanel
    {
        public MultiCurves()
        {
            InitializeComponent();
        }
    }
}
