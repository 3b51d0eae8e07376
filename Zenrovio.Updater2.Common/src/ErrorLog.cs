using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Zenrovio.Updater2.Common
{
    /// <summary>
    /// The updater's error log: entries are appended to ErrorLog.txt in
    /// Configuration.ConfigurationBasePath and written to the trace listeners. Logging never
    /// throws.
    /// </summary>
    public static class ErrorLog
    {
        private static readonly object syncRoot = new object();

        public static string LogFileLocation
        {
            get { return Path.Combine(Configuration.ConfigurationBasePath, "ErrorLog.txt"); }
        }

        public static void LogException(Exception exception, string context)
        {
            var text = new System.Text.StringBuilder(context);
            for (var e = exception; e != null; e = e.InnerException)
            {
                text.AppendLine().Append(e.GetType()).Append(": ").Append(e.Message).AppendLine().Append(e.StackTrace);
            }
            Write(text.ToString());
        }

        public static void LogMessage(string message)
        {
            Write(message);
        }

        /// <summary>
        /// Trace output only, for debug builds.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DebugTrace(string message)
        {
            Trace.WriteLine(message);
        }

        private static void Write(string message)
        {
            var entry = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine);
            Trace.Write(entry);
            try
            {
                lock (syncRoot)
                {
                    Directory.CreateDirectory(Configuration.ConfigurationBasePath);
                    File.AppendAllText(LogFileLocation, entry);
                }
            }
            catch (Exception)
            {
                // The log must never break the updater.
            }
        }
    }
}
