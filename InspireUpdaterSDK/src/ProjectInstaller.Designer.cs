namespace InspireUpdaterSDK
{
    partial class ProjectInstaller
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.InspireUpdaterServiceProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.UpdaterServiceInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // InspireUpdaterServiceProcessInstaller
            // 
            this.InspireUpdaterServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.InspireUpdaterServiceProcessInstaller.Password = null;
            this.InspireUpdaterServiceProcessInstaller.Username = null;
            // 
            // UpdaterServiceInstaller
            // 
            this.UpdaterServiceInstaller.ServiceName = "Inspire Updater Service 2";
            this.UpdaterServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.InspireUpdaterServiceProcessInstaller,
            this.UpdaterServiceInstaller});
        }

        private System.ServiceProcess.ServiceProcessInstaller InspireUpdaterServiceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller UpdaterServiceInstaller;
    }
}
