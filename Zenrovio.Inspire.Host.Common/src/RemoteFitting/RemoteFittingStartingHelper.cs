using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Host.Common.RemoteFitting
{
    /// <summary>
    /// Starts a live remote fitting from the <c>inspireremotefitting://</c> links that the host
    /// selector (Inspire.Host.Selector.exe) hands on: a link a host starts with, or one that the
    /// selector leaves in RemoteFitting.txt for a host that already runs.
    /// </summary>
    public class RemoteFittingStartingHelper
    {
        private const string RemoteFittingLinkStart = "inspireremotefitting://";

        private const string HostSelectorFileName = "Inspire.Host.Selector.exe";

        private const string RemoteFittingFileName = "RemoteFitting.txt";

        private static readonly string _inspireOSFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zenrovio Laboratories", "InspireOS");

        private readonly FileSystemWatcher _remoteFittingFileWatcher;

        private readonly object _remoteFittingFileLock = new object();

        /// <summary>
        /// Watches for the links that the host selector leaves for this running program; the
        /// selector writes them only into an existing InspireOS folder.
        /// </summary>
        public RemoteFittingStartingHelper()
        {
            if (Directory.Exists(_inspireOSFolder))
            {
                _remoteFittingFileWatcher = new FileSystemWatcher(_inspireOSFolder, RemoteFittingFileName);
                _remoteFittingFileWatcher.Created += RemoteFittingFileWritten;
                _remoteFittingFileWatcher.Changed += RemoteFittingFileWritten;
                _remoteFittingFileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Raised, on a worker thread, with each link that arrives while the program runs.
        /// </summary>
        public event EventHandler<string> LiveRemoteFittingRequested;

        /// <summary>
        /// True for a remote-fitting link; the scheme is compared ignoring case, as the selector does.
        /// </summary>
        public static bool IsRemoteFittingStartingAction(string action)
        {
            return action != null && action.StartsWith(RemoteFittingLinkStart, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads the manufacturer module from a remote-fitting <paramref name="initialAction"/> and,
        /// when this host already runs in another process, hands the link to it through the host
        /// selector.
        /// </summary>
        /// <param name="manufacturerModuleID">The link's moduleId; empty when the action is no link or
        /// names none.</param>
        /// <returns>true when the link went to the running process and this one should exit.</returns>
        public static bool StartAnotherProcessIfRequired(string initialAction, string[] args, out string manufacturerModuleID)
        {
            manufacturerModuleID = string.Empty;
            if (!IsRemoteFittingStartingAction(initialAction))
            {
                return false;
            }

            string moduleId;
            if (GetLinkParameters(initialAction).TryGetValue("moduleId", out moduleId))
            {
                manufacturerModuleID = moduleId;
            }

            Process currentProcess = Process.GetCurrentProcess();
            string hostSelectorPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, HostSelectorFileName);
            if (Process.GetProcessesByName(currentProcess.ProcessName).Length < 2 || !File.Exists(hostSelectorPath))
            {
                return false;
            }

            // The selector finds the host running and leaves the link in RemoteFitting.txt for it.
            Process.Start(new ProcessStartInfo(hostSelectorPath, "\"" + initialAction + "\""));
            return true;
        }

        /// <summary>
        /// When the program starts with a remote-fitting link, the live remote fitting is launched
        /// once the program runs.
        /// </summary>
        public void SetPostStartupAction(InspireBootstrapper bootstrapper, string initialAction)
        {
            if (IsRemoteFittingStartingAction(initialAction))
            {
                bootstrapper.PostStartupAction = () => AttemptToLaunchInspireSession(initialAction);
            }
        }

        /// <summary>
        /// Opens the live remote fitting of the patient selected in the cloud application, on the
        /// UI thread, unless the program is busy.
        /// </summary>
        public void AttemptToLaunchInspireSession(string remoteFittingLink)
        {
            AppController controller = AppController.Instance;
            if (controller == null || !IsRemoteFittingStartingAction(remoteFittingLink))
            {
                return;
            }

            controller.BeginInvoke.BeginInvoke(() =>
            {
                if (controller.CanAutoLaunchRemoteProgrammingSession())
                {
                    controller.NavigateToCloudFittingForSelectedPatient();
                }
            });
        }

        /// <summary>
        /// The parameters after the scheme, split on '&amp;' and '=' as the host selector splits them.
        /// </summary>
        private static IDictionary<string, string> GetLinkParameters(string link)
        {
            return link.Substring(RemoteFittingLinkStart.Length).Split('&').Select(parameter => parameter.Split('=')).ToDictionary(pair => pair[0], pair => pair[1]);
        }

        private void RemoteFittingFileWritten(object sender, FileSystemEventArgs e)
        {
            // The link is left for a helper that someone listens to.
            EventHandler<string> liveRemoteFittingRequested = LiveRemoteFittingRequested;
            if (liveRemoteFittingRequested == null)
            {
                return;
            }

            string link;
            // One event at a time, so a link that raises several file events is taken once.
            lock (_remoteFittingFileLock)
            {
                try
                {
                    link = File.ReadAllText(e.FullPath).Trim();
                }
                catch (IOException)
                {
                    // Still being written, or already taken; a later event reads it.
                    return;
                }

                // A part-written link stays for the event of the rest of the write.
                if (!IsRemoteFittingStartingAction(link))
                {
                    return;
                }

                File.Delete(e.FullPath);
            }

            liveRemoteFittingRequested(this, link);
        }
    }
}
