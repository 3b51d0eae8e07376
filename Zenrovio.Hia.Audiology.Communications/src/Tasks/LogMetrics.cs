namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
    /// <summary>
    /// Codes that communications tasks pass to IBasicLog.SwallowedExceptionDebug, which reads the
    /// number as the stack frame to name (1 is the calling method).
    /// </summary>
    public enum LogMetrics
    {
        CommsSkipOnUIThread = 1
    }
}
