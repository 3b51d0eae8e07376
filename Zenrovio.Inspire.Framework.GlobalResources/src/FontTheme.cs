using System.Collections.Generic;
using System.Drawing;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Themed fonts by name, read once from the theme (ThemeDataManager) and cached until the
    /// audience or locale changes.
    /// </summary>
    public static class FontTheme
    {
        private static Dictionary<ThemeFont, Font> _FontCache = new Dictionary<ThemeFont, Font>();

        public static Font GetFont(ThemeFont themeFont)
        {
            Font font;
            if (!_FontCache.TryGetValue(themeFont, out font))
            {
                font = ThemeDataManager.Instance.GetThemeFont(themeFont);
                _FontCache.Add(themeFont, font);
            }

            return font;
        }

        internal static void ClearFontCache()
        {
            _FontCache.Clear();
        }
    }
}
