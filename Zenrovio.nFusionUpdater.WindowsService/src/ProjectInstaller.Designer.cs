using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Globalization;
using System.ServiceProcess;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
		#region Constructors

		public ProjectInstaller()
		{
			InitializeComponent();
			serviceInstaller1.Description = String.Format(CultureInfo.CurrentCulture, "Supports {0} in the updating of applications.", "Inspire Updater");
			serviceInstaller1.DisplayName = "Inspire Application Updater";
			serviceInstaller1.ServiceName = "InspireApplicationUpdater";
		}
		#endregion

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Private Methods

		#region Component Designer

		#region Required designer variable.

		private IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.serviceProcessInstaller1 = new ServiceProcessInstaller();
			this.serviceInstaller1 = new ServiceInstaller();
	
			this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
			this.serviceProcessInstaller1.Password = null;
			this.serviceProcessInstaller1.Username = null;

			serviceInstaller1.Description = "Supports Inspire Updater in the updating of applications.";
			serviceInstaller1.DisplayName = "Inspire Updater";
			serviceInstaller1.ServiceName = "Inspire Updater";
			serviceInstaller1.StartType = ServiceStartMode.Automatic;
	
			this.Installers.AddRange(new Installer[] {
						this.serviceProcessInstaller1,
						this.serviceInstaller1});
		}
		#endregion

		private ServiceProcessInstaller serviceProcessInstaller1;
		private ServiceInstaller serviceInstaller1;

		#endregion

		#endregion
	}
}
