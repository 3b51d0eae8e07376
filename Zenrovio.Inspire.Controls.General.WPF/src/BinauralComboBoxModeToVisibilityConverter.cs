namespace Zenrovio.Inspire.Controls.General.WPF
{
   using System;
   using System.Globalization;
   using System.Windows;
   using System.Windows.Data;

   /// <summary>
   /// A converter for the combo box mode for visibility.
   /// </summary>
   /// <seealso cref="System.Windows.Data.IValueConverter" />
   public class BinauralComboBoxModeToVisibilityConverter : IValueConverter
   {
      /// <summary>
      /// Initializes a new instance of the BinauralComboBoxModeToVisibilityConverter class.
      /// </summary>
      public BinauralComboBoxModeToVisibilityConverter()
      {
         // Both default to Collapsed, so a converter that sets neither hides the element in either
         // mode.
         this.OnStandard = Visibility.Collapsed;
         this.OnMixed = Visibility.Collapsed;
      }

      /// <summary>
      /// Gets or sets what happens when visibility conversion is for Standard.
      /// </summary>
      public Visibility OnStandard { get; set; }

      /// <summary>
      /// Gets or sets what happens when visibility conversion is for Mixed.
      /// </summary>
      public Visibility OnMixed { get; set; }

      /// <summary>
      /// A conversion from the display mode into the associated visibility.
      /// </summary>
      /// <param name="value"> The mode display. </param>
      /// <param name="targetType"> THe target type, this is ignored. </param>
      /// <param name="parameter"> The parameter. This will be used for visiblity conversion. </param>
      /// <param name="culture"> The culture information being passed in. </param>
      /// <returns> The associated enumeration. </returns>
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // The cast throws if the bound value is null or not a BinauralComboBoxMode.
         switch ((BinauralComboBoxMode)value)
         {
            case BinauralComboBoxMode.Standard:
               return this.OnStandard;

            case BinauralComboBoxMode.Mixed:
               return this.OnMixed;

            default:
               // Modes other than Standard and Mixed are always hidden.
               return Visibility.Collapsed;
         }
      }

      /// <summary>
      /// A conversion from the visibility enumeration back into the associated mode display. Convert back not support.
      /// </summary>
      /// <param name="value"> The value being converted back. </param>
      /// <param name="targetType"> The target type being converted back. </param>
      /// <param name="parameter"> The parameter being converted back. </param>
      /// <param name="culture"> The culture information of the conversion. </param>
      /// <returns> Throws a not supported exception. </returns>
      /// <exception cref="NotSupportedException"/>
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
