/*
 * Backs a dialog that lists upgradable legacy databases and lets the user import one. The
 * Databases list is rebuilt from the LocalSqlServersMetadata singleton on every read. The import
 * command opens a nested upgrade dialog and blocks until that dialog closes, then copies the
 * upgraded database name out of it. Callers read SuccessfullyUpgradedDatabaseName and NeedsRestart
 * after this dialog itself has closed. How the nested dialog is hosted, and what happens after a
 * successful upgrade, both depend on whether the view model was created at startup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI;
using Zenrovio.Shared.Controls.WPF;

using InspireStringEnums;

using UITranslator = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  public class ChooseLegacyDatabaseViewModel : PatientBaseViewModelBase
  {
    /// <summary>
    /// Picks the flow after a successful import: at startup the dialog closes straight away,
    /// otherwise the user is asked whether to pin the database.
    /// </summary>
    private bool _launchedAtStartup;

    public ICommand CloseCommand { get; private set; }
    public ICommand ImportDatabaseCommand { get; private set; }
    public string SuccessfullyUpgradedDatabaseName { get; private set; }
    public bool NeedsRestart { get; private set; }

    public ChooseLegacyDatabaseViewModel( bool launchedAtStartup = false )
    {
      this._launchedAtStartup = launchedAtStartup;
      this.CloseCommand = new DelegateCommand( this.ExecuteClose );
      this.ImportDatabaseCommand = new DelegateCommand( this.ExecuteImportDatabase );
    }
    /// <summary>
    /// Each read builds a new collection, so the list shows the metadata as it is when the binding
    /// reads it.
    /// </summary>
    public ObservableCollection<ILocalDatabaseMetadata> Databases
    {
      get
      {
        return ChooseLegacyDatabaseViewModel.GetUpgradableDatabaseList();
      }
    }

    #region Utility
    internal static ObservableCollection<ILocalDatabaseMetadata> GetUpgradableDatabaseList()
    {
      Dictionary<string, ILocalDatabaseMetadata> localDbMetadatas = new Dictionary<string, ILocalDatabaseMetadata>();
      // When no instance has an upgradable database, an empty list is returned.
      if( LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase is null )
      {
        return new ObservableCollection<ILocalDatabaseMetadata>( localDbMetadatas.Values );
      }

      IEnumerable<ILocalDatabaseMetadata> uninstantiatedDbMetadatas = LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase.LocalSqlServerDatabases.Values;
      // remove any duplicates of instantiated dbs - when loading the dbs for the local sql server instances we get both
      // instantiated dbs for the Standard versions (returning true for IsTryableFrom and IsAllowableUpgradePath) and
      // uninstantiated dbs (as the .IsTryableFrom & .IsAllowableUpgradePath always return false) for
      // the Express versions when we are a Standard edition that has an Express edition installed.

      IEnumerable<KeyValuePair<string, ILocalDatabaseMetadata>> instantiatedDbs = LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDatabases.Where( db => db.Value.IsCloudEnabled.GetValueOrDefault( false ) );

      // This is a nullable comparison, so only entries whose IsCloudEnabled is explicitly false
      // match. A null value passes neither this filter nor the cloud-enabled filter below, so such
      // entries are left out.
      IEnumerable<ILocalDatabaseMetadata> nonCloudEnabledDbs = uninstantiatedDbMetadatas.Where( db => db.IsCloudEnabled == false );

      foreach( ILocalDatabaseMetadata database in uninstantiatedDbMetadatas.Where( db => db.IsCloudEnabled.GetValueOrDefault( false ) ) )
      {
        // A cloud-enabled entry is kept only when no cloud-enabled database on the default server
        // has the same WebAdminComputerFriendlyName. The default-server query is lazy, so it runs
        // again for each entry.
        if( instantiatedDbs.Count( db => db.Value.WebAdminComputerFriendlyName == database.WebAdminComputerFriendlyName ) == 0 )
          localDbMetadatas.Add( database.DatabaseName, database );
      }
      // Entries are keyed by DatabaseName, so Add throws if two kept entries share a name.
      foreach( ILocalDatabaseMetadata database in nonCloudEnabledDbs )
      {
        localDbMetadatas.Add( database.DatabaseName, database );
      }

      return new ObservableCollection<ILocalDatabaseMetadata>( localDbMetadatas.Values );
    }
    #endregion // Utility

    #region Command methods
    void ExecuteClose( object parameter )
    {
      this.Dialog.Close();
    }

    void ExecuteImportDatabase( object parameter )
    {
      ILocalDatabaseMetadata db = parameter as ILocalDatabaseMetadata;
      if( db is null )
      {
        return;
      }
      UpgradeLegacyDatabaseViewModel importDbVM = new UpgradeLegacyDatabaseViewModel( db.DatabaseName );
      // This call blocks until the upgrade dialog closes. At startup the flag passed here is
      // false, so the dialog gets its own top-level window instead of the Inspire-managed dialog.
      this.ShowModalDialog( new UpgradeLegacyDatabaseView(), importDbVM, PatientBaseTranslator.GetString( InspirePatientBaseStringKeys.ImportDatabaseTitle ), !this._launchedAtStartup, false );
      // A non-null name means the upgrade succeeded. Otherwise this dialog stays open so the user
      // can choose again.
      if( importDbVM.SuccessfullyUpgradedDatabaseName is null == false )
      {
        this.SuccessfullyUpgradedDatabaseName = importDbVM.SuccessfullyUpgradedDatabaseName;
        if( this._launchedAtStartup )
        {
          this.Dialog.Close();
        }
        else
        {
          // Ask the user if they would like to pin this database.
          if( SimpleCustomWpfMessageBox.Show( PatientBaseTranslator.GetString( InspirePatientBaseStringKeys.QuestionPinDatabase ), "", System.Windows.Forms.MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question, "", this.Dialog ) == UITranslator.GetString( InspireStringKeys.Yes ) )
          {
            // The message box returns the label of the button pressed, so Yes is detected by
            // comparing it with the translated Yes text. The upgraded database is then put into
            // use and a restart is flagged for the caller.
            new SqlDatabaseManager().UseDatabase( importDbVM.SuccessfullyUpgradedDatabaseName );
            PatientBaseRoot.Instance.DataTrackingManager.TrackDatabaseAction( "Upgrade Legacy after Choose" );
            this.NeedsRestart = true;
            this.Dialog.Close();
          }
        }
      }

    }
    #endregion //Command methods
  }
}
