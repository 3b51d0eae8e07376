using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using Microsoft.Win32;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// A class for the ProHear import dialog boxes and workflow.
	/// </summary>
	public class ProHearImportDataWorkflow
	{
		#region Private Constants

		public const string DataFileFilter = " (*.dbc)|*.dbc";
		public const string DefaultFileExt = "dbc";
		/// <summary>
		/// This file must exist inside ProHearDbPath for the path to count as valid.
		/// </summary>
		public const string DataFileName = "starbase.dbc";

		private const string RegistryProhear32Bit = @"Software\Zenrovio Laboratories\ProHear\DBC Locations - Local";
		/// <summary>
		/// On 64-bit Windows, keys written by 32-bit programs under HKLM\Software live beneath
		/// Wow6432Node. This path reads them there.
		/// </summary>
		private const string RegistryProhear64Bit = @"Software\Wow6432Node\Zenrovio Laboratories\ProHear\DBC Locations - Local";
		private const string RegistryProhearDbLocationKey = "STARBASE";

		#endregion

		#region Attributes & Properties

		/// <summary>
		/// Method setting data file name state
		/// </summary>
		/// <param name="exitWorkflow">The method to call when closing out the workflow and import has not completed already</param>
		/// <param name="isInitialWorkflow">A flag indicating whether this is the initial prompt, which has a different title and two options</param>
		/// <param name="currentUserId">The global unique identifier for the current user</param>
		public ProHearImportDataWorkflow(Action exitWorkflow, bool isInitialWorkflow, Guid currentUserId)
		{
			this._exitWorkflow = exitWorkflow;
			this._isInitialWorkflow = isInitialWorkflow;
			this._currentUserId = currentUserId;

			// Starts from the path stored in the registry, or empty if none is found.
			ResetProHearDatabasePathToDefault();
			this.IsImportComplete = false;
		}

		/// <summary>
		/// Gets a boolean value indicating whether or not the import has already been completed.
		/// </summary>
		/// <value>A boolean indicating if the import has already been completed.</value>
		public bool IsImportComplete { get; private set; }

		/// <summary>
		/// Gets or sets the ProHear patient data (.dbc) location
		/// </summary>
		/// <value>A string containing the directory location of the ProHear patient data (.dbc) file.</value>
        public string ProHearDbPath { get; set; }

		/// <summary>
		/// Gets a boolean indicating if import is available
		/// </summary>
		/// <value>A boolean indicating if import is available.</value>
		public bool IsImportAvailable
		{
			get
			{
				// This is the negation of IsProHearDataPathInvalid, and the two checks must stay
				// in step.
				return !(String.IsNullOrEmpty(ProHearDbPath) || !File.Exists(ProHearDbPath + @"\" + DataFileName));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Method resetting the pro hear database path
		/// </summary>
		public void ResetProHearDatabasePathToDefault()
		{
            // Cleared first, so a missing key or value leaves the path empty rather than keeping
            // an earlier value.
            ProHearDbPath = String.Empty;

			RegistryKey proHearRegistryEntry;

			// The registry path is chosen by operating system bitness, not by process bitness.
			if (Environment.Is64BitOperatingSystem)
			{
				proHearRegistryEntry = Registry.LocalMachine.OpenSubKey(RegistryProhear64Bit);
				GetPathFromRegistryEntry(proHearRegistryEntry);
			}
			else
			{
				RegistryKey proHear32RegistryEntry = Registry.LocalMachine.OpenSubKey(RegistryProhear32Bit);
				GetPathFromRegistryEntry(proHear32RegistryEntry);
			}
		}

		/// <summary>
		/// Method to retrieve pro hear database path
		/// </summary>
		/// <param name="proHearRegistryEntry">A reference to the ProHear patient data (.dbc) location</param>
		private void GetPathFromRegistryEntry(RegistryKey proHearRegistryEntry)
		{
			if (proHearRegistryEntry != null)
			{
				object found = proHearRegistryEntry.GetValue(RegistryProhearDbLocationKey);
				// Only a value that is present replaces the path. It is used as-is via ToString.
				if (found != null)
				{
					ProHearDbPath = found.ToString();
				}
			}
		}

		/// <summary>
		/// Method Continuing pro hear import data workflow
		/// </summary>
		public void ContinueProHearImportDataWorkflow()
		{
			// An invalid path shows the CannotLocate state whether or not this is the initial
			// workflow.
			if (IsProHearDataPathInvalid())
			{
				DisplayProHearImportDataView(ProHearImportState.CannotLocate);
			}
			else
			{
				DisplayProHearImportDataView(_isInitialWorkflow ? ProHearImportState.Initial : ProHearImportState.Normal);
			}
		}

		/// <summary>
		/// Method determining if pro hear database is found and is the right file
		/// </summary>
        public bool IsProHearDataPathInvalid()
		{
            return String.IsNullOrEmpty(ProHearDbPath) || !File.Exists(ProHearDbPath + @"\" + DataFileName);
		}

		/// <summary>
		/// Method cancelling import
		/// </summary>
		public void CancelImport()
		{
			// There is nothing to cancel until InitiateImportData has created an importer.
			if (_importer != null)
			{
				try
				{
					_importer.CancelImport();
				}
				catch (Exception ex)
				{
					// Cancel failures are logged and not rethrown.
					BasicLogManager.GetLogger(GetType()).Warn(String.Format(CultureInfo.InvariantCulture, "PatientBase -  error cancel ProHear import, exception={0}", ex));
				}
			}
		}

		/// <summary>
		/// Method Displaying pro hear import data view
		/// </summary>
		/// <param name="currentState">An enum indicating the current state in the ProHearImportData window workflow</param>
		private void DisplayProHearImportDataView(ProHearImportState currentState)
		{
			var dataView = new ProHearImportDataViewModel(this, currentState);
			dataView.ShowModalDialog(new ProHearImportDataView(), dataView, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sImportPatientDataTitle),
				!_isInitialWorkflow, false);
		}

		/// <summary>
		/// Method Initiating data import
		/// </summary>
		public void InitiateImportData()
		{
            // These tracking flags are set before the database is verified, so they record the
            // attempt even when verification fails.
            PatientBaseRoot.Instance.DataTrackingManager.ImportingProHear = true;
			if (_isInitialWorkflow)
			{
                PatientBaseRoot.Instance.DataTrackingManager.ImportPromptConfirmation = true;
                PatientBaseRoot.Instance.DataTrackingManager.ImportedFromMenu = false;
			}
			else
			{
                PatientBaseRoot.Instance.DataTrackingManager.ImportedFromMenu = true;
			}

			// Each call creates a new importer, and CancelImport then targets this latest one.
			_importer = new ProHear32Import(ProHearDbPath, _currentUserId);

            // On a failed verification, the error dialog is shown and the workflow is exited,
            // marking the import finished. No progress dialog appears.
            if ( !_importer.VerifyDatabase() )
			{
                ProHearImportOpenErrorViewModel openErrorViewModel = new ProHearImportOpenErrorViewModel();
                openErrorViewModel.ShowModalDialog(new ProHearImportOpenErrorView(), openErrorViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sImportPatientDataError), !_isInitialWorkflow, false);
                ExitProHearImportDataFlow();
                return;
			}

			var progressView = new ProHearImportProgressViewModel(_importer, _exitWorkflow, ProHearDbPath, _isInitialWorkflow);
			progressView.ShowModalDialog(new ProHearImportProgressView(), progressView, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.sImportPatientDataProcessingTitle),
				!_isInitialWorkflow, false);

            // Read after the modal progress dialog has closed.
            IsImportComplete = progressView.IsImportComplete;
		}

		/// <summary>
		/// A method to determine if the db has been imported already
		/// </summary>
		/// <returns>true if this database has already been imported</returns>
		public bool IsCurrentDbAlreadyImported()
		{
			try
			{
			    var dbMetadata = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
                // Checks for a marker file named after the active database. For example, database
                // "PB01" gives "<ProHearDbPath>\PB01.txt". Null metadata throws into the catch,
                // which returns false.
                return Directory.Exists(ProHearDbPath) && File.Exists(ProHearDbPath + "\\" + dbMetadata.DatabaseName + ".txt");
			}
			catch (Exception ex)
			{
				BasicLogManager.GetLogger(GetType()).Warn(String.Format(CultureInfo.InvariantCulture, "PatientBase -  error checking if ProHear database is imported already, exception={0}", ex));
				return false;
			}
		}

		/// <summary>
		/// Method cancelling and exiting pro hear import data flow
		/// </summary>
		private void CancelAndExitProHearImportDataFlow()
		{
			CancelImport();
			_exitWorkflow();
		}

		/// <summary>
		/// Method exiting pro hear import data flow
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="This method makes things happen beyond just being a property.")]
		public void ExitProHearImportDataFlow()
		{
			// The finished flag is set before the callback runs, so the callback already sees it.
			PatientBaseRoot.Instance.DataTrackingManager.ImportFinished = true;
			_exitWorkflow();
		}

		#endregion

		#region Attributes

		/// <summary>
		/// The method to call when closing out the workflow and import has not completed already.
		/// </summary>
		private readonly Action _exitWorkflow;

		/// <summary>
		/// Flag indicating whether this is the initial prompt, which has a different title and two options.
		/// </summary>
		private readonly bool _isInitialWorkflow;

		/// <summary>
		/// A ProHear import object.
		/// </summary>
		private ProHear32Import _importer;

		/// <summary>
		/// The GUID for the current user.
		/// </summary>
		readonly Guid _currentUserId;

		#endregion
	}
}
