/*
 * Graph items panel whose content comes entirely from its markup, which the constructor loads.
 */
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for FrequencyTranslationTargetRegion.xaml
    /// </summary>
    public partial class FrequencyTranslationTargetRegion : Graphing.GraphItemsPanel
    {
        public FrequencyTranslationTargetRegion()
        {
            InitializeComponent();
        }
    }
}
