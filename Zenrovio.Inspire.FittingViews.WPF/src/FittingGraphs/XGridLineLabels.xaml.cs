/*
 * A graph items panel that labels X grid lines, with the frequency values to label given by
 * MajorValues.
 */
using System.Windows;
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public partial class XGridLineLabels : GraphItemsPanel
    {
        /// <summary>
        /// The default labels seven values doubling from 125 to 8000; setting the property replaces
        /// the whole list.
        /// </summary>
        public static readonly DependencyProperty MajorValuesProperty =
            DependencyProperty.Register("MajorValues", typeof(DoubleCollection), typeof(XGridLineLabels),
            new FrameworkPropertyMetadata(new DoubleCollection { 125, 250, 500, 1000, 2000, 4000, 8000 }));

        public DoubleCollection MajorValues
        {
            get { return (DoubleCollection)GetValue(MajorValuesProperty); }
            set { SetValue(MajorValuesProperty, value); }
        }

        public XGridLineLabels()
        {
            InitializeComponent();
        }

    }
}
