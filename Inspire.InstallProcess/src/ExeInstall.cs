/*
 * Runs one external installer process for an InstallItem and turns the outcome into the item's
 * InstallState, which the rest of the setup reads. Execute sets Executing and Installing before
 * the process starts, so anything watching the item sees it as active while the process runs. A
 * failing exit code also records the item's name in the shared ProgramArgumentMode and raises
 * ErrorEvent. An exception raises ExceptionEvent instead and leaves the state at Exception.
 */
using System;
using System.Diagnostics;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Runs an item of ExecType Exe: starts Executable with CommandLine and waits for it. Exit code
    /// 0 completes the item, 3010 and 1641 (restart needed) leave it in Reboot, any other code fails it.
    /// </summary>
    class ExeInstall
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ExeInstall));
        private InstallItem _installData;

        public event EventHandler<EventArgs> ErrorEvent;
        public event EventHandler<EventArgs> ExceptionEvent;

        public ExeInstall(InstallItem installData)
        {
            _installData = installData;
        }

        public void Execute()
        {
            _log.Info("Starting Install: " + _installData.Name);
            _installData.InstallState = InstallItem.State.Executing;
            _installData.InstallCache = InstallItem.Caching.Installing;
            try
            {
                _log.Info("Exec = " + _installData.Executable + " Cmdline = " + _installData.CommandLine);
                // UseShellExecute false starts Executable directly, with CommandLine passed as its
                // argument string, rather than through the shell's file associations.
                var startInfo = new ProcessStartInfo(_installData.Executable, _installData.CommandLine)
                {
                    UseShellExecute = false
                };
                using (var process = Process.Start(startInfo))
                {
                    // Blocks the calling thread until the installer exits, so Execute returns only
                    // once the item has its final state.
                    process.WaitForExit();
                    switch (process.ExitCode)
                    {
                        case 0:
                            _installData.InstallState = InstallItem.State.Complete;
                            break;
                        case 3010:
                        case 1641:
                            _installData.InstallState = InstallItem.State.Reboot;
                            break;
                        default:
                            _log.Error("Exit code -- " + process.ExitCode + " Failed: " + _installData.Name);
                            // A single shared field, so a later failure in the same run overwrites
                            // the name recorded here.
                            ProgramArgumentMode.Instance.FailedInstaller = _installData.Name;
                            _installData.InstallState = InstallItem.State.Fail;
                            if (ErrorEvent != null)
                                ErrorEvent(this, new EventArgs());
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Exception -- " + ex);
                _installData.InstallState = InstallItem.State.Exception;
                if (ExceptionEvent != null)
                    ExceptionEvent(this, new EventArgs());
            }
            finally
            {
                // Runs after completion, failure and exception alike, and before the closing log
                // line.
                _installData.CleanupTemp();
            }
            // Logged whatever the outcome, including a failed or thrown install.
            _log.Info(_installData.Name + " Install Completed!");
        }
    }
}
