#region

using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
using Zenrovio.PatientBase.Config;

#endregion

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport
{
    /// <summary>
    /// Prohear Import Class.
    /// </summary>
    public class ProHear32Import : IImport
    {
        #region Constants

        /// <summary>
        /// The doubled braces survive string.Format as single braces around the driver name; {0}
        /// takes the folder holding the DBF files.
        /// </summary>
        private const string BaseConnectionString = "Driver={{Microsoft Visual FoxPro Driver}};SourceType=DBF;SourceDB={0}";

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [import progress].
        /// </summary>
        public event EventHandler<ImportProgressEventArgs> ImportProgress;
        #endregion

        /// <summary>
        /// Stays null until Import runs, so the count, connection-string, commit, cancel and
        /// preview members all require a prior Import call.
        /// </summary>
        private IProHearImport _proHearImporter;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProHear32Import"/> class.
        /// </summary>
        /// <param name="databasePath">The database path.</param>
        /// <param name="userId">The user id.</param>
        public ProHear32Import(string databasePath, Guid userId)
        {
            DatabasePath = databasePath;
            SourceDbConnectionString = string.Format(ProHear32Import.BaseConnectionString, DatabasePath);
            UserId = userId;

        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the database path.
        /// </summary>
        /// <value>The database path.</value>
        public string DatabasePath { get; set; }

        /// <summary>
        /// Gets or sets the source db connection string.
        /// </summary>
        /// <value>The source db connection string.</value>
        public string SourceDbConnectionString { get; set; }

        /// <summary>
        /// Gets the target db connection string.
        /// </summary>
        /// <value>The target db connection string.</value>
        public string TargetDbConnectionString { get { return _proHearImporter.TargetDbConnectionString; } }

        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        /// <value>The user id.</value>
        public Guid UserId { get; set; }
        /// <summary>
        /// Delegated to the chosen importer; reading before Import throws NullReferenceException.
        /// </summary>
        public int ErrorCount { get { return _proHearImporter.ErrorCount; } }
        public int ImportedClientCount { get { return _proHearImporter.ImportedClientCount; } }
        #endregion

        #region Public Methods

        /// <summary>
        /// Only proves an ODBC connection can be opened; any exception is swallowed and reported as
        /// false.
        /// </summary>
        public bool VerifyDatabase()
        {
            using (var conn = new OdbcConnection(SourceDbConnectionString))
            {
                try
                {
                    conn.Open();
                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the cloud importer when the active database has cloud sync enabled, otherwise
        /// the local one, then forwards its progress events as this object's.
        /// </summary>
        public void Import()
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlProHear32Import.Import()");
            try
            {
                //Before starting the PH import , check the selected Server details and use the corrosponding Import class based on the Server.
                if (this.IsActiveDatabaseCloudConnected())
                    _proHearImporter = new ProHearImportCloud();
                else
                    _proHearImporter = new ProHearImportLocal();
               
                _proHearImporter.DatabasePath = DatabasePath;
                // Rebuilt from DatabasePath rather than copied, so a SourceDbConnectionString set
                // directly on this object is not passed on.
                _proHearImporter.SourceDbConnectionString = string.Format(ProHear32Import.BaseConnectionString, DatabasePath);
                _proHearImporter.UserId = UserId;
                _proHearImporter.ImportProgress += (sender, args) => OnImportProgress(args);
                _proHearImporter.Import();
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(string.Format("PB SqlProHear32Import.Import(): Error: {0}", e.Message), e);
                //Incase the Import was failed,then try to find and delete the Empty created SQL DB(Name_PH) 
                LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
                // After a failure, the first database still in Creating status is taken to be the
                // leftover import target and its config entry is removed; the folder name is the
                // last segment of the data folder path.
                var importDatabase = LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDatabases.Values.FirstOrDefault(item => item.DatabaseStatus == DbStatus.Creating);
                if (importDatabase != null)
                {
                    PatientBaseConfig.RemoveDatabaseEntry(importDatabase.DatabaseName, LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDataFolderLocation.Split('\\').Last());
                }
                //throw the exception again so that top level exception handlers can handler it
                throw;
            }
        }

        public void CommitImport()
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlProHear32Import.CommitImport()");

            try
            {
                _proHearImporter.CommitImport();
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(string.Format("PB SqlProHear32Import.CommitImport(): Error: {0}", e.Message), e);
                //throw the exception again so that top level exception handlers can handler it
                throw;
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so cancel never throws to the caller.
        /// </summary>
        public void CancelImport()
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlProHear32Import.CancelImport()");

            try
            {
                _proHearImporter.CancelImport();
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(string.Format("PB SqlProHear32Import.CancelImport(): Error: {0}", e.Message), e);
                //Nothing much we can do at this point
            }
        }

        public ISearchResult GetPreviewData()
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlProHear32Import.GetPreviewData()");

            try
            {
                return _proHearImporter.GetPreviewData();
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(string.Format("PB SqlProHear32Import.GetPreviewData(): Error: {0}", e.Message), e);
                //throw the exception again so that top level exception handlers can handler it
                throw;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ImportProgress" /> event.
        /// </summary>
        /// <param name="e">The <see cref="ImportProgressEventArgs"/> instance containing the event data.</param>
        protected virtual void OnImportProgress(ImportProgressEventArgs e)
        {
            EventHandler<ImportProgressEventArgs> handler = this.ImportProgress;
            if (handler != null) handler(this, e);
        }

        #endregion

        #region private method
        private bool IsActiveDatabaseCloudConnected()
        {
           var activeDB= LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
            // A null IsCloudEnabled counts as not cloud connected.
            return activeDB != null && activeDB.IsCloudEnabled.HasValue ? (bool)activeDB.IsCloudEnabled : false;
        }
        #endregion
    }
}
