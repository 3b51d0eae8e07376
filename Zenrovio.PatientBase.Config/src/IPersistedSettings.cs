namespace Zenrovio.PatientBase.Config
{
    /// <summary>
    /// Settings that remember the file they were loaded from, so Save needs no path.
    /// </summary>
    public interface IPersistedSettings
    {
        string FileName { get; set; }

        void Save();

        /// <summary>
        /// Called by PersistedSettingsHelper after a load; true when the loaded settings were
        /// upgraded and must be written back.
        /// </summary>
        bool NeedsResavingAfterLoading();
    }
}
