/*
 * A graph items panel that draws horizontal grid lines at the values in MajorValues; the
 * constructor only loads the markup.
 */
using System.Windows;
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for YGridLines.xaml
    /// </summary>
    public partial class YGridLines : GraphItemsPanel
    {
        /// <summary>
        /// The default runs from -20 to 150 in steps of 10 and equals YGridLineLabels' default, so
        /// changing only one of them puts labels at values that have no line.
        /// </summary>
        public static readonly DependencyProperty MajorValuesProperty =
            DependencyProperty.Register("MajorValues", typeof(DoubleCollection), typeof(YGridLines),
            new FrameworkPropertyMetadata(new DoubleCollection { -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150 }));

        public DoubleCollection MajorValues
        {
            get { return (DoubleCollection)GetValue(MajorValuesProperty); }
            set { SetValue(MajorValuesProperty, value); }
        }

        public YGridLines()
        {
            InitializeComponent();
        }
    }
}
