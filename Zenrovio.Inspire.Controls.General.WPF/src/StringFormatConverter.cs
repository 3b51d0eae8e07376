/*
 * Turns bound values into text with a format string, and serves single bindings by wrapping the
 * value and passing it to the multi-binding path. Each call first applies the designer fallback.
 * It then either formats all values with FormatString under the current culture or, when no format
 * is set, returns the first value as text.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  /// <summary>
  /// Formats its inputs with FormatString, for both single and multi bindings.
  /// </summary>
  public class StringFormatConverter : DependencyObject, IMultiValueConverter, IValueConverter
  {
    /// <summary>
    /// Registered with no metadata, so FormatString starts null and conversion begins in
    /// pass-through mode.
    /// </summary>
    public static DependencyProperty FormatStringProperty = DependencyProperty.Register(
      "FormatString", typeof(string), typeof(StringFormatConverter), null);

    public string FormatString
    {
      get { return (string)GetValue(FormatStringProperty); }
      set { SetValue(FormatStringProperty, value); }
    }

    public static DependencyProperty DebugFormatStringProperty = DependencyProperty.Register(
      "DebugFormatString", typeof(string), typeof(StringFormatConverter), null);

    public string DebugFormatString
    {
      get { return (string)GetValue(DebugFormatStringProperty); }
      set { SetValue(DebugFormatStringProperty, value); }
    }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // In the designer an empty FormatString is replaced by DebugFormatString. This is stored, so
      // later calls keep using it.
      if (WpfDesignerUtilities.IsInDesignMode() && string.IsNullOrWhiteSpace(FormatString) && !string.IsNullOrWhiteSpace(DebugFormatString))
      {
        FormatString = DebugFormatString;
      }
      // Without a format only values[0] is used, and null becomes an empty string. With a format,
      // placeholders index into values, e.g. "{0} of {1}" with 3 and 5 gives "3 of 5".
      if (string.IsNullOrWhiteSpace(FormatString))
        return values[0] == null ? string.Empty : values[0].ToString();
      else
        return string.Format(CultureInfo.CurrentCulture, FormatString, values);
    }

    /// <summary>
    /// Wrapping the value in a one-element array means FormatString refers to it as {0}.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return Convert(new[] { value }, targetType, parameter, culture);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
