/*
 * Command-line entry point that either manages the Windows service or runs it. The first argument
 * picks the action: /install installs then starts, /uninstall stops then uninstalls, and /start
 * and /stop act on an installed service. No argument, or any other value, runs the service in this
 * process, which is how the service control manager launches it. Each management step finds the
 * service by the configured service name, and failures during start or stop are logged rather than
 * rethrown.
 */
using System;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;
using Zenrovio.DataTracking.Service;
using Zenrovio.DataTracking.Service.Properties;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    internal static class Program
    {
        static void Main(params string[] parameters)
        {
            try
            {
                if (parameters.Length > 0)
                {
                    switch (parameters[0])
                    {
                        case "/install":
                            InstallService(true);
                            StartService();
                            break;

                        case "/uninstall":
                            StopService();
                            InstallService(false);
                            break;

                        case "/start":
                            StartService();
                            break;

                        case "/stop":
                            StopService();
                            break;
                        default:
                            RunService();
                            break;
                    }
                }
                else
                {
                    RunService();
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes is written to the event log, tagged with the first
                // argument or with an empty tag when there is none. It is then rethrown so the
                // process still fails.
                Logger.Instance.LogException(ex, parameters.Length > 0 ? parameters[0] : string.Empty);
                throw;
            }
        }

        static void InstallService(bool install)
        {
            // Acts only when the installed state differs from the request, so /install on an
            // installed service or /uninstall on a missing one does nothing.
            if (IsServiceInstalled() != install)
            {
                // A TransactedInstaller rolls back the steps already done if any installer in it
                // fails.
                using (var projectInstaller = new TransactedInstaller())
                {
                    var serviceProcessInstaller = new ProjectInstaller();
                    projectInstaller.Installers.Add(serviceProcessInstaller);

                    // The per-parameter ('-p') hash table is required by some types of installer, e.g. InstallUtil.
                    // However passing the equivalent via a context object is crucial for features like the uninstall
                    // button in 'Add or Remove Programs'. Also helpful for custom installers written from scratch, by
                    // preventing duplication of boilerplate code for parsing parameters.
                    string path = string.Format("/assemblypath={0}", Assembly.GetExecutingAssembly().Location);

                    // The assemblypath entry tells the service installer which executable to
                    // register, which is this running assembly's own path.
                    InstallContext context = new InstallContext("", new String[] { path });

                    projectInstaller.Context = context;

                    // Install takes a fresh, empty state table; Uninstall is given none.
                    if (install)
                        projectInstaller.Install(new System.Collections.Hashtable());
                    else
                        projectInstaller.Uninstall(null);
                }
            }
        }

        public static void StartService()
        {
            if (!IsServiceInstalled())
            {
                // attempt to install service.
                InstallService(true);
            }

            // Checked again after the install attempt, so a start is only tried on a service that
            // now exists.
            if (IsServiceInstalled())
            {
                try
                {
                    var service = new ServiceController(Settings.Default.ServiceName);

                    try
                    {
                        // Only a stopped service is started; one already starting or running is
                        // just waited on.
                        if (service.Status is ServiceControllerStatus.Stopped)
                        {
                            service.Start();
                        }

                        // Waits at most 30 seconds. A timeout or an unreachable service is logged,
                        // and the method returns without error.
                        service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    }
                    catch (InvalidOperationException ex)
                    {
                        Logger.Instance.LogException(ex, "Attempting to start service.");
                    }
                    catch (System.ServiceProcess.TimeoutException ex)
                    {
                        Logger.Instance.LogException(ex, "Attempting to start service.");
                    }
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Instance.LogException(ex, "Creating service controller.");
                }
            }
        }

        public static void StopService()
        {
            if (IsServiceInstalled())
            {
                try
                {
                    var service = new ServiceController(Settings.Default.ServiceName);

                    // Stop is skipped for a service already stopped. The wait after a stop is
                    // likewise capped at 30 seconds, with failures logged.
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        try
                        {
                            service.Stop();
                            service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                        }
                        catch (InvalidOperationException ex)
                        {
                            Logger.Instance.LogException(ex, "Attempting to stop service.");
                        }
                        catch (System.ServiceProcess.TimeoutException ex)
                        {
                            Logger.Instance.LogException(ex, "Attempting to stop service.");
                        }
                    }
                }
                catch (InvalidOperationException ex)
                {
                    Logger.Instance.LogException(ex, "Creating service controller.");
                }
            }
        }

        static void RunService()
        {
            ServiceBase.Run(new ServiceBase[] { new DataTrackingService() });
        }

        static bool IsServiceInstalled()
        {
            bool service_exists = false;

            // Scans every installed service for an exact, case-sensitive match on the configured
            // name.
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController sc in services)
            {
                if (sc.ServiceName == Settings.Default.ServiceName)
                {
                    service_exists = true;
                    break;
                }
            }

            return service_exists;
        }
    }
}
