/*
 * Static wrapper that forwards debug and info messages to one IBasicLog. The log is fetched for
 * the Logger type on first use, and later calls reuse the cached instance.
 */
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Main
{
    public class Logger
    {
        private static IBasicLog _Log;
        private static IBasicLog Log
        {
            get
            {
                if (_Log == null)
                {
                    _Log = BasicLogManager.GetLogger(typeof(Logger));
                }
                return _Log;
            }
        }

        public static void LogDebugEntry(string message)
        {
            Log.Debug(message);
        }

        public static void LogInfoEntry(string message)
        {
            Log.Info(message);
        }
    }
}
