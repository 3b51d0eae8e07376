/*
 * Adds Trace-level checking and logging to log4net's LogImpl by calling its underlying ILogger
 * directly.
 */
using log4net.Core;
using System;

namespace Zenrovio.Framework.Logging
{
    internal static class LogImplExtensions
    {
        public static Boolean IsTraceEnabled(this LogImpl logImpl)
        {
            return logImpl.Logger.IsEnabledFor(Level.Trace);
        }

        public static void Trace(this LogImpl logImpl, object message)
        {
            // typeof(LogImpl) marks the stack boundary, so log4net's caller location skips the
            // wrapper frames.
            logImpl.Logger.Log(typeof(LogImpl), Level.Trace, message, null);
        }

        public static void Trace(this LogImpl logImpl, object message, Exception exception)
        {
            logImpl.Logger.Log(typeof(LogImpl), Level.Trace, message, exception);
        }
    }
}
