using System.Collections.Generic;
using System.Drawing;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Themed colours by name, read once from the theme (ThemeDataManager) and cached until the
    /// audience or locale changes.
    /// </summary>
    public static class ColorTheme
    {
        private static Dictionary<ThemeColor, Color> _ColorCache = new Dictionary<ThemeColor, Color>();

        public static Color GetColor(ThemeColor themeColor)
        {
            Color color;
            if (!_ColorCache.TryGetValue(themeColor, out color))
            {
                color = ThemeDataManager.Instance.GetThemeColor(themeColor);
                _ColorCache.Add(themeColor, color);
            }

            return color;
        }

        internal static void ClearColorCache()
        {
            _ColorCache.Clear();
        }
    }
}
