using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  /// <summary>
  /// Returns the specified brush as completely desaturated (e.g. shades of gray), with 30% opacity.  If the Side is not Left or Right, or no brush is set for it, DependencyProperty.UnsetValue is returned.
  /// Intended for the background of a corresponding element with an actual color.
  /// </summary>
  public class SideToSaturatedColorWithOpacityConverter : DependencyObject, IValueConverter
  {
    /// <summary>
    /// Dependency properties so the brushes can be bound from resources.
    /// </summary>
    public static readonly DependencyProperty LeftBrushProperty =
     DependencyProperty.Register("LeftBrush", typeof(SolidColorBrush), typeof(SideToSaturatedColorWithOpacityConverter));
    public static readonly DependencyProperty RightBrushProperty =
      DependencyProperty.Register("RightBrush", typeof(SolidColorBrush), typeof(SideToSaturatedColorWithOpacityConverter));

    public SolidColorBrush LeftBrush
    {
      get { return (SolidColorBrush)GetValue(LeftBrushProperty); }
      set { SetValue(LeftBrushProperty, value); }
    }

    public SolidColorBrush RightBrush
    {
      get { return (SolidColorBrush)GetValue(RightBrushProperty); }
      set { SetValue(RightBrushProperty, value); }
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Non-Side input leaves the target unset, so it keeps its fallback value.
      if (false == value is Zenrovio.Hia.Audiology.Side)
        return DependencyProperty.UnsetValue;

      var side = (Zenrovio.Hia.Audiology.Side)value;
      SolidColorBrush brush = null;
      // Binaural and other sides have no brush, so they end up unset.
      if (side == Zenrovio.Hia.Audiology.Side.Right)
        brush = RightBrush;
      else if (side == Zenrovio.Hia.Audiology.Side.Left)
        brush = LeftBrush;

      if (brush is null)
        return DependencyProperty.UnsetValue;

      // The result is a separate brush, so setting its opacity does not touch the brush set on the
      // converter; this relies on RemoveSaturation returning a new brush rather than the one
      // passed in.
      brush = ColorUtils.RemoveSaturation(brush);
      // Opacity 0.30 keeps the grey background faint behind the element that carries the real
      // colour.
      brush.Opacity = 0.30;
      return brush;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
