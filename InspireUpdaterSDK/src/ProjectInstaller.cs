/*
 * RunInstaller lets install tools find this installer, which registers the service to start
 * automatically under LocalSystem.
 */
using System.Configuration.Install;
using System.ServiceProcess;


namespace InspireUpdaterSDK
{
    [System.ComponentModel.RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();

            // These replace the designer's service name.
            UpdaterServiceInstaller.Description = "Supports Inspire Updater in the updating of patches";
            UpdaterServiceInstaller.DisplayName = "Inspire Data Updater";
            UpdaterServiceInstaller.ServiceName = "Inspire Data Updater";
        }


    }
}
