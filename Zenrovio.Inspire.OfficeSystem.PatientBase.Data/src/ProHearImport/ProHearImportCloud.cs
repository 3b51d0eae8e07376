/*
 * Imports a ProHear database directly into the active SQL database, using a backup for protection
 * instead of a separate copy. Import pauses the sync service, backs up the active database, then
 * runs the shared RunImport against it. CommitImport keeps the result, while CancelImport drops
 * the database and restores the backup. Both finish by restoring the sync interval, and the backup
 * file name is the state that links Import to whichever call follows.
 */
using System;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport
{
    /// <summary>
    /// Hosted PH import class.
    /// </summary>
    public class ProHearImportCloud : ProHearImporterBase
    {
        #region Private Fields
        private IPatientBaseSqlServer _activeDatabaseInstance = new PatientBaseSqlServer();
        private string _backupFileName;
        /// <summary>
        /// -1 means no interval was saved, so RestoreSyncService does nothing; SuspendSyncService
        /// stores the real interval here when it pauses sync.
        /// </summary>
        private int _currentSyncInterval = -1;
        #endregion

        #region Public Methods
        public override void Import()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(
                string.Format
                (
                "PB ProHearImportCloud.Import(): DatabasePath = {0}, SourceDbConnectionString = {1}, UserId = {2}",
                DatabasePath, SourceDbConnectionString, UserId
                )
            );

            // With no active database there is nothing to back up or import into, so Import
            // returns without doing anything.
            if (ActiveDatabase != null)
            {
                // Cleared first so the catch block can tell whether this run made a backup; a name
                // left from an earlier run would wrongly send it down the restore path.
                _backupFileName = null;
                try
                {
                // Paused before the backup so that any later failure has a saved interval for
                // RestoreSyncService to put back.
                SuspendSyncService();

                // Backup active database
                _backupFileName = _activeDatabaseInstance.DoBackup(ActiveDatabase.DatabaseName);
                // Points the import at the live active database itself, through the sync account.
                TargetDbConnectionString = LocalSyncUserConnectionString;

                RunImport();
                }
                catch
                {
                    // Rollback is only possible once a backup exists, and CancelImport then also
                    // restores sync; otherwise only the sync interval is put back.
                    if (_backupFileName != null)
                    {
                        CancelImport();
                    }
                    else
                    {
                        RestoreSyncService();
                    }
                    throw;
                }
            }
        }

        public override void CommitImport()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(string.Format("PB ProHearImportCloud.CommitImport()"));

            // The imported data stays in place; only the sync interval and the backup file are
            // cleaned up.
            RestoreSyncService();

            PatientBaseSqlServer.DeleteBackupFile(_backupFileName);
        }

        public override void CancelImport()
        {
            BasicLogManager.GetLogger(typeof(ProHearImporterBase)).Debug(string.Format("PB ProHearImportCloud.CancelImport()"));

            
            try
            {
                base.CancelImport();
                // The database is dropped before the backup is restored under the same name, and
                // the backup file is deleted only after the restore returns.
                _activeDatabaseInstance.DropDatabase(ActiveDatabase.DatabaseName);
                _activeDatabaseInstance.DoRestore(_backupFileName, ActiveDatabase.DatabaseName); 
                PatientBaseSqlServer.DeleteBackupFile(_backupFileName);
            }
            finally
            {
                // Runs even if the drop or restore throws, so sync is not left paused at interval
                // 0.
                RestoreSyncService();
            }         
        }
        #endregion

        #region Private Properties
        private string LocalSyncUserConnectionString
        {
            get
            {
                // Despite its name, this variable holds the decrypted sync account password; the
                // key comes from the assembly resources.
                var encryptedPassword = SecurityUtil.DecryptFromBase64String(PatientBaseConfig.SyncAccountPassword, Convert.FromBase64String(Properties.Resources.EncryptionKey));
                return string.Format("Server={0};Database={1};User ID={2};Password={3}", PatientBaseConfig.SqlServerInstanceName, PatientBaseConfig.ActiveDatabaseName, PatientBaseConfig.SyncAccountUsername, encryptedPassword);
            }
        }

        private ILocalDatabaseMetadata ActiveDatabase
        {
            get
            {
              return  LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
            }
        }
        #endregion

        #region Private Methods
        private void SuspendSyncService()
        {
            // Example: an interval of 15 is saved and replaced by 0, then the service is told to
            // reload its settings; an interval of 0 or less leaves everything unchanged.
            if (PatientBaseConfig.SyncInterval > 0)
            {
                _currentSyncInterval = PatientBaseConfig.SyncInterval;
                PatientBaseConfig.SyncInterval = 0;
                var proxy = new Zenrovio.PatientBase.Sync.Service.Proxy.SyncServiceClient();
                proxy.ResetSyncSettings();
            }
        }

        private void RestoreSyncService()
        {
            // The saved value is not reset to -1, so a second call re-applies the same interval.
            if (_currentSyncInterval > -1)
            {
                PatientBaseConfig.SyncInterval = _currentSyncInterval;
                var proxy = new Zenrovio.PatientBase.Sync.Service.Proxy.SyncServiceClient();
                proxy.ResetSyncSettings();
            }
        }


        #endregion
    }
}
