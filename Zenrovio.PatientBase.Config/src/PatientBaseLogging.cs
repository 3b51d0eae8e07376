using System;

namespace Zenrovio.PatientBase.Config
{
    /// <summary>
    /// Sends library logging to a host-supplied logger when one is wired, otherwise to
    /// BasicLogWrapper.
    /// </summary>
    public static class PatientBaseLogging
    {
        /// <summary>
        /// Maps a logger type to a callback taking the numeric level, message and exception.
        /// </summary>
        private static Func<Type, Action<int, string, Exception>> _getLogger;

        // Used for external log wiring, enables logging from this library
        public static void InitExternalLogging(Func<Type, Action<int, string, Exception>> getLogger)
        {
            // Passing null reverts to BasicLogWrapper.
            _getLogger = getLogger;
        }

        public static void Info(Type loggerType, string message, Exception ex = null)
        {
            //  very unusual implementation for basic external log wiring via enum LogLevel
            if (_getLogger != null)
            {
                _getLogger(loggerType)((int)LogLevel.Info, message, ex);
            }
            else
            BasicLogWrapper.Info(loggerType, message, ex);
        }

        public static void Warn(Type loggerType, string message, Exception ex = null)
        {
            //  very unusual implementation for basic external log wiring via enum LogLevel
            if (_getLogger != null)
            {
                _getLogger(loggerType)((int)LogLevel.Warning, message, ex);
            }
            else
                BasicLogWrapper.Warn(loggerType, message, ex);
        }

        public static void Error(Type loggerType, string message, Exception ex = null)
        {
            //  very unusual implementation for basic external log wiring via enum LogLevel
            if (_getLogger != null)
            {
                _getLogger(loggerType)((int)LogLevel.Error, message, ex);
            }
            else
                BasicLogWrapper.Error(loggerType, message, ex);
        }

        /// <summary>
        /// These are sent to the external callback as plain ints. The host reads them with its own
        /// mapping, so the numbers must not change.
        /// </summary>
        private enum LogLevel
        {
            None = 0,
            Fatal = 1,
            Error = 2,
            Warning = 3,
            Info = 4,
            Debug = 5
        }
    }
}
