using System;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Backs the About dialog: the product name, the version of the installed program and the
  /// client id that identifies this computer to the update server.
  /// </summary>
  public class AboutViewModel : PropertyChangedViewModel
  {
    private string _clientId;
    private string _applicationVersion;

    /// <summary>
    /// The owner is the About dialog itself; the About view opens no further dialogs.
    /// </summary>
    public AboutViewModel(Action<object> closeAction, ITopMostDialogOwner topMostDialogOwner)
    {
      CloseCommand = new DelegateCommand(closeAction);
    }

    public ICommand CloseCommand { get; private set; }

    public string ProductName
    {
      get { return UpdaterTranslator.GetString(UpdaterStringKeys.ProductDescription); }
    }

    public string ClientID
    {
      get { return _clientId; }
      set
      {
        _clientId = value;
        RaisePropertyChanged(() => ClientID);
      }
    }

    public string ApplicationVersion
    {
      get { return _applicationVersion; }
      set
      {
        _applicationVersion = value;
        RaisePropertyChanged(() => ApplicationVersion);
      }
    }
  }
}
