/*
 * Static front over one shared IBasicLog. The first call to any method configures logging from the
 * application config and gets a logger named for this type. After that, each method sends its
 * message, with or without an exception, to the matching level: Debug, Info, Error or Warn.
 */
using System;
using System.Diagnostics;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class Logger
    {
        static IBasicLog Log
        {
            get
            {
                // Configuration and the logger lookup happen only while _Log is still null, so
                // later calls reuse the stored logger.
                if (_Log == null)
                {
                    LoggingConfigurator.ConfigureUsingApplicationConfig();
                    _Log = BasicLogManager.GetLogger(typeof(Logger));
                }
                return _Log;
            }
        }
        static IBasicLog _Log;

        // ----------------------------
        public static void LogDebugEntry(string message)
        {
            Log.Debug(message);
        }
        public static void LogDebugentry(string message, Exception e)
        {
            Log.Debug(message, e);
        }
        // ----------------------------
        public static void LogInfoEntry(string message)
        {
            Log.Info(message);
        }
        public static void LogInfoEntry(string message, Exception e)
        {
            Log.Info(message, e);
        }
        // ----------------------------
        public static void LogErrorEntry(string message)
        {
            Log.Error(message);
        }
        public static void LogErrorEntry(string message, Exception e)
        {
            Log.Error(message, e);
        }
        // ----------------------------
        public static void LogWarningEntry(string message)
        {
            Log.Warn(message);
        }
        public static void LogWarningEntry(string message, Exception e)
        {
            Log.Warn(message, e);
        }
    }
}
