using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BLEInterfaces
{
    /// <summary>
    /// The log of BLE commands, responses and events that every transceiver writes to. Logging is
    /// on when the folder BLELogs exists under the common application data folder of Zenrovio
    /// Laboratories; it is checked once. Each day gets its own file there, BLE_yyyy-MM-dd.log.
    /// LogString always returns the message, so callers can also use it as an exception text.
    /// </summary>
    public static class BLELogging
    {
        private const string LogFilePrefix = "BLE_";
        private const string LogFileExtension = ".log";

        private static readonly string LogDirectory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio Laboratories", "BLELogs");

        private static readonly Lazy<bool> _enabled = new Lazy<bool>(() => Directory.Exists(LogDirectory));
        private static readonly object _fileLock = new object();

        public static bool Enabled
        {
            get { return _enabled.Value; }
        }

        /// <summary>
        /// Writes the message as one line, after the time of day when addTimestamp is true.
        /// </summary>
        public static string LogString(string message, bool addTimestamp)
        {
            if (Enabled)
            {
                var line = addTimestamp
                    ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "\t" + message
                    : message;
                try
                {
                    lock (_fileLock)
                    {
                        var path = Path.Combine(LogDirectory, LogFilePrefix + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + LogFileExtension);
                        File.AppendAllText(path, line + Environment.NewLine);
                    }
                }
                catch (Exception e)
                {
                    // A log that cannot be written must not stop the radio work.
                    System.Diagnostics.Trace.WriteLine("BLE log could not be written: " + e.Message);
                }
            }

            return message;
        }

        /// <summary>
        /// Formats the message with the culture-invariant rules when arguments are given, then
        /// writes it with a time stamp. Without arguments the text is taken as it is.
        /// </summary>
        public static string LogString(string format, params object[] args)
        {
            var message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
            return LogString(message, true);
        }

        /// <summary>
        /// Every BLE log file written so far; none when logging is off.
        /// </summary>
        public static IEnumerable<FileInfo> GetAllBLELogs()
        {
            if (!Directory.Exists(LogDirectory))
            {
                return Enumerable.Empty<FileInfo>();
            }

            return new DirectoryInfo(LogDirectory).GetFiles(LogFilePrefix + "*" + LogFileExtension);
        }
    }
}
