namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Implemented by a class/interface that needs to save it's internal settings to a file.
    /// </summary>
    public interface IPersistedSettings
    {
        /// <summary>
        /// Path of the file that Save writes to.
        /// </summary>
        string FileName { get; set; }

        void Save();
    }
}
