using System;
using System.Threading;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class RemoteProgrammerInitiationManager
    {
        private DateTime _start;
        private SynchronizationContext _context;
        private RemoteProgrammerManager _manager;

        private static RemoteProgrammerInitiationManager _instance;
        private RemoteProgrammerInitiationManager()
        {
            // Captures the context of the creating thread; Initialize must be called on the UI
            // thread so the dialog posts below run there.
            _context = SynchronizationContext.Current;
            _manager = RemoteProgrammerManager.Instance;
            // Subscribes to whatever manager instance exists now; Synchronize re-binds once the
            // real instance is available.
            _manager.InitiatingProgrammingSession += InitiatingProgrammingSession;
        }

        public static RemoteProgrammerInitiationManager Instance
        {
            get
            {
                return _instance;
            }
        }

        public static RemoteProgrammerInitiationManager Initialize()
        {
            // Lots of additional loading done after this method is called,
            // so we can't guarantee that the context will be ready during
            // the constructor.
            if (_instance == null)
            {
                _instance = new RemoteProgrammerInitiationManager();
            }
            return _instance;
        }

        /// <summary>
        /// Synchronizes access to the RemoteProgrammerManager.  RemoteProgrammerManager is not available
        /// until the Datalog class initialize method runs.  Exceptions are caused when Window Activated updates
        /// the RemoteProgrammerManager as a result of activating the session before the Datalog class is initialized.
        /// </summary>
        public void Synchronize()
        {
            // Unsubscribes from the old instance first so the handler is never attached twice.
            if (_manager != null)
                _manager.InitiatingProgrammingSession -= InitiatingProgrammingSession;

            _manager = RemoteProgrammerManager.Instance;
            if (_manager != null)
                _manager.InitiatingProgrammingSession += InitiatingProgrammingSession;
        }

        private void InitiatingProgrammingSession(object sender, InitiatingProgrammingSessionEventArgs e)
        {
            if (!e.Close)
            {
                // The start time lets Delay keep the wait dialog visible for at least two seconds.
                _start = DateTime.Now;
                _context.Post(
                    delegate (object a)
                    {
                        // The cancel handler is attached only while the wait dialog is shown and
                        // removed when it closes.
                        AppController.Instance.DialogCancel += CancelProgrammingSession;
                        AppController.Instance.ShowInitiatingProgrammingSessionWaitDialog();
                    }, null);
            }
            else
            {
                // Blocks the raising thread, not the UI thread, until two seconds have passed
                // since the dialog opened.
                Delay();
                _context.Post(
                    delegate (object a)
                    {
                        AppController.Instance.DialogCancel -= CancelProgrammingSession;
                        AppController.Instance.HideWaitDialog("InitiatingProgrammingSessionWaitDialogName");
                    }, null);
            }
        }

        private void CancelProgrammingSession(object sender, EventArgs e)
        {
            _manager.CancelProgrammingSession();

            // The initiation process will still be happening when requested to cancel, so we have to force it closed.
            AppController.Instance.HideWaitDialog("InitiatingProgrammingSessionWaitDialogName");
        }

        /// <summary>
        /// Displays the waiting dialog for searching remote programmers.
        /// </summary>
        public void ShowGettingRemoteProgrammersWaitDialog()
        {
            _start = DateTime.Now;
            AppController.Instance.ShowGettingRemoteProgrammersWaitDialog();
        }

        public void CloseDialog()
        {
            AppController.Instance.HideWaitDialog("RemoteProgrammerListWaitDialogName");
        }

        /// <summary>
        /// Waits until at least two seconds have passed since the activity indicator was shown.
        /// This should be enough time to open a new session.
        /// </summary>
        internal void Delay()
        {
            // Example: shown at 10.0 s and called at 10.5 s, this sleeps 1.5 s; past 12.0 s it
            // returns at once.
            TimeSpan ts = _start + new TimeSpan(0, 0, 2) - DateTime.Now;
            if (ts.TotalMilliseconds > 0)
                Thread.Sleep(ts);
        }
    }
}
