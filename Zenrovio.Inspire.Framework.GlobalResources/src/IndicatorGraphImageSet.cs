using System.Drawing;
using System.Diagnostics;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
	/// <summary>
	/// Container for all the indicator graph images (pure, warble, voice, and active).
	/// </summary>
	public class IndicatorGraphImageSet
	{
		#region Fields (8)

		/// <summary>
		/// Image to show when the indicator graph is active and the pure tone (thumb up) tab is selected.
		/// </summary>
		private readonly Image _PureToneImage;
		/// <summary>
		/// Image to show when the indicator graph is active and the pure tone (thumb up) tab is <i>not</i> selected.
		/// </summary>
		private readonly Image _PureToneDownImage;
		/// <summary>
		/// Image to show when the indicator graph is active and the warble tone tab is selected.
		/// </summary>
		private readonly Image _WarbleToneImage;
		/// <summary>
		/// Image to show when the indicator graph is active and the warble tone tab is <i>not</i> selected.
		/// </summary>
		private readonly Image _WarbleToneDownImage;
		/// <summary>
		/// Image to show when the indicator graph is active and the voice tab is selected.
		/// </summary>
		private readonly Image _VoiceImage;
		/// <summary>
		/// Image to show when the indicator graph is active and the voice tab is <i>not</i> selected.
		/// </summary>
		private readonly Image _VoiceDownImage;

		/// <summary>
		/// Image to show when the indicator graph is inactive.
		/// </summary>
		private readonly Image _DisabledImage;
		private readonly Image _DisabledDownImage;

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Constructor to build the image set using the supplied theme.
		/// </summary>
		/// <param name="theme">The theme in use so that the theme manager can locate the correct images.</param>
		internal IndicatorGraphImageSet(IndicatorGraphTheme theme)
		{
			// All eight images are fetched once when the set is built, so a theme change needs a
			// new set.
			_PureToneImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.PureTone);
			_PureToneDownImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.PureToneDown);
			_WarbleToneImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.WarbleTone);
			_WarbleToneDownImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.WarbleToneDown);
			_VoiceImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.Speech);
			_VoiceDownImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.SpeechDown);

			_DisabledImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.Disabled);
			_DisabledDownImage = ThemeDataManager.Instance.GetIndicatorGraphImage(theme, IndicatorGraphImageType.DisabledDown);
		}

		#endregion Constructors

		#region Methods (1)

		/// <summary>
		/// Method to get the correct image depending on the tab and whether or not the indicator
		/// graph is active.
		/// </summary>
		/// <param name="imageType">Tab the indicator graph uses.</param>
		/// <param name="down">Whether or not the graph is active.</param>
		public Image GetImage(IndicatorGraphImageType imageType, bool down)
		{
			// The base and Down members of each pair are treated the same; only the down flag
			// picks the variant. So GetImage(PureToneDown, false) returns the plain pure-tone
			// image.
			switch (imageType)
			{
				case IndicatorGraphImageType.PureTone:
				case IndicatorGraphImageType.PureToneDown:
					if (!down)
					{
						return _PureToneImage;
					}
					else
					{
						return _PureToneDownImage;
					}
				case IndicatorGraphImageType.WarbleTone:
				case IndicatorGraphImageType.WarbleToneDown:
					if (!down)
					{
						return _WarbleToneImage;
					}
					else
					{
						return _WarbleToneDownImage;
					}
				case IndicatorGraphImageType.Speech:
				case IndicatorGraphImageType.SpeechDown:
					if (!down)
					{
						return _VoiceImage;
					}
					else
					{
						return _VoiceDownImage;
					}
				// The disabled images are chosen by the caller through the image type, not by the
				// down flag.
				case IndicatorGraphImageType.Disabled:
				case IndicatorGraphImageType.DisabledDown:
					if (!down)
					{
						return _DisabledImage;
					}
					else
					{
						return _DisabledDownImage;
					}
				// Any other enum value asserts in debug builds and returns null in release builds,
				// so callers must handle null.
				default:
					Debug.Assert(false);
					return null;
			}
		}

		#endregion Methods
	}
}
