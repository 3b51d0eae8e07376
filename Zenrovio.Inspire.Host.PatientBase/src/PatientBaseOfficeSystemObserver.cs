/*
 * Bridges PatientBase and the Inspire host by showing the host's login, database, patient browser,
 * audiogram editor, setup and message dialogs, and by forwarding cursor, title, navigation, save
 * and shutdown requests to the host controllers. Most calls that touch the host UI are marshalled
 * through the Dispatcher property: when the bootstrapper has a primary dispatcher the work runs
 * synchronously on it with Invoke, otherwise the work runs directly on the calling thread. The
 * message box paths share one pipeline: a ButtonTypes value is turned into either a standard
 * button set or an array of custom buttons, shown, and the returned result string is reduced to a
 * bool that is true only for OK or Yes. Methods that show PatientBase view models use the
 * inherited ShowModalDialog and read their outcome from the view model after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Inspire.GlobalViews.WPF.TopToolbar;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.Main.Dialogs.SaveSession;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.PatientBase;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser;
using Zenrovio.Shared.Controls.WPF;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace Zenrovio.Inspire.Host.PatientBase
{
	/// <summary>
	/// Encapsulates the implementation PatientBase needs to talk to the host. this includes Main
	/// and OfficeSystem.
	/// </summary>
	public class PatientBaseOfficeSystemObserver : PatientBaseViewModelBase, IPatientBaseObserver
	{
		/// <summary>
		/// Session window and UI messages needs to go through the main thread.
		/// </summary>
		private Dispatcher Dispatcher
		{
			// Yields null when the bootstrapper reports no primary dispatcher, which every caller
			// treats as the cue to run its work inline instead of invoking.
			get
			{
				if (InspireBootstrapper.Instance.HasPrimaryDispatcher)
				{
					return InspireBootstrapper.Instance.PrimaryInteropDispatcher;
				}
				else
				{
					return null;
				}
			}
		}


		/// <summary>
		/// This are interface implementations, when the Inspire Host project can add references
		/// to PatientBase.UI.
		/// </summary>
		public ILoginData Login(ILogin patientBaseLogin, OfficeSystem.PatientBase.Common.StartupOperation pbStartupOperation)
		{
			// Close the Inspire splash screen, otherwise the Login dialog is hidden behind it.
			CloseInspireSplashScreen();

			// User management shows the admin dialog, whose nested login view model holds the
			// credentials; every other startup operation falls through to the regular login
			// dialog.
			if (pbStartupOperation == StartupOperation.UserManagement)
			{
				AdminLoginViewModel adminLoginViewModel = new AdminLoginViewModel(patientBaseLogin, pbStartupOperation);
				base.ShowModalDialog(new UserManagementView(), adminLoginViewModel,
					PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserManagementTitle), false, false);
				// Read only after ShowModalDialog returns, so this is whatever the user entered
				// before the dialog closed.
				return adminLoginViewModel.LoginViewModel.LoginData;
			}

			//regular login dialog
			var loginViewModel = new LoginViewModel(patientBaseLogin, pbStartupOperation);
			base.ShowModalDialog(new LoginView(), loginViewModel, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_Login), false, false);
			return loginViewModel.LoginData;
		}

		public bool ShowDisabledDatabaseDialog()
		{
			string ui_Content = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Content_BadDatabase) +
				Environment.NewLine + Environment.NewLine +
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Content_BadDatabase_Confirm);
			string ui_Caption = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Caption_BadDatabase);
			// The button texts double as return values, so the choice is found by comparing the
			// returned string with the translated Yes text.
			var result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(ui_Content, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Caption_BadDatabase),
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Confirm_BadDatabase_Yes), true,
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Confirm_BadDatabase_No),
				false,
				CustomMessageBoxIcon.Warning, "DisabledDatabaseDialog");
			if (result == PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Confirm_BadDatabase_Yes))
			{
				try
				{
					// Removing every database before returning true makes the caller leave the
					// session; an exception thrown here is swallowed and true is still returned.
					SqlDatabaseManager databaseManager = new SqlDatabaseManager();
					databaseManager.RemoveAllDatabases();
				}
				catch (Exception)
				{
				}

				// Force session exit
				return true;
			}
			else
			{
				// Stay in session :)
				return false;
			}
		}

		public void ShowSessionTimeOutMessage()
		{
			ShowUIMessageBox(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Content_SessionTimeOut),
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Caption_SessionTimeOut), ButtonTypes.OK, IconTypes.Warning);
		}

		public void ShowDeactivatedDatabaseMessage()
		{
			ShowUIMessageBox(PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Content_BadDatabase),
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UI_Caption_BadDatabase), ButtonTypes.OK, IconTypes.Warning);
		}

		public void CreatePatientBaseMenu()
		{
			var patientBaseMenuManager = new PatientBaseMenuManager();
			patientBaseMenuManager.CreatePatientBaseMenu();
		}

		public void CheckSyncStatusDisplay()
		{
			SyncStatusViewModel.Instance.CheckSyncStatusDisplay();
		}

		public IPatientBasePatient ShowPatientBrowser(IPatientBaseAPI patientBaseApi)
		{
			// This window gets its owner set here, while the browser itself is shown through the
			// view model's own ShowModalDialog call further down.
			var window = new TopMostDialog();
			window.Icon = IconLoader.IconImageSource;
			window.SetTopmostOnActivated = false;
			window.ShowSystemMenu = false;
			window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			InspireBootstrapper.Instance.SetTopLevelWindowAsOwner(window);

			// The popup's open state is remembered so it can be reopened after the modal browser
			// closes, leaving the user's view as it was.
			var audiogramPopupViewModelWasOpen = PatientBaseClientPopupViewModel.Instance.IsOpen;
			if (audiogramPopupViewModelWasOpen)
			{
				// Close the client popup so modal dialogs can work.
				PatientBaseClientPopupViewModel.Instance.IsOpen = false;
			}

			var patientBrowserViewModel = new PatientBrowserViewModel(patientBaseApi);
			patientBrowserViewModel.ShowModalDialog(new PatientBrowserView(), patientBrowserViewModel,
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_PatientBrowser), false, false);
			if (audiogramPopupViewModelWasOpen)
			{
				PatientBaseClientPopupViewModel.Instance.IsOpen = true;
			}
			// Read after the modal dialog has closed; it holds whatever patient the browser
			// selected, if any.
			return patientBrowserViewModel.SelectedPatient;
		}

		public void LaunchModule(IPatientBaseAPI patientBaseApi, IPatientBaseModule module, IPatientBaseAction action, out Action callback)
		{
			// Used both to build the API session and to pick out existing audiogram actions, so
			// the two must stay the same value.
			const int audiogramViewerModuleId = 611670;
			callback = null;
			// Only modules whose name starts with "zenrovioaud", compared case-insensitively, open
			// the audiogram editor; any other module returns with callback left null.
			if (module.Name.ToLowerInvariant().StartsWith("zenrovioaud"))
			{
				if (PatientBaseAudiogramPopupViewModel.Instance.IsOpen)
				{
					PatientBaseAudiogramPopupViewModel.Instance.IsOpen = false;
				}
				// A separate API instance is built under the audiogram module id so the actions it
				// creates belong to that module, while the token, user and patient are copied from
				// the caller's API.
				var objCurrentSession = new OfficeSystem.PatientBase.PatientBaseAPI(audiogramViewerModuleId, patientBaseApi.SessionToken, null, patientBaseApi.CurrentUser.Id.ToString(), AppDomain.CurrentDomain.BaseDirectory, this);
				objCurrentSession.SetCurrentPatient(patientBaseApi.CurrentPatient);
				// We will want to grab all audiogram data and load in the dialog

				List<IPatientBaseAction> audiograms = objCurrentSession.CurrentPatient.Sessions
					.SelectMany(session => session.Actions, (session, sessionAction) => new { session, sessionAction })
					.Where(e => e.sessionAction.ModuleId == audiogramViewerModuleId)
					.OrderBy(e => e.session.ActionGroup).ThenBy(e => e.sessionAction.LastModifiedDate)
					.Select(e => e.sessionAction)
					.ToList();

				// The date of birth is shown only when its year is after 1900; a default DateTime,
				// year 1, therefore leaves the field as an empty string.
				var patientName = objCurrentSession.CurrentPatient.FirstName + " " + objCurrentSession.CurrentPatient.LastName;

				var patientData = objCurrentSession.GetPatientData(objCurrentSession.CurrentPatient);
				var patientDob = string.Empty;
				if (patientData.BirthDate.Year > 1900)
				{
					patientDob = patientData.BirthDate.ToShortDateString();
				}
				var todayDate = DateTime.Now.ToShortDateString();

				AudiogramEditorViewModel vm = new AudiogramEditorViewModel(patientName, patientDob, todayDate);

				// Actions were sorted by session ActionGroup and then by last modified date, so
				// the last item is the latest audiogram in the highest group; with none found the
				// editor opens empty.
				if (audiograms.Count > 0)
				{
					IPatientBaseAction lastAudiogram = audiograms[audiograms.Count - 1];

					vm.AudiogramDate = lastAudiogram.LastModifiedDate.ToShortDateString();

					vm.SetAudiogramData(lastAudiogram.GetPublicData(), (int)lastAudiogram.DataType.Format);
				}

				AudiogramEditor ae = new AudiogramEditor() { DataContext = vm };
				InspireBootstrapper.Instance.SetTopLevelWindowAsOwner(ae);
				var dialogResult = ae.ShowDialog();
				// A new action is saved only when the editor returns true; Cancel or closing the
				// window returns false or null and nothing is written.
				if (dialogResult.HasValue && dialogResult.Value)
				{
					var dataType = objCurrentSession.CreateDataType(1, 200, 0);
					var newAudiogramAction = objCurrentSession.CreateAction(dataType);
					newAudiogramAction.SetPublicData(vm.GetAudiogramData());
					newAudiogramAction.Save();
				}
				// Printing is handed back as a callback instead of run here, and it is set whether
				// or not the audiogram was saved.
				if (vm.ShouldPrintAfterClose)
				{
					callback = LaunchPrintDialog;
				}
			}
		}

		public void LaunchPrintDialog()
		{
			MenuItem_Zenrovio_Print printAction = new MenuItem_Zenrovio_Print();
			printAction.Action(7);
		}

		public bool ShowUIMessageBox(string message, string caption, ButtonTypes buttons, IconTypes icon)
		{
			// The splash screen is closed first so the message box is not hidden behind it.
			Win32.CloseSplashScreen();

			string result = string.Empty;
			if (Dispatcher != null)
			{
				// Invoke blocks until the box is dismissed, so result is filled in before it is
				// compared below.
				Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
				{
					result = DisplayMessageBox(message, caption, buttons, icon);
				}));
			}
			else
			{
				result = DisplayMessageBox(message, caption, buttons, icon);
			}

			// Only OK or Yes count as confirmation; Cancel, No, or an empty result all yield
			// false.
			if (result.Equals(CustomMessageBoxResult.OK) ||
				result.Equals(CustomMessageBoxResult.Yes))
			{
				return true;
			}

			return false;
		}

		public void ShowIncompatiblePatientBaseMessageBox()
		{
			Win32.CloseSplashScreen();
			string versionFound = PatientBaseLibrary.GetPatientBaseVersion();
			string currentVersion = new VersionNumberProvider().PFSVersionDisplay;

			string content = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.IncompatibleVersionsMessage);
			string caption = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.IncompatiblePatientBaseStartupMessageTitle);

			// The translated content is a format string whose first two placeholders receive the
			// found and the current version.
			string formattedMessage = string.Format(CultureInfo.CurrentCulture, content, versionFound, currentVersion);

			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
				{
					MessageBox.Show(formattedMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
				}));
			}
			else
			{
				MessageBox.Show(formattedMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		public bool ShowPatientBaseUiMessageBox(string messageKey, string captionKey, ButtonTypes buttons, IconTypes icon)
		{
			Win32.CloseSplashScreen();

			// Unlike ShowUIMessageBox, this takes string keys and translates them, inside the
			// dispatcher call when there is one.
			string result = string.Empty;
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new System.Action(delegate
				{
					result = DisplayMessageBox(PatientBaseTranslator.GetString(messageKey),
						PatientBaseTranslator.GetString(captionKey), buttons, icon);
				}));
			}
			else
			{
				result = DisplayMessageBox(PatientBaseTranslator.GetString(messageKey),
						PatientBaseTranslator.GetString(captionKey), buttons, icon);
			}


			if (result.Equals(CustomMessageBoxResult.OK) ||
				result.Equals(CustomMessageBoxResult.Yes))
			{
				return true;
			}

			return false;
		}

		public void SetTitle(string title)
		{
			// The title is always set by the bootstrapper, on the primary dispatcher when one
			// exists.
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() =>
				{
					InspireBootstrapper.Instance.SetTitle(title);
				}));
			}
			else
			{
				InspireBootstrapper.Instance.SetTitle(title);
			}
		}

		public string ChooseInactiveDatabaseDialog(DataOptionsStartupMode presentStrippedDownOptions)
		{
			var dataOptionsViewModel = new DataOptionsViewModel(presentStrippedDownOptions);
			dataOptionsViewModel.ShowModalDialog(new DataOptionsView(), dataOptionsViewModel, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_DataOptions), false, false);
			// ViewResult is read once the modal dialog has closed and is handed straight back to
			// PatientBase.
			return dataOptionsViewModel.ViewResult;
		}

		public string UpgradeLegacyInactiveDatabaseDialog()
		{
			var chooseLegacyDatabaseViewModel = new ChooseLegacyDatabaseViewModel(true);
			chooseLegacyDatabaseViewModel.ShowModalDialog(new ChooseLegacyDatabaseView(), chooseLegacyDatabaseViewModel, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_DataOptions), false, false);
			// A null name means no upgrade succeeded, for example when the user closed the dialog,
			// and null is returned.
			if (chooseLegacyDatabaseViewModel.SuccessfullyUpgradedDatabaseName != null)
			{
				return chooseLegacyDatabaseViewModel.SuccessfullyUpgradedDatabaseName;
			}
			return null;
		}

		public bool ShowLegacyDatabaseUpgradeDialog(string databaseName)
		{

			var upgradeDatabaseViewModel = new UpgradeLegacyDatabaseViewModel(databaseName);
			var upgradeDatabaseView = new UpgradeLegacyDatabaseView();
			ShowModalDialog(upgradeDatabaseView, upgradeDatabaseViewModel, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_DatabaseTransition), false, false);
			// Success is judged solely by the view model having recorded an upgraded database
			// name.
			if (upgradeDatabaseViewModel.SuccessfullyUpgradedDatabaseName != null)
			{
				return true;
			}
			return false;
		}

		public void ShowRestartRequiredPopupMessage()
		{
			// The message is owned by this observer's Dialog, which is then closed so the user is
			// not left at the open login window.
			SimpleCustomWpfMessageBox.Show(
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.CancelingDatabaseUnlockCaption),
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.CancelingDatabaseUnlockContent),
				PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.WindowTitle_Login),
				System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information,
				"PatientBaseShutdownDialog", this.Dialog);
			if (this.Dialog != null)
			{
				this.Dialog.Close();
			}
		}

		/// <summary>
		/// Show the location and language selection at startup.
		/// </summary>
		/// <param name="region">User selected region</param>
		/// <param name="locale">Language</param>
		public void ShowTargetAudienceLocaleDialog(ref String region, ref String country, ref String targetAudience, ref String locale)
		{
			// RequiresForceClose together with the ForceClose callback passed to the view model
			// lets the view model close the window itself once the choice is made.
			var window = new TopMostDialog() { Title = "Inspire Setup", ShowSystemMenu = false, RequiresForceClose = true, Icon = IconLoader.IconImageSource, ShowInTaskbar = true };
			var vm = new TargetAudienceAndLocaleViewModel(window.ForceClose);
			var view = new TargetAudienceAndLocaleView { DataContext = vm };
			window.Content = view;
			window.ShowDialog();
			// The ref parameters are written only after ShowDialog returns, from whatever the view
			// model holds at that moment.
			region = vm.SelectedRegion;
			country = vm.SelectedCountry;
			targetAudience = vm.SelectedTargetAudience.Name;
			locale = vm.SelectedLocale.Name;
		}

		private void CloseInspireSplashScreen()
		{
			Win32.CloseSplashScreen();
		}

		/// <summary>
		/// Cursor changes go to the controller's view on the primary dispatcher, or directly when
		/// there is none.
		/// </summary>
		public void RestoreCursor(CursorType cursorType)
		{
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() =>
				{
					InspireController.Instance.View.RestoreCursor(cursorType);
				}));
			}
			else
			{
				InspireController.Instance.View.RestoreCursor(cursorType);
			}
		}

		public void SetCursor(CursorType cursorType)
		{
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() =>
				{
					InspireController.Instance.View.SetCursor(cursorType);
				}));
			}
			else
			{
				InspireController.Instance.View.SetCursor(cursorType);
			}
		}

		/// <summary>
		/// A CancelException from the user aborting the save prompt is caught only on the
		/// dispatcher path; on the inline path it reaches the caller.
		/// </summary>
		public void NavigateToWelcome(bool displaySavePrompt)
		{
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() =>
				{
					try
					{
						AppController.Instance.NavigateToWelcome(displaySavePrompt);
					}
					catch (CancelException)
					{
						// Do nothing - user aborted navigating back to welcome page
					}
				}));
			}
			else
			{
				AppController.Instance.NavigateToWelcome(displaySavePrompt);
			}
		}

		/// <summary>
		/// Behaves like NavigateToWelcome but targets remote programming, with the same
		/// CancelException handling on the dispatcher path only.
		/// </summary>
		public void NavigateToRemoteProgramming(bool displaySavePrompt)
		{
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() =>
				{
					try
					{
						AppController.Instance.NavigateToTeleHear(displaySavePrompt);
					}
					catch (CancelException)
					{
						// Do nothing - user aborted navigating to remote programming
					}
				}));
			}
			else
			{
				AppController.Instance.NavigateToTeleHear(displaySavePrompt);
			}
		}

		public Boolean IsSessionActive()
		{
			return AppController.Instance.IsSessionActive;
		}

		/// <summary>
		/// The override is a static value on SaveSessionViewModel, so it is set just before the
		/// exit attempt and cleared right after to keep it from affecting later prompts.
		/// </summary>
		public bool ShowSaveDialog(string promptOverride)
		{
			if (!string.IsNullOrEmpty(promptOverride))
			{
				SaveSessionViewModel.ExitingSessionPromptOverride = promptOverride;
			}
			bool saveDialogResult = false;

			if (Dispatcher != null)
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, (System.Action)(() =>
				{
					saveDialogResult = AppController.Instance.AttemptExitSession(true, true);
				}));
			}
			else
			{
				saveDialogResult = AppController.Instance.AttemptExitSession(true, true);
			}

			// Cleared only when this call set it, so an override set elsewhere stays when
			// promptOverride is null or empty.
			if (!string.IsNullOrEmpty(promptOverride))
			{
				SaveSessionViewModel.ExitingSessionPromptOverride = null;
			}
			return saveDialogResult;
		}

		public bool IsDirty()
		{
			return AppController.Instance.IsDirty();
		}

		/// <summary>
		/// The controller is disposed synchronously on the dispatcher thread before that dispatcher
		/// is shut down, since a shut-down dispatcher no longer runs queued work; with no
		/// dispatcher nothing happens.
		/// </summary>
		public void InvokeShutdown()
		{
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(new System.Action(delegate
				{
					InspireController.Instance.Dispose();
				}));
				Dispatcher.InvokeShutdown();
			}
		}

		/// <summary>
		/// PatientBase waits while a modal Session exit dialog is shown. This method will abort if the 
		/// session exit dialog was cancelled by user.
		/// </summary>
		public bool AbortSwitchPatient()
		{
			// Returns true while a modal dialog is open in the host, so PatientBase treats the
			// switch as aborted in that state.
			return AppController.Instance.IsModalDialogOpen;
		}

		/// <summary>
		/// With no primary dispatcher the delegate is not run at all.
		/// </summary>
		public void ExecuteOnUIThread(Delegate method, params object[] args)
		{
			if (Dispatcher != null)
			{
				Dispatcher.Invoke(method, args);
			}
		}

		/// <summary>
		/// The button set from ToMessageBoxButtons arrives as an object, and its runtime type
		/// chooses between the standard message box and a CustomMessageBox built from the custom
		/// buttons.
		/// </summary>
		private string DisplayMessageBox(string message, string caption, ButtonTypes buttons, IconTypes icon)
		{
			string result = string.Empty;
			object messageBoxButtons = ToMessageBoxButtons(buttons);

			if (messageBoxButtons is MessageBoxButtons)
			{
				result = SimpleCustomWpfMessageBox.Show(message, caption, (MessageBoxButtons)messageBoxButtons, ToCustomMessageBoxIcon(icon));
			}
			else if (messageBoxButtons is CustomMessageBoxButton[])
			{
				CustomMessageBox customMessageBox = new CustomMessageBox(message, caption, (CustomMessageBoxButton[])messageBoxButtons, ToCustomMessageBoxIcon(icon));
				result = customMessageBox.Show();
			}

			return result;
		}

		/// <summary>
		/// Any IconTypes value outside the four mapped cases throws ArgumentException.
		/// </summary>
		private CustomMessageBoxIcon ToCustomMessageBoxIcon(IconTypes icon)
		{
			switch (icon)
			{
				case IconTypes.Error:
					return CustomMessageBoxIcon.Error;
				case IconTypes.Info:
					return CustomMessageBoxIcon.Question;
				case IconTypes.Question:
					return CustomMessageBoxIcon.None;
				case IconTypes.Warning:
					return CustomMessageBoxIcon.Warning;
				default:
					throw new ArgumentException("Unexpected icon type");
			}
		}

		/// <summary>
		/// Standard button sets return a MessageBoxButtons value; EmailBlocked returns two custom
		/// buttons whose results are OK and Cancel, so choosing the first still counts as
		/// confirmation.
		/// </summary>
		private object ToMessageBoxButtons(ButtonTypes button)
		{
			switch (button)
			{
				case ButtonTypes.OK:
					return MessageBoxButtons.OK;
				case ButtonTypes.OKCancel:
					return MessageBoxButtons.OKCancel;
				case ButtonTypes.YesNo:
					return MessageBoxButtons.YesNo;
				case ButtonTypes.EmailBlocked:
					return new CustomMessageBoxButton[]
					{
						new CustomMessageBoxButton(UITranslator.GetString(InspireStringEnums.InspireStringKeys.OverrideSendTitle), CustomMessageBoxResult.OK),
						new CustomMessageBoxButton(UITranslator.GetString(InspireStringEnums.InspireStringKeys.SendErrorCancel), CustomMessageBoxResult.Cancel)
					};
				// An unmapped ButtonTypes value throws here, before any message box is shown.
				default:
					throw new ArgumentException("Unexpected button type.");
			}
		}
	}
}
