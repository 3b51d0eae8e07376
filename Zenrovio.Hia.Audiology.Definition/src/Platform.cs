namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Firmware platform IDs (FirmwareConfig.PlatformID) that the definition code tells apart.
    /// </summary>
    public enum Platform
    {
        FLearCBass = 5,
        FSphere = 6,
        // A member that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names, above the other platform numbers (5-12) and Zenrovio.Hia.Engineering.Firmware's TATRA4
        // and TATRA5 (13, 14).
        Hi2 = 15,
        // Named by the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100): the Tatra1 platform of Zenrovio.Hia.Audiology's FirmwarePlatformID.
        Tatra1 = 5
    }

    /// <summary>
    /// Firmware IDs (FirmwareConfig.FirmwareID) from which a platform gains a feature set, and the
    /// ID of release-candidate firmware, which never counts.
    /// </summary>
    public enum HAFirmwareID
    {
        Florence = 9,
        FlorenceCBass = 10,
        ReleaseCandidate = 31,
    }
}
