/*
 * Command contract for moving a memory to a new environment, taking the source memory index and
 * flags for target match, binaural and auto gain handling, and reporting whether target match
 * applies.
 */
namespace Zenrovio.Hia.Audiology.Instrument.InstrumentCommands
{
    /// <summary>
    /// Command to execute when changing Memory environment
    /// </summary>
    public interface IMemorySetEnvironmentCommand : IInstrumentCommand
    {
        void Execute(MemoryBase memoryBase, MemoryBaseEnvironmentSettingsHelper environmentSettings, MemoryEnvironment nextMemoryEnvironment, int sourceMemoryIndex, bool targetMatchInProgress, bool isBinauralOperation, bool applyAutoGainAdjust);

        bool IsTargetMatchedOnExecute(MemoryEnvironment targetMemoryEnvironment, IAudiologyInstrument instrument);
    }
}
