/*
 * Runs the setup wizard's main window. The constructor creates a SetupViewModel as the
 * DataContext, builds the skin resources and sets the title. On load, the window closes itself if
 * install-on-demand is running or ran within the last 1.5 minutes. Otherwise it records hardware
 * acceleration, asks the user to close conflicting processes, shows the view model's warning and
 * sends machine and installer details to tracking. OnClosing and the cancel command both go
 * through CancelAccepted, and the closing flag keeps CancelAccepted from requesting Close again
 * while OnClosing runs. AppCommand exposes the version strings and the cancel and finish routed
 * commands.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;


namespace Inspire.Setup
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //The Model
        private SetupViewModel _setupViewModel;

        /// <summary>
        /// Holds the leading digit of the Windows CurrentVersion registry value, set by
        /// NoahRunningPrompt. It stays 0 until then, and MainWindow_Loaded reads it afterwards to
        /// pick the number shown in the server media player message.
        /// </summary>
        int majorVersion = 0;
        /// <summary>
        /// Set when the loaded handler closes the window because of install-on-demand, so OnClosing
        /// treats the cancel as accepted without showing a prompt.
        /// </summary>
        private bool iodRunning = false;
        /// <summary>
        /// True while OnClosing runs, so CancelAccepted does not request Close a second time.
        /// </summary>
        private bool closing = false;

        readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MainWindow));

        // Used for dragging window.
        private bool _dragging = true;

        #region Constructor

        /// <summary>
        /// The view model must exist before InitSkin runs, because InitSkin reads Manufacturer.Skin
        /// from it to choose the manufacturer skin file.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            //Create a ViewModel, and set it as the DataContext.
            _setupViewModel = new SetupViewModel(this);
            this.DataContext = _setupViewModel;
            InitSkin();
            // Called after InitSkin has assigned a new dictionary to
            // Application.Current.Resources.
            _setupViewModel.AddManufacturerLogoToApplicationResources();

            this.Title = _setupViewModel.Title;
            _log.Debug("Setting Title to: " + this.Title);
        }

        //Prevent the window from always being topmost when the window renders.
        private void Window_ContentRendered( object sender, EventArgs e )
        {
            this.Topmost = false;
        }

        private void Window_Initialized( object sender, EventArgs e )
        {
            //Make the window appear on top.
            this.Topmost = true;
        }

        /// <summary>
        /// Merges three sources into one dictionary, in this order: the loose Skins/Common.xaml
        /// file, the compiled setup.xaml resource, then Skins/&lt;Skin&gt;.xaml. For example, a
        /// skin named Blue loads Skins/Blue.xaml. Later merged dictionaries win on key lookup, so
        /// manufacturer entries override common ones. Any failure is logged as fatal and traced,
        /// not rethrown.
        /// </summary>
        private void InitSkin()
        {
            try
            {
                ResourceDictionary skin = new ResourceDictionary();

                // Graphical elements that are common to all manufacturers.
                System.Xml.XmlReader xamlSkin = System.Xml.XmlReader.Create( "Skins/Common.xaml" );
                skin.MergedDictionaries.Add( ( ResourceDictionary ) System.Windows.Markup.XamlReader.Load( xamlSkin ) );
                xamlSkin.Close();

                // Graphical elements that are common to all manufacturers.
                Uri myUri = new Uri( "Inspire.Setup;component/setup.xaml", UriKind.Relative );
                skin.MergedDictionaries.Add( Application.LoadComponent( myUri ) as ResourceDictionary );

                // Graphical elements that are specific to a manufacturer (overriding common skin items is possible).
                xamlSkin = System.Xml.XmlReader.Create( string.Format( CultureInfo.InvariantCulture, "Skins/{0}.xaml", _setupViewModel.Manufacturer.Skin ) );
                skin.MergedDictionaries.Add( ( ResourceDictionary ) System.Windows.Markup.XamlReader.Load( xamlSkin ) );
                xamlSkin.Close();

                // Assigned only after all three loads succeed, so a failure partway through leaves
                // the existing application resources in place.
                Application.Current.Resources = skin;
            }
            catch ( Exception e )
            {
                _log.Fatal( e.ToString() );
                Trace.WriteLine( e.ToString() );
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Height is capped at 664 and otherwise set to 100 less than the primary screen height.
        /// For example, a 720-high screen gives 620.
        /// </summary>
        private void MainWindow_Loaded( object sender, RoutedEventArgs e )
        {
            this.Height = Math.Min( 664d, SystemParameters.PrimaryScreenHeight - 100d );

            // Close the instance of the setup program we are currently in if IOD is running or did
            // recently to prevent two processes from installing at the same time.
            const double MinimumTimeThreshold = 5.0;
            // Starts at the threshold so that a failed registry read does not trigger the
            // under-1.5-minute close below.
            double lastIODTimeDifferenceMinutes = MinimumTimeThreshold;

            try
            {
                // Uses the WOW6432Node branch when Is64Bit reports true, and the plain SOFTWARE
                // branch otherwise.
                string regPath = Inspire.InstallProcess.ProgramArgumentMode.Is64Bit()
                    ? @"SOFTWARE\WOW6432Node\Zenrovio Laboratories\PFS.NET"
                    : @"SOFTWARE\Zenrovio Laboratories\PFS.NET";

                // The stored value is treated as DateTime ticks and subtracted from now. For
                // example, ticks worth 60 seconds ago give 1.0 minute, which is under 1.5 and
                // closes the window. A missing key or value, or unparsable text, throws, and the
                // empty catch leaves the default.
                long lastIODTimeMeasured = long.Parse( Microsoft.Win32.Registry.LocalMachine.OpenSubKey( regPath ).GetValue( "LastInstallOnDemand" ).ToString(), CultureInfo.InvariantCulture );
                lastIODTimeDifferenceMinutes = new TimeSpan( DateTime.Now.Ticks - lastIODTimeMeasured ).TotalMinutes;
            }
            catch { }

            // Close only requests closing, so the handler returns right after it.
            if ( IsRunning( "InstallOnDemand" ) || lastIODTimeDifferenceMinutes < 1.5 )
            {
                // Marks this close as caused by install-on-demand before requesting it.
                this.iodRunning = true;
                this.Close();
                return;
            }

            // HW Acceleration.
            StringBuilder accelerationLog = new StringBuilder();
            accelerationLog.Append( "Hardware Acceleration Enabled: " );
            // The result is stored in HWExcel, which is later sent to tracking as the HW-Excel
            // entry.
            if ( Inspire.InstallProcess.HardwareAcceleration.Instance.EnableDisable( this ) )
            {
                Inspire.InstallProcess.ProgramArgumentMode.Instance.HWExcel = true;
                accelerationLog.Append( "Yes" );
            }
            else
            {
                Inspire.InstallProcess.ProgramArgumentMode.Instance.HWExcel = false;
                accelerationLog.Append( "No" );
            }

            // Each prompt may request Close when the user declines. WindowClosed checks the native
            // handle so the later steps do not run against a closed window.
            this.NoahRunningPrompt();
            if ( this.WindowClosed() )
                return;
            this.InspireRunningPrompt();
            if ( this.WindowClosed() )
                return;
            this._setupViewModel.OldPatientBaseWarningPrompt();

            // Server installs that need a media player get a message formatted with 11, or with 10
            // when majorVersion is below 6, and then a close is requested.
            if ( Inspire.InstallProcess.ProgramArgumentMode.Instance.MediaPlayerNeeded && Inspire.InstallProcess.ProgramArgumentMode.Instance.IsServer )
            {
                int message = 11;
                if ( this.majorVersion < 6 )
                    message = 10;
                new PromptWindow( string.Format( CultureInfo.CurrentCulture, Translation.UITranslator.GetString( "ServerMediaPlayer" ), message ) ) { Owner = this }.ShowDialog();
                this.Close();
            }

            // Collects machine and installer details as name/value pairs for tracking.
            var track = new Dictionary<string, string>();
            track.Add( "Machine: CPU", Inspire.InstallProcess.ProgramArgumentMode.Instance.GetCPUInfo );
            track.Add( "Machine: RAM", Inspire.InstallProcess.ProgramArgumentMode.Instance.GetRAMInfo );
            track.Add( "Machine: HW-Excel", Inspire.InstallProcess.ProgramArgumentMode.Instance.HWExcel.ToString() );
            track.Add( "Machine: Operating System", Inspire.InstallProcess.ProgramArgumentMode.Instance.OSVersion.ToString( CultureInfo.InvariantCulture ) );
            track.Add( "Machine: OS SP", Inspire.InstallProcess.ProgramArgumentMode.Instance.ServicePackNumber.ToString( CultureInfo.InvariantCulture ) );
            track.Add( "Installer: Version", Inspire.InstallProcess.ProgramArgumentMode.Instance.CurrentVersion.ToString() );

            // A setup directory whose path contains the common application data folder is reported
            // as Updater, and any other path as Default.
            if ( Inspire.InstallProcess.ProgramArgumentMode.Instance.SetupDirectory.Contains( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ) ) )
            {
                track.Add( "InspireInstall Source", "Updater" );
            }
            else
            {
                track.Add( "InspireInstall Source", "Default" );
            }

            // PreviousVersion may be null, in which case an empty string is sent.
            Version previousVersion = Inspire.InstallProcess.ProgramArgumentMode.Instance.PreviousVersion;
            var previousVersionString = String.Empty;
            if ( null != previousVersion )
            {
                previousVersionString = previousVersion.ToString();
            }
            track.Add( "Installer: Previous Version", previousVersionString );

            // Tracking is started before the collected pairs are passed to Track.
            Inspire.InstallProcess.ProgramArgumentMode.Instance.StartTracking( true );
            Inspire.InstallProcess.ProgramArgumentMode.Instance.Track( track );

            this.Topmost = false;
        }

        /// <summary>
        /// Kills every process with this name and waits up to 60 seconds for each one. A process
        /// that is still running after the wait is not retried, and exceptions from Kill propagate
        /// to the caller.
        /// </summary>
        private static void KillProcess( string process )
        {
            var processList = Process.GetProcessesByName( process );
            foreach ( Process p in processList )
            {
                p.Kill();
                p.WaitForExit( 60000 );
            }
        }

        /// <summary>
        /// Applies the single-name overload to each name in turn.
        /// </summary>
        private static void KillProcess( string[] _processes )
        {
            foreach ( string p in _processes )
            {
                KillProcess( p );
            }
        }

        /// <summary>
        /// Treats a zero interop handle as a closed window, which lets callers detect that a Close
        /// request went through.
        /// </summary>
        private bool WindowClosed()
        {
            return new WindowInteropHelper( this ).Handle == IntPtr.Zero;
        }

        /// <summary>
        /// Names are matched without the .exe extension, as GetProcessesByName expects.
        /// </summary>
        private static bool IsRunning( string process )
        {
            bool found = false;
            var processList = Process.GetProcessesByName( process );
            if ( 0 != processList.Length )
            {
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Because the OR short-circuits, process lookups stop once any name has matched.
        /// </summary>
        private bool IsRunning( string[] _processes )
        {
            bool found = false;
            foreach ( string p in _processes )
            {
                found = found || IsRunning( p );
            }
            return found;
        }

        /// <summary>
        /// Reads the first character of the registry CurrentVersion, so "6.1" gives 6. If the read
        /// fails, 6 is assumed, which still enables the check below.
        /// </summary>
        private void NoahRunningPrompt()
        {
            const string registryKey = "Software\\Microsoft\\Windows NT\\CurrentVersion";
            try
            {
                string currentVersion = ( string ) Registry.LocalMachine.OpenSubKey( registryKey ).GetValue( "CurrentVersion" );
                this.majorVersion = Convert.ToInt16( currentVersion.Substring( 0, 1 ), CultureInfo.InvariantCulture );
            }
            catch
            {
                // Cannot read the version, assume Windows Vista or later.
                this.majorVersion = 6;
            }

            // The check is made only when the major version is above 5. If the user cancels, Close
            // is requested, and the loop ends once the window has closed.
            while ( IsRunning( "Noah" ) && this.majorVersion > 5 )
            {
                // OK does nothing but let the loop check again, so the prompt keeps returning
                // until the user has closed that process.
                PromptWindow prompt = new PromptWindow( string.Format( CultureInfo.CurrentCulture, Translation.UITranslator.GetString( "CloseNoah" ), Translation.CATSupport.NewLine ) );
                prompt.SetOKCancel();
                prompt.Owner = this;
                prompt.ShowDialog();

                if ( !prompt.getAnswer() )
                {
                    this.Close();
                    if ( this.WindowClosed() )
                        return;
                }
            }
        }

        /// <summary>
        /// Waits until none of the listed host processes and the tray process are running. Unlike
        /// NoahRunningPrompt, OK here kills every listed process and then checks again. Cancel
        /// requests Close and returns once the window has closed.
        /// </summary>
        private void InspireRunningPrompt()
        {
            string[] inspire = {"NoahHost",
                                "ProHear32Host",
                                "ProHearNETHost",
                                "Zenrovio.PFS.UI.Shell.TestFixture",
                                "Zenrovio.Inspire.Host.ProhearNET",
                                "Zenrovio.Inspire.Host.Standalone",
                                "Zenrovio.Inspire.Host.Noah4Host",
                                "Zenrovio.Inspire.Host.AlriTo",
                                "Zenrovio.Inspire.Host.PatientBase"};
            string systemtray = "Zenrovio.Inspire.Cloud.SystemTray";

            while ( this.IsRunning( inspire ) || IsRunning( systemtray ) )
            {
                string message = "";
                // Both states are read again here to choose the message text, separately from the
                // loop test above.
                bool systemtrayRunning = IsRunning( systemtray );
                bool inspireRunning = this.IsRunning( inspire );

                // Both running gives the combined message and only the tray gives the tray
                // message. Otherwise the host message is shown.
                if ( systemtrayRunning && inspireRunning )
                {
                    message = string.Format( CultureInfo.CurrentCulture, Translation.UITranslator.GetString( "CloseInspireAndCloud" ), Translation.CATSupport.NewLine );
                }
                else if ( systemtrayRunning )
                {
                    message = string.Format( CultureInfo.CurrentCulture, Translation.UITranslator.GetString( "CloseCloud" ), Translation.CATSupport.NewLine );
                }
                else
                {
                    message = string.Format( CultureInfo.CurrentCulture, Translation.UITranslator.GetString( "CloseInspire" ), Translation.CATSupport.NewLine );
                }

                PromptWindow prompt = new PromptWindow( message );
                prompt.SetOKCancel();
                prompt.Owner = this;
                prompt.ShowDialog();

                if ( !prompt.getAnswer() )
                {
                    this.Close();
                    if ( this.WindowClosed() )
                        return;
                }
                else
                {
                    KillProcess( inspire );
                    KillProcess( systemtray );
                }
            }
        }

        /// <summary>
        /// Acts only when ExitCode is -10. For any other code the close goes ahead with no prompt,
        /// and base.OnClosing is not called. An accepted cancel still blocks the close while
        /// InstallActive is true, and a declined one always blocks it. Exceptions are rethrown
        /// wrapped in SilentException, and the finally block clears closing on every path.
        /// </summary>
        protected override void OnClosing( CancelEventArgs e )
        {
            this.closing = true;
            try
            {
                if ( Inspire.InstallProcess.ProgramArgumentMode.Instance.ExitCode == -10 )
                {
                    // This is to handle the case when we are calling the V1 Services from IOD, where it won't
                    // show the Cancel dialog.  But XCL is still loaded, so we should just cancel and return.
                    bool bCancel = true;
                    if ( !iodRunning )
                    {
                        bCancel = this.CancelAccepted();
                    }

                    if ( bCancel )
                    {
                        if ( Inspire.InstallProcess.ProgramArgumentMode.Instance.InstallActive )
                        {
                            e.Cancel = true; // stops close
                        }
                        else
                        {
                            e.Cancel = false;
                            // base.OnClosing raises the Closing event, so attached Closing
                            // handlers run only on this path.
                            base.OnClosing( e );
                        }
                    }
                    else
                    {
                        e.Cancel = true; // cancels close
                    }
                }
            }
            catch ( Exception err )
            {
                throw new SilentException( "Silent Exception", err );
            }
            finally
            {
                this.closing = false;
            }
        }

        /// <summary>
        /// When an element named Cancel exists in this window's name scope, the user must confirm
        /// cancellation. If the close is still going ahead after that, a nonzero ReportingErrorCode
        /// is thrown as a SilentException carrying that code.
        /// </summary>
        private void Window_Closing( object sender, CancelEventArgs e )
        {
            if ( this.FindName( "Cancel" ) != null )
            {
                if ( !CancelAccepted() )
                {
                    e.Cancel = true;
                }
            }

            if ( e.Cancel == false )
            {
                int exitCode = this._setupViewModel.ReportingErrorCode();
                if ( exitCode != 0 )
                {
                    throw new SilentException( "Silent Exception", exitCode );
                }
            }
        }

        /// <summary>
        /// The cancel command is always enabled, and marking it handled stops the query from going
        /// further.
        /// </summary>
        private void CancelCommandBinding_CanExecute( object sender, CanExecuteRoutedEventArgs e )
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// After an accepted cancel, disables the Cancel element in this window and the one in the
        /// view model's Buttons. DisableButton skips a null result or a result that is not a
        /// UIElement.
        /// </summary>
        private void CancelCommandBinding_Executed( object sender, ExecutedRoutedEventArgs e )
        {
            if ( CancelAccepted() )
            {
                object FinishButton = this.FindName( "Cancel" );
                DisableButton( FinishButton );

                FinishButton = _setupViewModel.Buttons.FindName( "Cancel" );
                DisableButton( FinishButton );
            }

            e.Handled = true;
        }

        /// <summary>
        /// Returns the user's Yes/No answer. Yes also asks the view model to cancel the install,
        /// and only if that succeeds is ExitCode set to 1602 and Close requested, unless OnClosing
        /// is already running. The answer is returned even when CancelInstall fails.
        /// </summary>
        private bool CancelAccepted()
        {
            PromptWindow dialog = new PromptWindow( Translation.UITranslator.GetString( "CancelPrompt" ) );
            dialog.SetYesNo();
            dialog.Owner = this;
            dialog.ShowDialog();
            bool response = dialog.getAnswer();

            if ( response )
            {
                if ( this._setupViewModel.CancelInstall() )
                {
                    Inspire.InstallProcess.ProgramArgumentMode.Instance.ExitCode = 1602;
                    if ( !this.closing )
                        this.Close();
                }
            }
            return response;
        }

        private void DisableButton( object o )
        {
            UIElement uie = o as UIElement;
            if ( uie != null )
                uie.IsEnabled = false;
        }

        /// <summary>
        /// Hands the finish command to the view model.
        /// </summary>
        private void FinishCommandBinding_Executed( object sender, ExecutedRoutedEventArgs e )
        {
            this._setupViewModel.Finish();
        }
        #endregion

        /// <summary>
        /// A press that comes after IgnoreDrag has cleared _dragging does not move the window. The
        /// flag is then reset, so the next press drags again.
        /// </summary>
        private void Drag( object sender, MouseButtonEventArgs e )
        {
            if ( _dragging )
            {
                this.DragMove();
            }
            _dragging = true;
        }

        private void IgnoreDrag( object sender, MouseButtonEventArgs e )
        {
            _dragging = false;
        }
    }

    /// <summary>
    /// A class that wraps the routed commands that are defined in this sample.
    /// </summary>
    public static class AppCommand
    {
        /// <summary>
        /// The setter discards the assigned value, so the getter always reflects the full
        /// MarketVersion.
        /// </summary>
        public static String Version
        {
            get
            {
                return Inspire.InstallProcess.ProgramArgumentMode.Instance.MarketVersion.ToString();
            }
            set
            {
                return;
            }
        }

        public static String VersionShort
        {
            get
            {
                return Inspire.InstallProcess.ProgramArgumentMode.Instance.MarketVersion.ToString( 2 );
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Routed commands that the window handles in CancelCommandBinding_Executed and
        /// FinishCommandBinding_Executed.
        /// </summary>
        public static RoutedUICommand cancel = new RoutedUICommand( "Cancel", "Cancel", typeof( AppCommand ) );
        public static RoutedUICommand finish = new RoutedUICommand( "Finish", "Finish", typeof( AppCommand ) );
    }
}
