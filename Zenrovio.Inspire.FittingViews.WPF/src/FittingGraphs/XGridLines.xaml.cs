/*
 * Declares a graph panel for frequency grid lines whose major and minor x positions are dependency
 * properties, so XAML can bind or override them.
 */
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for XGridLines.xaml
    /// </summary>
    public partial class XGridLines : Zenrovio.Inspire.FittingViews.WPF.Graphing.GraphItemsPanel
    {
        /// <summary>
        /// Default major lines are the octave steps from 125 to 8000, each twice the previous, and
        /// this one default instance is shared by every control that sets no collection of its own.
        /// </summary>
        public static readonly DependencyProperty MajorValuesProperty = DependencyProperty.Register(
            "MajorValues",
            typeof(DoubleCollection),
            typeof(XGridLines),
            new FrameworkPropertyMetadata(
                new DoubleCollection { 125, 250, 500, 1000, 2000, 4000, 8000 }));

        /// <summary>
        /// Each default minor value is the midpoint of two adjacent major values, for example 750
        /// between 500 and 1000.
        /// </summary>
        public static readonly DependencyProperty MinorValuesProperty = DependencyProperty.Register(
            "MinorValues",
            typeof(DoubleCollection),
            typeof(XGridLines),
            new FrameworkPropertyMetadata(
                new DoubleCollection { 750, 1500, 3000, 6000 }));

        public XGridLines()
        {
            InitializeComponent();
        }

        public DoubleCollection MajorValues
        {
            get { return (DoubleCollection)GetValue(MajorValuesProperty); }
            set { SetValue(MajorValuesProperty, value); }
        }

        public DoubleCollection MinorValues
        {
            get { return (DoubleCollection)GetValue(MinorValuesProperty); }
            set { SetValue(MinorValuesProperty, value); }
        }
    }
}
