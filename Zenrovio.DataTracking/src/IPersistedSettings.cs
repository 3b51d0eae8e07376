namespace Zenrovio.DataTracking
{
    /// <summary>
    /// Interface wrapper around any persisted settings
    /// </summary>
    public interface IPersistedSettings
    {
        /// <summary>
        /// Name of the file The name of the file the Settings will use to save
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Methods to save the settings
        /// </summary>
        void Save();
    }
}
