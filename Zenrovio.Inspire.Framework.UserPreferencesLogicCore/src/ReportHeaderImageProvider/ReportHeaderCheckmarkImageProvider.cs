/*
 * Returns the checkmark image from the ThemeManager singleton's theme images, asking the theme
 * manager again on every call instead of caching the result.
 */
using System.Drawing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider
{
    public class ReportHeaderCheckmarkImageProvider
    {
        public Image GetCheckmarkImage()
        {
            return ThemeManager.Instance.GetThemeImage(ThemeImage.Checkmark);
        }
    }
}
