namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Dual Compression availability is answered per memory, so callers must ask for each memory
    /// index they touch.
    /// </summary>
    public interface IDualCompressionStateProvider : IAudiologyProvider
    {
        /// <summary>
        /// Returns true if Dual Compression is available for the passed in memory
        /// </summary>
        /// <param name="memoryIndex"></param>
        /// <returns></returns>
        bool IsDualCompressionAvailable(int memoryIndex);
    }
}
