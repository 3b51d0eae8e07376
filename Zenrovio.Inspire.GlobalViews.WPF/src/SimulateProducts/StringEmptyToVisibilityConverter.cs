namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  using System;
  using System.Windows;
  using System.Windows.Data;

  /// <summary>
  /// Converts and returns visibilities based on whether a string is empty.
  /// </summary>
  public class StringEmptyToVisibilityConverter : IValueConverter
  {

    /// <summary>
    /// Gets or sets the visibility to use when the string is empty.
    /// </summary>
    public Visibility OnEmpty { get; set; }

    /// <summary>
    /// Gets or sets the visibility to use when the string is not empty.
    /// </summary>
    public Visibility OnNotEmpty { get; set; }

    /// <summary>
    /// Converts a value.
    /// </summary>
    /// <param name="value">The value produced by the binding source.</param>
    /// <param name="targetType">The type of the binding target property.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Null, empty and whitespace-only strings all count as empty; a value that is not a string
      // throws when cast.
      return string.IsNullOrWhiteSpace((string)value) ?
          this.OnEmpty :
          this.OnNotEmpty;
    }

    /// <summary>
    /// Converts a value back to its source.
    /// </summary>
    /// <param name="value">The value that is produced by the binding target.</param>
    /// <param name="targetType">The type to convert to.</param>
    /// <param name="parameter">The converter parameter to use.</param>
    /// <param name="culture">The culture to use in the converter.</param>
    /// <returns>
    /// A converted value. If the method returns null, the valid null value is used.
    /// </returns>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Used only for one-way bindings.
      throw new NotSupportedException();
    }
  }
}
