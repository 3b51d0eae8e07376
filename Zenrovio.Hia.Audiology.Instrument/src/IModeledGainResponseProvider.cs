using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides the modeled gain responses of the memories.
    /// </summary>
    public interface IModeledGainResponseProvider
    {
        /// <summary>
        /// Gets the modeled 2cc response of a memory at the given input level.
        /// </summary>
        Curve GetModeled2ccResponse(int memoryIndex, int inputLevel);

        /// <summary>
        /// Resets the modeled data of a memory.
        /// </summary>
        void ResetModeledData(int memoryIndex);
    }
}
