/*
 * Read-only per-tone values that GetSSIDataStream packs into each tone's 9-byte data row.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    public interface IDigitalFreqLevelData
    {
        int Alpha { get; }
        int State1 { get; }
        int Amplitude { get; }
        byte RewindFlag { get; }
    }
}
