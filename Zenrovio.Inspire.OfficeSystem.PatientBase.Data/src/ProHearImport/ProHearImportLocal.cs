/*
 * Imports a ProHear database into a new temporary SQL database, so the active one stays untouched
 * until the user commits. Import creates and prepares the temp database, first copies the active
 * database into it, then runs the shared ProHear import on top. CommitImport makes the temp
 * database active and CancelImport drops it. A reset event signalled at the end of Import makes
 * CancelImport wait until both passes have stopped.
 */
using System.Diagnostics;
using System;
using System.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport
{
    /// <summary>
    /// Local PH import class.
    /// </summary>
    public class ProHearImportLocal : ProHearImporterBase
    {
        #region Private Fields
        private IPatientBaseSqlServer _tempDb;
        private IPbDataProvider _pbProvider;
        /// <summary>
        /// Left unsignalled while Import runs; CancelImport blocks on it.
        /// </summary>
        private ManualResetEvent _cancelImportResetEvent;
        #endregion

        #region Public Methods
        public override void Import()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(
                string.Format(
                "PB ProHearImportLocal.Import(): DatabasePath = {0}, SourceDbConnectionString = {1}, UserId = {2}",
                DatabasePath, SourceDbConnectionString, UserId)
            );

            _cancelImportResetEvent = new ManualResetEvent(false);
            // For an active database named Clinic the candidate is Clinic_PH, which
            // GetAvailableDatabaseName turns into the name actually used.
            string tempDbName = DataUtilities.GetAvailableDatabaseName(PatientBaseConfig.ActiveDatabaseName + "_PH");

            SqlPatientBaseDataProvider activeDbDataProvider = new SqlPatientBaseDataProvider();
            // Registered before the database is created; CancelImport removes it again through
            // RemoveCreateStatusDatabaseEntry.
            PatientBaseConfig.AddDatabaseEntry(tempDbName);
            
            // Create the temp database
            _tempDb = new PatientBaseSqlServer(tempDbName);
            _tempDb.CreateDatabase(tempDbName);

            // Passes the active database's company id and encryption key, read through a default
            // SqlPatientBaseDataProvider.
            _tempDb.PrepareForImport(activeDbDataProvider.CompanyId, activeDbDataProvider.EncryptionKey); ;
            TargetDbConnectionString = string.Format("Server={0};Database={1};User ID={2};Password={3}", PatientBaseConfig.SqlServerInstanceName, tempDbName, PatientBaseConfig.SyncAccountUsername, SyncAccountPassword);

            // Synchronize active database with temp database
            _pbProvider = new PbDataProvider();
            // The first pass reads from the active database through the sync account and writes
            // into the temp database.
            _pbProvider.ConnectionString = LocalSyncUserConnectionString;
            _pbProvider.ImportProgress += (sender, args) => OnImportProgress(args);
            try
            {
            IImportEngine _phImport = ImportEngine.Create(_pbProvider, TargetDbConnectionString);
            _phImport.ImportProgress += (sender, args) => OnImportProgress(args);
            // This copy pass runs with Guid.Empty, while the ProHear pass in RunImport uses
            // UserId.
            _phImport.RunImport(Guid.Empty);

            // Import ProHear database into temp database
            RunImport();
            }
            finally
            {
            // Signalled even if either pass throws, so a later cancel does not wait indefinitely.
            _cancelImportResetEvent.Set();
            }

        }

        public override void CommitImport()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(string.Format("PB ProHearImportLocal.CommitImport()"));

            // The temp database becomes the active one; the previously active database is not
            // dropped here.
            PatientBaseConfig.ActivateDatabase(_tempDb.DbName);
            LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
        }

        public override void CancelImport()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(string.Format("PB ProHearImportLocal.CancelImport()"));

            base.CancelImport();
            // base.CancelImport first asks the engine to stop; the wait then keeps the drop from
            // running while Import is still writing.
            _cancelImportResetEvent.WaitOne();
            _tempDb.DropDatabase(_tempDb.DbName);
            PatientBaseConfig.RemoveCreateStatusDatabaseEntry();
        }
        #endregion

        #region Private Properties
        private string LocalSyncUserConnectionString
        {
            get
            {
                return string.Format("Server={0};Database={1};User ID={2};Password={3}", PatientBaseConfig.SqlServerInstanceName, PatientBaseConfig.ActiveDatabaseName, PatientBaseConfig.SyncAccountUsername, SyncAccountPassword);
            }
        }

        private string SyncAccountPassword
        {
            get
            {
                // Decrypts the stored sync account password with the key from the assembly
                // resources, and does so again on every read.
                var password = SecurityUtil.DecryptFromBase64String(PatientBaseConfig.SyncAccountPassword, Convert.FromBase64String(Properties.Resources.EncryptionKey));
                return password;
            }
        }
        #endregion
    }
}
