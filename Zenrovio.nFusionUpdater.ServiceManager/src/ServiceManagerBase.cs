/*
 * Runs a tray-icon client for a separate updater Windows service. The constructor picks a UI
 * language, builds the tray menu and the shared WPF updater window, makes sure the service is
 * running, then wraps its own handlers as remote events and subscribes them on a service proxy
 * obtained lazily over an IPC remoting channel. Service callbacks that touch the UI check
 * InvokeRequired and re-invoke themselves on the control's thread, and state changes are routed to
 * notifications shown in the one shared updater window. User actions call back into the service on
 * new threads. Session switches detach and reattach the service events, and session end or Dispose
 * tears down the subscriptions, the channel and the system event hooks.
 */
using Zenrovio.Updater2.Common;
namespace Zenrovio.nFusionUpdater.ServiceManager
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Resources;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.ServiceProcess;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using System.Windows.Media;
    using Common;
    using InspireStringEnums;
    using Inspire.Framework.CustomMessageCore;
    using Inspire.Framework.GlobalResources;
    using Inspire.Framework.Remoting;
    using Zenrovio.Inspire.Framework.Remoting;
    using Zenrovio.Inspire.Framework.CustomMessageCore;

    using Zenrovio.Shared.Controls.WPF;

    /// <summary>
    /// Application that resides in the system tray and interact with the Updater Service.
    /// </summary>
    internal class ServiceManagerBase : UserControl
    {
        #region Constructors and Destructors

        /// <summary>
        /// The order here matters: the language must be chosen before the translator locale is set,
        /// the components must exist before Localize writes their text, and the service must be
        /// running before the event subscriptions reach it through the proxy.
        /// </summary>
        internal ServiceManagerBase()
        {
            // Hooked first so that a failure anywhere in the rest of construction is still written
            // to the error log.
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
            this.SetLanguageIfNotSet();

            // Assigned only after SetLanguageIfNotSet, so every translated string below, including
            // the startup error box, uses the resolved language.
            UpdaterTranslator.Locale = Configuration.Language;
            // Initialize runs InitializeComponent, which creates the menu items and tray icon that
            // Localize rewrites next.
            this.Initialize();
            this.Localize();

            // False when the service was neither running nor reached the Running state within the
            // 60 second wait in StartService; the message box then uses the button captions that
            // Localize just set.
            if (!this.StartServiceIfNotRunning())
            {
                SimpleCustomWpfMessageBox.Show(
                    string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.CouldNotStartOrConnectToService), UpdaterTranslator.GetString(UpdaterStringKeys.Inspire)),
                    UpdaterTranslator.GetString(UpdaterStringKeys.Inspire),
                    MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Error,
					topMostDialogOwner:null);

                // Hiding the icon first removes it from the tray, because Kill ends the process at
                // once and Dispose never runs to do it.
                this.serviceManagerIcon.Visible = false;
                // Kill ends the process immediately, so none of the handler creation or
                // subscriptions below happen in this case.
                Process.GetCurrentProcess().Kill();
            }
            
            // Each handler is wrapped once and kept in a field, so that the unsubscribe code can
            // later remove the very same delegate instances it added.
            this.proxyCredentialsRequiredHandler = ProxyCredentialsRemoteEvent.Create(this.UpdaterService_ProxyCredentialsRequired);
            this.downloadProgressHandler = GenericRemoteEvent<DownloadProgressEventArgs>.Create(this.UpdaterService_DownloadProgress);
            this.installUpdateRequiredHandler = GenericRemoteEvent<InstallUpdateEventArgs>.Create(this.UpdaterService_InstallRequired);
            this.installProgressHandler = GenericRemoteEvent<InstallProgressEventArgs>.Create(this.UpdaterService_InstallProgress);
            this.stateChangedHandler = GenericRemoteEvent<StateChangedEventArgs>.Create(this.UpdaterService_StateChanged);
            this.exitedHandler = GenericRemoteEvent<EventArgs>.Create(this.UpdaterService_Exited);
            this.checkForUpdatesHandler = GenericRemoteEvent<CheckForUpdatesEventArgs, UpdateWrapper>.Create(this.UpdaterService_CheckForUpdatesRequested);
            this.isServiceManagerAttachedHandler = GenericRemoteEvent<EventArgs>.Create(this.UpdaterService_IsServiceManagerAttached);
            this.calculateFileHashHandler = GenericRemoteEvent<CalculateFileHashEventArgs, FileHash>.Create(this.UpdaterService_CalculateFileHash);
            this.clientsTimeNotInSyncWithServer = GenericRemoteEvent<EventArgs>.Create(this.UpdaterService_ClientsTimeNotInSyncWithServer);
            // Client machine details are copied into Configuration here, before the service events
            // are connected at the end of the constructor.
            Configuration.ProgrammerName = ClientData.ProgrammerName;
            Configuration.GraphicsTier = ClientData.GraphicsTier;
            Configuration.ScreenCount = ClientData.ScreenCount;
            Configuration.PrimaryScreenResolutionWidth = ClientData.PrimaryScreenResolutionWidth;
            Configuration.PrimaryScreenResolutionHeight = ClientData.PrimaryScreenResolutionHeight;

            // System events are hooked before the service events; ConnectToServiceEvents is the
            // first use of the UpdaterService property, so the IPC channel gets registered at that
            // point.
            this.ConnectToSystemEvents();
            this.ConnectToServiceEvents();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Teardown order: service event handlers are removed through the proxy while the remoting
        /// channel still exists, then the channel is unregistered, then the static system event
        /// hooks are released so they no longer reference this instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When UpdaterService_Exited has already cleared connectedToServiceEvents, this call
            // removes nothing.
            this.DisonnectFromServiceEvents();
            this.DisposeRemotingChannels();
            this.DisconnectFromSystemEvents();
            try
            {
                // Saving settings can throw ConfigurationErrorsException when the config file
                // can't be written; it is swallowed so the rest of the teardown still runs.
                Properties.Settings.Default.Save();
            }
            catch (ConfigurationErrorsException)
            {
                // Settings can't be saved, give up.
            }

            // Hidden explicitly so the icon leaves the tray immediately instead of lingering after
            // the process ends.
            this.serviceManagerIcon.Visible = false;

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ServiceManagerBase));
            this.serviceManagerMenu = new ContextMenuStrip(this.components);
            this.checkForUpdatesToolStripMenuItem = new ToolStripMenuItem();
            this.editPreferencesToolStripMenuItem = new ToolStripMenuItem();
            this.separator1ToolStripMenuItem = new ToolStripSeparator();
            this.separator2ToolStripMenuItem = new ToolStripSeparator();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.serviceManagerIcon = new NotifyIcon(this.components);
            this.serviceManagerMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // serviceManagerMenu
            // 
            this.serviceManagerMenu.Items.AddRange(new ToolStripItem[] { this.checkForUpdatesToolStripMenuItem, this.editPreferencesToolStripMenuItem, this.separator1ToolStripMenuItem, this.separator2ToolStripMenuItem, this.aboutToolStripMenuItem, this.exitToolStripMenuItem });
            this.serviceManagerMenu.Name = "serviceManagerMenu";
            this.serviceManagerMenu.Size = new System.Drawing.Size(242, 148);
            this.serviceManagerMenu.Opening += new CancelEventHandler(this.serviceManagerMenu_Opening);
            // 
            // checkForUpdatesToolStripMenuItem
            // 
            this.checkForUpdatesToolStripMenuItem.Name = "checkForUpdatesToolStripMenuItem";
            this.checkForUpdatesToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.checkForUpdatesToolStripMenuItem.Text = "Check for &updates";
            this.checkForUpdatesToolStripMenuItem.Click += new EventHandler(this.checkForUpdatesToolStripMenuItem_Click);
            // 
            // editPreferencesToolStripMenuItem
            // 
            this.editPreferencesToolStripMenuItem.Name = "editPreferencesToolStripMenuItem";
            this.editPreferencesToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.editPreferencesToolStripMenuItem.Text = "Edit &preferences";
            this.editPreferencesToolStripMenuItem.Click += new EventHandler(this.editPreferencesToolStripMenuItem_Click);
            // 
            // separator1ToolStripMenuItem
            // 
            this.separator1ToolStripMenuItem.Name = "separator1ToolStripMenuItem";
            this.separator1ToolStripMenuItem.Size = new System.Drawing.Size(238, 6);
            // 
            // separator2ToolStripMenuItem
            // 
            this.separator2ToolStripMenuItem.Name = "separator2ToolStripMenuItem";
            this.separator2ToolStripMenuItem.Size = new System.Drawing.Size(238, 6);
            this.separator2ToolStripMenuItem.Visible = false;
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(241, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // serviceManagerIcon
            // 
            this.serviceManagerIcon.ContextMenuStrip = this.serviceManagerMenu;
            this.serviceManagerIcon.Icon = (System.Drawing.Icon)resources.GetObject("serviceManagerIcon.Icon");
            this.serviceManagerIcon.Text = "Inspire Updater";
            this.serviceManagerIcon.Visible = true;
            this.serviceManagerIcon.DoubleClick += new EventHandler(this.serviceManagerIcon_DoubleClick);
            this.serviceManagerIcon.BalloonTipClicked += new EventHandler(this.serviceManagerIcon_BalloonTipClicked);
            // 
            // ServiceManagerBase
            // 
            this.Name = "ServiceManagerBase";
            this.serviceManagerMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Safe to call repeatedly: the connectedToServiceEvents flag keeps a second call, for
        /// example on ConsoleConnect, from adding every handler twice. SendMissedEvents is still
        /// requested on every call.
        /// </summary>
        private void ConnectToServiceEvents()
        {
            if (!this.connectedToServiceEvents)
            {
                UpdaterService.ProxyCredentialsRequired += this.proxyCredentialsRequiredHandler;
                UpdaterService.DownloadProgress += this.downloadProgressHandler;
                UpdaterService.InstallUpdateRequired += this.installUpdateRequiredHandler;
                UpdaterService.InstallProgress += this.installProgressHandler;
                UpdaterService.StateChanged += this.stateChangedHandler;
                UpdaterService.CheckForUpdatesRequested += this.checkForUpdatesHandler;
                UpdaterService.IsServiceManagerAttached += this.isServiceManagerAttachedHandler;
                UpdaterService.ClientsTimeNotInSyncWithServer += this.clientsTimeNotInSyncWithServer;
                UpdaterService.CalculateFileHashRequested += this.calculateFileHashHandler;

                // Exited is tracked by its own flag because ConsoleDisconnect leaves it attached
                // while the other handlers are removed; without this check a reconnect would add
                // it a second time and raise Exiting twice for one service exit.
                if (!this.connectedToExitedEvent)
                {
                    UpdaterService.Exited += this.exitedHandler;
                    this.connectedToExitedEvent = true;
                }

                // Set only after all handlers are added, so DisonnectFromServiceEvents removes
                // exactly the set added here.
                this.connectedToServiceEvents = true;
            }

            // reconnecting to the server, send the events that were missed.
            // use a new thread so that application startup is not delayed.
            ThreadUtilities.RunOnNewThread(() => UpdaterService.SendMissedEvents());
        }

        /// <summary>
        /// Removes every handler, Exited included, and resets both flags so that the next
        /// ConnectToServiceEvents subscribes everything again.
        /// </summary>
        private void DisonnectFromServiceEvents()
        {
            if (this.connectedToServiceEvents)
            {
                UpdaterService.ProxyCredentialsRequired -= this.proxyCredentialsRequiredHandler;
                UpdaterService.DownloadProgress -= this.downloadProgressHandler;
                UpdaterService.InstallUpdateRequired -= this.installUpdateRequiredHandler;
                UpdaterService.InstallProgress -= this.installProgressHandler;
                UpdaterService.StateChanged -= this.stateChangedHandler;
                UpdaterService.CheckForUpdatesRequested -= this.checkForUpdatesHandler;
                UpdaterService.IsServiceManagerAttached -= this.isServiceManagerAttachedHandler;
                UpdaterService.ClientsTimeNotInSyncWithServer -= this.clientsTimeNotInSyncWithServer;
                UpdaterService.CalculateFileHashRequested -= this.calculateFileHashHandler;
                UpdaterService.Exited -= this.exitedHandler;

                this.connectedToServiceEvents = false;
                this.connectedToExitedEvent = false;
            }
        }

        /// <summary>
        /// SystemEvents events are static and hold a reference to this instance until
        /// DisconnectFromSystemEvents removes the handlers in Dispose.
        /// </summary>
        private void ConnectToSystemEvents()
        {
            SystemEvents.SessionSwitch += this.SystemEvents_SessionSwitch;
            SystemEvents.SessionEnding += this.SystemEvents_SessionEnding;
        }

        private void DisconnectFromSystemEvents()
        {
            SystemEvents.SessionSwitch -= this.SystemEvents_SessionSwitch;
            SystemEvents.SessionEnding -= this.SystemEvents_SessionEnding;
        }

        /// <summary>
        /// Only console connect and disconnect are acted on; every other switch reason, such as
        /// lock, unlock or remote connect, leaves the subscriptions as they are.
        /// </summary>
        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.ConsoleConnect:
                    this.ConnectToServiceEvents();
                    break;
                case SessionSwitchReason.ConsoleDisconnect:
                    // This clears connectedToExitedEvent, so the two lines below re-add Exited
                    // alone and set the flag again, which lets the next ConsoleConnect skip
                    // re-adding it.
                    this.DisonnectFromServiceEvents();
                    // keep getting exited events while disconnected so that
                    // service manager won't leave an orphan service running in the
                    // production cabinet when a remote user is connected at shutdown.
                    UpdaterService.Exited += this.exitedHandler;
                    this.connectedToExitedEvent = true;
                    break;
            }
        }

        /// <summary>
        /// Logoff or shutdown disposes the whole manager at once: service events, remoting channel,
        /// system hooks and tray icon.
        /// </summary>
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Only logs; three cases are handled. An Exception is logged with its details, a
        /// non-Exception object is logged through its ToString, and a null object is logged as the
        /// fixed text below.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject != null)
            {
                var ex = e.ExceptionObject as Exception;
                if (ex != null)
                {
                    ErrorLog.LogException(ex, "Service manager application domain unhandled exception");
                }
                else
                {
                    var msg = new StringBuilder();
                    msg.Append("Service manager application domain unhandled exception:\n");
                    msg.Append(e.ExceptionObject.ToString());

                    ErrorLog.LogMessage(msg.ToString());
                }
            }
            else
            {
                const string MSG = "Service manager application domain unhandled exception:\nnull"; 
                ErrorLog.LogMessage(MSG);
            }
        }

        /// <summary>
        /// Runs only when no language is configured. Tries each available language against the
        /// thread UI culture: an exact match wins and stops the loop; a match with the thread
        /// culture's parent is taken but the loop goes on, so a later exact match can replace it; a
        /// language whose own parent matches is taken only while nothing has matched yet. Example
        /// with thread culture fr-CA and languages en, fr, fr-CA: en matches nothing, fr matches
        /// the thread parent and is stored, then fr-CA matches exactly and ends the loop.
        /// </summary>
        private void SetLanguageIfNotSet()
        {
            if (string.IsNullOrEmpty(Configuration.Language))
            {
                CultureInfo threadCulture = Thread.CurrentThread.CurrentUICulture;
                foreach (string language in Configuration.AvailableLanguages)
                {
                    try
                    {
                        // An unknown culture name throws ArgumentException
                        // (CultureNotFoundException derives from it), which the catch below turns
                        // into skipping that entry.
                        CultureInfo languageCulture = new CultureInfo(language);

                        // exact match
                        if (languageCulture.Equals(threadCulture))
                        {
                            Configuration.Language = language;
                            break;
                        }

                        // match with thread parent
                        if (languageCulture.Equals(threadCulture.Parent))
                        {
                            Configuration.Language = language;
                            continue;
                        }

                        // match with language parent
                        if (string.IsNullOrEmpty(Configuration.Language))
                        {
                            // Configuration.Language is written inside the loop, so this emptiness
                            // check only lets the first sibling-style match in. Example: thread
                            // culture de-DE and language de-AT share the parent de, so de-AT is
                            // chosen when nothing closer was found earlier.
                            if (Equals(languageCulture.Parent, threadCulture) || Equals(languageCulture.Parent, threadCulture.Parent))
                            {
                                // Keeps a language whose parent is the invariant culture from
                                // matching just because the thread culture's parent is also
                                // invariant, for example en when the thread culture is the neutral
                                // fr.
                                if (languageCulture.Parent != CultureInfo.InvariantCulture)
                                {
                                    Configuration.Language = language;
                                }
                            }
                        }
                    }
                    catch (ArgumentException)
                    {
                        // ignore, but don't store this language
                    }
                }

                // Reached when no available language relates to the thread culture at all; en is
                // preferred, otherwise the first entry in the list.
                if (string.IsNullOrEmpty(Configuration.Language))
                {
                    // no locale for the thread matches what's configured, just pick one
                    // use English (US), then fall back to the first just to pick one
                    if (Configuration.AvailableLanguages.Contains("en"))
                    {
                        Configuration.Language = "en";
                    }
                    else
                    {
                        Configuration.Language = Configuration.AvailableLanguages[0];
                    }
                }
            }
        }

        /// <summary>
        /// _updaterWindow already exists here because field initializers run before the constructor
        /// body, so the view model can take it as its owner window.
        /// </summary>
        private void Initialize()
        {
            this.InitializeComponent();
            // The skin is loaded before any WPF control or view model below is created.
            SkinResources.LoadSkin("Zenrovio");

            // One download progress view model and control are built here and reused by every
            // download notification, so progress state carries over between showings. Its
            // callbacks are, in order: install, cancel with a prompt, save the user's choice, and
            // edit preferences; the install and preferences callbacks hide the shared window
            // first.
            this._downloadProgressViewModel = new DownloadProgressViewModel(
                (o) =>
                {
                    this._updaterWindow.Hide();
                    this.InstallUpdates();
                },
                (o) => this.CancelUpdatesWithPrompt(),
                this.SaveUserChoice,
                (o) =>
                {
                    this._updaterWindow.Hide();
                    this.EditPreferences();
                },
                this._updaterWindow
                );

            this._downloadProgressControl = new DownloadProgressControl() { DataContext = this._downloadProgressViewModel };

            // Creates the control on the constructing thread; the InvokeRequired and Invoke calls
            // in the callbacks compare against and marshal onto this control.
            this.CreateControl();
        }

        /// <summary>
        /// Asks for confirmation first; only a result of "Yes" hides the window and starts deleting
        /// all updates on a background thread.
        /// </summary>
        private void DeleteUpdate()
        {
            // Forked Prompt
            if (
                SimpleCustomWpfMessageBox.Show(
                    UpdaterTranslator.GetString(UpdaterStringKeys.ForkedPromptExplanation),
                    UpdaterTranslator.GetString(UpdaterStringKeys.ForkedPromptTitle),
                    MessageBoxButtons.YesNo,
                    CustomMessageBoxIcon.Question,
					"",
                    topMostDialogOwner:this._updaterWindow) == "Yes")
            {
                this._updaterWindow.Hide();

                this.DeleteAllUpdates();
            }
        }

        /// <summary>
        /// On "Yes" the window stays open, as the comment below explains, and the re-download
        /// request goes to the service on a new thread.
        /// </summary>
        private void ReDownloadUpdate()
        {
            // Re-Download Prompt
            if (
                SimpleCustomWpfMessageBox.Show(
                    UpdaterTranslator.GetString(UpdaterStringKeys.ReDownloadForkedTitle),
                    UpdaterTranslator.GetString(UpdaterStringKeys.ReDownloadForkedPromptExplanation),
                    MessageBoxButtons.YesNo,
                    CustomMessageBoxIcon.Question,
					"",
                    topMostDialogOwner:this._updaterWindow) == "Yes")
            {
                // Don't hide the form here, because __downloadRestartPrompt_.Show() will continue this Threads 
                // execution but the MethodInvoker Delegate will not be complete, which will throw a 
                // TargetInvocationException

                ThreadUtilities.RunOnNewThread(() => UpdaterService.ReDownloadUpdates());
            }
        }

        /// <summary>
        /// Delete and re-download each get a confirmation prompt first; any other choice hides the
        /// window and forwards the choice to the service on a new thread without asking.
        /// </summary>
        private void SaveUserChoice(UpdateInstallChoice choice)
        {
            if (choice == UpdateInstallChoice.DeleteUpdate)
            {
                // this call needs to perform a download restart
                // first prompt the user to make sure they don't lose what they've 
                // already done 
                this.DeleteUpdate();
            }
            else if (choice == UpdateInstallChoice.ReDownloadUpdate)
            {
                this.ReDownloadUpdate();
            }
            else
            {
                this._updaterWindow.Hide();

                ThreadUtilities.RunOnNewThread(() => UpdaterService.SaveUserChoice(choice));
            }
        }
        
        /// <summary>
        /// Replaces the designer's English texts with translated ones and sets the captions that
        /// every SimpleCustomWpfMessageBox.Show call uses afterwards, so it must run after the
        /// translator locale is set and before any message box is shown.
        /// </summary>
        private void Localize()
        {
            this.serviceManagerIcon.Text = UpdaterTranslator.GetString(UpdaterStringKeys.InspireUpdater);
            this.checkForUpdatesToolStripMenuItem.Text = UpdaterTranslator.GetString(UpdaterStringKeys.CheckForUpdatesEllipsis);
            this.editPreferencesToolStripMenuItem.Text = UpdaterTranslator.GetString(UpdaterStringKeys.EditPreferencesEllipsis);
            this.aboutToolStripMenuItem.Text = UpdaterTranslator.GetString(UpdaterStringKeys.About);
            this.exitToolStripMenuItem.Text = UpdaterTranslator.GetString(UpdaterStringKeys.Exit);

            SimpleCustomWpfMessageBox.Initialize(
                UpdaterTranslator.GetString(UpdaterStringKeys.Ok),
                UpdaterTranslator.GetString(UpdaterStringKeys.Yes),
                UpdaterTranslator.GetString(UpdaterStringKeys.No),
                UpdaterTranslator.GetString(UpdaterStringKeys.InstallNowButton),
                UpdaterTranslator.GetString(UpdaterStringKeys.InstallAtExitButton),
                UpdaterTranslator.GetString(UpdaterStringKeys.ForkButton),
                UpdaterTranslator.GetString(UpdaterStringKeys.ReDownloadButton));            
        }

        /// <summary>
        /// Brings any open modal forms in focus and returns True if any were found; otherwise False.  
        /// </summary>
        private bool BringModalFormsToFront()
        {
            // All three flags are checked without stopping at the first hit, so every open modal
            // window is brought up; when several are open, the one activated last ends up in
            // front.
            bool found = false;

            if (this._currentlyShowingAboutDialog)
            {
                this.BringWindowToFront(this._aboutDialog);
                found = true;
            }

            if (this._currentlyShowingPreferencesDialog)
            {
                this.BringWindowToFront(this._preferencesDialog);
                found = true;
            }

            if (this._currentlyShowingUpdaterWindow)
            {
                this.BringWindowToFront(this._updaterWindow);
                found = true;
            }

            return found;
        }

        /// <summary>
        /// Delegate type used only to marshal BringWindowToFront onto the UI thread.
        /// </summary>
        private delegate void bringWindowsToFront(System.Windows.Window window);

        /// <summary>
        /// A minimized or maximized window is restored to Normal before Activate; a null window is
        /// ignored, which covers a flag set before its dialog field is assigned.
        /// </summary>
        private void BringWindowToFront(System.Windows.Window window)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new bringWindowsToFront(this.BringWindowToFront), new object[] { window });
                return;
            }

            if (window != null)
            {
                if (window.WindowState != System.Windows.WindowState.Normal)
                {
                    window.WindowState = System.Windows.WindowState.Normal;
                }

                window.Activate();
            }
        }

        /// <summary>
        /// Cancelling the opening suppresses the tray menu while any modal window is open, so a
        /// right-click brings that window forward instead of offering actions.
        /// </summary>
        private void serviceManagerMenu_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = this.BringModalFormsToFront();
        }

        /// <summary>
        /// With nothing open, a double-click asks the service for its state on a background thread.
        /// </summary>
        private void serviceManagerIcon_DoubleClick(object sender, EventArgs e)
        {
            if (!this.BringModalFormsToFront())
            {
                this.ShowState();
            }
        }

        /// <summary>
        /// In this class a balloon tip is shown only for the clock-out-of-sync warning, so a click
        /// on it opens the Windows date and time control panel.
        /// </summary>
        private void serviceManagerIcon_BalloonTipClicked(object sender, EventArgs e)
        {
            // Open the system time/date control panel.
            Process.Start("timedate.cpl");
        }

        /// <summary>
        /// The check is skipped while a modal window is open; that window is brought forward
        /// instead.
        /// </summary>
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!this.BringModalFormsToFront())
            {
                // use a new thread because this is a blocking call and should not block the UI while waiting for service to communicate with internet
                ThreadUtilities.RunOnNewThread(() => UpdaterService.CheckForUpdates());
            }
        }

        private void editPreferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.EditPreferences();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.About();
        }

        /// <summary>
        /// Exiting is raised to the owner of this instance; this handler itself does not dispose
        /// anything.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OnExiting();
        }

        /// <summary>
        /// Lazily builds the remoting proxy on first use. The IPC channel is registered once,
        /// guarded by its own flag, so a later retry after a failed GetObject does not register the
        /// same channel a second time, which remoting rejects. The proxy is cached only after
        /// GetObject succeeds.
        /// </summary>
        private IUpdaterServiceUIController UpdaterService
        {
            get
            {
                if (this.updaterService == null)
                {
                    if (!this.remotingChannelRegistered)
                    {
                        RemotingHelper.CreateAndRegisterIpcChannel(Configuration.ServiceManagerPort);
                        RemotingConfiguration.RegisterWellKnownClientType(typeof(IUpdaterServiceUIController), "ipc://nFusionUpdater2/nFusionUpdaterServer2");
                        this.remotingChannelRegistered = true;
                    }

                    this.updaterService = (IUpdaterServiceUIController)RemotingHelper.GetObject(typeof(IUpdaterServiceUIController));
                }

                return this.updaterService;
            }
        }

        /// <summary>
        /// True when the service is already running or could be started; a service in any other
        /// status, for example still starting, leads to a Start attempt.
        /// </summary>
        private bool StartServiceIfNotRunning()
        {
            bool retVal = false;

            if (IsServiceRunning())
            {
                retVal = true;
            }
            else
            {
                retVal = StartService();
            }

            return retVal;
        }

        /// <summary>
        /// Start followed by a wait of at most 60000 ms (60 seconds) for the Running status; a
        /// timeout or any other exception, such as the service not being installed, is logged and
        /// turns into false.
        /// </summary>
        private static bool StartService()
        {
            bool retVal = false;

            ServiceController controller = new ServiceController("InspireApplicationUpdater");

            try
            {
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMilliseconds(60000));
                retVal = true;
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Service manager starting service : InspireApplicationUpdater");
            }

            return retVal;
        }

        /// <summary>
        /// Reading Status throws when the service does not exist; that is logged and reported as
        /// not running.
        /// </summary>
        private static bool IsServiceRunning()
        {
            try
            {
                ServiceController controller = new ServiceController("InspireApplicationUpdater");

                if (controller.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Service manager checking status of InspireApplicationUpdater service");
            }

            return false;
        }
        
        /// <summary>
        /// Runs synchronously for the service: the returned args, carrying the user name, password
        /// and whether the user went on, are the answer the service receives. Errors are logged and
        /// rethrown with throw; so they still reach the remote caller with the original stack.
        /// </summary>
        private ProxyCredentialsRequiredEventArgs UpdaterService_ProxyCredentialsRequired(object sender, ProxyCredentialsRequiredEventArgs e)
        {
            try
            {
                return this.PromptForProxyCredentials(e);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager proxy credentials required event handler");
                throw;
            }
        }

        /// <summary>
        /// The last argument passed on is the event's update title. Like the other handlers, it
        /// logs and rethrows any error.
        /// </summary>
        private void UpdaterService_DownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            try
            {
                this.HandleDownloadProgress(e.SessionBytesDownloaded, e.SessionBytesTotal, e.SessionDownloadTime, e.Validating, e.IsInternetAvailable, e.UpdateTitle);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager download progress event handler");
                throw;
            }
        }

        /// <summary>
        /// Starts or attaches to activation of the given update file; failures are logged and
        /// rethrown to the service.
        /// </summary>
        private void UpdaterService_InstallRequired(object sender, InstallUpdateEventArgs e)
        {
            try
            {
                this.InstallUpdate(e.Update, e.FileName, e.AlreadyInProgress);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager install update event handler");
                throw;
            }
        }

        private void UpdaterService_InstallProgress(object sender, InstallProgressEventArgs e)
        {
            try
            {
                this.HandleInstallProgress(e.InstalledUpdatesCount, e.TotalUpdatesCount);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager install progress event handler");
                throw;
            }
        }

        /// <summary>
        /// All state-driven UI goes through HandleStateChanged; an args type that doesn't match the
        /// state surfaces here as a logged and rethrown cast exception.
        /// </summary>
        private void UpdaterService_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                this.HandleStateChanged(e.NewState, e.DisplayNotification, e.StateData);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager state changed event handler");
                throw;
            }
        }

        /// <summary>
        /// Clearing the flag makes the later Dispose skip removing the handlers through a proxy
        /// whose service is exiting; Exiting is then raised to the owner.
        /// </summary>
        private void UpdaterService_Exited(object sender, EventArgs e)
        {
            this.connectedToServiceEvents = false; // don't disconnect events since we are already exiting
            this.OnExiting();
        }

        /// <summary>
        /// The service hands the update check to this process: a facade for the given updates
        /// location performs the query, and its UpdateWrapper result is returned to the service as
        /// the event's reply.
        /// </summary>
        private UpdateWrapper UpdaterService_CheckForUpdatesRequested(object sender, CheckForUpdatesEventArgs e)
        {
            try
            {
                IUpdatesServer updatesServer = new UpdatesServerInternetFacade(e.UpdatesLocation);
                return updatesServer.CheckForUpdates2(e.ClientId, e.ClientId2, e.Application, e.Properties, e.TestMode);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager check for updates event handler");
                throw;
            }
        }

        // This is just a check to make sure service manager is attaching to the server properly
        private void UpdaterService_IsServiceManagerAttached(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unlike the other handlers, a failure here is only logged and not rethrown, so the
        /// service never sees it. The icon is forced visible first, and the balloon is requested
        /// for 10000 ms (10 seconds).
        /// </summary>
        private void UpdaterService_ClientsTimeNotInSyncWithServer(object sender, EventArgs e)
        {
            try
            {
                this.serviceManagerIcon.BalloonTipTitle = UpdaterTranslator.GetString(UpdaterStringKeys.ClockOutOfSync);
                this.serviceManagerIcon.BalloonTipText = UpdaterTranslator.GetString(UpdaterStringKeys.ClockOutOfSyncMessage);
                this.serviceManagerIcon.BalloonTipIcon = ToolTipIcon.Info;
                this.serviceManagerIcon.Visible = true;
                this.serviceManagerIcon.ShowBalloonTip(10000);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "Exception occured while displaying BalloonTip.");
            }
        }

        /// <summary>
        /// The service passes a file name, and the hash computed in this process is returned as the
        /// event's reply.
        /// </summary>
        private FileHash UpdaterService_CalculateFileHash(object sender, CalculateFileHashEventArgs e)
        {
            try
            {
                return this.CalculateFileHash(e.FileName);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager calculate file hash handler");
                throw;
            }
        }
        
        /// <summary>
        /// Raised by the UpdateActivator created in InstallUpdate; the finished update is handed
        /// back to the service on a background thread.
        /// </summary>
        private void updateActivator_ActivationComplete(object sender, UpdateActivationEventArgs e)
        {
            try
            {
                this.HandleInstalledUpdate(e.Update);
            }
            catch (Exception ex)
            {
                ErrorLog.LogException(ex, "ServiceManager activation complete event handler");
                throw;
            }
        }

        /// <summary>
        /// The service call can block, so it runs off the UI thread.
        /// </summary>
        private void ShowState()
        {
            // use a new thread because this is a blocking call and should not block the UI while waiting for service to communicate with internet
            ThreadUtilities.RunOnNewThread(() => UpdaterService.ShowState());
        }

        private delegate void editPreferences();

        /// <summary>
        /// Marshals itself to the UI thread, then shows the preferences dialog modally; ShowDialog
        /// blocks until the dialog closes. The finally block clears the flag and the field even
        /// when an exception occurs, so BringModalFormsToFront never targets a closed dialog.
        /// Unlike About, this method does not check for other open modal windows itself; the tray
        /// menu's Opening handler stops the menu path while one is open.
        /// </summary>
        private void EditPreferences()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new editPreferences(this.EditPreferences));
                return;
            }

            try
            {
                this._currentlyShowingPreferencesDialog = true;
                _preferencesDialog = new PreferencesDialog();
                // The view model gets the service proxy, the lazily created credentials manager, a
                // callback that closes the dialog, and the dialog as owner.
                var viewModel = new PreferencesViewModel(this.UpdaterService, this.CredentialsManager, () =>
                {
                    this._preferencesDialog.Close();
                }, this._preferencesDialog);
                this._preferencesDialog.DataContext = viewModel;
                this._preferencesDialog.ShowDialog();
            }
            finally
            {
                this._currentlyShowingPreferencesDialog = false;
                this._preferencesDialog = null;
            }
        }

        private delegate void about();

        /// <summary>
        /// Marshals itself to the UI thread and opens the About dialog only when no other modal
        /// window is open; otherwise that window is brought forward. The finally block resets the
        /// flag and field the same way as EditPreferences.
        /// </summary>
        private void About()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new about(this.About));
                return;
            }

            if (!this.BringModalFormsToFront())
            {
                try
                {
                    this._currentlyShowingAboutDialog = true;
                    this._aboutDialog = new AboutDialog();

                    // The client ID shown is both IDs joined by a colon, for example 42 and 7 give
                    // "42:7". The version is read from the service synchronously while the UI
                    // thread builds the dialog.
                    var viewModel = new AboutViewModel((o) => this._aboutDialog.Close(), this._aboutDialog) 
                    {
                        ClientID = Configuration.ClientId.ToString() + ":" + Configuration.ClientId2,
                        ApplicationVersion = this.UpdaterService.GetInspireVersion()
                    };

                    this._aboutDialog.DataContext = viewModel;
                    this._aboutDialog.ShowDialog();
                }
                finally
                {
                    this._currentlyShowingAboutDialog = false;
                    this._aboutDialog = null;
                }
            }
        }

        /// <summary>
        /// Raised from the Exit menu item and when the service reports that it exited; the
        /// subscriber decides how the application shuts down.
        /// </summary>
        internal event EventHandler Exiting;
        
        private void OnExiting()
        {
            if (this.Exiting != null)
            {
                this.Exiting(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only a "Yes" answer cancels the updates, deleting their files by the default argument,
        /// and then hides the window; any other answer leaves everything running.
        /// </summary>
        private void CancelUpdatesWithPrompt()        
        {
            if (
                SimpleCustomWpfMessageBox.Show(
                    UpdaterTranslator.GetString(UpdaterStringKeys.InterruptDownloadQuestion),
                    UpdaterTranslator.GetString(UpdaterStringKeys.InterruptDownloadTitle),
                    MessageBoxButtons.YesNo,
                    CustomMessageBoxIcon.Question,
					topMostDialogOwner:this._updaterWindow) == "Yes")
            {
                this.CancelAllUpdates();

                this._updaterWindow.Hide();
            }
        }

        /// <summary>
        /// Logged before the request so the log shows the install attempt even if the service call
        /// fails on its background thread.
        /// </summary>
        private void InstallUpdates()
        {
            ErrorLog.LogMessage("Installing updates.");

            // use a new thread because this is a blocking call and should not block the UI while waiting for service to communicate with internet
            ThreadUtilities.RunOnNewThread(() => UpdaterService.InstallUpdates());
        }
        
        private delegate ProxyCredentialsRequiredEventArgs promptForProxyCredentials(ProxyCredentialsRequiredEventArgs e);

        /// <summary>
        /// When called off the UI thread, the result of the marshalled call is passed back through
        /// Invoke. The credentials are copied into locals because properties can't be passed by
        /// ref, then written back with Successful set to whether the user chose to continue.
        /// </summary>
        private ProxyCredentialsRequiredEventArgs PromptForProxyCredentials(ProxyCredentialsRequiredEventArgs e)
        {
            if (this.InvokeRequired)
            {
                return this.Invoke(new promptForProxyCredentials(this.PromptForProxyCredentials), new object[] { e }) as ProxyCredentialsRequiredEventArgs;
            }

            string userName = e.UserName;
            string password = e.Password;
            bool userChoseToContinue = new CredentialsPrompt().PromptForCredentials(ref userName, ref password, e.HostName, e.ShowPasswordError);
            e.UserName = userName;
            e.Password = password;
            e.Successful = userChoseToContinue;

            return e;
        }

        /// <summary>
        /// The completion handler is attached before activation starts, so a fast completion is not
        /// missed. When attaching to an activation already in progress, its result decides whether
        /// the process ID is reported; for a fresh activation the flag stays true. The service then
        /// receives the update ID and the update's ActivationProcessId.
        /// </summary>
        private void InstallUpdate(Update update, string fileName, bool alreadyInProgress)
        {
            UpdateActivator updateActivator = new UpdateActivator();
            updateActivator.ActivationComplete += this.updateActivator_ActivationComplete;

            bool wasSuccessful = true;
            if (alreadyInProgress)
            {
                wasSuccessful = updateActivator.AttachToActivationInProgress(update, fileName);
            }
            else
            {
                updateActivator.ActivateUpdate(update, fileName);
            }

            if (wasSuccessful)
            {
                this.UpdaterService.SetUpdateActivationProcessId(update.Id, update.ActivationProcessId);
            }
        }

        private delegate void showReadyNotification(DateTime lastCheckForUpdatesTime);
        
        /// <summary>
        /// Shows the last check time in the shared window with no close action. Check now runs on a
        /// new thread, and the preferences callback hides the window before opening the dialog.
        /// </summary>
        private void ShowReadyNotification(DateTime lastCheckForUpdatesTime)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new showReadyNotification(this.ShowReadyNotification), new object[] { lastCheckForUpdatesTime });
                return;
            }

            var lastCheckForUpdatesControl = new LastCheckForUpdatesControl();

            var viewModel = new LastCheckForUpdatesViewModel(
                lastCheckForUpdatesTime,
                o => ThreadUtilities.RunOnNewThread(() => this.UpdaterService.CheckForUpdates()),
                o =>
                {
                    this._updaterWindow.Hide();
                    this.EditPreferences();
                });

            lastCheckForUpdatesControl.DataContext = viewModel;
            this.ShowUpdaterWindow(lastCheckForUpdatesControl, null);
        }

        private delegate void showCheckingForUpdatesNotification();
        
        /// <summary>
        /// Shows a checking message in the shared window; closing the view closes the window, and
        /// the close action passed to ShowUpdaterWindow cancels all updates, deleting files.
        /// </summary>
        private void ShowCheckingForUpdatesNotification()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new showCheckingForUpdatesNotification(this.ShowCheckingForUpdatesNotification));
                return;
            }

            var checkingForUpdatesControl = new CheckForUpdatesControl();
            
            var viewModel = new CheckForUpdatesViewModel(o => this._updaterWindow.Close())
            {
                IsCheckingForUpdates = true,
                Message = string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.CheckingForUpdate), UpdaterTranslator.GetString(UpdaterStringKeys.Inspire))
            };

            checkingForUpdatesControl.DataContext = viewModel;
            this.ShowUpdaterWindow(checkingForUpdatesControl, () => this.CancelAllUpdates());
        }

        private delegate void showCheckForUpdatesError(CheckForUpdatesError error, object errorData, bool automaticCheckForUpdates);

        /// <summary>
        /// The message is built first, but for an automatic check it is not shown: the updates are
        /// cancelled with their files deleted and no window appears. A manual check shows the
        /// message, and closing that window cancels the same way. An error without a case in
        /// GetErrorMessage gives null there, which the StringBuilder turns into an empty message.
        /// </summary>
        private void ShowCheckForUpdatesError(CheckForUpdatesError error, object errorData, bool automaticCheckForUpdates)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new showCheckForUpdatesError(this.ShowCheckForUpdatesError), new object[] { error, errorData, automaticCheckForUpdates });
                return;
            }

            const bool deleteFiles = true;
            StringBuilder message = new StringBuilder(this.GetErrorMessage(error, errorData));

            if (automaticCheckForUpdates)
            {
                this.CancelAllUpdates(deleteFiles);
            }
            else
            {
                var checkingForUpdatesControl = new CheckForUpdatesControl();
                var viewModel = new CheckForUpdatesViewModel(o => this._updaterWindow.Close()) 
                {
                    IsCheckingForUpdates = false, 
                    Message = message.ToString()
                };

                checkingForUpdatesControl.DataContext = viewModel;
                this.ShowUpdaterWindow(checkingForUpdatesControl, () => CancelAllUpdates(deleteFiles));
            }
        }

        /// <summary>
        /// Shows the updater window
        /// </summary>
        /// <param name="control"></param>
        /// <param name="closeAction">The action to execute when the window is closed</param>
        private void ShowUpdaterWindow(System.Windows.Controls.UserControl control, Action closeAction)
        {
            // Removing before adding keeps exactly one visibility handler attached no matter how
            // many times the window is shown.
            this._updaterWindow.IsVisibleChanged -= this._updaterWindow_IsVisibleChanged;
            this._updaterWindow.IsVisibleChanged += this._updaterWindow_IsVisibleChanged;

            // The same window instance receives each new content control and its close action; it
            // is restored from minimized or maximized and activated so the notification is in
            // front.
            this._updaterWindow.ShowControl(control, closeAction);
            this._updaterWindow.Show();

            if (this._updaterWindow.WindowState != System.Windows.WindowState.Normal)
            {
                this._updaterWindow.WindowState = System.Windows.WindowState.Normal;
            }

            this._updaterWindow.Activate();
        }

        /// <summary>
        /// Tracks visibility of the updater window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _updaterWindow_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Keeps the flag in step with the window's real visibility, so a Hide anywhere clears
            // it and BringModalFormsToFront stops targeting the window.
            this._currentlyShowingUpdaterWindow = (bool)e.NewValue;
        }

        private delegate void showDownloadProgressNotification();

        /// <summary>
        /// Reuses the single progress control made in Initialize; closing or minimizing it sets the
        /// flag that ShowUpdatesDownloadedNotification checks.
        /// </summary>
        private void ShowDownloadProgressNotification()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new showDownloadProgressNotification(this.ShowDownloadProgressNotification));
                return;
            }

            this.ShowUpdaterWindow(this._downloadProgressControl, this.ClosedOrMinimizedAction);
        }

        /// <summary>
        /// Sets a flag to specify that the user has closed or minimized the updater window.        
        /// </summary>
        private void ClosedOrMinimizedAction() => this._updaterWindowClosedOrMinimized = true;

        private delegate void handleDownloadProgress(ulong sessionBytesDownloaded, ulong sessionBytesTotal, TimeSpan sessionDownloadTime, bool validating, bool isInternetAvailable, string updateVersion);

        /// <summary>
        /// Marshals to the UI thread, forwards the figures to the shared progress view model, and
        /// puts the fraction done into the tray tooltip. Example: 25000000 of 100000000 bytes gives
        /// 0.25; a total of 0 gives 0, which avoids a NaN from 0/0.
        /// </summary>
        private void HandleDownloadProgress(ulong sessionBytesDownloaded, ulong sessionBytesTotal, TimeSpan sessionDownloadTime, bool validating, bool isInternetAvailable, string updateVersion)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new handleDownloadProgress(this.HandleDownloadProgress), new object[] { sessionBytesDownloaded, sessionBytesTotal, sessionDownloadTime, validating, isInternetAvailable, updateVersion });
                return;
            }

            this._downloadProgressViewModel.HandleDownloadProgress(
                sessionBytesDownloaded,
                sessionBytesTotal,
                sessionDownloadTime,
                validating,
                isInternetAvailable,
                updateVersion
                );

            this.SetStatus(string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatDownalodProgressHover), sessionBytesTotal > 0 ? ((float)sessionBytesDownloaded / (float)sessionBytesTotal) : 0f));
        }

        private delegate void showUpdatesDownloadedNotification(List<Update> updates, bool allowOpenFolder, string downloadFolder, bool allowViewDetails);
                
        /// <summary>
        /// The view model always receives the finished downloads. The window is not re-shown only
        /// when the user had closed or minimized the progress window and one of the host processes
        /// is running; that suppression is one-time, because the flag is cleared here. Otherwise
        /// the window is shown with no close action.
        /// </summary>
        private void ShowUpdatesDownloadedNotification(List<Update> updates, bool allowOpenFolder, string downloadFolder, bool allowViewDetails)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new showUpdatesDownloadedNotification(this.ShowUpdatesDownloadedNotification), new object[] { updates, allowOpenFolder, downloadFolder, allowViewDetails });
                return;
            }

            this._downloadProgressViewModel.HandleDownloadsComplete(updates, allowViewDetails);

            if (this._updaterWindowClosedOrMinimized && this.IsInspireRunning())
            {
                this._updaterWindowClosedOrMinimized = false;
                return;
            }

            this.ShowUpdaterWindow(this._downloadProgressControl, null);
        }

        private delegate void showValidationErrorNotification();
        
        /// <summary>
        /// The modal OK box blocks until dismissed; the updates are then cancelled with their files
        /// deleted and the window is hidden.
        /// </summary>
        private void ShowValidationErrorNotification()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new showValidationErrorNotification(this.ShowValidationErrorNotification));
                return;
            }

            SimpleCustomWpfMessageBox.Show(
                UpdaterTranslator.GetString(UpdaterStringKeys.DownloadMustRestartMessage),
                UpdaterTranslator.GetString(UpdaterStringKeys.DownloadMustRestartTitle),
                MessageBoxButtons.OK,
                CustomMessageBoxIcon.Error,
				topMostDialogOwner:this._updaterWindow);

            this.CancelAllUpdates();
            this._updaterWindow.Hide();
        }

        /// <summary>
        /// Lists every process on the machine and compares process names, which carry no .exe
        /// extension, against the fixed host names with an exact, case-sensitive match.
        /// </summary>
        private bool IsInspireRunning()
        {
            var inspireProcesses = new[]
            {
                "NoahHost",
                "ProHear32Host",
                "ProHearNETHost",
                "Zenrovio.PFS.UI.Shell.TestFixture",
                "Zenrovio.Inspire.Host.ProhearNET",
                "Zenrovio.Inspire.Host.Standalone",
                "Zenrovio.Inspire.Host.Noah4Host",
                "Zenrovio.Inspire.Host.AlriTo",
                "Zenrovio.Inspire.Host.PatientBase",
                "Zenrovio.Inspire.Cloud.SystemTray"
            };

            var processes = Process.GetProcesses().ToList();
            return processes.Any(x => inspireProcesses.Contains(x.ProcessName));
        }

        /// <summary>
        /// Puts the install fraction into the tray tooltip; for example 3 of 4 installed gives
        /// 0.75, and a total of 0 gives 0.
        /// </summary>
        private void HandleInstallProgress(int installedUpdatesCount, int totalUpdatesCount)
        {
            this.SetStatus(string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatInstallProgressHover), totalUpdatesCount > 0 ? ((float)installedUpdatesCount / (float)totalUpdatesCount) : 0f));
        }

        /// <summary>
        /// stateData is cast to the args type that belongs to each state. Available updates are
        /// displayed whether or not displayNotification is set; the other states show their window
        /// only when it is. A validation error leaves the tooltip unchanged, and states without a
        /// case do nothing.
        /// </summary>
        private void HandleStateChanged(UpdaterState updaterState, bool displayNotification, object stateData)
        {
            switch (updaterState)
            {
                case UpdaterState.Ready:
                    this.SetStatus(string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.SystemIconReadyHover), UpdaterTranslator.GetString(UpdaterStringKeys.Inspire)));

                    if (displayNotification)
                    {
                        this.ShowReadyNotification(((ReadyStateEventArgs)stateData).LastCheckForUpdatesTime);
                    }
                    break;

                case UpdaterState.CheckingForUpdates:
                    this.SetStatus(UpdaterTranslator.GetString(UpdaterStringKeys.FormatCheckingUpdatesHover));

                    if (displayNotification)
                    {
                        this.ShowCheckingForUpdatesNotification();
                    }
                    break;

                case UpdaterState.CheckForUpdatesError:
                    this.SetStatus(UpdaterTranslator.GetString(UpdaterStringKeys.FormatCheckingUpdatesHover));

                    if (displayNotification)
                    {
                        this.ErrorOccurred(((CheckForUpdatesErrorEventArgs)stateData).Error, ((CheckForUpdatesErrorEventArgs)stateData).Data, ((CheckForUpdatesErrorEventArgs)stateData).AutomaticCheckForUpdates);
                    }
                    break;

                case UpdaterState.UpdatesAvailable:
                    this.SetStatus(UpdaterTranslator.GetString(UpdaterStringKeys.FormatUpdatesFoundHover));
                    this.DisplayAvailableUpdates(((UpdatesAvailableEventArgs)stateData).AvailableUpdates);
                    break;

                case UpdaterState.DownloadingUpdates:
                    // just display 0 and let it be updated as progress is made
                    this.SetStatus(string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatDownalodProgressHover), 0));

                    if (displayNotification)
                    {
                        this.ShowDownloadProgressNotification();
                    }
                    break;
                case UpdaterState.UpdatesDownloaded:
                case UpdaterState.InstallingAtExit:
                    this.SetStatus(UpdaterTranslator.GetString(UpdaterStringKeys.SystemIconReadyToInstallHover));

                    if (displayNotification)
                    {
                        this.ShowUpdatesDownloadedNotification(((DownloadedStateEventArgs)stateData).Updates, ((DownloadedStateEventArgs)stateData).AllowOpenFolder, ((DownloadedStateEventArgs)stateData).DownloadFolder, ((DownloadedStateEventArgs)stateData).AllowViewDetails);
                    }
                    break;
                case UpdaterState.UpdatesDownloadedValidationError:
                    // validation error handling is done in the following method call.
                    if (displayNotification)
                    {
                        this.ShowValidationErrorNotification();
                    }
                    break;
            }
        }

        /// <summary>
        /// At the login screen nothing is shown: the window is hidden on the UI thread through
        /// Invoke, and the cancel goes to the service synchronously on the calling thread, keeping
        /// the downloaded files. Every other error goes to ShowCheckForUpdatesError.
        /// </summary>
        private void ErrorOccurred(CheckForUpdatesError error, object errorData, bool automaticCheckForUpdates)
        {
            // when user is at login screen, just silently fail and cancel
            if (error == CheckForUpdatesError.CancelledAtLoginScreen)
            {
                this.Invoke((MethodInvoker)(() => this._updaterWindow.Hide()));

                const bool deleteFiles = false;
                UpdaterService.CancelUpdates(deleteFiles);

                return;
            }

            this.ShowCheckForUpdatesError(error, errorData, automaticCheckForUpdates);
        }

        /// <summary>
        /// Maps each error to its translated text; only the server and enterprise errors insert
        /// errorData into the format. Any other error returns null.
        /// </summary>
        private string GetErrorMessage(CheckForUpdatesError error, object errorData)
        {
            switch (error)
            {
                case CheckForUpdatesError.MissingTime:
                    return UpdaterTranslator.GetString(UpdaterStringKeys.ErrorUpdatingTimeInstructions);
                case CheckForUpdatesError.NoInternetConnection:
                    return UpdaterTranslator.GetString(UpdaterStringKeys.NoInternetConnectionErrorMessage);
                case CheckForUpdatesError.NotPreapproved:
                    return string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatNotTestedSystemErrorMessage), UpdaterTranslator.GetString(UpdaterStringKeys.Inspire));
                case CheckForUpdatesError.NotPreapprovedTestMode:
                    return string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatNotTestedSystemForTestsErrorMessage), UpdaterTranslator.GetString(UpdaterStringKeys.Inspire));
                case CheckForUpdatesError.NoServerResponse:
                    return string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatServerCommunicationError), errorData);
                case CheckForUpdatesError.EnterpriseFailed:
                    return string.Format(CultureInfo.CurrentCulture, UpdaterTranslator.GetString(UpdaterStringKeys.FormatEnterpriseCommunicationError), errorData);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The tray icon's tooltip text serves as the status line for all progress and state
        /// messages.
        /// </summary>
        private void SetStatus(string status)
        {
            this.serviceManagerIcon.Text = status;
        }

        private delegate void displayAvailableUpdates(List<Update> availableUpdates);
        
        /// <summary>
        /// Marshals to the UI thread and shows the available updates. Closing the window lets the
        /// view model react first and then cancels all updates, deleting files.
        /// </summary>
        private void DisplayAvailableUpdates(List<Update> availableUpdates)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new displayAvailableUpdates(this.DisplayAvailableUpdates), new object[] { availableUpdates });
                return;
            }

            var updatesAndDetailsControl = new AvailableUpdatesControl();

            AvailableUpdatesViewModel viewModel = new AvailableUpdatesViewModel(
                this.UpdaterService, availableUpdates, (o) => this._updaterWindow.Close(), this._updaterWindow );

            updatesAndDetailsControl.DataContext = viewModel;
            this.ShowUpdaterWindow(
                updatesAndDetailsControl,
                () =>
                {
                    viewModel.OnClose();
                    this.CancelAllUpdates();
                });
        }
        
        /// <summary>
        /// Files are deleted unless the caller passes false; each call starts its own thread, so
        /// repeated calls send repeated cancel requests.
        /// </summary>
        private void CancelAllUpdates(bool deleteFiles = true)
        {
            // use a new thread because this is a blocking call and should not block the UI while waiting for service to complete cancellation
            ThreadUtilities.RunOnNewThread(() => UpdaterService.CancelUpdates(deleteFiles));
        }

        /// <summary>
        /// Runs the service's delete request on a new thread so the UI thread isn't held while the
        /// service works.
        /// </summary>
        private void DeleteAllUpdates()
        {
            ThreadUtilities.RunOnNewThread(() => UpdaterService.DeleteUpdates());
        }

        private FileHash CalculateFileHash(string fileName)
        {
            // Qualified from the global namespace so the call binds to the Common FileHash type
            // regardless of the using directives above.
            return global::Zenrovio.nFusionUpdater.Common.FileHash.ComputeFileHash(fileName);
        }

        private void DisposeRemotingChannels()
        {
            // The channel is looked up by the configured port value as its name, the same value
            // used when the proxy registered it.
            ChannelServices.UnregisterChannel(ChannelServices.GetChannel(Configuration.ServiceManagerPort));
        }

        /// <summary>
        /// Created on first use, currently from EditPreferences, with the configured store
        /// location, key and IV, a credentials prompt, and a fixed user label; the same instance is
        /// kept afterwards.
        /// </summary>
        private IProxyCredentialsManager CredentialsManager
        {
            get
            {
                if (this.credentialsManager == null)
                {
                    this.credentialsManager = new CredentialsManager(
                        Configuration.CredentialsStoreLocation,
                        Configuration.RijndaelKey,
                        Configuration.RijndaelIV,
                        new CredentialsPrompt(),
                        "UpdaterUser");
                }

                return this.credentialsManager;
            }
        }

        /// <summary>
        /// The service call can block, so it runs on a new thread.
        /// </summary>
        protected void HandleInstalledUpdate(Update update)
        {
            // use a new thread because this is a blocking call and should not block the UI while waiting for service to remove update
            ThreadUtilities.RunOnNewThread(() => UpdaterService.ProcessInstalledUpdate(update));
        }

        #endregion

        #region Fields and Constants

        /// <summary>
        /// True while the full set of service handlers is attached.
        /// </summary>
        private bool connectedToServiceEvents;

        /// <summary>
        /// Tracked apart from connectedToServiceEvents because Exited can stay attached while the
        /// other handlers are removed during a console disconnect.
        /// </summary>
        private bool connectedToExitedEvent;

        /// <summary>
        /// Single instances built in Initialize and reused by every download notification.
        /// </summary>
        private DownloadProgressControl _downloadProgressControl;
        private DownloadProgressViewModel _downloadProgressViewModel;
        /// <summary>
        /// Cached remoting proxy; null until the UpdaterService property first builds it.
        /// </summary>
        private IUpdaterServiceUIController updaterService;

        /// <summary>
        /// Keeps the IPC channel from being registered more than once.
        /// </summary>
        private bool remotingChannelRegistered;
        /// <summary>
        /// The wrapped delegates built in the constructor; they are kept so that -= removes the
        /// same instances that += added.
        /// </summary>
        private ProxyCredentialsRequiredHandler proxyCredentialsRequiredHandler;
        private EventHandler<DownloadProgressEventArgs> downloadProgressHandler;
        private EventHandler<InstallUpdateEventArgs> installUpdateRequiredHandler;
        private EventHandler<InstallProgressEventArgs> installProgressHandler;
        private EventHandler<StateChangedEventArgs> stateChangedHandler;
        private EventHandler<EventArgs> exitedHandler;
        private EventHandler<CheckForUpdatesEventArgs, UpdateWrapper> checkForUpdatesHandler;
        private EventHandler<EventArgs> isServiceManagerAttachedHandler;
        private EventHandler<EventArgs> clientsTimeNotInSyncWithServer;
        private EventHandler<CalculateFileHashEventArgs, FileHash> calculateFileHashHandler;

        /// <summary>
        /// Non-null only while ShowDialog for the preferences dialog is running.
        /// </summary>
        private PreferencesDialog _preferencesDialog;

        /// <summary>
        /// Set for the duration of the modal preferences dialog; read by BringModalFormsToFront.
        /// </summary>
        private bool _currentlyShowingPreferencesDialog;

        /// <summary>
        /// Set for the duration of the modal About dialog; read by BringModalFormsToFront.
        /// </summary>
        private bool _currentlyShowingAboutDialog;

        private AboutDialog _aboutDialog;

        /// <summary>
        /// Kept in step with the updater window's visibility by the IsVisibleChanged handler.
        /// </summary>
        private bool _currentlyShowingUpdaterWindow;

        /// <summary>
        /// A flag that specifies that the user closed or minimized the updater window.
        /// </summary>
        private bool _updaterWindowClosedOrMinimized;

        /// <summary>
        /// One window shared by every notification; each ShowUpdaterWindow call swaps its content.
        /// </summary>
        private UpdaterWindow _updaterWindow = new UpdaterWindow();

        private IProxyCredentialsManager credentialsManager;
        private IContainer components;
        private NotifyIcon serviceManagerIcon;
        private ContextMenuStrip serviceManagerMenu;
        private ToolStripMenuItem editPreferencesToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripSeparator separator1ToolStripMenuItem;
        private ToolStripSeparator separator2ToolStripMenuItem;
        private ToolStripMenuItem checkForUpdatesToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;

        #endregion
    }
}
