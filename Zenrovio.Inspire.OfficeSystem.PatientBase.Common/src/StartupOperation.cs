namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// What the patient database has to do when the program connects to it. A first start creates the
    /// database with its first user in the user-management dialog, so CreateDatabase, CreateNewDatabase
    /// and UserManagement are one operation.
    /// </summary>
    public enum StartupOperation
    {
        Unknown,
        NoAction,
        StartUp,
        CreateDatabase,
        CreateNewDatabase = CreateDatabase,
        UserManagement = CreateDatabase,
        CreateReplicatedDatabase,
        Restore,
        OpenRemovableDevice,
        UpgradeRequired,
        UpgradeOfOtherInstanceAvailable,
        LegacyDatabaseUpgradeRequired,
        LatestDatabaseServerNotInstalled,
        DatabaseIsNotAuthorized,
        SqlDefaultInstanceMetadataLoad
    }
}
