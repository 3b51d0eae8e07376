/*
 * Supplies the driver and help addresses shown by the ProHear import error dialog, read from two
 * application settings, along with a command that closes the dialog.
 */
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Input;

using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
  public class ProHearImportOpenErrorViewModel : PatientBaseViewModelBase
  {
    public ICommand CloseCommand { get; private set; }
    public string DriverAddress { get; private set; }
    public string HelpAddress { get; private set; }

    public ProHearImportOpenErrorViewModel()
      : base()
    {
      this.HelpAddress = string.Empty;
      this.DriverAddress = string.Empty;

      this.CloseCommand = new DelegateCommand( this.ExecuteClose );
      // Any exception while reading configuration is swallowed, so an address not yet read stays
      // empty. A missing key makes the indexer return null instead.
      try
      {
        this.DriverAddress = System.Configuration.ConfigurationManager.AppSettings["PatientBaseProHearDriver"];
        this.HelpAddress = System.Configuration.ConfigurationManager.AppSettings["PatientBaseHelp"];
      }
      catch( Exception )
      {
      }
    }

    void ExecuteClose( object parameter )
    {
      this.Dialog.Close();
    }
  }
}
