/*
 * Routes unhandled exceptions from Windows Forms threads, the WPF dispatcher of the thread that
 * calls Startup, and the AppDomain into one path, along with failed resource lookups. Startup
 * stores an IExceptionHandler and an IBeginInvoke and hooks the events. Until then, or after
 * Shutdown clears them, each hook only logs. Once an IBeginInvoke is set, exceptions are
 * marshalled to its thread and passed to HandleUnhandledException. That method logs them, lets the
 * handler claim them, and otherwise calls ShowWpfExceptionDialog. A single shared instance is
 * reached through Instance.
 */
using Zenrovio;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class UnhandledExceptionManager
    {
        static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(UnhandledExceptionManager));

        static UnhandledExceptionManager _instance;
        IBeginInvoke _beginInvoke;
        IExceptionHandler _exceptionHandler;
        bool _isShowingDialog;

        /// <summary>
        /// Created on first access; the constructor is private, so this is the only instance.
        /// </summary>
        public static UnhandledExceptionManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new UnhandledExceptionManager();
                return _instance;
            }
        }

        private UnhandledExceptionManager()
        {
        }

        /// <summary>
        /// Set by the host; when it is null, unclaimed exceptions are logged but no dialog is
        /// shown.
        /// </summary>
        public static Action<Exception> ShowWpfExceptionDialog { get; set; }

        /// <summary>
        /// Must run before HandleUnhandledException is called directly, because that method
        /// dereferences both fields. Dispatcher.CurrentDispatcher is the calling thread's
        /// dispatcher, so Shutdown detaches that handler only when it runs on the same thread.
        /// </summary>
        public void Startup(IExceptionHandler exceptionHandler, IBeginInvoke beginInvoke)
        {
            _exceptionHandler = exceptionHandler;
            _beginInvoke = beginInvoke;

            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcher_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.ResourceResolve += CurrentDomain_ResourceResolve;
        }

        public void Shutdown()
        {
            _exceptionHandler = null;
            _beginInvoke = null;
            
            System.Windows.Forms.Application.ThreadException -= Application_ThreadException;
            Dispatcher.CurrentDispatcher.UnhandledException -= CurrentDispatcher_UnhandledException;
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.ResourceResolve -= CurrentDomain_ResourceResolve;
        }

        public void HandleUnhandledException(Exception e)
        {
            // Re-posts itself through _beginInvoke when called off that thread, so the rest of the
            // method runs there.
            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke<Exception>(HandleUnhandledException, e);
                return;
            }

            // Exceptions whose stack trace mentions StylusDevice are dropped without logging.
            if (e.StackTrace != null && e.StackTrace.Contains("System.Windows.Input.StylusDevice"))
                return;

            // Logged with shownToUser true before the busy-flag and handler checks, even if no
            // dialog follows.
            LogException(e, true);

            // While ShowWpfExceptionDialog is still running, further exceptions are logged but not
            // shown.
            if (_isShowingDialog)
            {
                _log.Info("Already showing dialog, so not displaying previous exception");
                return;
            }

            // A handler that returns true claims the exception, and no dialog appears.
            if (_exceptionHandler.TryHandleException(e))
                return;

            try
            {
                _isShowingDialog = true;

                if (ShowWpfExceptionDialog != null)
                    ShowWpfExceptionDialog(e);
            }
            finally
            {
                // Reset in finally so that a throwing dialog callback does not block later
                // dialogs.
                _isShowingDialog = false;
            }
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            if (_beginInvoke == null)
            {
                LogException(e.Exception, false);
                return;
            }

            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke<Exception>(HandleUnhandledException, e.Exception);
                return;
            }

            HandleUnhandledException(e.Exception);
        }

        private void CurrentDispatcher_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (_beginInvoke == null)
            {
                LogException(e.Exception, false);
                return;
            }

            if (_beginInvoke.InvokeRequired)
                _beginInvoke.BeginInvoke<Exception>(HandleUnhandledException, e.Exception);
            else
                HandleUnhandledException(e.Exception);

            // Marking the event handled replaces WPF's default unhandled-exception behaviour. This
            // happens only when _beginInvoke is set; otherwise the exception is logged and left
            // unhandled.
            e.Handled = true;
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The AppDomain event offers no handled flag, so this hook only logs or forwards the
            // exception.
            if (_beginInvoke == null)
            {
                LogException((Exception)e.ExceptionObject, false);
                return;
            }

            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke<Exception>(HandleUnhandledException, (Exception)e.ExceptionObject);
                return;
            }

            HandleUnhandledException((Exception)e.ExceptionObject);
        }

        private Assembly CurrentDomain_ResourceResolve(object sender, ResolveEventArgs args)
        {
            // Every failed lookup is logged, and null is returned, so the resolution still fails.
            _log.Info("Failed to resolve resource: " + args.Name);

            // When WPF can't find a certain CultureInfo (like zu-ZA) they will reference a license assembly that is never provided
            // Just ignore that. 
            string resourceName = args.Name.ToUpper(CultureInfo.InvariantCulture);

            // Names are upper-cased, and those containing .LICENSES, ending in G.RESOURCES,
            // ZH-HANT.RESOURCES or ZH-HANS.RESOURCES, or starting with ZENROVIO.AUDIOGRAMMODULE.UI
            // are ignored. For example, Foo.Strings.resources passes these filters and is reported
            // as a synthetic exception, which is always queued through BeginInvoke.
            if ((resourceName.IndexOf(".LICENSES") == -1) &&
                (!resourceName.StartsWith("PRESENTATIONFRAMEWORK.") || !resourceName.EndsWith("G.RESOURCES")) &&
                (!resourceName.EndsWith("G.RESOURCES")) && 
                (!resourceName.StartsWith("ZENROVIO.AUDIOGRAMMODULE.UI")) &&
                (!resourceName.EndsWith("ZH-HANT.RESOURCES")) && (!resourceName.EndsWith("ZH-HANS.RESOURCES")))
            {
                if (_beginInvoke == null)
                    return null;

                _beginInvoke.BeginInvoke<Exception>(HandleUnhandledException, new Exception(
                    string.Format(CultureInfo.InvariantCulture, "**** APPDOMAIN ResourceResolve **** Unable to resolve resource with name: {0}", args.Name)));
            }

            return null;
        }

        /// <summary>
        /// Records the exception with TrackData, then writes it at Fatal level after a separator
        /// line.
        /// </summary>
        static private void LogException(Exception ex, bool shownToUser)
        {
            TrackData.UnhandledExceptionOccurred(ex, shownToUser);

            _log.Fatal("==================================================================");
            _log.Fatal("UNEXPECTED EXCEPTION - UNEXPECTED EXCEPTION - UNEXPECTED EXCEPTION" + Environment.NewLine, ex);
        }
    }
}
