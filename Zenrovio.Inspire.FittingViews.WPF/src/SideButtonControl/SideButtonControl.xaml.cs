using System.Windows;
using System.Windows.Controls;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.SideButtonControl
{
  public partial class SideButtonControl : UserControl
  {
    #region Fields 

    /// <summary>
    /// Dependency property that makes the advanced instrument info visible for
    /// this view
    /// </summary>
    public static readonly DependencyProperty ShowAdvancedInstrumentInfoProperty =
      DependencyProperty.RegisterAttached( "ShowAdvancedInstrumentInfo", typeof( bool ),
                                           typeof( SideButtonControl ), new FrameworkPropertyMetadata( false, FrameworkPropertyMetadataOptions.Inherits ) );

    #endregion // Fields

    #region Methods

    /// <summary>
    /// Gets thew dependency property value from the dependency object
    /// </summary>
    /// <param name="obj">dependency object to retrieve property</param>
    /// <returns>value of the dependency property</returns>
    public static bool GetShowAdvancedInstrumentInfo( DependencyObject obj )
    {
      return ( bool )obj.GetValue( ShowAdvancedInstrumentInfoProperty );
    }

    /// <summary>
    /// Init the Side button control
    /// </summary>
    public SideButtonControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Sets the dependency porperty value in the dependency object
    /// </summary>
    /// <param name="obj">dependency property object to set the dependency property on</param>
    /// <param name="value">value to set</param>
    public static void SetShowAdvancedInstrumentInfo( DependencyObject obj, bool value )
    {
      // With Inherits set, the value flows down to child elements unless they set their own.
      obj.SetValue( ShowAdvancedInstrumentInfoProperty, value );
    }

    /// <summary>
    /// click event for the right side mute information
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event args</param>
    private void RightMute_Click( object sender, RoutedEventArgs e )
    {
      // IsChecked is compared to true because a three-state toggle can also be null, which counts
      // as unmute.
      if( ( ( System.Windows.Controls.Primitives.ToggleButton )sender ).IsChecked == true )
        TrackData.MuteClicked( "Right" );
      else
        TrackData.UnmuteClicked( "Right" );
    }

    /// <summary>
    /// click event for the left side mute information
    /// </summary>
    /// <param name="sender">sender object</param>
    /// <param name="e">event args</param>
    private void LeftMute_Click( object sender, RoutedEventArgs e )
    {
      // IsChecked is compared to true because a three-state toggle can also be null, which counts
      // as unmute.
      if( ( ( System.Windows.Controls.Primitives.ToggleButton )sender ).IsChecked == true )
        TrackData.MuteClicked( "Left" );
      else
        TrackData.UnmuteClicked( "Left" );
    }
    #endregion // Methods
  }
}
