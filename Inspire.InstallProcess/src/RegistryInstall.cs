/*
 * Unlike ExeInstall, no process runs and no events are raised. The item moves from Executing
 * straight to Complete or Fail, based on RunRegistryKeys, which catches its own exceptions.
 */
namespace Inspire.InstallProcess
{
    /// <summary>
    /// Runs an item of ExecType Reg: applies only its RegistryEntries.
    /// </summary>
    class RegistryInstall
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(RegistryInstall));
        private InstallItem _installData;

        public RegistryInstall(InstallItem installData)
        {
            _installData = installData;
        }

        public void Execute()
        {
            _log.Info("Starting Install: " + _installData.Name);
            _installData.InstallState = InstallItem.State.Executing;
            _installData.InstallCache = InstallItem.Caching.Installing;

            _installData.InstallState = new RegistryEntries().RunRegistryKeys(_installData)
                ? InstallItem.State.Complete
                : InstallItem.State.Fail;
            _log.Info(_installData.Name + " install Completed!");
        }
    }
}
