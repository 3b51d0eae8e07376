namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    using System;
    using System.IO;
    using Ionic.Zip;
    using Zenrovio.Inspire.Framework.GlobalResources;

    /// <summary>
    /// The program's log files: where they are, clearing them, and packing them into one zip in
    /// the log folder for the report-a-problem screen.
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
        /// The computer and program information file that leads every log zip.
        /// </summary>
        public static string INFO_PATH
        {
            get { return Path.Combine(LOG_DIRECTORY, "Info.txt"); }
        }

        /// <summary>
        /// The folder the firmware upgrade keeps its instrument files (&lt;huid&gt;-par.ffu ...) in;
        /// made when absent, as the upgrade does.
        /// </summary>
        public static string FFU_DIRECTORY
        {
            get
            {
                var path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio"), "InspireOS");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool ClearCloudLogs()
        {
            return ClearLogFiles(CLOUD_LOG_FILENAME);
        }

        /// <summary>
        /// Writes LOG_DIRECTORY\zipFileName afresh with the info file and every non-empty log whose
        /// name holds logFileName (for pfsnet.log also the cloud logs).
        /// </summary>
        public static void ZipLogFiles(string logFileName, string zipFileName)
        {
            var withCloudLogs = logFileName.Equals("pfsnet.log", StringComparison.OrdinalIgnoreCase);
            using (var zip = new ZipFile())
            {
                AddFile(zip, INFO_PATH);
                foreach (var file in Directory.GetFiles(LOG_DIRECTORY))
                {
                    var name = Path.GetFileName(file);
                    if (name.IndexOf(logFileName, StringComparison.OrdinalIgnoreCase) >= 0 ||
                        (withCloudLogs && name.IndexOf(CLOUD_LOG_FILENAME, StringComparison.OrdinalIgnoreCase) >= 0))
                    {
                        if (new FileInfo(file).Length > 0)
                        {
                            AddFile(zip, file);
                        }
                    }
                }

                zip.Save(Path.Combine(LOG_DIRECTORY, zipFileName));
            }
        }

        /// <summary>
        /// Writes LOG_DIRECTORY\zipFileName afresh with the info file and the installer's logs, which
        /// the setup leaves in the temp folder (names holding "ii_" or "inspireinstall").
        /// </summary>
        public static void ZipInstallerFiles(string zipFileName)
        {
            using (var zip = new ZipFile())
            {
                AddFile(zip, INFO_PATH);
                foreach (var file in Directory.GetFiles(Path.GetTempPath()))
                {
                    var name = Path.GetFileName(file).ToLowerInvariant();
                    if (name.Contains("ii_") || name.Contains("inspireinstall"))
                    {
                        AddFile(zip, file);
                    }
                }

                zip.Save(Path.Combine(LOG_DIRECTORY, zipFileName));
            }
        }

        /// <summary>
        /// Adds a file that exists, read while its writer may still hold it open.
        /// </summary>
        private static void AddFile(ZipFile zip, string path)
        {
            if (!File.Exists(path))
            {
                return;
            }

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                zip.AddEntry(Path.GetFileName(path), memory.ToArray());
            }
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
