using System;
using System.ServiceProcess;
using System.Runtime.Remoting;
using Zenrovio.Inspire.Framework.Remoting;
using System.Net.NetworkInformation;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    public class UpdaterService : ServiceBase
    {

		#region Private Fields

        private ServiceInterface service;
        private const string serverChannelName = "ipc server";

		#endregion

        private System.ComponentModel.IContainer components = null;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdaterService"/> class
        /// </summary>
        public UpdaterService()
        {
            // InitializeComponent sets CanShutdown; without it, OnShutdown is never called.
            InitializeComponent();
        }

        #endregion

        #region ServiceBase Members

        /// <summary>
        /// Called when OS is shutting down. Message added to log file for troubleshooting.
        /// </summary>
        protected override void OnShutdown()
        {
            try
            {
                // The SCM does not call OnStop when the system shuts down, so it is called here to
                // dispose the service object.
                OnStop();
                base.OnShutdown();
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "UpdaterService OnShutdown");
                throw;
            }
        }

        /// <summary>
        /// Actions to take when the service is started.
        /// </summary>
        /// <param name="args">Input arguments</param>
        protected override void OnStart(string[] args)
        {
            ExecuteStart(args);
        }

        internal void ExecuteStart(string[] args)
        {
            try
            {
                // If registration fails, the SCM is first given 30 more seconds so the second
                // attempt does not run past the start timeout.
                if (!RemotingHelper.CreateAndRegisterIpcChannel("nFusionUpdater2", SidTranslator.UsersGroupName, serverChannelName))
                {
                    // try one more time
                    RequestAdditionalTime(30000);
                    RemotingHelper.CreateAndRegisterIpcChannel("nFusionUpdater2", SidTranslator.UsersGroupName, serverChannelName);
                }

                this.service = new ServiceInterface();

                // Clients must use this same URI on the channel registered above to reach the
                // service object.
                RemotingServices.Marshal(this.service, "nFusionUpdaterServer2");
            }
            catch (Exception ex)
            {
                // Rethrowing makes the SCM see the start as failed rather than leaving a running
                // service with no endpoint.
                ErrorLog.LogException(ex, "UpdaterService OnStart");
                throw;
            }
        }

        /// <summary>
        /// Actions to take when the service stops.
        /// </summary>
        protected override void OnStop()
        {
            try
            {
                // Because the field is checked and cleared, a second call does nothing. OnStop can
                // run twice, once directly and once from OnShutdown.
                if (this.service != null)
                {
                    this.service.Dispose();
                    this.service = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "UpdaterService OnStop");
                throw;
            }
        }

        /// <summary>
        /// Required clean up actions.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer Members

		/// <summary>
		/// Designer required method to configure service
		/// </summary>
        private void InitializeComponent()
        {
            // define service characteristics
            this.CanShutdown = true;
            this.ServiceName = "InspireApplicationUpdater";
        }

		#endregion

    }
}
