/*
 * Installs a zip item by extracting every entry of the file named by Executable into
 * InstallLocation, overwriting existing files without asking. Progress is reported only through
 * InstallState: first Executing, then Complete or Exception. A failure is logged and raised as
 * ExceptionEvent instead of being rethrown, so Execute returns normally either way.
 */
using System;

using log4net;
using Ionic.Zip;

namespace Inspire.InstallProcess
{
    class ZipInstall
    {
        InstallItem _installData;

        private readonly ILog _log = LogManager.GetLogger(typeof(ExeInstall));

        public ZipInstall(InstallItem id)
        {
            _installData = id;
        }

        public void Execute()
        {
            string sourcePath = _installData.Executable;
            string targetDirectory = _installData.InstallLocation;
            string installName = _installData.Name;

            _log.Info("Starting Install: " + installName);
            _installData.InstallState = InstallItem.State.Executing;
            _installData.InstallCache = InstallItem.Caching.Installing;

            _log.Info("Running Executable: " + sourcePath);
            _log.Info("Target: " + targetDirectory);
            try
            {
                Extract(sourcePath, targetDirectory);
                _installData.InstallState = InstallItem.State.Complete;
            }
            catch (Exception e)
            {
                _installData.InstallState = InstallItem.State.Exception;

                _log.Error(e.ToString());
                if (ExceptionEvent != null)
                    ExceptionEvent(this, new EventArgs());
            }
            finally
            {
                // Called after success and failure alike; by this point Extract has already closed
                // the archive.
                _installData.CleanupTemp();
            }

            _log.Info(installName + " install Completed!");

        }

        private void Extract(string sourceFile, string targetDir)
        {
            // Disposing the ZipFile closes the archive before Execute's finally block runs
            // CleanupTemp.
            using (ZipFile zip = new ZipFile(sourceFile))
            {
                zip.ExtractAll(targetDir, ExtractExistingFileAction.OverwriteSilently);
            }
        }
        public event EventHandler<EventArgs> ExceptionEvent;
    }

}
