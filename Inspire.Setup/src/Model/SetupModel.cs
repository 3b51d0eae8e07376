/*
 * Wraps an Applications instance built from the setup view model and re-raises its events with
 * itself as sender. Most properties, and CancelInstall, forward straight to Applications. Install
 * attaches the progress, completion, disk-prompt and silent-exception relays, then starts the
 * install at the feature view model's location; only the error-message relay is attached in the
 * constructor. After installing, Failed and RebootRequired derive the outcome from each item's
 * state. The exit code is kept on the shared ProgramArgumentMode instance.
 */
using Inspire.InstallProcess;
using Inspire.Setup.ViewModel;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace Inspire.Setup.Model
{
  public class SetupModel
  {
    public event EventHandler<DiskPromptEventArgs> DiskPromptEvent;
    public event EventHandler<InstallItemCompleteEventArgs> InstallItemCompleteEvent;
    public event EventHandler<EventArgs> InstallErrorMsgEvent;
    public event EventHandler<EventArgs> InstallStepEvent;
    public event EventHandler<EventArgs> InstallCompleteEvent;
    public event EventHandler<SilentExceptionEventArgs> SilentExceptionEvent;

    private Applications Applications { get; set; }

    public bool Cancelled { get { return Applications.Cancelled; } }

    public SetupModel(SetupViewModel svm)
    {
      Applications = new Applications(svm);

      // Attached at construction, so error messages raised any time after the model exists reach
      // subscribers, even before Install is called.
      Applications.InstallErrorMsgEvent += new EventHandler<EventArgs>(Applications_InstallErrorMsgEvent);
    }

    public Installs Installs { get { return Applications.Installs; } }

    public string InstallErrorMessage { get { return Applications.InstallErrorMessage; } }

    public string InstallLocation
    {
      get { return Applications.InstallLocation; }
      set { Applications.InstallLocation = value; }
    }

    public bool InstallEnabled
    {
      get { return Applications.InstallEnabled; }
      set { Applications.InstallEnabled = value; }
    }

    public FeatureViewModel FeatureViewModel
    {
      get { return Applications.FeatureViewModel; }
    }

    public void CancelInstall()
    {
      Applications.CancelInstall();
    }

    public void Install()
    {
      // The relays are attached before the install starts so that no event raised once it runs is
      // missed.
      Applications.DiskPromptEvent += new EventHandler<InstallProcess.DiskPromptEventArgs>(Applications_DiskPromptEvent);
      Applications.InstallItemCompleteEvent += new EventHandler<InstallProcess.InstallItemCompleteEventArgs>(Applications_InstallItemCompleteEvent);
      Applications.InstallCompleteEvent += new EventHandler<EventArgs>(Applications_InstallCompleteEvent);
      Applications.InstallStepEvent += Applications_InstallStepEvent;

      Applications.SilentExceptionEvent += ThrowSilentException;
      Applications.Install(FeatureViewModel.InstallLocation);
    }

    private void Applications_InstallStepEvent(object sender, EventArgs e)
    {
      InstallStepEvent?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// An item counts as failed unless it is Skipped, RestartRequired or Success. Reading this
    /// property has side effects. In silent mode it throws an ApplicationException whose message is
    /// the last failed item's error code. Otherwise it stores that code as the exit code and
    /// returns true. For example, two failing items with codes 5 and 7, in that order, give exit
    /// code 7 interactively, or an exception with message "7" in silent mode.
    /// </summary>
    public bool Failed
    {
      get
      {
        bool result = false;

        ApplicationException ae = null;

        foreach (InstallItem ii in this.Installs.InstallDataList)
        {
          if (
             ii.InstallState != InstallItem.State.Skipped &&
             ii.InstallState != InstallItem.State.RestartRequired &&
             ii.InstallState != InstallItem.State.Success
             )
          {
            if (ProgramArgumentMode.Instance.IsSilent)
            {
              ae = new ApplicationException(ii.ReportThisErrorCode.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
              this.ReportingErrorCode = ii.ReportThisErrorCode;
            }
            result = true;
          }
        }

        // The throw waits until the loop ends so every item is checked and the last failing code
        // wins.
        if (ae != null)
        {
          throw ae;
        }

        return result;
      }
    }

    public List<int> GetInstallSizes
    {
      get
      {
        return this.Applications.GetCurrentItemSize;
      }
    }

    /// <summary>
    /// Returns true as soon as one item asks for a restart; Failed does not count such items as
    /// failures.
    /// </summary>
    public bool RebootRequired
    {
      get
      {
        foreach (InstallItem ii in Installs.InstallDataList)
        {
          if (ii.InstallState == InstallItem.State.RestartRequired)
          {
            return true;
          }
        }
        return false;
      }
    }

    private void Applications_DiskPromptEvent(object sender, DiskPromptEventArgs e)
    {
      if (DiskPromptEvent != null)
      {
        DiskPromptEvent.Invoke(this, e);
      }
    }

    private void Applications_InstallCompleteEvent(object sender, EventArgs e)
    {
      if (InstallCompleteEvent != null)
      {
        InstallCompleteEvent.Invoke(this, e);
      }
    }

    private void Applications_InstallErrorMsgEvent(object sender, EventArgs e)
    {
      if (InstallErrorMsgEvent != null)
      {
        InstallErrorMsgEvent.Invoke(this, e);
      }
    }

    private void Applications_InstallItemCompleteEvent(object sender, InstallProcess.InstallItemCompleteEventArgs e)
    {
      if (InstallItemCompleteEvent != null)
      {
        InstallItemCompleteEvent.Invoke(this, e);
      }
    }

    /// <summary>
    /// Backed by the process-wide ProgramArgumentMode singleton, so setting this changes the same
    /// ExitCode that ProgramArgumentMode exposes.
    /// </summary>
    internal int ReportingErrorCode
    {
      get
      {
        return ProgramArgumentMode.Instance.ExitCode;
      }
      set
      {
        ProgramArgumentMode.Instance.ExitCode = value;
      }
    }

    /// <summary>
    /// Logs each call at Info level, then only relays the notification to this model's subscribers;
    /// nothing is thrown here.
    /// </summary>
    private void ThrowSilentException(object sender, SilentExceptionEventArgs e)
    {
      ILog log = LogManager.GetLogger(typeof(SetupModel));
      log.Info("SetupModel ThrowSilentException");

      SilentExceptionEvent?.Invoke(this, e);
    }

    public string Local
    {
      get { return Applications.Local; }
      set { Applications.Local = value; }
    }

    internal void CheckInstallLocation()
    {
      Applications.CheckInstallLocation();
    }
  }
}
