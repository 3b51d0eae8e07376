using System;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// A class that handles the translation of displayable text.
	/// </summary>
	public class PatientBaseTranslator
	{
		#region Public Static Member

		/// <summary>
		/// Public method that returns a translated string based upon the 
		/// Enum key that is sent in. 
		/// </summary>
		/// <param name="enumKey">The Enum key to get a translated string for.</param>
		/// <returns>A translated string.</returns>
		public static String GetString(InspireStringEnums.InspirePatientBaseStringKeys enumKey)
		{
			// The enum member name is the resource key, so renaming a member changes which
			// translation is looked up.
			String translationKey = enumKey.ToString();
			String result = PatientBaseTranslationManager.GetString(translationKey);

			return result;
		}

		/// <summary>
		/// Method to return a translated object.
		/// </summary>
		/// <param name="enumKey">The Enum key to get a translated Object for.</param>
		/// <returns>A translated Object.</returns>
		public static Object GetObject(InspireStringEnums.InspirePatientBaseStringKeys enumKey)
		{
			String translationKey = enumKey.ToString();
			Object outValue = PatientBaseTranslationManager.GetObject(translationKey);

			return outValue;
		}

		/// <summary>
		/// Method to return a translated string.
		/// </summary>
		/// <param name="key">The string to use as a key to get a translated string back.</param>
		/// <returns>A translated string.</returns>
		public static string GetString(string key)
		{
			return PatientBaseTranslationManager.GetString(key);
		}

		/// <summary>
		/// Method to return a translated object.
		/// </summary>
		/// <param name="key">The string to use as a key to get a translated Object back.</param>
		/// <returns>A translated Object.</returns>
		public static object GetObject(string key)
		{
			return PatientBaseTranslationManager.GetObject(key);
		}

		/// <summary>
		/// Public property returing/setting the ResourceContext object for spring services.
		/// </summary>
		public static ResourceContext Context
		{
			get
			{
				// Each get returns a new snapshot. Changing it has no effect until it is assigned
				// back through the setter.
				return new ResourceContext(TranslationManager.TargetAudience, TranslationManager.Locale);
			}
			set
			{
				TranslationManager.SetContext(value.targetAudience, value.locale);
			}
		}

		#endregion
		#region Private Static Member
		/// <summary>
		/// Created lazily on first access. If construction throws, the field stays null, null is
		/// returned, and the next access tries again.
		/// </summary>
		internal static TranslationManager PatientBaseTranslationManager
		{
			get
			{
				if (_patientBaseTranslationManager == null)
				{
					try
					{
						_patientBaseTranslationManager = new TranslationManager(Software);
					}
					catch
					{
						//  An exception occurs when this is run during development by  the code quality unit tests as they cannot load the dll correctly so we silently fail
					}

				}
				return _patientBaseTranslationManager;
			}
		}

		#endregion

		#region Private Static Constants
		/// <summary>
		/// Passed to TranslationManager to select which resource set is used for translation.
		/// </summary>
		public const String Software = "InspirePatientBase"; // set the software to use when translating the resource file.

		#endregion
		/// <summary>
		/// Reference to PatientBase translation manager
		/// </summary>
		private static TranslationManager _patientBaseTranslationManager;
	}
}
