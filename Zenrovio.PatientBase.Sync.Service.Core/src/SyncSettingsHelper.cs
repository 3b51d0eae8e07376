namespace Zenrovio.PatientBase.Sync.Service
{
using Zenrovio.PatientBase.Sync.Data;

    public class SyncSettingsHelper
    {
        public static bool CanStartSyncScheduler(string connectionString)
        {
            bool canStartSyncScheduler = false;

            //values from the db: this is the trump card - if the SyncWithCloud is disabled in DB, don't start the sync scheduler.
            object syncWithCloud = ((ILocalSyncDataProvider)new SqlLocalSyncDataProvider(connectionString)).GetDatabaseSetting("SyncWithCloud");
            int syncWithCloudEnabled;
            // Any integer other than zero enables sync; a missing or non-numeric setting leaves it
            // disabled.
            if (syncWithCloud != null && int.TryParse(syncWithCloud.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out syncWithCloudEnabled))
            {
                if (syncWithCloudEnabled != 0)
                    canStartSyncScheduler = true;
            }

            return canStartSyncScheduler;
        }
    }
}
