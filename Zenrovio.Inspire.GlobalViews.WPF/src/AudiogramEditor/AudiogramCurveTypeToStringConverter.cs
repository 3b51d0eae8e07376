/*
 * Turns a PureToneAudiogramType into a display label for WPF bindings. Air, Bone and UCL get
 * translated axis labels from UITranslator, and any other value shows its enum name.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.AudiogramModule.Data;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
  public class AudiogramCurveTypeToStringConverter : IValueConverter
  {
    #region Implementation of IValueConverter

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // The value must be a PureToneAudiogramType; anything else throws on the cast.
      PureToneAudiogramType type = (PureToneAudiogramType)value;
      // Types without a translated label fall back to the enum name.
      string inspireString = type.ToString();
      // The culture argument is not used, because the text comes from UITranslator. For example,
      // Bone yields the Reports_BCGraphAxis string.
      switch (type)
      {
        case PureToneAudiogramType.Air:
          inspireString = UITranslator.GetString(InspireStringKeys.Reports_ACGraphAxis);
          break;
        case PureToneAudiogramType.Bone:
          inspireString = UITranslator.GetString(InspireStringKeys.Reports_BCGraphAxis);
          break;
        case PureToneAudiogramType.UCL:
          inspireString = UITranslator.GetString(InspireStringKeys.Reports_UCLGraphAxis);
          break;
      }

      return inspireString;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Only value-to-label conversion is supported, so a binding that writes a label back to the
      // source ends here.
      throw new NotImplementedException();
    }

    #endregion
  }
}
