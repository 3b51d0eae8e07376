/*
 * Extends a voice phrase adjustment with a unique phrase ID and with calls that set, refresh or
 * clear a memory's indicators.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IMemoryVoicePhraseAdjustment : IVoicePhraseAdjustment
    {
        int VoicePhraseUniqueID { get; }
        void SetDefaultIndicatorForMemory(MemoryEnvironment memoryEnvironment);
        void SetDefaultIndicatorForMemoryCurrentEnvironment();
        void RefreshAvailableIndicators();
        void ClearIndicatorBytes();
    }
}
