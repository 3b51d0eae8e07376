/*
 * Describes how the service is registered: it runs under the LocalSystem account and starts
 * automatically. Installing tools pick this installer up through its RunInstaller attribute.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using Zenrovio.DataTracking.Service.Properties;
namespace Zenrovio.DataTracking.Service;
/// <summary>
///     Installs the windows service.
/// </summary>
[RunInstaller(true)]
public class ProjectInstaller : Installer
{
    private IContainer components;
    private ServiceInstaller serviceInstaller1;
    private ServiceProcessInstaller serviceProcessInstaller1;

    /// <summary>
    ///     The constructor.
    /// </summary>
    public ProjectInstaller()
    {
        InitializeComponent();

        // Runs after InitializeComponent so the configured service name replaces the fixed name
        // set there. Program looks the service up by this same setting.
        serviceInstaller1.DisplayName = Settings.Default.ServiceName;
        serviceInstaller1.ServiceName = Settings.Default.ServiceName;
    }

    /// <summary>
    ///     Clean-up resources.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        serviceProcessInstaller1 = new ServiceProcessInstaller();
        serviceInstaller1 = new ServiceInstaller();

        // 
        // serviceProcessInstaller1
        // 
        serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
        serviceProcessInstaller1.Password = null;
        serviceProcessInstaller1.Username = null;
        // 
        // serviceInstaller1
        // 
        serviceInstaller1.Description = "Inspire Support Service";
        serviceInstaller1.DisplayName = "Inspire Support Service";
        serviceInstaller1.ServiceName = "Inspire Support Service";
        serviceInstaller1.StartType = ServiceStartMode.Automatic;
        // 
        // ProjectInstaller
        // 
        Installers.AddRange(new Installer[]
        {
            serviceProcessInstaller1,
            serviceInstaller1
        });
    }

    #endregion
}
