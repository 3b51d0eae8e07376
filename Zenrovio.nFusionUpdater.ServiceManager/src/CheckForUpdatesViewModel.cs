using System;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Backs the window shown while updates are being checked for, or the error of a check the
  /// user started: the message, and whether the check is still running (busy indicator).
  /// </summary>
  public class CheckForUpdatesViewModel : PropertyChangedViewModel
  {
    private bool _isCheckingForUpdates;
    private string _message;

    public CheckForUpdatesViewModel(Action<object> closeAction)
    {
      CloseCommand = new DelegateCommand(closeAction);
    }

    public ICommand CloseCommand { get; private set; }

    public bool IsCheckingForUpdates
    {
      get { return _isCheckingForUpdates; }
      set
      {
        _isCheckingForUpdates = value;
        RaisePropertyChanged(() => IsCheckingForUpdates);
      }
    }

    public string Message
    {
      get { return _message; }
      set
      {
        _message = value;
        RaisePropertyChanged(() => Message);
      }
    }
  }
}
