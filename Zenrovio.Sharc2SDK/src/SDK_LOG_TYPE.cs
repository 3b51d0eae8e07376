namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// The SDK debug levels of the programmer configuration (WirelessParameters/Programmer/SDKDebug):
    /// any level above 0 turns SDK logging on; this one keeps the SHARC trace file only when opening
    /// the programmer fails.
    /// </summary>
    public enum SDK_LOG_TYPE : uint
    {
        SDK_LOG_WHEN_OPEN_FAILS = 1
    }
}
