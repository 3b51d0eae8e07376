namespace Zenrovio.Hia.Audiology.Definition
{
    /// <summary>
    /// Firmware platform IDs (FirmwareConfig.PlatformID) that the definition code tells apart.
    /// </summary>
    public enum Platform
    {
        FLearCBass = 5,
        FSphere = 6,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        Hi2 = 7,
        // Members of another version of the program that the Tatra100 instrument base (162) names; no file gives their numbers.
        Tatra1 = 8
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
