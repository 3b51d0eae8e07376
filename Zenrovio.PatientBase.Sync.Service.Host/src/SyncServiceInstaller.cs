/*
 * An installer that installation tools find through RunInstaller(true). It registers the host as
 * an automatically started service named "PatientBase Sync Service" that runs under LocalSystem.
 * It also points the service installer's event log at "PatientBase Log".
 */
using System.Configuration.Install;
using System.ServiceProcess;
using System.ComponentModel;
using System.Diagnostics;

namespace Zenrovio.PatientBase.Sync.Service.Host
{
    [RunInstaller(true)]
    public class SyncServiceInstaller : Installer
    {
        private const string ServiceName = "PatientBase Sync Service";

        private readonly ServiceProcessInstaller _processInstaller;
        private readonly ServiceInstaller _serviceInstaller;

        public SyncServiceInstaller()
        {
            _processInstaller = new ServiceProcessInstaller();
            _processInstaller.Account = ServiceAccount.LocalSystem;

            _serviceInstaller = new ServiceInstaller();
            _serviceInstaller.ServiceName = ServiceName;
            _serviceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            _serviceInstaller.DisplayName = ServiceName;
            _serviceInstaller.Description = ServiceName;

            InstallerCollection serviceInstallers = _serviceInstaller.Installers;

            // The ServiceInstaller carries a child EventLogInstaller. The first one found gets its
            // Log changed, and the loop stops there.
            foreach (Installer installer in serviceInstallers)
            {
                var eventIntallerLog = installer as EventLogInstaller;

                if (eventIntallerLog != null)
                {
                    eventIntallerLog.Log = "PatientBase Log";
                    break;
                }
            }

            Installers.Add(_processInstaller);
            Installers.Add(_serviceInstaller);
        }
    }
}
