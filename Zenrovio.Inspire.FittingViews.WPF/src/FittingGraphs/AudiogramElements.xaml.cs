/*
 * Graph items panel with two boolean dependency properties, IncludeAudiogramThreshold and
 * IncludeUCLMarkers. Each CLR wrapper only forwards to GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// Interaction logic for AudiogramElements.xaml
    /// </summary>
    public partial class AudiogramElements : Graphing.GraphItemsPanel
    {
        /// <summary>
        /// Registered without metadata, so it defaults to false. WPF bindings read and write the
        /// dependency property directly, skipping the wrapper, so logic placed in the wrapper would
        /// not run for bound values.
        /// </summary>
        public static readonly DependencyProperty IncludeAudiogramThresholdProperty =
            DependencyProperty.Register("IncludeAudiogramThreshold", typeof(bool), typeof(AudiogramElements));

        public bool IncludeAudiogramThreshold
        {
            get { return (bool)GetValue(IncludeAudiogramThresholdProperty); }
            set { SetValue(IncludeAudiogramThresholdProperty, value); }
        }

        public static readonly DependencyProperty IncludeUCLMarkersProperty =
            DependencyProperty.Register("IncludeUCLMarkers", typeof(bool), typeof(AudiogramElements));

        public bool IncludeUCLMarkers
        {
            get { return (bool)GetValue(IncludeUCLMarkersProperty); }
            set { SetValue(IncludeUCLMarkersProperty, value); }
        }

        public AudiogramElements()
        {
            InitializeComponent();
        }
    }
}
