using System;
using Microsoft.Extensions.Logging;

namespace Telriria.Programmer.Core.Log
{
    /// <summary>
    /// Entry point of the library's logging. Messages go to the <see cref="ILoggerFactory"/> the
    /// host hands over with <see cref="SetLogFactory"/>; until then they are dropped.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Messages meant for the host: results and failures of the public API.
        /// </summary>
        internal static Logger PublicLogger { get; } = new Logger();

        /// <summary>
        /// Messages about the library's own workings (transport, signalling, RPC).
        /// </summary>
        internal static Logger InternalLogger { get; } = new Logger();

        /// <summary>
        /// Sends the library's messages to <paramref name="factory"/>. The internal messages are
        /// written only when <paramref name="enableInternalLogs"/> is true.
        /// </summary>
        public static void SetLogFactory(ILoggerFactory factory, bool enableInternalLogs)
        {
            PublicLogger.Target = factory?.CreateLogger("Telriria.Programmer");
            InternalLogger.Target = enableInternalLogs ? factory?.CreateLogger("Telriria.Programmer.Internal") : null;
        }
    }

    /// <summary>
    /// Writes messages to the <see cref="ILogger"/> it is given, at the level each method names.
    /// </summary>
    internal sealed class Logger
    {
        internal volatile ILogger Target;

        public bool IsTraceEnabled => IsEnabled(LogLevel.Trace);

        public void Trace(object message, Exception exception = null) => Write(LogLevel.Trace, message?.ToString(), exception);
        public void Debug(object message, Exception exception = null) => Write(LogLevel.Debug, message?.ToString(), exception);
        public void Info(object message, Exception exception = null) => Write(LogLevel.Information, message?.ToString(), exception);
        public void Warn(object message, Exception exception = null) => Write(LogLevel.Warning, message?.ToString(), exception);
        public void Error(object message, Exception exception = null) => Write(LogLevel.Error, message?.ToString(), exception);

        public void TraceFormat(string format, params object[] args) => WriteFormat(LogLevel.Trace, format, args);
        public void DebugFormat(string format, params object[] args) => WriteFormat(LogLevel.Debug, format, args);
        public void InfoFormat(string format, params object[] args) => WriteFormat(LogLevel.Information, format, args);
        public void WarnFormat(string format, params object[] args) => WriteFormat(LogLevel.Warning, format, args);
        public void ErrorFormat(string format, params object[] args) => WriteFormat(LogLevel.Error, format, args);

        private bool IsEnabled(LogLevel level)
        {
            ILogger target = Target;
            return target != null && target.IsEnabled(level);
        }

        private void WriteFormat(LogLevel level, string format, object[] args)
        {
            // The text is only built when the level is written.
            if (IsEnabled(level))
                Write(level, string.Format(format, args), null);
        }

        private void Write(LogLevel level, string message, Exception exception)
        {
            ILogger target = Target;
            if (target == null || !target.IsEnabled(level))
                return;
            // The text is passed as it is, not read as a message template.
            target.Log(level, default(EventId), message, exception, (text, ex) => text);
        }
    }
}
