/*
 * Opens the cables-and-connectors PDF that matches the current target audience and locale. Action
 * maps audience and locale to a folder name with GetCablesAndConectorsFolder and builds a path
 * under AppSettings.ConfigPath. If that file is absent, it falls back to the default folder and
 * then hands the file to the shell. If the shell cannot open it, the Windows Open With dialog is
 * started instead; if neither file exists, a translated message with the path is shown. The wait
 * cursor set at the start is restored in a finally block, which every return path passes through.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
	class MenuItem_Help_PFS_CablesAndConnections : IRemovableCommand
    {
        /// <summary>
        /// The file name is the same in every folder; only the folder varies by audience and
        /// locale.
        /// </summary>
        const string CablesAndConnectionsFN = "InspireOSCablesAndConnectors.pdf";
        /// <summary>
        /// Format for the relative path: {0} is the folder name, {1} is the file name. Example:
        /// "Cables\Brarilio de\InspireOSCablesAndConnectors.pdf".
        /// </summary>
        const string CablesAndConnectionsFNBasePath = "Cables\\{0}\\{1}";
        /// <summary>
        /// Fallback folder that Action tries when the audience-specific file is missing.
        /// </summary>
        const string DefaultCablesAndConnectorsFolder = @"default en";
        
        const int SWP_NOSIZE = 0x0001;
        const int SWP_NOMOVE = 0x0002;
        const int HWND_TOPMOST = -1;
        [DllImport("user32")]
        private static extern int SetWindowPos(IntPtr hWnd, int hwndInsertAfter, int x, int y, int cx, int cy, int wFlags);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public MenuItem_Help_PFS_CablesAndConnections()
        {
        }
        
        public void Action()
        {
            try
            {
				InspireController.Instance.View.SetCursor(CursorType.WaitCursor);
				// Example: audience "Brarilio Germany" gives folder "Brarilio de", so the path
				// becomes ConfigPath\Cables\Brarilio de\InspireOSCablesAndConnectors.pdf.
				var path = System.IO.Path.Combine(AppSettings.ConfigPath, string.Format(CultureInfo.InvariantCulture, CablesAndConnectionsFNBasePath, GetCablesAndConectorsFolder(TranslationManager.TargetAudience, TranslationManager.Locale), CablesAndConnectionsFN));
				if (!System.IO.File.Exists(path))
				{
					// Only the folder is swapped here. If this file is also missing, the message
					// below shows this fallback path, not the first one.
					path = System.IO.Path.Combine(AppSettings.ConfigPath, string.Format(CultureInfo.InvariantCulture, CablesAndConnectionsFNBasePath, DefaultCablesAndConnectorsFolder, CablesAndConnectionsFN));
				}

				if (System.IO.File.Exists(path))
				{
					var startInfo = new System.Diagnostics.ProcessStartInfo(path);
					try
					{
						System.Diagnostics.Process.Start(startInfo);
						return;
					}
					catch (Exception ex)
					{
						// Any failure to shell-open the file, such as no program being associated
						// with PDF, falls through to the Open With dialog.
						BasicLogManager.GetLogger("").Warn("Unable to open file; probably no application associated with PDF", ex);
						startInfo = new System.Diagnostics.ProcessStartInfo("rundll32.exe")
						{
							Arguments = "shell32.dll, OpenAs_RunDLL " + path,
						};
						try
						{
							var proc = System.Diagnostics.Process.Start(startInfo);
							var handle = proc.Handle;
							SetWindowPos(handle, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | 0x0040);
							SetForegroundWindow(handle);
							InspireController.Instance.View.ActivateTopWindow();
						}
						catch (Exception ex2)
						{
							BasicLogManager.GetLogger("").Error("Unable to start RunAs dialog", ex2);
						}
						// Returns whether or not the dialog started, so the not-found message
						// below is shown only for a missing file.
						return;
					}
				}

				// Reached only when neither the audience-specific file nor the default file
				// exists.
				string message = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.CablesAndConnections_FileNotFound);
				message += System.Environment.NewLine + path;
                string caption = GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.CablesAndConnections_FileNotFoundCaption);
                SimpleCustomWpfMessageBox.Show(message, caption, System.Windows.Forms.MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Information, "");
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.WaitCursor);
            }
        }

		/// <summary>
		/// Maps a target audience and locale to a folder name under Cables. Branches are tested in
		/// order, so an audience that contains "Zenrovio" or equals "default" takes the first
		/// branch even if it also contains another name. The audience must be non-null, since
		/// Contains is called on it. Combinations that are not listed fall back to
		/// "&lt;audience&gt; &lt;locale&gt;".
		/// </summary>
		private string GetCablesAndConectorsFolder(string audience, string locale)
		{
			string result = string.Empty;

			if (audience.Contains("Zenrovio") || audience == "default")
			{
				// The locale is matched exactly and case-sensitively, so "EN" reaches the default
				// case.
				switch (locale)
				{
					case "en":
					case "en-ca":
					case "en-gb":
						result = string.Format(CultureInfo.InvariantCulture, "Default en");
						break;
					case "es":
						result = string.Format(CultureInfo.InvariantCulture, "Default es");
						break;
					case "fr":
					case "fr-be":
						result = string.Format(CultureInfo.InvariantCulture, "Zenrovio France fr");
						break;
					case "fr-ca":
						result = "Zenrovio Canada fr_ca";
						break;
					case "ko":
						result = string.Format(CultureInfo.InvariantCulture, "Zenrovio Korea ko");
						break;
					case "de":
						result = string.Format(CultureInfo.InvariantCulture, "Zenrovio Germany de");
						break;
					case "zh-cn":
					case "zh-tw":
						// Uses the audience itself as the prefix, so the folder differs for each
						// Zenrovio audience.
						result = string.Format(CultureInfo.InvariantCulture, "{0} zh", audience);
						break;
					case "nl":
					case "nl-be":
						result = string.Format(CultureInfo.InvariantCulture, "{0} nl", audience);
						break;
					case "pt":
						result = "Zenrovio Brazil pt";
						break;
					default:
						// Example: audience "default" with locale "it" gives "default it".
						result = GetDefaultCablesAndConectorsFolder(audience, locale);
						break;
				}
			}
			else if (audience.Contains("Brarilio"))
			{
				// International audiences use the locale directly. For example, locale "pt-br"
				// gives "Brarilio pt_br" after the hyphen replacement.
				if (audience.Contains("Brarilio International"))
				{
					result = string.Format(CultureInfo.InvariantCulture, "Brarilio {0}", locale);
				}
				else if (audience == "Brarilio Canada")
				{
					result = "Brarilio en";
				}
				else if (audience == "Brarilio UK")
				{
					result = "Brarilio en";
				}
				else if (audience == "Brarilio Germany")
				{
					result = "Brarilio de";
				}
				else
				{
					result = GetDefaultCablesAndConectorsFolder(audience, locale);
				}
			}
			else if (audience.Contains("TaldaVan"))
			{
				if (audience.Contains("TaldaVan International"))
				{
					result = string.Format(CultureInfo.InvariantCulture, "TaldaVan {0}", locale);
				}
				else if (audience.Contains("TaldaVan Taiwan"))
				{
					result = "TaldaVan en";
				}
				else
				{
					result = GetDefaultCablesAndConectorsFolder(audience, locale);
				}

			}
			else if (audience.Contains("SyleDor"))
			{
				// These are substring tests: any locale containing "en" or "es" matches, whatever
				// the SyleDor audience. They are checked before the audience names below.
				if (locale.Contains("en"))
				{
					result = "SyleDor en";
				}
				else if (locale.Contains("es"))
				{
					result = "SyleDor Spanish es";
				}
				else if (audience == "SyleDor International Portuguese" || audience == "SyleDor Korea")
				{
					// Example: audience "SyleDor Korea" with locale "ko" gives "SyleDor ko".
					result = string.Format(CultureInfo.InvariantCulture, "SyleDor {0}", locale);
				}
				else
				{
					result = GetDefaultCablesAndConectorsFolder(audience, locale);
				}
			}
			else if (audience == "VA")
			{
				result = "Zenrovio VA en";
			}
			else if (audience.Contains("Prinovan"))
			{
				result = "Prinovan Group en";
			}
			else if (audience == "Melbeto")
			{
				result = "Melbeto zh";
			}
			else if (audience == "Telriria")
			{
				// The tests run in order; "fr-be" is matched exactly, so a locale such as "fr-ca"
				// falls to the default and gives "Telriria fr-ca".
				if (locale.Contains("en"))
				{
					result = "Telriria en";
				}
				else if (locale.Contains("zh"))
				{
					result = "Telriria zh_cn";
				}
				else if (locale.Contains("nl"))
				{
					result = "Telriria nl";
				}
				else if (locale == "fr-be")
				{
					result = "Telriria fr";
				}
				else
				{
					result = GetDefaultCablesAndConectorsFolder(audience, locale);
				}
			}
			else
			{
				result = GetDefaultCablesAndConectorsFolder(audience, locale);
			}

			// Applies to every result, fixed names and audience text included. Example: audience
			// "Telriria" with locale "fr-ca" matches no Telriria test and becomes "Telriria
			// fr_ca".
			result = result.Replace('-', '_');

			return result;
		}

		private string GetDefaultCablesAndConectorsFolder(string audience, string locale)
		{
			// Plain "<audience> <locale>" joined by a space; the caller replaces hyphens
			// afterwards.
			return string.Format(CultureInfo.InvariantCulture, "{0} {1}", audience, locale);
		}

		public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.CablesAndConnections);
        }

        public int EnabledState()
        {
            return (int)MenuCommandState.MF_ENABLED;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RemovedState()
        {
			// Shown only when the configuration turns on the cables-and-connectors feature;
			// MF_DISABLED here means the item stays in the menu.
			if (!UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.CablesAndConnectors))
			{
				return (int)MenuCommandState.MF_REMOVED;
			}
			return (int)MenuCommandState.MF_DISABLED;
        }
    }
}
