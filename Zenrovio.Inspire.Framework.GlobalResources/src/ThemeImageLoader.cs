using System;
using System.Collections.Generic;
using System.Drawing;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	public class ThemeImageLoader
	{
		private class ThemeImageCacheKey
		{
			ThemeImage _ThemeImage;

			public ThemeImageCacheKey(ThemeImage themeImage)
			{
				_ThemeImage = themeImage;
			}

			public override bool Equals(object obj)
			{
				if (obj is ThemeImageCacheKey)
				{
					ThemeImageCacheKey key = obj as ThemeImageCacheKey;
					return this._ThemeImage == key._ThemeImage;
				}
				else
				{
					return base.Equals(obj);
				}
			}

			/// <summary>
			/// The hash comes from object identity, so two keys with equal values can hash
			/// differently. That is why the cache is keyed by GetKeyValue strings instead of these
			/// objects.
			/// </summary>
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public string GetKeyValue()
			{
				return Enum.GetName(typeof(ThemeImage), this._ThemeImage);
			}
		}

		/// <summary>
		/// The ImageLoader has a cache of Images.  This cache will be cleared whenever we change the Locale or Audience.
		/// </summary>
		private static Dictionary<string, Image> _ImageCache = new Dictionary<string, Image>();

		public static Image LoadThemeImage(string imageKeyName)
		{
            Image resource;

			//get the Image if it exits in cache
			if (ThemeImageLoader._ImageCache.TryGetValue(imageKeyName, out resource))
			{
				// Each caller gets its own clone. Null entries return null.
				return resource == null ? null : resource.Clone() as Image;
			}
			resource = null;

			//workaround for stubbed out images
			bool type = false;
			// Any exception here, including a failed cast to Image, is cached as a miss, so later
			// calls return null without retrying.
			try { resource = (Image)ThemeDataManager.Instance.GetObject(imageKeyName); type = ImageAnimator.CanAnimate(resource); }
			catch (Exception) { Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(ThemeImageLoader)).SwallowedExceptionDebug(1, ""); _ImageCache.Add(imageKeyName, null); return null; }
			// End workaround

			if (!type)
			{
				if (resource == null)
				{
					_ImageCache.Add(imageKeyName, null);
				}
				else
				{
					//clone and add the image
					_ImageCache.Add(imageKeyName, resource.Clone() as Image);
				}
			}

			return resource;
		}

		public static Image LoadThemeImage(ThemeImage themeImage)
		{
			ThemeImageCacheKey key = new ThemeImageCacheKey(themeImage);

            Image resource;

			//get the Image if it exits in cache
			if (ThemeImageLoader._ImageCache.TryGetValue(key.GetKeyValue(), out resource))
			{
				// Animated images are cached and returned as the same shared instance, because a
				// clone would not share animation state. Static ones are cloned on every return.
				return resource == null ? null : (ImageAnimator.CanAnimate(resource))? resource : resource.Clone() as Image;
			}
			resource = null;

			//workaround for stubbed out images
			bool type = false;
			try { resource = ThemeDataManager.Instance.GetThemeImage(themeImage); type = ImageAnimator.CanAnimate(resource); }
			catch (Exception) { Zenrovio.Framework.Logging.BasicLogManager.GetLogger(typeof(ThemeImageLoader)).SwallowedExceptionDebug(1, ""); _ImageCache.Add(key.GetKeyValue(), null); return null; }
			// End workaround

			//add the image
			if (resource == null)
			{
				_ImageCache.Add(key.GetKeyValue(), null);
			}
			else
			{
				//if animated then add as it is
				//else clone and add the image
                _ImageCache.Add(key.GetKeyValue(), (type)? resource : resource.Clone() as Image);
			}
			// On the first load the caller receives the loaded instance itself, while the cache
			// keeps a clone of it, or the same instance when animated.
			return resource;
		}

        internal static void ClearImageCache()
        {
            _ImageCache.Clear();
        }
    }
}
