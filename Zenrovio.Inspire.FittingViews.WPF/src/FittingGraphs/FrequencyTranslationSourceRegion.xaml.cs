/*
 * Graph items panel whose content comes entirely from its markup, which the constructor loads.
 */
using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for FrequencyTranslationSourceRegion.xaml
    /// </summary>
    public partial class FrequencyTranslationSourceRegion : Graphing.GraphItemsPanel
    {
        public FrequencyTranslationSourceRegion()
        {
            InitializeComponent();
        }
    }
}
