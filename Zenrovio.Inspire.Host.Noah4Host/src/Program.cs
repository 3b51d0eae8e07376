using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Host.Common.TelririaRemoteProgrammer;
using Zenrovio.Inspire.Host.Common.RemoteFitting;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah4;

namespace Zenrovio.Inspire.Host.Noah4Host
{
    /// <summary>
    /// Entry point used by Noah for register, unregister and launch requests, and for
    /// remote-fitting starts.
    /// </summary>
    public class Program
    {
        private ModuleIDEnum _manufacturerToLaunchAs;

        [STAThread]
        private static void Main(string[] args)
        {
            BenchmarkController.OnLaunch();

            string initialAction = "launch";

            bool launchedInRemoteMode = false;
            // Since args can have more than one item and may be in any order, loop to find out if they are trying
            // to do a remote launch. 
            foreach (var arg in args)
            {
                // A remote-fitting action anywhere in the arguments takes precedence over the
                // first argument.
                if (RemoteFittingStartingHelper.IsRemoteFittingStartingAction(arg))
                {
                    launchedInRemoteMode = true;
                    initialAction = arg;
                    break;
                }
            }
            if (!launchedInRemoteMode && args.Length > 0)
                initialAction = args[0];  // otherwise just take the first parameter, if there is one (as Noah desires.)

            string manufacturerModuleIDString;

            // Returns true when the work was handed to another process, and this one then exits
            // without creating any UI.
            if (RemoteFittingStartingHelper.StartAnotherProcessIfRequired(initialAction, args, out manufacturerModuleIDString))
                return;

            ModuleIDEnum manufacturerToLaunchAs = ModuleIDEnum.ZenrovioFitting;
            
            // If the app is launched in remote mode, the module to launch as can be found in the parameter that is the
            // initial action.  It could potentially also be in a value by itself, but Noah doesn't do that today.
            if (launchedInRemoteMode)
            {
                // If we didn't start a new process because of remote fitting, then we should have the module id string.
                if (string.IsNullOrEmpty(manufacturerModuleIDString))
                {
                    // The last argument is expected to contain "Module" followed by one separator
                    // character and the id; a LastIndexOf of -1 gives Substring(6), so a short
                    // argument throws here.
                    manufacturerModuleIDString = args[args.Length - 1];
                    manufacturerModuleIDString = manufacturerModuleIDString.Substring(manufacturerModuleIDString.LastIndexOf("Module") + 7);
                }
                
                int moduleId;
                // When parsing fails the HIMSA default is kept.
                bool success = int.TryParse(manufacturerModuleIDString, NumberStyles.Any, CultureInfo.InvariantCulture, out moduleId);
                if (success)
                    manufacturerToLaunchAs = (ModuleIDEnum)moduleId;
                
            }
            // This handles the patient sync case
            else if (args.Length > 1 && args[1] == "ZenrovioCloud")
                manufacturerToLaunchAs = ModuleIDEnum.ZenrovioCloudOther;
            // Telriria Fitting deals with an telriria specific launch string: "RemoteFitting_TelririaRemoteProgramming."
            else if (args.Length > 1 && args[1].Contains("Fitting"))
            {
                foreach (ModuleIDEnum moduleId in Enum.GetValues(typeof(ModuleIDEnum)))
                {
                    // A match is only taken when the argument equals a member name, ignoring case,
                    // so other strings containing "Fitting" leave HIMSA in place.
                    if (moduleId.ToString().Equals(args[1], StringComparison.InvariantCultureIgnoreCase))
                    {
                        manufacturerToLaunchAs = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), args[1], true);
                        break;
                    }
                }
                
            }
                
            IEnumerable<KeyValuePair<string, string>> commandLineArguments = args.ParseCommandLineArguments();

            new Program().Run(InspireBootstrapper.Instance, initialAction, commandLineArguments, manufacturerToLaunchAs);
        }

        private void Run(InspireBootstrapper bootstrapper, string initialAction, IEnumerable<KeyValuePair<string, string>> commandLineArguments,
                         ModuleIDEnum manufacturerToLaunchAs)
        {
            IntPtr splashScreenWindowHandle = IntPtr.Zero;

            RemoteFittingStartingHelper remoteFittingStartingHelper = new RemoteFittingStartingHelper();
            // Setup LiveRemoteFittingRequested event.
            remoteFittingStartingHelper.LiveRemoteFittingRequested += new EventHandler<string>((s, e) =>
            {
                remoteFittingStartingHelper.AttemptToLaunchInspireSession(e);
            });
            bool inRemoteFittingMode = RemoteFittingStartingHelper.IsRemoteFittingStartingAction(initialAction);

            try
            {
                object[] additionalArguments = new object[2];

                // Get some information based on the module we want to launch in.
                ManufacturerInfos manufacturerInfos = ManufacturerInfos.Instance;
                IManufacturerInfo manufacturerInfo = manufacturerInfos.GetByModuleID((int)manufacturerToLaunchAs);
                // Int32.MinValue marks an unknown module; HIMSA is the fallback so an audiogram
                // interface is still available.
                if (manufacturerInfo.ModuleID == Int32.MinValue)
                {
                    // If we aren't sure what module we wanted, at least make sure we get HIMSA so we have an audiogram ui.
                    manufacturerInfo = manufacturerInfos.GetByModuleID((int)ModuleIDEnum.ZenrovioFitting);
                }

                // Save them in an array.
                additionalArguments[0] = manufacturerInfo.ModuleID;
                additionalArguments[1] = manufacturerInfo.DocumentType_HIMSA_GUID;

                Noah4Root.Instance.UIObserver = new Noah4OfficeSystemObserver();

                if (initialAction.Equals("register", StringComparison.InvariantCultureIgnoreCase))
                    Noah4Root.Instance.RegisterWithNoah(manufacturerInfo, false, true, false);
                else if (initialAction.Equals("unregister", StringComparison.InvariantCultureIgnoreCase))
                    Noah4Root.Instance.Unregister(manufacturerInfo);
                else if (initialAction.Equals("unregisterall", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Walks every known entry, including retired ones, so stale registrations can
                    // be removed too; only BuilderOnly and TermOnly entries are touched.
                    foreach (var mgrInfo in AllEvenDeadManufacturerInfos.Instance)
                    {
                        // Can't deregister ZenrovioCloud, PenifitPen, GetTested, or TelririaRemoteProgramming. The process that registered it must deregister itself.
                        if (mgrInfo.Noah4ModuleCategory == Noah4ModuleCategory.Fitting)
                            Noah4Root.Instance.Unregister(mgrInfo);
                    }
                }
                else if (initialAction.Equals("registerall", StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (ModuleIDEnum moduleId in Enum.GetValues(typeof(ModuleIDEnum)))
                    {
                        IManufacturerInfo mgrInfo = manufacturerInfos.GetByModuleID((int)moduleId);
                        // Can't register ZenrovioCloud, PenifitPen, GetTested, or TelririaRemoteProgramming
                        if (mgrInfo.Noah4ModuleCategory == Noah4ModuleCategory.Fitting)
                            Noah4Root.Instance.RegisterWithNoah(mgrInfo, true, true, false);
                    }
                }

                // Contains rather than Equals, so every register and unregister variant skips UI
                // creation and leaves the splash handle zero, which triggers shutdown below.
                if (!initialAction.Contains("register"))
                {
                    // normally when launched from a project in HIMSA, the initial action is "launch", but
                    // in the case of "remote launch", the action will be the number of the manufacturer module
                    // to launch.
                    if (inRemoteFittingMode)
                    {
                        _manufacturerToLaunchAs = manufacturerToLaunchAs;
                        // In remote mode the splash screen waits for the connect status event
                        // instead of being shown straight away.
                        Noah4Root.Instance.IgnoreApplicationAlreadyConnectedError = true;
                        Noah4Root.Instance.ConnectStatusChanged += Noah4Root_ConnectStatusChanged;
                    }
                    else
                    {
                        ShowSplash(manufacturerToLaunchAs);
                    }

                    try
                    {
                        new ZenvaTecProgrammerStartingHelper(bootstrapper, manufacturerInfo.Manufacturer, commandLineArguments);
                        // Actually create the main view of the user interface.
                        splashScreenWindowHandle = bootstrapper.CreateUI(true, new OfficeSystemRootProvider(() => Noah4Root.Instance), additionalArguments);
                    }
                    finally
                    {
                        // Always reset, so the relaxed connection check and the splash handler
                        // only apply while the UI is being created.
                        Noah4Root.Instance.IgnoreApplicationAlreadyConnectedError = false;
                        Noah4Root.Instance.ConnectStatusChanged -= Noah4Root_ConnectStatusChanged;
                    }
                }

            }
            catch (Exception ex)
            {
                Exception caughtException = ex;

                // One message box per exception in the inner-exception chain, outermost first.
                while (caughtException != null)
                {
                    MessageBox.Show(caughtException.StackTrace, caughtException.Message);
                    caughtException = caughtException.InnerException;
                }
            }

            // A zero handle means no UI was created, either because of an error or because the
            // action was a registration, so only shutdown runs.
            if (splashScreenWindowHandle == IntPtr.Zero)
            {
                Noah4Root.Instance.Shutdown();
            }
            else
            {
                try
                {
                    remoteFittingStartingHelper.SetPostStartupAction(bootstrapper, initialAction);
                    // Blocks until the application exits; any exception is swallowed and shutdown
                    // still runs.
                    bootstrapper.RunApplication();
                }
                catch
                {
                    
                }
                finally
                {
                    Noah4Root.Instance.Shutdown();                                         
                }
            }
        }

        private static void ShowSplash(ModuleIDEnum manufacturerToLaunchAs)
        {
            try
            {
                // CodeBase is a URI, so it is turned into a local path before the folder is taken.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                Uri uri = new Uri(codeBase);
                string path = uri.LocalPath;
                var baseDirectory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(baseDirectory))
                {
                    string splashPath = Path.Combine(baseDirectory, "splash.exe");
                    // The module name is passed to splash.exe; any launch failure is ignored so
                    // start-up carries on without a splash.
                    Process.Start(splashPath, manufacturerToLaunchAs.ToString());
                }
            }
            catch
            {
            }
        }

        private void Noah4Root_ConnectStatusChanged(object sender, EventArgs e)
        {
            ShowSplash(_manufacturerToLaunchAs);
        }
    }
}
