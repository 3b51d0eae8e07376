/*
 * Loads button images from the current theme and caches them in a static dictionary keyed by a
 * string built from theme, image type and style. The public LoadButtonImage tries the 2009 style
 * first when it is current and falls back to the Original style. The private overload resolves
 * which style to load, and on a cache miss it asks ThemeDataManager, caching a clone of the result
 * or null. A hit returns a clone of the cached image, or null for a cached miss, so missing or
 * failing images are not requested again.
 */
namespace Zenrovio.Inspire.Framework.GlobalResources
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using Zenrovio.Framework.Logging;
    using System.Dynamic;

    public sealed class ButtonThemeLoader
    {
        /// <summary>
        /// Image cache so we only load the theme once
        /// </summary>
        private static Dictionary<string, Image> _ImageCache = new Dictionary<string, Image>();

        /// <summary>
        /// Load button image from theme. Note that the image is a locked resource, so you must call .Clone() on the image
        /// before returning it from a function and disposing of it.
        /// </summary>
        /// <param name="buttonTheme"></param>
        /// <param name="buttonImageType"></param>
        /// <returns></returns>
        public static Image LoadButtonImage(ButtonTheme buttonTheme, ButtonImageType buttonImageType)
        {
            Image returnValue = null;
            // Worked case: with the 2009 style current and no 2009 image for this button, the
            // first lookup returns null and caches it, so the Original image is loaded next.
            if (ThemeDataManager.Instance.CurrentThemeStyle == ThemeStyle.UserInterface2009)
            {
                // try to load topaz theme style
                returnValue = LoadButtonImage(buttonTheme, buttonImageType, ThemeStyle.UserInterface2009);
            }
            if (returnValue == null)
            {
                // Load original theme style
                returnValue = LoadButtonImage(buttonTheme, buttonImageType, ThemeStyle.Original);
            }
            return returnValue;
        }

        private static Image LoadButtonImage(ButtonTheme buttonTheme, ButtonImageType buttonImageType, ThemeStyle themeStyle)
        {
            ThemeStyle loadingThemeStyle;
            // When any other style is current, the requested style is ignored and Original is
            // loaded.
            if (ThemeDataManager.Instance.CurrentThemeStyle == ThemeStyle.UserInterface2009)
            {
                // only use the request theme for 2009
                loadingThemeStyle = themeStyle;
            }
            else
            {
                // just return back an original style
                loadingThemeStyle = ThemeStyle.Original;
            }

            // try to load the image from the cache
            ImageCacheKey imageCacheKey = new ImageCacheKey(buttonTheme, buttonImageType, loadingThemeStyle);

            Image returnValue;
            // A cached null records an earlier miss or failure, so it is returned without asking
            // ThemeDataManager again.
            if (_ImageCache.TryGetValue(imageCacheKey.GetKeyValue(), out returnValue))
            {
                if (returnValue == null)
                {
                    return null;
                }
                else
                {
                    // Callers get a clone, so they can dispose it without affecting the cached
                    // image.
                    return returnValue.Clone() as Image;
                }
            }
            else
            {
                returnValue = null;
                try
                {
                    returnValue = ThemeDataManager.Instance.GetButtonImage(buttonTheme, buttonImageType, loadingThemeStyle);
                }
                catch (Exception)
                {
                    BasicLogManager.GetLogger(typeof(ButtonThemeLoader)).SwallowedExceptionDebug(1, "");
                    // The exception is logged and a null entry is cached, so this image is not
                    // requested again.
                    _ImageCache.Add(imageCacheKey.GetKeyValue(), null);
                    return null;
                }
                if (returnValue == null)
                {
                    _ImageCache.Add(imageCacheKey.GetKeyValue(), null);
                }
                else
                {
                    // The cache keeps its own clone while the caller receives the loaded image
                    // itself.
                    _ImageCache.Add(imageCacheKey.GetKeyValue(), returnValue.Clone() as Image);
                }
                return returnValue;
            }
        }

        private class ImageCacheKey
        {
            private ButtonTheme _ButtonTheme;
            private ButtonImageType _ButtonImageType;
            private ThemeStyle _CurrentThemeStyle;

            public ImageCacheKey(ButtonTheme buttonTheme, ButtonImageType buttonImageType, ThemeStyle themeStyle)
            {
                _ButtonTheme = buttonTheme;
                _ButtonImageType = buttonImageType;
                _CurrentThemeStyle = themeStyle;
            }

            public override bool Equals(object obj)
            {
                if (obj is ImageCacheKey)
                {
                    ImageCacheKey key = obj as ImageCacheKey;
                    return (_ButtonTheme == key._ButtonTheme) && (_ButtonImageType == key._ButtonImageType);
                }
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            public ThemeStyle CurrentThemeStyle { get { return _CurrentThemeStyle; } set { _CurrentThemeStyle = value; } }

            public string GetKeyValue()
            {
                // The key joins an optional "topaz_" prefix with both enum member names. For
                // members A and B it is "topaz_AB" under the 2009 style and "AB" otherwise, so
                // each style is cached separately.
                string themeName = (CurrentThemeStyle == ThemeStyle.UserInterface2009) ? "topaz_" : string.Empty;
                string hashKey = themeName  + Enum.GetName(typeof(ButtonTheme), _ButtonTheme) + Enum.GetName(typeof(ButtonImageType), _ButtonImageType);
                return hashKey;
            }
        }
 
    }
}
