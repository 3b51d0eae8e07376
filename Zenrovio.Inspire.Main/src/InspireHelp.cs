/*
 * Opens help for the application: online help pages in the default browser, and a bundled
 * worksheet PDF through the shell. The public help entry points funnel into a private DisplayHelp.
 * It checks the internet connection and, when there is none, shows a retry dialog that calls
 * DisplayHelp again until a connection exists or the user cancels. DisplayOnlineHelp records usage
 * and picks a base URL from an app setting or a default. It then builds a query with audience,
 * locale, source view, access method and version, and launches it. When no PDF handler starts, the
 * worksheet path falls back to the Windows Open With dialog and brings that dialog to the front
 * through user32 calls.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;

using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Framework.Logging;

using HiaSDKAppSettings = Zenrovio.Hia.Audiology.SDKAppSettings;
using Zenrovio.Inspire.Controls.General;

namespace Zenrovio.Inspire.Main
{
	public class InspireHelp
	{
		public enum HelpType
		{
			MainHelp,
			Calibration,
		}

		#region Sets focus to windows
		/// <summary>
		/// Flags for SetWindowPos that keep the window's size and position; HWND_TOPMOST (-1)
		/// places it in the topmost band.
		/// </summary>
		private const Int32 SWP_NOSIZE = 0x0001;
		private const Int32 SWP_NOMOVE = 0x0002;
		private const Int32 HWND_TOPMOST = -1;

		[DllImport("user32", EntryPoint = "SetWindowPos")]
		private static extern Int32
			SetWindowPos(IntPtr hWnd, Int32 hwndInsertAfter, Int32 x, Int32 y, Int32 cx, Int32 cy, Int32 wFlags); //for on top  

		[DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
		private static extern bool
			SetForegroundWindow(IntPtr hWnd);//for focus
		#endregion

		public static void DisplayHelp(IWin32Window windowRequestingHelp, HelpAccessMethod accessMethod)
		{
			// This overload passes on the caller's access method, while calibration help goes
			// through the private overload that always uses DirectLink.
			DisplayHelp(windowRequestingHelp, HelpType.MainHelp, accessMethod);
		}

		public static void DisplayCalibrationHelp(IWin32Window windowRequestingHelp)
		{
            DisplayHelp(windowRequestingHelp, HelpType.Calibration);
		}

		public static void DisplayT2RemoteProgrammingWorksheet(IWin32Window windowRequestingHelp)
		{
			// The PDF lives under T2OnDemandPDFs, in a subfolder named after the themed
			// application title, below the executable's startup folder.
			string subFolderPath = string.Format(CultureInfo.InvariantCulture, "T2OnDemandPDFs\\{0}", StringThemeManager.GetString(ThemeString.ApplicationTitle));
			string t2DocPath = string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\T2_On_Demand_Worksheet.pdf", Application.StartupPath, subFolderPath); //Full Path for shortcut to file
			ProcessStartInfo LaunchFile = new ProcessStartInfo(t2DocPath);

            try
			{
				Process.Start(LaunchFile);
			}
            catch (Exception ex)
            {
                BasicLogManager.GetLogger("").Warn("Unable to open file; probably no application associated with PDF", ex);
                // Fallback: runs the shell's OpenAs_RunDLL entry through rundll32 so the user can
                // pick an application for the file.
                LaunchFile = new ProcessStartInfo("rundll32.exe");
                LaunchFile.Arguments = "shell32.dll, OpenAs_RunDLL " + t2DocPath;
                try
                {
                    Process process = Process.Start(LaunchFile);
                    IntPtr windowHandle = process.Handle;

                    SetWindowPos(windowHandle, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | 0x0040);//set process window to top
                    SetForegroundWindow(windowHandle);//Set focus on process window
                    // After the dialog is raised, the main application window is activated.
                    InspireController.Instance.View.ActivateTopWindow();//Set focus to INSPIRE
                }
                catch (Exception e)//If no process open
                {
                    // A failure of the fallback is only logged; no message reaches the user.
                    BasicLogManager.GetLogger("").Error("Unable to start RunAs dialog", e);
                }
            }
            
		}

		private static void DisplayHelp(IWin32Window windowRequestingHelp, HelpType helpType)
		{
			DisplayHelp(windowRequestingHelp, helpType, HelpAccessMethod.DirectLink);
		}

		private static void DisplayHelp(IWin32Window windowRequestingHelp, HelpType helpType, HelpAccessMethod accessMethod)
		{
			// Each Retry calls this method again, so the check repeats until the connection is
			// back or the user chooses Cancel.
			if (WebHelper.IsConnectedToInternet)
			{
				DisplayOnlineHelp(helpType, accessMethod);
			}
			else
			{
				// Inform user that help is not available and offer to retry.
				string weaverText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Header_No_Internet_Connection);
				string noInternetMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.Error_No_Internet_Connection);
				string messageBoxResult = SimpleCustomWpfMessageBox.Show(noInternetMessage, weaverText, MessageBoxButtons.RetryCancel, CustomMessageBoxIcon.x32_Error, "", null, false);
				// The dialog returns a string, which is compared with the Retry result. Any other
				// result, including Cancel, ends without showing help.
				if (messageBoxResult.Equals(CustomMessageBoxResult.Retry))
				{
					DisplayHelp(windowRequestingHelp, helpType, accessMethod);
				}
			}
		}

		private static void DisplayOnlineHelp(HelpType helpType, HelpAccessMethod accessMethod)
		{
			// Track usage data.
			TrackData.TrackHelpLaunched();

			// get URL base
			string urlBase = HiaSDKAppSettings.GetAppSettingFromAnywhere("OnlineHelpURLOverride");
			// A missing override setting gives null, so the built-in default URL is used.
			if (urlBase == null)
			{
				urlBase = "http://help.example/help.aspx";
			}

			// determine the source view.
			string viewTypeString = accessMethod != HelpAccessMethod.DirectLink ? ((NavigationController)AppController.Instance).ActiveController.GetViewTypeString() : helpType.ToString();

			// build the URL.
			string url = string.Format(CultureInfo.InvariantCulture,
				"{0}?TargetAudience={1}&Locale={2}&Source={3}&Method={4}&Version={5}",
				urlBase,
				HttpUtility.UrlEncode(Zenrovio.Translation.TranslationManager.TargetAudience),
				HttpUtility.UrlEncode(Zenrovio.Translation.TranslationManager.Locale),
				HttpUtility.UrlEncode(viewTypeString),
				HttpUtility.UrlEncode(accessMethod.ToString()),
				HttpUtility.UrlEncode(new VersionNumberProvider().PFSVersionDisplay));

			// Push a SubTopic entry to clipboard and show the URL if app setting present... this is meant to provide search format string.
			string appSettingDebug = HiaSDKAppSettings.GetAppSettingFromAnywhere("DisplayOnlineURLInMsgBoxBeforeLaunching");
			// Only the text true, in any letter case, turns this on. The SubTopic line copied to
			// the clipboard carries the source view string.
			if (appSettingDebug != null && appSettingDebug.ToLowerInvariant() == "true")
			{
				Clipboard.SetData(DataFormats.Text, "                <SubTopic Source=\"" + viewTypeString + "\" Topic=\"\"/>");
				MessageBox.Show("Help URL:\r\n\r\n" + url);
			}

			// launch.
			WebHelper.LaunchDefaultBrowser(url);
		}
	}
}
