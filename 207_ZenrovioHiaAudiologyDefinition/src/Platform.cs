namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Firmware platform IDs (FirmwareConfig.PlatformID) that the definition code tells apart.
    /// </summary>
    public enum Platform
    {
        FLearCBass = 5,
        FSphere = 6,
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
