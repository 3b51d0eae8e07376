namespace Zenrovio.Framework.Logging
{
    /// <summary>
    /// The swallowed-exception debug message with its verbosity level instead of a stack frame.
    /// </summary>
    public static class BasicLogExtensions
    {
        /// <summary>
        /// Logs message, prefixed with the level, for the method that called this one (frame 2:
        /// this extension is frame 1).
        /// </summary>
        public static void SwallowedExceptionDebug(this IBasicLog log, ExceptionVerbosityLevel level, object message)
        {
            log.SwallowedExceptionDebug(2, level + ": " + message);
        }
    }
}
