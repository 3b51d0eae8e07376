namespace Zenrovio.Hia.Audiology.Instrument.Services
{
    /// <summary>
    /// Name updates start from the master memory, and the peer memory is renamed with it.
    /// </summary>
    public interface IMemoryEnvironmentNamingService
    {
        /// <summary>
        /// This method is called on the master memory to update the name of the memory and its peer both
        /// </summary>
        /// <param name="memory">Master memory object</param>
        void UpdateMemoryName(IMemory memory);
        /// <summary>
        /// This method will get called after advance in memory environment.
        /// This method is mainly responsible for refreshing names of the memories depends on memory environment set on it
        /// </summary>
        void RefreshMemoryNames();
        /// <summary>
        /// To get or set naming service state
        /// </summary>
        bool SuppressMemoryNameRefresh { get; set; }
    }
}
