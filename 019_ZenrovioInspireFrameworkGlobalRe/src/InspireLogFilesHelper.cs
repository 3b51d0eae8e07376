namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    using System;
    using System.IO;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// The program's log files: where they are, and clearing them.
    /// </summary>
    public static class InspireLogFilesHelper
    {
        /// <summary>
        /// The file the cloud ("TeleHear") logger writes to.
        /// </summary>
        public const string CLOUD_LOG_FILENAME = "TeleHear.log";

        public static string LOG_DIRECTORY
        {
            get { return AppSettings.LocalApplicationDataDirectory; }
        }

        /// <summary>
        /// Empties every log file in the log folder whose name holds fileName (the log and its
        /// rolled copies); the files stay, as a logger may hold them open. True when all were emptied.
        /// </summary>
        public static bool ClearLogFiles(string fileName)
        {
            var cleared = true;
            foreach (var file in Directory.GetFiles(LOG_DIRECTORY))
            {
                if (Path.GetFileName(file).IndexOf(fileName, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                try
                {
                    using (var stream = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                    {
                        stream.SetLength(0);
                    }
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    cleared = false;
                }
            }

            return cleared;
        }
    }
}
