using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Hia.Fitting.ProductSelection;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
  /// <summary>
  /// Converter to support UI control styling for Filter Sections in the SimulateProducts UI
  /// </summary>
  public class SectionStyleToBoolConverter : IValueConverter
  {
    /// <summary>
    /// Gets or sets a value indicating whether or not the value should be converted to
    /// display a style for a segmented control.
    /// </summary>
    public bool OnSegmentedControl { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether or not the value should be converted to
    /// display a style for a horizontal checkbox.
    /// </summary>
    public bool OnHorizontalCheckbox { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether or not the value should be converted to
    /// display a style for a vertical checkbox.
    /// </summary>
    public bool OnVerticalCheckbox { get; set; }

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
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A direct cast, so a null or non-FilterSectionStyle value throws rather than returning
      // false.
      var sectionStyle = (FilterSectionStyle)value;
      FilterSectionStyle segmentedControlStyle = FilterSectionStyle.SegmentedControl;
      FilterSectionStyle horizontalCheckboxStyle = FilterSectionStyle.HorizontalCheckboxes;
      FilterSectionStyle verticalCheckboxStyle = FilterSectionStyle.VerticalCheckboxes;

      // Each style gives back the flag configured on this converter instance, so one class can
      // drive several setters from XAML.
      if (sectionStyle == segmentedControlStyle)
      {
        return this.OnSegmentedControl;
      }
      else if (sectionStyle == horizontalCheckboxStyle)
      {
        return this.OnHorizontalCheckbox;
      }
      else if (sectionStyle == verticalCheckboxStyle)
      {
        return this.OnVerticalCheckbox;
      }
      else
      {
        // Any style not named above shows as false.
        return false;
      }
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
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Used only for one-way bindings.
      throw new NotSupportedException();
    }
  }
}
