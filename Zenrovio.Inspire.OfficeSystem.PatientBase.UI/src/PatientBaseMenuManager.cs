using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Export;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Builds the PatientBase top-level menu and hands it to the Inspire main view. Which items
	/// appear depends on the current user role and on whether the active local database is cloud
	/// enabled.
	/// </summary>
	public class PatientBaseMenuManager
	{
		/// <summary>
		/// Method creating PatientBase Menu and placing it in Inspire main menu
		/// </summary>
		public void CreatePatientBaseMenu()
		{
			// The parent item is added to the main menu only at the end, once all of its children
			// are in place.
			MenuItem parentItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sInspireMenuPatientBase));
			parentItem.SubmenuOpened += pbHostItem_SubmenuOpened;

			// A null root instance means no role is known, so the admin-only user maintenance item
			// is left out.
			if (PatientBaseRoot.Instance != null
				&& PatientBaseRoot.Instance.CurrentUserRole == PatientBaseRole.Admin)
			{
				MenuItem userOptionsItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseUserMaintenanceTitle));
				userOptionsItem.Click += userOptions_Click;
				parentItem.Items.Add(userOptionsItem);
			}

			MenuItem syncOptionsItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseSyncMaintenanceTitle));
			syncOptionsItem.Click += syncOptions_Click;
			parentItem.Items.Add(syncOptionsItem);

			MenuItem dataOptionsItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseDataMaintenanceTitle));
			dataOptionsItem.Click += dataOptions_Click;
			parentItem.Items.Add(dataOptionsItem);

			// This separator is always added, even when no export item follows it.
			Separator separator1 = new Separator();
			parentItem.Items.Add(separator1);

			// Export is offered only to the Technician role and brings its own trailing separator.
			if (PatientBaseRoot.Instance != null
				&& PatientBaseRoot.Instance.CurrentUserRole == PatientBaseRole.Technician)
			{
				MenuItem exportMenuItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseMenuItemExport));
				exportMenuItem.Click += ExportItem_Click;
				parentItem.Items.Add(exportMenuItem);

				Separator separatorExport = new Separator();
				parentItem.Items.Add(separatorExport);
			}


			//  add the sync now option to the patient base menu bar, if not using local db
			var localDatabaseMetadata = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
			// IsCloudEnabled is nullable, and null counts as false. In that case there is no Sync
			// Now item and no network subscription.
			if (localDatabaseMetadata != null && localDatabaseMetadata.IsCloudEnabled.HasValue && localDatabaseMetadata.IsCloudEnabled.Value)
			{
				_syncNowItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sInspireMenuPatientBaseSyncNow));
				// Sets only the initial state. Later changes arrive through
				// NetworkAvailabilityChanged.
				_syncNowItem.IsEnabled = NetworkInterface.GetIsNetworkAvailable();
				// NetworkChange is a static event, so it holds a reference to this instance for as
				// long as the subscription exists.
				NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
				_syncNowItem.Click += syncNow_Click;
				parentItem.Items.Add(_syncNowItem);
			}

			MenuItem changePasswordItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseChangePasswordTitle));
			changePasswordItem.Click += changePassword_Click;
			parentItem.Items.Add(changePasswordItem);

			MenuItem webAdminItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sWebAdmin));
			webAdminItem.Click += webAdminItem_Click;
			parentItem.Items.Add(webAdminItem);

			MenuItem helpItem = CreateMenuItem(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sHelpMenuItem));
			helpItem.Click += helpItem_Click;
			parentItem.Items.Add(helpItem);

			InspireController.Instance.View.AddMenuItem(parentItem);
		}

		/// <summary>
		/// Method for handling the export menu item click
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void ExportItem_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				SaveFileDialog dlg = new SaveFileDialog();
				// Personal resolves to the user's Documents folder.
				dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				dlg.DefaultExt = ".xlsx";
				dlg.FileName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseExportSpreadSheetTitle);
				// Builds a filter of the form "description (*.xlsx)|*.xlsx". Invariant culture
				// keeps the pattern independent of the current locale.
				dlg.Filter = String.Format(CultureInfo.InvariantCulture, "{0} (*.xlsx)|*.xlsx", PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseExportSpreadSheetFileType));

				bool? result = dlg.ShowDialog();

				// ShowDialog returns false or null on cancel, and only an explicit true writes a
				// file.
				if (result == true)
				{
					Mouse.OverrideCursor = null;

					// The whole export is built in memory before the target file is opened. A
					// failure while exporting therefore leaves any existing file untouched.
					using (MemoryStream memStream = ExportLauncher.ExportClientsToStream())
					{
						// FileMode.Create truncates an existing file, so the save dialog is the
						// only point where overwriting is confirmed.
						using (FileStream fileStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write))
						{
							memStream.WriteTo(fileStream);
						}
					}

					//  show confirmation
					SimpleCustomWpfMessageBox.Show(   PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseExportSpreadSheetSuccess),
													  PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseMenuItemExport));
				}
			}
			catch (Exception ex)
			{
				// Only the exception message is logged, at Debug level. The stack trace is not
				// kept.
				BasicLogManager.GetLogger(typeof(PatientBaseMenuManager)).Debug(String.Format("PB PatientBaseMenuManager.ExportItem_Click() - Error message = {0}", ex.Message));

				//  according to product management the current situation is an error scenario, even though there should not really ever be an error condition
				SimpleCustomWpfMessageBox.Show(   PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseExportSpreadSheetError),
												  PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseError),
												  System.Windows.Forms.MessageBoxButtons.OK,
												  CustomMessageBoxIcon.Warning);
			}
			finally
			{
				// Clears the override cursor on every path, including failures.
				Mouse.OverrideCursor = null;
			}
		}

		#region Private Member

		/// <summary>
		/// A menu item to be created in the main patientbase menu
		/// <list type="number">
		/// <item>Initializes a new instance of MenuItem.</item>
		/// <item>Sets the text label property.</item>
		/// </list>
		/// </summary>
		private MenuItem CreateMenuItem(String text)
		{
			MenuItem item = new MenuItem { Header = text };
			return item;
		}

		/// <summary>
		/// A private method for the PatientBase SubmenuOpened event.
		/// </summary>
		private void pbHostItem_SubmenuOpened(object sender, RoutedEventArgs e)
		{

		}


		/// <summary>
		/// Method for handling the change password link
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void changePassword_Click(object sender, RoutedEventArgs e)
		{
			OpenChangePasswordWindow();
		}

		/// <summary>
		/// Method for handling the help link
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void helpItem_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// A missing or empty setting makes this item do nothing.
				string helpLocation = ConfigurationManager.AppSettings["PatientBaseHelp"];
				if (!string.IsNullOrEmpty(helpLocation))
				{
					// Any exception from starting the process is swallowed below, so a bad setting
					// fails silently.
					Process.Start(new ProcessStartInfo(helpLocation));
				}
			}
			catch (Exception)
			{
				//  do nothing - if it could not be loaded it could not be tested in the automated build, silentl failing, obviously it should not happen outside of development anyway.
			}
		}

		/// <summary>
		/// Method for handling the patient base web admin option link
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void webAdminItem_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Same pattern as the help item, reading the PatientBaseWebsite setting instead.
				string webAdminLocation = ConfigurationManager.AppSettings["PatientBaseWebsite"];
				if (!string.IsNullOrEmpty(webAdminLocation))
				{
					Process.Start(new ProcessStartInfo(webAdminLocation));
				}
			}
			catch (Exception)
			{
				// do nothing - if it could not be loaded it could not be tested in the automated build, silentl failing, obviously it should not happen outside of development anyway.
			}
		}

		/// <summary>
		/// Method for handling the patientbase options link
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void userOptions_Click(object sender, RoutedEventArgs e)
		{
			OpenMaintenanceWindow(MaintenanceMode.Users);
		}

		/// <summary>
		/// Method for handling the patientbase sync options link
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void syncOptions_Click(object sender, RoutedEventArgs e)
		{
			OpenMaintenanceWindow(MaintenanceMode.Sync);
		}

		/// <summary>
		/// Method for handling the patientbase data options link
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void dataOptions_Click(object sender, RoutedEventArgs e)
		{
			OpenMaintenanceWindow(MaintenanceMode.Data);
		}

		/// <summary>
		/// Method for handling the link to sync the local db with the shared db
		/// </summary>
		/// <param name="sender">A reference to the UI object</param>
		/// <param name="e">An object containing information about an event</param>
		private void syncNow_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new TopMostDialog();
			dialog.Icon = IconLoader.IconImageSource;
			dialog.SetTopmostOnActivated = false;
			dialog.ShowSystemMenu = false;

			Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.SetTopLevelWindowAsOwner(dialog);

			// Constructing the view model starts the sync. The modal dialog closes when a new sync
			// result appears or when the user aborts.
			var optionsWindowViewModel = new SyncingDataViewModel();
			optionsWindowViewModel.ShowModalDialog(new SyncingDataView(), optionsWindowViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseSyncingDataTitle), true, false);
		}

		/// <summary>
		/// Method for osthing the patientbase maintenance option link
		/// </summary>
		/// <param name="mode">An enum indicating the maintentance mode user has selected</param>
		private void OpenMaintenanceWindow(MaintenanceMode mode)
		{
			var optionsWindowViewModel = new OptionsContainerViewModel(mode);
			optionsWindowViewModel.ShowModalDialog(new OptionsContainerView(), optionsWindowViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseMenuTitle), true, false);
		}

		/// <summary>
		/// Method for posthing the patientbase change password link
		/// </summary>
		private void OpenChangePasswordWindow()
		{
			ChangePasswordOverlayViewModel changePasswordViewModel = new ChangePasswordOverlayViewModel();
			// Requires a signed-in user. The username is fixed and read-only, so users can change
			// only their own password.
			changePasswordViewModel.Username = PatientBaseRoot.Instance.CurrentPatientBaseUser.Username;
			changePasswordViewModel.IsUsernameReadOnly = true;
			changePasswordViewModel.ShowModalDialog(new ChangePasswordOverlayView(), changePasswordViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sPatientBaseChangePasswordTitle), true, false);
		}

		/// <summary>
		/// Event handler for when the network availability changes
		/// </summary>
		/// <param name="sender">A reference to the object raising the event.</param>
		/// <param name="e">An object containing information about an event.</param>
		private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			// The item exists only when the active database is cloud enabled.
			if (_syncNowItem != null)
			{
				// NetworkChange raises this event on a background thread. WPF elements may only be
				// touched on their owning thread, so the update is marshalled to the item's
				// dispatcher.
				_syncNowItem.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
						new Action(() =>
						{
							UpdateNetworkStatus(e.IsAvailable);
						}));
			}
		}

		/// <summary>
		/// Private method used to update the network status
		/// </summary>
		/// <param name="isAvailable">A boolean indicating whether or not a network connection is available</param>
		private void UpdateNetworkStatus(bool isAvailable)
		{
            _syncNowItem.IsEnabled = isAvailable;
		}
        private MenuItem _syncNowItem;

		#endregion
	}
}
