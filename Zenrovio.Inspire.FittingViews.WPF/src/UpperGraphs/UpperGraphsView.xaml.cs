/*
 * Code-behind that places the left and right graph contents into their containers, setting a
 * margin based on the content's type, and records mute and unmute clicks for each side.
 */
using System.Windows;
using System.Windows.Controls;

using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    public partial class UpperGraphsView : UserControl
    {
        public UpperGraphsView( bool isUsingWPFGraphs )
        {
            InitializeComponent();
        }

        public object RightGraph
        {
            get { return rightGraphContainer.Content; }
            set
            {
                rightGraphContainer.Content = value;
                SetContainerMargins( value, rightGraphContainer );
            }
        }
        /// <summary>
        /// Content wrapped in an AspectRatioDecorator gets a 30-unit top offset. Everything else
        /// gets no top offset. Both keep a 1-unit right margin.
        /// </summary>
        void SetContainerMargins( object value, ContentControl target )
        {
            if ( value is Zenrovio.Inspire.Controls.General.WPF.AspectRatioDecorator )
                target.Margin = new Thickness( 0, 30, 1, 0 );
            else
                target.Margin = new Thickness( 0, 0, 1, 0 );
        }

        public object LeftGraph
        {
            get { return leftGraphContainer.Content; }
            set
            {
                leftGraphContainer.Content = value;
                SetContainerMargins( value, leftGraphContainer );
            }
        }

        void RightMute_Click( object sender, RoutedEventArgs e )
        {
            // IsChecked is a nullable bool, so only an explicit true counts as muted; false or
            // null records an unmute.
            if ( ( sender as System.Windows.Controls.Primitives.ToggleButton ).IsChecked == true )
                TrackData.MuteClicked( "Right" );
            else
                TrackData.UnmuteClicked( "Right" );
        }

        void LeftMute_Click( object sender, RoutedEventArgs e )
        {
            // Same rule as the right side, recorded with the label "Left".
            if ( ( sender as System.Windows.Controls.Primitives.ToggleButton ).IsChecked == true )
                TrackData.MuteClicked( "Left" );
            else
                TrackData.UnmuteClicked( "Left" );
        }
    }
}
