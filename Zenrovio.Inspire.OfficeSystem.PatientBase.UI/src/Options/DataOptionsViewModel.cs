namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
  using System;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Forms;
  using System.Windows.Input;
  using Zenrovio.Framework.Logging;
  using Zenrovio.Inspire.Framework.CustomMessageCore;
  using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
  using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
  using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
  using Zenrovio.PatientBase.Config;
  using Zenrovio.Shared.Controls.WPF;

  /// <summary>
  /// View Model for the options view
  /// </summary>
  public class DataOptionsViewModel : OptionsViewModelBase
  {
    /// <summary>
    /// The sql database manager
    /// </summary>
    private readonly SqlDatabaseManager _sqlDbManager;

    /// <summary>
    /// The data workflow
    /// </summary>
    private ProHearImportDataWorkflow _dataWorkflow;

    /// <summary>
    /// Chooses the welcome text, whether a use needs a restart, and whether switching databases
    /// asks for confirmation first.
    /// </summary>
    private DataOptionsStartupMode _dataOptionsStartupMode;


    /// <summary>
    /// Rebuilt on every read, so each access in the constructor queries the legacy list again.
    /// </summary>
    public ObservableCollection<ILocalDatabaseMetadata> UpgradableDatabases =>
      ChooseLegacyDatabaseViewModel.GetUpgradableDatabaseList();

    /// <summary>
    /// Holds "RebootRequired" or "RebootNotRequired" once a command has run, and stays empty until
    /// then.
    /// </summary>
    public string ViewResult = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataOptionsViewModel"/> class.
    /// </summary>
    public DataOptionsViewModel(DataOptionsStartupMode dataOptionsStartupMode)
    {
      _sqlDbManager = new SqlDatabaseManager();
      _dataOptionsStartupMode = dataOptionsStartupMode;

      // The can-execute delegates read plain bool properties, so a changed flag only takes effect
      // when the command is queried again.
      NewDatabaseCommand = new DelegateCommand(ExecuteNewDatabase, CanExecuteNewDatabaseCommand);
      ImportProHearCommand = new DelegateCommand(ExecuteImportProHear, CanExecuteImportProHearCommand);
      ImportLegacyCommand = new DelegateCommand(ExecuteImportLegacyCommand, CanExecuteImportLegacyCommand);

      // A mode not matched here leaves FirstWelcomeText null.
      if (dataOptionsStartupMode == DataOptionsStartupMode.NoDatabase)
      {
        FirstWelcomeText = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_DatabaseSetupWelcomeDescriptionNoDb);
      }
      else if (dataOptionsStartupMode == DataOptionsStartupMode.UpgradableDatabase)
      {
        FirstWelcomeText = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_DatabaseSetupWelcomeDescriptionLegacy);
      }
      else if (dataOptionsStartupMode == DataOptionsStartupMode.Normal)
      {
        FirstWelcomeText = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_ReconfigureDatabaseSetupWelcomeDescription);
      }

      UseDatabaseCommand = new DelegateCommand(ExecuteUseDatabase, CanExecuteUseDatabaseCommand);

      // One failed or incomplete database is enough to disable create, use and ProHear import
      // until the restart.
      if (Databases.Any(db => (db.DatabaseStatus == DbStatus.Fail || db.DatabaseStatus == DbStatus.Incomplete)))
      {
        AllowDatabaseCreation(false);
      }
      else
      {
        AllowDatabaseCreation(true);
      }


      // Without an earlier SQL instance nothing can be upgraded; when one exists but cannot be
      // connected to, UpgradeCountText and CanExecuteImportLegacy keep their defaults, null and
      // false.
      if (LocalSqlServersMetadata.Instance.FirstNextAvailableEarlierVersionSqlInstance != null)
      {
        if (LocalSqlServersMetadata.Instance.FirstNextAvailableEarlierVersionSqlInstance.CanConnectToThisLocalSqlServer)
        {
          var newCount = UpgradableDatabases.Count;

          // Cloud-enabled databases that already exist by name on the default server are not
          // counted as upgradable; for example, 3 upgradable with one cloud match gives "2 found".
          if (LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase != null)
          {
            foreach (var db in LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDatabases.Values)
            {
              if (db.IsCloudEnabled == true)
              {
                // Every cloud-enabled upgradable entry with the same name is subtracted, so
                // duplicate names can take the count below zero, and only exactly zero hides the
                // text.
                foreach (var upgradeDb in UpgradableDatabases)
                {
                  if (upgradeDb.IsCloudEnabled == true && upgradeDb.DatabaseName == db.DatabaseName)
                  {
                    newCount--;
                  }
                }
              }
            }
          }

          if (newCount == 0)
          {
            UpgradeCountText = "";
            CanExecuteImportLegacy = false;
          }
          else
          {
            UpgradeCountText = newCount + " " +
                               PatientBaseTranslator.GetString("DataTabView_FoundSuffix");
            CanExecuteImportLegacy = true;
          }
        }
      }
      else
      {
        UpgradeCountText = "";
        CanExecuteImportLegacy = false;
      }
    }

    public ObservableCollection<ILocalDatabaseMetadata> Databases =>
      new ObservableCollection<ILocalDatabaseMetadata>(LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDatabases.Values);

    /// <summary>
    /// True whenever any of the three actions is disabled, which AllowDatabaseCreation(false) does
    /// after a failed database or a new database.
    /// </summary>
    public bool DisplayRestartMessage
    {
      get
      {
        return !CanExecuteNewDatabase || !CanExecuteUse || !CanExecuteImportProHear;
      }
    }

    public bool DataStartupMode_Normal => _dataOptionsStartupMode == DataOptionsStartupMode.Normal;

    public string UpgradeCountText { get; private set; }

    /// <summary>
    /// Gets the new database command.
    /// </summary>
    /// <value>
    /// The new database command.
    /// </value>
    public ICommand NewDatabaseCommand { get; private set; }

    /// <summary>
    /// Gets the prohear import command.
    /// </summary>
    /// <value>
    /// The prohear import command.
    /// </value>
    public ICommand ImportProHearCommand { get; private set; }

    /// <summary>
    /// Gets the use database command.
    /// </summary>
    /// <value>
    /// The use database command.
    /// </value>
    public ICommand UseDatabaseCommand { get; private set; }

    /// <summary>
    /// Gets the import legacy command.
    /// </summary>
    /// <value>
    /// The import legacy command.
    /// </value>
    public ICommand ImportLegacyCommand { get; private set; }

    public bool CanExecuteNewDatabase { get; set; }
    public bool CanExecuteImportProHear { get; set; }
    public bool CanExecuteUse { get; set; }

    public bool CanExecuteImportLegacy { get; set; }

    public string FirstWelcomeText { get; set; }

    /// <summary>
    /// Determines whether this instance [can execute use database command] the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    /// <c>true</c> if this instance [can execute use database command] the specified parameter; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteUseDatabaseCommand(object parameter)
    {
      // Gated on CanExecuteNewDatabase rather than CanExecuteUse, but AllowDatabaseCreation sets
      // both flags together.
      return CanExecuteNewDatabase;
    }

    /// <summary>
    /// Determines whether this instance [can execute use database command] the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    /// <c>true</c> if this instance [can execute use database command] the specified parameter; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteImportProHearCommand(object parameter)
    {
      return CanExecuteImportProHear;
    }

    /// <summary>
    /// Determines whether this instance [can execute use database command] the specified parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <returns>
    /// <c>true</c> if this instance [can execute use database command] the specified parameter; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteNewDatabaseCommand(object parameter)
    {
      return CanExecuteNewDatabase;
    }

    private bool CanExecuteImportLegacyCommand(object parameter)
    {
      return CanExecuteImportLegacy;
    }

    /// <summary>
    /// Executes off the new database command.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecuteNewDatabase(object parameter)
    {
      var newDbViewModel = new NewDatabaseViewModel(_sqlDbManager);

      // The dialog is modal, so NewDataBaseCreated is final by the time it returns.
      ShowModalDialog(new NewDatabaseView(), newDbViewModel,
                      PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_NewDatabaseTitle),
                      _dataOptionsStartupMode == DataOptionsStartupMode.Normal,
                      false);
      // Set before OnNewDatabaseOk, because OnNewDatabaseConfirmed reads it to decide whether to
      // show the shutdown message.
      ViewResult = "RebootRequired";
      if (newDbViewModel.NewDataBaseCreated)
      {
        OnNewDatabaseOk();
      }
      else
      {
        ViewResult = "RebootNotRequired";
      }

      RaisePropertyChanged(() => Databases);
    }

    /// <summary>
    /// Executes off the import prohear command.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecuteImportProHear(object parameter)
    {
      // The workflow is reused on later runs, with its ProHear path reset to the default, so its
      // completion callback and state stay with one instance.
      if (_dataWorkflow == null)
      {
        _dataWorkflow = new ProHearImportDataWorkflow(OnExitProHearImportWorkflow, false, PatientBaseRoot.Instance.CurrentPatientBaseUser.Id);
      }
      else
      {
        _dataWorkflow.ResetProHearDatabasePathToDefault();
      }

      try
      {
        _dataWorkflow.ContinueProHearImportDataWorkflow();
      }
      catch (Exception ex)
      {
        // The import is cancelled before the error box so no partial import keeps running while
        // the user reads it.
        _dataWorkflow.CancelImport();
        BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred during ProHear import, exception={0}", ex));
        string title = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.ProHearImport_ImportCompleteCaptionError);
        string messageText = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.ProHearImport_ErrorMessageBody);
        string okText = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Ok);
        SimpleCustomWpfMessageBox.ShowWithCustomButtons(messageText, title, okText, true, CustomMessageBoxIcon.Domain, string.Empty, Dialog);
        OnExitProHearImportWorkflow();
      }

      // Can show the shutdown message twice when the exit callback has already shown it for a
      // completed import.
      if (_dataWorkflow.IsImportComplete)
      {
        ShowShutdownMessage();
      }

      PatientBaseRoot.Instance.DataTrackingManager.TrackProHearImport();
    }


    private void OnExitProHearImportWorkflow()
    {
      CloseOverlay();

      if (_dataWorkflow.IsImportComplete)
      {
        ShowShutdownMessage();
        return;
      }

      //// don't leave the database setup options in an unpredictable state
      AllowDatabaseCreation(true);
    }

    /// <summary>
    /// Executes off the use database command.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void ExecuteUseDatabase(object parameter)
    {
      var dbMetadata = parameter as ILocalDatabaseMetadata;

      if (dbMetadata == null)
      {
        return;
      }

      // Switching databases in Normal or UpgradableDatabase mode asks for confirmation and then a
      // restart.
      if (_dataOptionsStartupMode == DataOptionsStartupMode.Normal ||
          _dataOptionsStartupMode == DataOptionsStartupMode.UpgradableDatabase)
      {
        var message = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_UseDbConfirm);
        message += Environment.NewLine + Environment.NewLine + PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_UseDbConfirm2);

        var yesTitle = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Ok);
        var noText = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.No);
        string result = SimpleCustomWpfMessageBox.ShowWithCustomButtons(message, string.Empty, yesTitle, true, noText, false, CustomMessageBoxIcon.Question, string.Empty, null);
        // Never true in this branch because of the mode check above, so ViewResult is always
        // "RebootRequired" here.
        if (_dataOptionsStartupMode == DataOptionsStartupMode.NoDatabase)
        {
          ViewResult = "RebootNotRequired";
        } //don't need to reboot when first configuring PB
        else
        {
          ViewResult = "RebootRequired";
        } //reboot when reconfiguring from PB

        if (result == yesTitle)
        {
          OnUseDatabaseOk(dbMetadata);
        }
        else if (_dataOptionsStartupMode == DataOptionsStartupMode.UpgradableDatabase && result == noText)
        {
          return;
        }
        else
        {
          //cancel
          CloseOverlay();
          return;
        }
      }
      else
      {
        // With no database set up yet, the choice is applied at once without confirmation.
        OnUseDatabaseOk(dbMetadata);
        CloseOverlay();
      }
    }

    private void ExecuteImportLegacyCommand(object parameter)
    {
      var vm = new ChooseLegacyDatabaseViewModel(false);

      vm.ShowModalDialog(new ChooseLegacyDatabaseView(), vm,
                         PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.DialogueTitle_ImportLegacy), true, false);
      // When no restart is needed, the server list is reloaded so newly imported databases show in
      // Databases.
      if (vm.NeedsRestart)
      {
        ShowShutdownMessage();
      }
      else
      {
        LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
        OnPropertyChanged("Databases");
      }
    }

    /// <summary>
    /// Opens off the use database_ok.
    /// </summary>
    /// <param name="db">The database.</param>
    private void OnUseDatabaseOk(ILocalDatabaseMetadata db)
    {
      if (_dataOptionsStartupMode == DataOptionsStartupMode.NoDatabase)
      {
        // On first setup the config is activated directly and metadata refreshed, so no restart is
        // needed.
        PatientBaseConfig.ActivateDatabase(db.DatabaseName);
        LocalSqlServersMetadata.Instance.RefreshAllServers();
        CloseOverlay();
      }
      else
      {
        // An active install switches through the manager and then restarts.
        _sqlDbManager.UseDatabase(db.DatabaseName);
        PatientBaseRoot.Instance.DataTrackingManager.TrackDatabaseAction("Manually Set Active");
        ShowShutdownMessage();
      }
    }

    /// <summary>
    /// Opens off the new database_ok.
    /// </summary>
    private void OnNewDatabaseOk()
    {
      PatientBaseRoot.Instance.DataTrackingManager.TrackDatabaseAction("New");

      if (_dataOptionsStartupMode == DataOptionsStartupMode.Normal ||
          _dataOptionsStartupMode == DataOptionsStartupMode.UpgradableDatabase)
      {
        // The dialog is closed before the message box so the box does not stay over the overlay.
        Dialog?.Close();
      }

      SimpleCustomWpfMessageBox.Show(
        PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_NewDatabaseInformation),
        PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SetupConfiguration_NewDatabaseTitle),
        MessageBoxButtons.OK, CustomMessageBoxIcon.Information, string.Empty, Dialog, false);

      OnNewDatabaseConfirmed();
    }


    /// <summary>
    /// Opens off the new database confirmed.
    /// </summary>
    private void OnNewDatabaseConfirmed()
    {
      // Once a database is created, the actions stay disabled until the restart, which also turns
      // on DisplayRestartMessage.
      AllowDatabaseCreation(false);
      OnPropertyChanged();

      if (ViewResult == "RebootRequired")
      {
        ShowShutdownMessage();
      }
    }

    /// <summary>
    /// Closes the overlay.
    /// </summary>
    private void CloseOverlay()
    {
      Dialog?.Close();
      OnPropertyChanged();
    }

    /// <summary>
    /// Allow Database Creation.
    /// </summary>
    private void AllowDatabaseCreation(bool allow)
    {
      // The three flags always change together; OnPropertyChanged with no name refreshes bindings
      // but not the commands' CanExecute.
      CanExecuteUse = allow;
      CanExecuteNewDatabase = allow;
      CanExecuteImportProHear = allow;
      OnPropertyChanged();
    }

    public override string DisplayName
    {
      get { return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Database_Title); }
    }

    public override MaintenanceMode Mode => MaintenanceMode.Data;
  }
}
