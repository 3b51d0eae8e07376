namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// Why the data options (database choice) are shown: from the options dialog, at log-in, or at start
    /// with no database or with a database that can be upgraded.
    /// </summary>
    public enum DataOptionsStartupMode
    {
        Normal,
        Login,
        NoDatabase,
        UpgradableDatabase
    }
}
