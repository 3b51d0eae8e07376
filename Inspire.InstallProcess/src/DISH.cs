/*
 * Runs one install item on a BackgroundWorker and reports the outcome through events. Execute
 * starts the worker. Its DoWork checks that the item's files exist, optionally waits for caching
 * to finish, then hands the item to the MSI, EXE, registry, zip or test installer chosen by
 * InstallType. Installer error and exception events, and any exception escaping DoWork, funnel
 * into Fire, which raises ErrorEvent unless the program runs silently. RunWorkerCompleted records
 * the on-demand completion time and raises CompleteEvent, and Dispose blocks until the worker is
 * idle. SetRollback and InstallOnDemandMode must be set before Execute, because DoWork reads them.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using log4net;
using Inspire.Setup.Translation;


namespace Inspire.InstallProcess
{
    public class SoftwareInstall : IDisposable
    {
        private BackgroundWorker _backgroundWorker;
        /// <summary>
        /// Only the MSI path reads this flag, when DoWork runs; set it through SetRollback before
        /// Execute.
        /// </summary>
        public bool _rollback;
        private bool _iod;

        private readonly ILog _log = LogManager.GetLogger(typeof (SoftwareInstall));

        #region Properties
        public InstallItem InstallData { get; set; }

        /// <summary>
        /// When true, DoWork skips waiting for InstallData.Cached, and a run without error writes
        /// the LastInstallOnDemand registry timestamp.
        /// </summary>
        public bool InstallOnDemandMode
        {
            get { return _iod; }
            set { _iod = value; }
        }
        #endregion

        #region Constructor
        public SoftwareInstall(InstallItem installData)
        {
            InstallData = installData;
        }

        public void Dispose()
        {
            /* Wait for the background worker instance to complete, we won't need to try to cancel this ever. It won't be running long enough.*/
            while (_backgroundWorker != null && _backgroundWorker.IsBusy)
            {
                // Pumps the message queue so that a RunWorkerCompleted posted to this thread can
                // run; without it, a UI-thread caller waiting here would never see the worker
                // leave IsBusy.
                Application.DoEvents();
                Thread.Sleep(1000);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Sets InstallData.Canceled, then raises CancelEvent with Cancel already true; it makes no
        /// call on the BackgroundWorker.
        /// </summary>
        public void Cancel()
        {
            InstallData.Canceled = true;
            CancelEventArgs e = new CancelEventArgs();
            e.Cancel = true;

            if (CancelEvent != null)
                CancelEvent.DynamicInvoke(new object[] { this, e });
        }

        public void Execute()
        {
            // A new worker is created on each call, so Dispose only waits for the most recent one.
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = true;

            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.Disposed += _backgroundWorker_Disposed;

            /* Kick off the background worker.*/
            _backgroundWorker.RunWorkerAsync();
        }

        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
           /* We should be able to expect a cache to exist for msi, zip and exe
            * but need not check in other cases.
            * */
            if (InstallData.InstallType != InstallItem.SoftwareInstallType.Reg &&
                InstallData.InstallType != InstallItem.SoftwareInstallType.Test)
            {
                CheckInstallDataItemExecutableExists();
            }


            _log.Debug("Install on Demand: " + InstallOnDemandMode.ToString());
           /* If we are not on Install on Demand Mode, then we need to wait for the cache to complete.
            * If those files have already been cached, this will move on immediately.
            * If the cache is still in progress, then this will wait here.*/
            if (!InstallOnDemandMode)
            {
                _log.Debug("Cached: " + InstallData.Cached.ToString());
                // Polls every 500 ms with no timeout; if caching never sets Cached, the worker
                // stays here and Dispose waits with it.
                while (!InstallData.Cached)
                {
                    Thread.Sleep(500);
                }
                InstallData.InstallCache = InstallItem.Caching.Cached;
            }

            // An InstallType without a case here does nothing, and the run still completes
            // normally.
            switch (InstallData.InstallType)
            {
                case InstallItem.SoftwareInstallType.Msi:
                    MsiInstall i = new MsiInstall(InstallData);
                    i.DebugMode(InstallData.DebugMode);
                    i.CancelEvent += install_CancelEvent;
                    i.ErrorEvent += install_ErrorEvent;
                    i.ExceptionEvent += install_ExceptionEvent;

                    if (_rollback)
                    {
                        i.SetRollback();
                    }

                    i.Execute();
                    break;
                case InstallItem.SoftwareInstallType.Exe:
                    ExeInstall ei = new ExeInstall(InstallData);
                    ei.ErrorEvent += install_ExeErrorEvent;
                    ei.ExceptionEvent += install_ExeExceptionEvent;
                    ei.Execute();
                    break;
                case InstallItem.SoftwareInstallType.Reg:
                    RegistryInstall ri = new RegistryInstall(InstallData);
                    ri.Execute();
                    break;
                case InstallItem.SoftwareInstallType.Zip:
                    ZipInstall zi = new ZipInstall(InstallData);
                    zi.Execute();
                    break;
                case InstallItem.SoftwareInstallType.Test:
                    TestInstall ti = new TestInstall(InstallData);
                    ti.Execute();
                    break;
            }
        }

        /// <summary>
        /// Re-raises the installer's cancel with this SoftwareInstall as the sender and the same
        /// arguments.
        /// </summary>
        private void install_CancelEvent(object sender, CancelEventArgs e)
        {
            if (CancelEvent != null)
               CancelEvent(this, e);
        }

        private void CheckInstallDataItemExecutableExists()
        {
            try
            {
                // Each item from GetInstallItems is checked, and a missing file prompts or reports
                // without stopping the loop. An exception from GetInstallItems or from a handler
                // ends the loop and is only logged, so DoWork goes on to the install.
                foreach(InstallItem i in InstallData.GetInstallItems())
                {
                    CheckExeLocation(i.Executable);
                }
            }
            catch (Exception e)
            {
                LOG(e.ToString());
            }
        }

        /// <summary>
        /// Returns normally in every branch. A missing file either raises DiskPromptEvent with the
        /// item's InstallDisk and the path, or, in silent mode or with no prompt subscriber, raises
        /// SilentExceptionEvent carrying ReportThisErrorCode.
        /// </summary>
        private void CheckExeLocation(string path)
        {
            bool kluger = false;
            if(File.Exists(path) || kluger)
            {
                LOG("File Exists!");
            }
            else if (ProgramArgumentMode.Instance.IsSilent)
            {
                LOG("CheckInstallDataItemExecutableExists: No executable in silent mode.");
                LOG("   File: " + path);
                ThrowSilentException();
            }
            else if(DiskPromptEvent != null)
            {
                LOG("\tDiskPromptEvent looking for:" + path + " On Disk: " + InstallData.InstallDisk);
                DiskPromptEvent.Invoke(this, new DiskPromptEventArgs(InstallData.InstallDisk, path));
            }
            else
            {
                LOG("\tNo DiskPromptEvent client:" + path + " On Disk: " + InstallData.InstallDisk);
                ThrowSilentException();
            }

        }

        /// <summary>
        /// Writes each message both to the System.Diagnostics trace listeners and to the log4net
        /// logger at Info level.
        /// </summary>
        private void LOG(string s)
        {
            Trace.WriteLine(s);
            _log.Info(s);
        }

        private void install_ExceptionEvent(object sender, EventArgs e)
        {
            LOG("\tinstall_MsiExceptionEvent Fired");
            Fire();
        }

        private void install_ErrorEvent(object sender, EventArgs e)
        {
            LOG("\tinstall_MsiErrorEvent Fired");
            Fire();
        }

        private void install_ExeExceptionEvent(object sender, EventArgs e)
        {
            LOG("\tinstall_ExeExceptionEvent Fired");
            Fire();
        }

        private void install_ExeErrorEvent(object sender, EventArgs e)
        {
            LOG("\tinstall_ExeErrorEvent Fired");
            Fire();
        }

        /// <summary>
        /// Every installer failure path and a faulted worker end here; in silent mode the error is
        /// only logged and ErrorEvent is not raised.
        /// </summary>
        private void Fire()
        {
            if (ProgramArgumentMode.Instance.IsSilent)
            {
                LOG("Fire silently");
                return;
            }

            if (ErrorEvent != null)
                ErrorEvent(this, new EventArgs());
        }

        private void _backgroundWorker_Disposed(object sender, EventArgs e)
        {
            LOG("\t_backgroundWorker_Disposed Fired");
        }

        /// <summary>
        /// With a Windows Forms synchronization context this runs on the thread that called
        /// Execute. A run whose DoWork threw is reported through Fire and writes no timestamp;
        /// CompleteEvent still follows.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (ProgramArgumentMode.Instance.IsSilent)
            {
                LOG("_backgroundWorker_RunWorkerCompleted silently");
            }
            else
            {
                LOG("_backgroundWorker_RunWorkerCompleted");
            }
            if (e.Error != null)
            {
                LOG(e.Error.ToString());
                Fire();
            }
            // Log the time this InstallOnDemand completed, to support interval checking.

            if (InstallOnDemandMode && e.Error == null)
            {
                // Ticks count 100-nanosecond intervals of local time. The value is stored as an
                // invariant-culture integer string, so it reads back the same whatever the user's
                // number format.
                long curTime = DateTime.Now.Ticks;
                RegistryEntries entries = new RegistryEntries();
                entries.WriteKey(
                    "LastInstallOnDemand",
                    curTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if (CompleteEvent != null)
                CompleteEvent(this, new EventArgs());
        }
        #endregion

        public event EventHandler<DiskPromptEventArgs> DiskPromptEvent;
        public event EventHandler<EventArgs> CompleteEvent;
        public event EventHandler<EventArgs> ErrorEvent;
        public event EventHandler<CancelEventArgs> CancelEvent;

        /// <summary>
        /// Only affects Msi items, and only if called before the worker's DoWork reads the flag.
        /// </summary>
        public void SetRollback(bool p)
        {
            _rollback = p;
        }

        public event EventHandler<SilentExceptionEventArgs> SilentExceptionEvent;
        /// <summary>
        /// Raises SilentExceptionEvent rather than throwing, so execution continues after the call.
        /// </summary>
        private void ThrowSilentException()
        {
            LOG("SoftwareInstall ThrowSilentException");
            if (SilentExceptionEvent != null)
            {
                SilentExceptionEvent.Invoke(this, new SilentExceptionEventArgs(InstallData.ReportThisErrorCode));
            }
        }

    
    }

  /// <summary>
  /// Carries the numeric error code that ThrowSilentException takes from
  /// InstallData.ReportThisErrorCode.
  /// </summary>
  public class SilentExceptionEventArgs: EventArgs
  {
    public int ErrorCode { get; set; }

    public SilentExceptionEventArgs(int errorCode)
    {
      ErrorCode = errorCode;
    }
  }

    /// <summary>
    /// Adds no data to EventArgs.
    /// </summary>
    public class SoftwareInstallEventArgs : EventArgs
    {
        public SoftwareInstallEventArgs()
        {
        }
    }

}
