/*
 * Starts the installer as a single instance, configures log4net logging and turns unhandled
 * UI-thread exceptions into logged, tracked errors and a process exit code. A static named mutex,
 * owned from type initialization by the first process, decides in OnStartup whether to continue or
 * shut down. Logging is set up from a file name in the program arguments or from the exe config,
 * then authenticated users get modify rights on each file appender's log file. The dispatcher
 * handler logs every level of the inner-exception chain, passes the collected text to
 * ProgramArgumentMode for tracking, and exits with a code from an innermost SilentException or -1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Inspire.InstallProcess;
using log4net;
using log4net.Config;

namespace Inspire.Setup
{
    public partial class App
    {
        /// <summary>
        /// Kept in a static field so ownership lasts for the whole process; if another process
        /// already created the mutex, this one does not own it.
        /// </summary>
        private static Mutex mutex = new Mutex(true, string.Format("{0}.{1}", "Inspire.Setup", "0"));

        protected override void OnStartup(StartupEventArgs e)
        {
            //only allow a single instance of the installer
            if (mutex.WaitOne(TimeSpan.Zero, true))
            {
                base.OnStartup(e);
                // Attached only after the instance check, so a second instance shuts down without
                // it.
                DispatcherUnhandledException += App_DispatcherUnhandledException;
                // Makes relative paths such as the config file below resolve against the
                // executable's folder.
                Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
                
                string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Set before logging is configured below, so configuration read afterwards can see
                // the variable.
                Environment.SetEnvironmentVariable("LOG4NET_COMMONAPPDATA", commonAppData);

                ProgramArgumentMode programArguments = ProgramArgumentMode.Instance;
                // Must come before the IsLoggingWithFileName check, which reads what this
                // assignment sets.
                programArguments.Args = e.Args; //loads logging information

                // Start LogCapture
                if (programArguments.IsLoggingWithFileName)
                {
                    Log4NetAppender.Log(programArguments.FileName);
                    LogInitialMessage();
                }
                else
                {
                    XmlConfigurator.Configure(new FileInfo("Inspire.Setup.exe.config"));
                    LogInitialMessage();
                }

                // Try to give all-users modify permissions to the log files
                // Needed for silent uninstall when logging is on
                try
                {
                    // Only FileAppenders with a non-empty File are changed; the first exception
                    // ends the loop, skips the remaining appenders and is only logged, so startup
                    // still continues.
                    foreach (log4net.Appender.IAppender appender in LogManager.GetRepository().GetAppenders())
                    {
                        log4net.Appender.FileAppender fileAppender = appender as log4net.Appender.FileAppender;
                        if (fileAppender == null || string.IsNullOrEmpty(fileAppender.File)) continue;
                        FileInfo fileInfo = new FileInfo(fileAppender.File);
                        System.Security.AccessControl.FileSecurity fileSec = fileInfo.GetAccessControl();
                        // Grants Modify to the well-known Authenticated Users SID as an Allow
                        // rule.
                        System.Security.AccessControl.FileSystemAccessRule allAuthRule = new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AuthenticatedUserSid, null), System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.AccessControlType.Allow);
                        fileSec.AddAccessRule(allAuthRule);
                        fileInfo.SetAccessControl(fileSec);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.GetLogger(typeof(App)).Error("Failed to set permissions for log file directory. Logging may not work correctly.", ex);
                }
            }
            else
            {
                // A second instance exits here without running base.OnStartup or setting up
                // logging.
                Shutdown();
            }
        }

        private static void LogInitialMessage()
        {
            ILog log = LogManager.GetLogger(typeof(App));

            // Only the time of day is stored, on the shared singleton, so later code can read the
            // start time.
            ProgramArgumentMode.Instance.StartTime = DateTime.Now.TimeOfDay;
            log.Info(ProgramArgumentMode.Instance.StartTime + " Logging started.");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Tracking is stopped before the base exit handling runs.
            ProgramArgumentMode.Instance.StopTracking();

            base.OnExit(e);
            DispatcherUnhandledException -= App_DispatcherUnhandledException;
        }
        
        void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ILog log = LogManager.GetLogger(typeof(App));
            log.Info("App_DispatcherUnhandledException");
            // Marking the exception handled stops WPF's default termination; the process is ended
            // explicitly in ExitCode with a chosen code.
            e.Handled = true;
            ShowError(e);
            ExitCode(e, log);
        }
        
        void ExitCode(DispatcherUnhandledExceptionEventArgs e, ILog log)
        {
            SilentException silentException = GetInnermostException(e) as SilentException;
            // For example, a SilentException with ErrorCode 5 wrapped in another exception gives
            // exit code 5; any other innermost type gives -1.
            int exitCode = silentException == null ? -1 : silentException.ErrorCode;
            log.Info("Exit code: " + exitCode.ToString(CultureInfo.InvariantCulture)); // UIString: no translation needed
            Shutdown(exitCode);
        }

        static void ShowError(DispatcherUnhandledExceptionEventArgs e)
        {
            ILog log = LogManager.GetLogger(typeof(App));

            Exception ex = e.Exception;
            Dictionary<string, string> errors = new Dictionary<string, string>();
            // The builder starts with the outermost message and trace; since the loop also starts
            // at e.Exception, its first "Inner:" entry repeats them.
            StringBuilder sb = new StringBuilder(ex.Message);
            sb.Append("Stack Trace: " + ex.StackTrace); // UIString: no translation needed

            while (ex != null)
            {
                log.Fatal("========================================");
                log.Fatal("Source: " + ex.Source); // UIString: no translation needed
                log.Fatal("Message: " + ex.Message); // UIString: no translation needed
                log.Fatal("Trace: " + ex.StackTrace); // UIString: no translation needed
                log.Fatal("========================================");
                sb.AppendLine();
                sb.Append("Inner: " + ex.Message); // UIString: no translation needed
                sb.Append("Stack Trace: " + ex.StackTrace); // UIString: no translation needed

                // With logging on, each level of the chain shows its own message box, so a
                // three-level chain shows three boxes.
                if (ProgramArgumentMode.Instance.IsLogging)
                {
                    MessageBox.Show(ex.StackTrace);
                }
                
                ex = ex.InnerException;
            }
            // All collected text goes into one entry under a fixed key.
            errors.Add("InspireInstall Error", sb.ToString());

            ProgramArgumentMode.Instance.TrackException(errors);
        }

        static Exception GetInnermostException(DispatcherUnhandledExceptionEventArgs e)
        {
            Exception innermost = e.Exception;
            // Follows InnerException to the last link; e.Exception is dereferenced without a null
            // check.
            while (innermost.InnerException != null)
            {
                innermost = innermost.InnerException;    
            }

            return innermost;
        }
    }
}
