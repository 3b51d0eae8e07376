using System;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Contains properties that expose and/or convert the date time of the last check for updates.
  /// </summary>
  public class LastCheckForUpdatesViewModel : PropertyChangedViewModel
  {
    /// <summary>
    /// Captured once, so the day count grows while the view model lives, but only when a binding
    /// reads it again.
    /// </summary>
    private readonly DateTime _lastCheckForUpdates;

    public LastCheckForUpdatesViewModel(DateTime lastCheckForUpdates, Action<object> checkForUpdatesAction,
        Action<object> editPreferencesAction)
    {
      _lastCheckForUpdates = lastCheckForUpdates;
      CheckForUpdatesCommand = new DelegateCommand(checkForUpdatesAction);
      EditPreferencesCommand = new DelegateCommand(editPreferencesAction);
    }

    public ICommand CheckForUpdatesCommand { get; private set; }

    public ICommand EditPreferencesCommand { get; private set; }    

    /// <summary>
    /// Gets the number of whole days since the last check for updates.
    /// </summary>
    public int LastCheckForUpdatesInDays
    {
      get
      {
        // Days truncates toward zero, so 47 hours gives 1; a check time in the future gives zero
        // or a negative count.
        return (DateTime.Now - _lastCheckForUpdates).Days;
      }
    }
  }
}
