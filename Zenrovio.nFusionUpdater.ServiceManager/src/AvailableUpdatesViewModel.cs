using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Backs the list of updates found by a check. Every update starts checked; Download sends the
  /// unchecked ones back to the service and downloads the checked ones that are not hidden. The
  /// updates the user hid are reported to the service when the window closes.
  /// </summary>
  public class AvailableUpdatesViewModel : PropertyChangedViewModel
  {
    private readonly IUpdaterServiceUIController _updaterService;

    /// <summary>
    /// The owner is the updater window that shows this list.
    /// </summary>
    public AvailableUpdatesViewModel(IUpdaterServiceUIController updaterService, List<Update> availableUpdates,
        Action<object> closeAction, ITopMostDialogOwner topMostDialogOwner)
    {
      _updaterService = updaterService;
      Updates = availableUpdates.Select(update => new UpdateViewModel(update) { Selected = true }).ToList();

      DownloadCommand = new DelegateCommand(ExecuteDownload, o => UpdatesToDownload.Any());
      CloseCommand = new DelegateCommand(closeAction);
    }

    public ICommand DownloadCommand { get; private set; }

    public ICommand CloseCommand { get; private set; }

    public List<UpdateViewModel> Updates { get; private set; }

    private IEnumerable<UpdateViewModel> UpdatesToDownload
    {
      get { return Updates.Where(update => update.Selected && !update.Hidden); }
    }

    private void ExecuteDownload(object parameter)
    {
      List<Update> updatesToDownload = UpdatesToDownload.Select(update => update.Update).ToList();
      List<Guid> uncheckedUpdates = Updates.Where(update => !updatesToDownload.Contains(update.Update))
          .Select(update => update.Id).ToList();

      // use a new thread because these are blocking calls to the service
      ThreadUtilities.RunOnNewThread(() =>
      {
        _updaterService.ProcessUncheckedUpdates(uncheckedUpdates);
        _updaterService.DownloadUpdates(updatesToDownload);
      });
    }

    /// <summary>
    /// Called when the window closes: the updates marked hidden are hidden on the service.
    /// </summary>
    public void OnClose()
    {
      List<Guid> hiddenUpdates = Updates.Where(update => update.Hidden).Select(update => update.Id).ToList();
      if (hiddenUpdates.Count > 0)
      {
        _updaterService.HideUpdates(hiddenUpdates);
      }
    }
  }
}
