namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// What the patient database has to do when the program connects to it.
    /// </summary>
    public enum StartupOperation
    {
        Unknown,
        NoAction,
        StartUp,
        UserManagement,
        CreateDatabase,
        CreateNewDatabase,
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
