/*
 * Maps each BasicLogLevel member onto the log4net Level of the same name, one to one, through a
 * single switch; nothing is cached or configured.
 */
using System;
using log4net.Core;

namespace Zenrovio.Framework.Logging
{
    /// <summary>
    /// Maps the simplified BasicLogLevel onto the levels of log4net.
    /// </summary>
    public static class BasicLogLevelUtl
    {
        public static Level GetLevelFromBasicLogLevel(BasicLogLevel level)
        {
            switch (level)
            {
                // Trace maps to log4net's Trace level, which lies below Debug.
                case BasicLogLevel.Trace:
                    return Level.Trace;
                case BasicLogLevel.Debug:
                    return Level.Debug;
                case BasicLogLevel.Info:
                    return Level.Info;
                case BasicLogLevel.Warn:
                    return Level.Warn;
                case BasicLogLevel.Error:
                    return Level.Error;
                case BasicLogLevel.Fatal:
                    return Level.Fatal;
                case BasicLogLevel.Off:
                    return Level.Off;
                // Any value outside the seven named members, such as an integer cast to
                // BasicLogLevel, throws here rather than falling back to some default level.
                default:
                    throw new ArgumentOutOfRangeException("level", level, "Unknown BasicLogLevel.");
            }
        }
    }
}
