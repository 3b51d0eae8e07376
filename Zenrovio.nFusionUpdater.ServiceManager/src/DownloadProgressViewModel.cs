/*
 * Turns download progress reports into the text, percentages and flags that the download progress
 * control binds to, and wraps the caller's install, cancel and edit-preferences callbacks in
 * commands. HandleDownloadProgress is called with running session byte counts. It sets the status
 * text, a clamped percent and an estimate of the time remaining. HandleDownloadsComplete then
 * switches the view to the ready-to-install state and stores the update list that the details
 * dialog shows. Each property setter raises a change notification only when its value actually
 * differs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
  /// <summary>
  /// Contains properties that have logic to convert the various update properties to UI values.
  /// Also contains logic to determined what controls to show/ enable and disable within the 
  /// DownloadProgressControl
  /// </summary>
  public class DownloadProgressViewModel : PropertyChangedViewModel
  {
    private readonly Window _ownerWindow;
    private bool _currentUpdateIsIndeterminate;
    private string _currentUpdateText;
    private string _updateTitle;
    private string _updateVersion;
    private int _totalPercent;
    private string _totalPercentText;
    private string _remainingTimeText;
    private bool _areDownloadsCompleted;
    /// <summary>
    /// Stays null until HandleDownloadsComplete stores the list, which the details dialog then
    /// receives.
    /// </summary>
    private List<Update> _updates;
    private bool _allowViewDetails;

    public DownloadProgressViewModel(Action<object> installAction, Action<object> cancelAction,
        Action<UpdateInstallChoice> postponedAction, Action<object> editPreferencesAction,
        Window ownerWindow)
    {
      UpdateDetailsCommand = new DelegateCommand(ExecuteUpdateDetailsCommand);
      InstallCommand = new DelegateCommand(installAction);
      CancelCommand = new DelegateCommand(cancelAction);
      EditPreferencesCommand = new DelegateCommand(editPreferencesAction);
      PostponedAction = postponedAction;
      _ownerWindow = ownerWindow;
    }

    public ICommand UpdateDetailsCommand { get; private set; }

    public ICommand InstallCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    /// <summary>
    /// Private, so the postpone callback is reached only by assigning UpdateInstallChoice.
    /// </summary>
    private Action<UpdateInstallChoice> PostponedAction { get; set; }

    public ICommand EditPreferencesCommand { get; set; }

    private void ExecuteUpdateDetailsCommand(object parameter)
    {
      // The dialog is modal and owned by the window given to the constructor; the close action
      // handed to its view model is what closes it.
      var dialog = new UpdateDetailsDialog { Owner = _ownerWindow };
      var viewModel = new UpdateDetailsViewModel(o => { dialog.Close(); }, _updates);
      dialog.DataContext = viewModel;
      dialog.ShowDialog();
    }   

    /// <summary>
    /// Write-only: a binding can push a choice here but never read one back, and each assignment
    /// calls the postpone callback with that choice.
    /// </summary>
    public UpdateInstallChoice UpdateInstallChoice
    {
      set
      {
        //we do not write the preferences to persistent storage until the installation of
        //the updates are complete.  This festers a scenario where the App crashes before
        //the user selection is made, but after the choice was written to persistent storage
        //and the next time the app comes up in hidden mode it does not display the IGT becuase
        //the desire (user) action (i.e. Postpone) was already stored
        PostponedAction.Invoke(value);
      }
    }

    /// <summary>
    /// Looked up from the translator on every read rather than cached.
    /// </summary>
    public string DownloadCompletedText
    {
      get { return UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_Ready_To_Install); }
    }

    public bool CurrentUpdateIsIndeterminate
    {
      get { return _currentUpdateIsIndeterminate; }
      set
      {
        if (_currentUpdateIsIndeterminate != value)
        {
          _currentUpdateIsIndeterminate = value;
          RaisePropertyChanged(() => CurrentUpdateIsIndeterminate);
        }
      }
    }

    public string CurrentUpdateText
    {
      get { return _currentUpdateText; }
      set
      {
        if (_currentUpdateText != value)
        {
          _currentUpdateText = value;
          RaisePropertyChanged(() => CurrentUpdateText);
        }
      }
    }

    public string UpdateTitle
    {
      get { return _updateTitle; }
      set
      {
        if (_updateTitle != value)
        {
          _updateTitle = value;
          RaisePropertyChanged(() => UpdateTitle);
        }
      }
    }

    public string UpdateVersion
    {
      get { return _updateVersion; }
      set
      {
        if (_updateVersion != value)
        {
          _updateVersion = value;
          RaisePropertyChanged(() => UpdateVersion);
        }
      }
    }

    public int TotalPercent
    {
      get { return _totalPercent; }
      set
      {
        if (_totalPercent != value)
        {
          _totalPercent = value;
          RaisePropertyChanged(() => TotalPercent);
        }
      }
    }

    public string TotalPercentText
    {
      get { return _totalPercentText; }
      set
      {
        if (_totalPercentText != value)
        {
          _totalPercentText = value;
          RaisePropertyChanged(() => TotalPercentText);
        }
      }
    }

    public string RemainingTimeText
    {
      get { return _remainingTimeText; }
      set
      {
        if (_remainingTimeText != value)
        {
          _remainingTimeText = value;
          RaisePropertyChanged(() => RemainingTimeText);
        }
      }
    }

    public bool AreDownloadsCompleted
    {
      get { return _areDownloadsCompleted; }
      set
      {
        if (_areDownloadsCompleted != value)
        {
          _areDownloadsCompleted = value;
          RaisePropertyChanged(() => AreDownloadsCompleted);
        }
      }
    }

    /// <summary>
    /// Has no backing field, so no setter notifies it; HandleDownloadProgress and
    /// HandleDownloadsComplete raise its change themselves after changing what it depends on.
    /// </summary>
    public bool ShowViewDetails
    {
      get { return AreDownloadsCompleted && _allowViewDetails; }
    }

    public void HandleDownloadProgress(ulong sessionBytesDownloaded, ulong sessionBytesTotal, TimeSpan sessionDownloadTime, bool validating, bool isInternetAvailable, string updateVersion)
    {
      // Adds a note to the log entry when the total is zero, so such reports are visible before
      // the early return below.
      var emptyTotalNote = sessionBytesTotal == 0 ? " (Bogus update with 0 total bytes?)" : "";
      ErrorLog.LogMessage(string.Format(CultureInfo.InvariantCulture,
          "Download progress: {0}/{1} bytes downloaded, time spent downloading: {2}, validating: {3}, internet available: {4}, AreDownloadsCompleted {5}.  {6}",
          sessionBytesDownloaded, sessionBytesTotal, sessionDownloadTime, validating, isInternetAvailable, AreDownloadsCompleted, emptyTotalNote));

      // A zero total leaves every displayed value as it was, including AreDownloadsCompleted, and
      // avoids dividing by zero.
      if (sessionBytesTotal == 0)
      {
        return;
      }

      // Any real progress report puts the view back into the downloading state, and
      // ShowViewDetails is refreshed because it depends on this flag.
      AreDownloadsCompleted = false;
      RaisePropertyChanged(() => ShowViewDetails);

      // While validating, the bar is indeterminate and the percent text is cleared, but
      // TotalPercent and RemainingTimeText keep their last values.
      if (validating)
      {
        CurrentUpdateText = UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_Validating);
        CurrentUpdateIsIndeterminate = true;
        TotalPercentText = "";
        return;
      }

      CurrentUpdateText = string.Format(CultureInfo.CurrentCulture, 
          UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_Downloading_Driver),
          updateVersion);
      CurrentUpdateIsIndeterminate = false;

      var percent = 0;
      if (sessionBytesTotal != 0)
      {
        // Example: 512 of 2048 bytes gives 512 / 2048 * 100 = 25.
        percent = (int)Math.Round((double)sessionBytesDownloaded / sessionBytesTotal * 100);
      }

      // The text shows the unclamped percent while the bar value is limited to 0 through 100, so
      // if 2200 of 2000 bytes are reported, the text shows 110 and the bar shows 100.
      TotalPercentText = string.Format(CultureInfo.CurrentCulture, 
          UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_Percent), percent);
      TotalPercent = Math.Min(100, Math.Max(0, percent));

      var timeRemaining = TimeSpan.FromTicks(0);
      if (isInternetAvailable)
      {
        if (sessionBytesDownloaded > 1024 && sessionBytesTotal > 0)
        {
          // This is the ratio of remaining bytes to downloaded bytes; multiplying it by the
          // elapsed time assumes a steady rate. Example: 3,000,000 of 4,000,000 bytes in 60 s
          // gives 1,000,000 / 3,000,000 ≈ 0.333, so the estimate is 20 s. With 1024 bytes or fewer
          // downloaded, the estimate stays at zero.
          double ratePerByte = ((double)sessionBytesTotal - sessionBytesDownloaded) / sessionBytesDownloaded;
          // A ratio below 0.005, meaning about 99.5% done or more, and a negative ratio, meaning
          // more bytes downloaded than the total, both leave the remaining time at zero.
          if (ratePerByte >= .005)
          {
            var remainingSeconds = Math.Round(sessionDownloadTime.TotalSeconds * ratePerByte);
            // Keeps TimeSpan.FromSeconds within its range for very large estimates.
            if (remainingSeconds < TimeSpan.MaxValue.TotalSeconds)
              timeRemaining = TimeSpan.FromSeconds(remainingSeconds);
          }
        }
        RemainingTimeText = string.Format(CultureInfo.CurrentCulture,
          UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_Remaining_Time),
            GetCultureAwareTimeSpanString(timeRemaining));
      }
      else
      {
        // Without internet access, a fixed "computing" text replaces the estimate.
        RemainingTimeText = string.Format(CultureInfo.CurrentCulture,
          UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_RemainingTime_Computing));
      }
    }

    public void HandleDownloadsComplete(List<Update> updates, bool allowViewDetails)
    {
      ErrorLog.LogMessage("Downloads complete for all updates.  AllowViewDetails = " + allowViewDetails);
      AreDownloadsCompleted = true;
      _updates = updates;
      _allowViewDetails = allowViewDetails;
      RaisePropertyChanged(() => ShowViewDetails);

      //setting front facing text
      UpdateTitle = _updates[0].Title;
      // Title and version come from the first update only, so the list must hold at least one
      // entry or the indexing throws.
      UpdateVersion = _updates[0].VersionAsString;
      CurrentUpdateText = UpdaterTranslator.GetString(InspireStringEnums.UpdaterStringKeys.DownloadProgressControl_Ready_To_Install);
      CurrentUpdateIsIndeterminate = false;
    }

    /// <summary>
    /// Builds a DateTime from the absolute tick count and formats only its time of day. Negative
    /// spans therefore show as positive, and spans of 24 hours or more lose their days: 25 hours
    /// shows as 01:00:00.
    /// </summary>
    public string GetCultureAwareTimeSpanString(TimeSpan time)
    {
      //use a Datetime to conviently create a string using the HH:mm:ss time pattern with the current culture.
      var timeSpan = new DateTime(Math.Abs(time.Ticks));
      return timeSpan.ToString("HH:mm:ss", CultureInfo.CurrentCulture); //DateTime.tostring will take a culture and use it correctly.
    }
  }
}
