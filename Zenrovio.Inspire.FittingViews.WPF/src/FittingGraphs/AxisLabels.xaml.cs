/*
 * Graph items panel that holds the X and Y axis label text and a flag for flipping the Y label.
 * Its properties are plain dependency properties whose wrappers forward to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for AxisLabels.xaml
    /// </summary>
    public partial class AxisLabels : Graphing.GraphItemsPanel
    {
        /// <summary>
        /// Registered without metadata, so XLabel and YLabel are null until they are set or bound.
        /// </summary>
        public static readonly DependencyProperty XLabelProperty =
            DependencyProperty.Register("XLabel", typeof(string), typeof(AxisLabels));

        public string XLabel
        {
            get { return (string)GetValue(XLabelProperty); }
            set { SetValue(XLabelProperty, value); }
        }

        public static readonly DependencyProperty YLabelProperty =
            DependencyProperty.Register("YLabel", typeof(string), typeof(AxisLabels));

        public string YLabel
        {
            get { return (string)GetValue(YLabelProperty); }
            set { SetValue(YLabelProperty, value); }
        }

        /// <summary>
        /// Unlike the two labels, this property defaults to true through FrameworkPropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty FlipYLabelProperty =
            DependencyProperty.Register("FlipYLabel", typeof(bool), typeof(AxisLabels), new FrameworkPropertyMetadata(true));

        public bool FlipYLabel
        {
            get { return (bool)GetValue(FlipYLabelProperty); }
            set { SetValue(FlipYLabelProperty, value); }
        }

        public AxisLabels()
        {
            InitializeComponent();
        }
    }
}
