/*
 * Static access to translated updater strings through one TranslationManager for the "Updater"
 * context, created on first use.
 */
using Zenrovio.Translation;
using InspireStringEnums;

namespace Zenrovio.Updater2.Common
{
	public class UpdaterTranslator
	{
		private static TranslationManager translationManager;

		/// <summary>
		/// The enum member's name is used as the lookup key.
		/// </summary>
		public static string GetString(UpdaterStringKeys enumKey)
		{
			return TranslationManager.GetString(enumKey.ToString());
		}

		public static string GetString(string key)
		{
			return TranslationManager.GetString(key);
		}

		public static string Locale
		{
			get { return TranslationManager.Locale; }
			set { TranslationManager.SetContext(null, value); }
		}

		/// <summary>
		/// Every member goes through this getter, so no call needs prior setup.
		/// </summary>
		private static TranslationManager TranslationManager
		{
			get 
			{
				if (translationManager == null)
				{
					translationManager = new TranslationManager("Updater");
				}

				return translationManager;
			}
		}
	}
}
