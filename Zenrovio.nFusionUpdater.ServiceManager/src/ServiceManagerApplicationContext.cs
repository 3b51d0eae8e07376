/*
 * Ties the WinForms message loop's lifetime to a ServiceManagerBase. The constructor creates the
 * manager and subscribes to its Exiting event, the handler ends the loop, and disposing the
 * context also disposes the manager.
 */
using System;
using System.Windows.Forms;
using Zenrovio.nFusionUpdater.Common;


namespace Zenrovio.nFusionUpdater.ServiceManager
{
    /// <summary>
    /// Custom WinForms Application Context that owns the service manager
    /// and exits the message loop when the service manager is exiting.
    /// </summary>
    public class ServiceManagerApplicationContext : ApplicationContext
    {
        ServiceManagerBase serviceManager;

        public ServiceManagerApplicationContext()
        {
            try
            {
                serviceManager = new ServiceManagerBase();

                serviceManager.Exiting += new EventHandler(serviceManager_Exiting);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManagerApplicationContext constructor");

                // Rethrows after logging, so the caller still sees the failure instead of
                // receiving a context without a manager.
                throw;
            }
        }

        void serviceManager_Exiting(object sender, EventArgs e)
        {
            // Ends the message loop on this thread, which lets Application.Run return.
            ExitThread();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (serviceManager != null) serviceManager.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
