using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra3
{
    /// <summary>
    /// One tone's values as GetSSIDataStream packs them into 24-bit fields.
    /// </summary>
    public interface IDigitalFreqLevelData
    {
        Int32 Alpha { get; }
        Int32 Amplitude { get; }
        byte RewindFlag { get; }
    }
}
