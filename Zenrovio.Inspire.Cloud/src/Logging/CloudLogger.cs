using log4net;

namespace Zenrovio.Inspire.Cloud.Logging
{
    /// <summary>
    /// Static class to log cloud-related messages.
    /// </summary>
    public static class CloudLogger
    {
        /// <summary>
        /// The log object.
        /// </summary>
        private static ILog _Log = null;

        /// <summary>
        /// Returns the constructed log object.
        /// </summary>
        /// <returns>A log object.</returns>
        public static ILog Log
        {
            get
            {
                // The logger is created lazily on first use and then reused; this check is not
                // locked.
                if(_Log == null)
                {
                    // Every cloud message is written to the "TeleHear" logger, so log4net
                    // configuration for that name controls all of them.
                    _Log = LogManager.GetLogger("TeleHear");
                }
                return _Log;
            }
        }

        /// <summary>
        /// Output a message with the info level.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void Info(string message)
        {
            Log.Info(message);
        }

        /// <summary>
        /// Output a message with the debug level.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void Debug(string message)
        {
            Log.Debug(message);
        }

        /// <summary>
        /// Output a message with the warn level.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void Warn(string message)
        {
            Log.Warn(message);
        }

        /// <summary>
        /// Output a message with the error level.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void Error(string message)
        {
            Log.Error(message);
        }

        /// <summary>
        /// Output a message with the fatal level.
        /// </summary>
        /// <param name="message">Message.</param>
        public static void Fatal(string message)
        {
            Log.Fatal(message);
        }
    }
}
