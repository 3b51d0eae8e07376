/*
 * A graph items panel that labels horizontal grid lines. It exposes the values to label and three
 * display switches as dependency properties for binding. The class's own code only loads its
 * markup and never reads these properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Zenrovio.Inspire.FittingViews.WPF.Graphing;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for YGridLineLabels.xaml
    /// </summary>
    public partial class YGridLineLabels : GraphItemsPanel
    {
        /// <summary>
        /// The default runs from -20 to 150 in steps of 10, which is 18 values. It matches the
        /// default of YGridLines, so with both defaults each line has a label.
        /// </summary>
        public static readonly DependencyProperty MajorValuesProperty =
            DependencyProperty.Register("MajorValues", typeof(DoubleCollection), typeof(YGridLineLabels),
            new FrameworkPropertyMetadata(new DoubleCollection { -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150 }));

        public DoubleCollection MajorValues
        {
            get { return (DoubleCollection)GetValue(MajorValuesProperty); }
            set { SetValue(MajorValuesProperty, value); }
        }

        /// <summary>
        /// Defaults to true when not set.
        /// </summary>
        public static readonly DependencyProperty FlipLabelsProperty =
            DependencyProperty.Register("FlipLabels", typeof(bool), typeof(YGridLineLabels),
            new FrameworkPropertyMetadata(true));

        public bool FlipLabels
        {
            get { return (bool)GetValue(FlipLabelsProperty); }
            set { SetValue(FlipLabelsProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so positive values show no plus sign unless this is set.
        /// </summary>
        public static readonly DependencyProperty ShowPlusSignProperty =
            DependencyProperty.Register("ShowPlusSign", typeof(bool), typeof(YGridLineLabels),
                new FrameworkPropertyMetadata(false));

        public bool ShowPlusSign
        {
            get { return (bool)GetValue(ShowPlusSignProperty); }
            set { SetValue(ShowPlusSignProperty, value); }
        }

        /// <summary>
        /// Defaults to false when not set.
        /// </summary>
        public static readonly DependencyProperty IsAudiometerProperty =
            DependencyProperty.Register("IsAudiometer", typeof(bool), typeof(YGridLineLabels),
                new FrameworkPropertyMetadata(false));

        public bool IsAudiometer
        {
            get => (bool)GetValue(IsAudiometerProperty);
            set { SetValue(IsAudiometerProperty, value); }
        }

        public YGridLineLabels()
        {
            InitializeComponent();
        }

    }
}
