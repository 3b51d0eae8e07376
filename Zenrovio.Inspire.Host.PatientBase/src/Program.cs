using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.Host.Common.RemoteFitting;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.PatientBase;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.SelectManufacturer;

namespace Zenrovio.Inspire.Host.PatientBase
{
    public class Program
    {
        /// <summary>
        ///   The main entry point for the application.
        /// </summary>
        /// <param name="args">
        ///   Any arguments passed to the program.  The assumption currently is that these arguments
        ///   will typically be the URL.
        /// </param>
        [STAThread]
        private static void Main(string[] args)
        {
            // set the manufacturer based on the args, default to an empty string if not found
            var iManufacturer = string.Empty;
            // The first argument is the initial action, typically a URL; with no arguments it
            // stays empty, which Run treats as a non-remote-fitting launch.
            var initialAction = args.Length != 0 ? args[0] : string.Empty;

            // When the helper hands the launch to another process this instance exits at once;
            // otherwise it may fill iManufacturer from the arguments, which the integer branch
            // below reads.
            if (RemoteFittingStartingHelper.StartAnotherProcessIfRequired(initialAction, args, out iManufacturer))
            {
                return;
            }

            var remoteFittingStartingHelper = new RemoteFittingStartingHelper();
            remoteFittingStartingHelper.LiveRemoteFittingRequested += (sender, e) => remoteFittingStartingHelper.AttemptToLaunchInspireSession(e);

            // check to see if we are receiving the URL based on if it is a remote fitting starting action
            var isLaunchingRfom = args.Length == 1 && RemoteFittingStartingHelper.IsRemoteFittingStartingAction(args[0]);

            // Assemblies whose name contains "Zenrovio.Translation" are loaded from the application
            // base directory. This handler is registered before the translator is first used just
            // below.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, eventArgs) =>
            {
                if (eventArgs.Name.Contains("Zenrovio.Translation"))
                {
                    return Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Zenrovio.Translation.dll"));
                }

                return null;
            };

            // The strings are fetched before the instance check, so the translator is loaded even
            // when this copy exits straight away.
            string errorCaption = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.AlreadyRunning_Caption);
            string errorMessage = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.AlreadyRunning_Message);

            // check to make sure we don't have multiple instances running
            if (CheckForRunningProcess())
            {
                // A remote-fitting launch URL that meets a running copy exits without a message
                // box, so the user sees no error dialog.
                if (!isLaunchingRfom)
                {
                    System.Windows.MessageBox.Show(errorMessage, errorCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                }

                return;
            }

            var versionProvider = new VersionNumberProvider();
            // These names are excluded from the choices the user can pick from and from the
            // integer manufacturer check below.
            var installedManufacturerList = versionProvider.InstalledManufacturers.Where(mfg =>
                mfg != "ZenrovioCloud" &&
                mfg != "Horex" &&
                mfg != "Telriria" &&
                mfg != "SyleVo" &&
                mfg != "Ouiezen" &&
                mfg != "Torrefen").ToList();

            ModuleIDEnum moduleID = ModuleIDEnum.ZenrovioFitting;  // default

            // args was already indexed above, so the null test here never decides the branch; only
            // an empty array takes it.
            if (args == null || args.Length == 0)
            {
                if (installedManufacturerList != null && installedManufacturerList.Count > 0)
                {
                    // With two or more brands the user must choose; cancelling or closing the
                    // dialog shuts down without starting the app.
                    if (installedManufacturerList.Count > 1)
                    {
                        // Prompt user for manufacturer
                        var selectManufacturerViewModel =
                            new SelectManufacturerViewModel(installedManufacturerList.GetManufacturerModuleIDs());

                        var selectManufacturer = new SelectManufacturerWindow()
                        {
                            DataContext = selectManufacturerViewModel
                        };

                        selectManufacturer.ShowDialog();

                        // if the user selected a manufacturer, continue.
                        if (selectManufacturer.DialogResult.HasValue && selectManufacturer.DialogResult.Value == true)
                        {
                            moduleID = selectManufacturerViewModel.SelectedManufacturer;
                        }
                        else
                        {
                            PatientBaseRoot.Instance.Shutdown();
                            return;
                        }
                    }
                    else
                    {
                        // Only one manufacturer installed, force it.
                        try
                        {
                            // Installed names map to enum members by adding "Fitting". If no such
                            // member exists the parse throws and the ZenrovioFitting default is
                            // kept.
                            moduleID = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), installedManufacturerList[0] + "Fitting");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else if (args.Length > 1 && args[1].Contains("Fitting"))
            {
                // module id is designated in second arg..
                foreach (ModuleIDEnum id in Enum.GetValues(typeof(ModuleIDEnum)))
                {
                    // The match and Enum.Parse below both ignore case, so a second argument that
                    // differs only in case picks the same member.
                    if (id.ToString().Equals(args[1], StringComparison.InvariantCultureIgnoreCase))
                    {
                        moduleID = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), args[1], true);
                    }
                }
            }
            else
            {
                // Manufacturer comes from the launch arguments and should be an Integer
                int intManufacturer;
                // This branch covers one argument, or two where the second has no "Fitting". It
                // only acts when the helper put an integer into iManufacturer; otherwise the
                // default stays.
                if (!string.IsNullOrEmpty(iManufacturer) && int.TryParse(iManufacturer, NumberStyles.Any, CultureInfo.InvariantCulture, out intManufacturer))
                {
                    // Casting an int to an enum never fails, so an unknown number gives an
                    // undefined value that the installed-list loop below then rejects.
                    var manuEnum = (ModuleIDEnum)intManufacturer;

                    //Retrieve manufacturer
                    bool validManufacturer = false;
                    foreach (string mfg in installedManufacturerList)
                    {
                        // Unlike the single-manufacturer case, this parse is not guarded; an
                        // installed name with no matching "Fitting" member throws out of Main.
                        ModuleIDEnum possibleModuleID = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), mfg + "Fitting");

                        if (manuEnum == possibleModuleID)
                        {
                            validManufacturer = true;
                            break;
                        }
                    }

                    if (validManufacturer)
                    {
                        moduleID = manuEnum;
                    }
                    else
                    {
                        SimpleCustomWpfMessageBox.Show(
                            string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.ManufacturerNotInstalled_Message), ManufacturerInfos.Instance.GetByModuleID((int)manuEnum).ManufacturerName),
                            PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.Error_Caption),
                            MessageBoxButtons.OK,
                            CustomMessageBoxIcon.Error,
                            string.Empty);

                        //update view
                        PatientBaseRoot.Instance.Shutdown();

                        // get outta here.
                        return;
                    }
                }
            }


            // The splash screen is a separate process named splash.exe next to this assembly and
            // gets the module name as its argument. A missing file or a failed start is ignored.
            try
            {
                // Start splash window
                string exePth = Assembly.GetExecutingAssembly().CodeBase;
                // CodeBase is a file URI; LocalPath turns it into a file-system path before taking
                // the directory.
                Uri uri = new Uri(exePth);
                string local = uri.LocalPath;
                string directory = Path.GetDirectoryName(local);

                if (!string.IsNullOrEmpty(directory))
                {
                    string pathToSplash = Path.Combine(directory, "splash.exe");
                    Process.Start(pathToSplash, moduleID.ToString());
                }
            }
            catch
            {
                // Error doesn't matter, we just don't want to crash the app if the splash screen fails to start.
            }

            new Program().Run(InspireBootstrapper.Instance, initialAction, moduleID);
        }
        
        /// <summary>
        /// Returns true when more than one process shares this name. It checks up to three times,
        /// one second apart, and only reports running if all three see another copy, so at worst
        /// startup waits about three seconds.
        /// </summary>
        private static bool CheckForRunningProcess()
        {
            Process thisProc = Process.GetCurrentProcess();
            var isRunning = false;

            // try to find multiple of this process.  Sometimes they overlap initially when first starting.
            for (var i = 0; i < 3; i++)
            {
                isRunning = Process.GetProcessesByName(thisProc.ProcessName).Length > 1;

                // if it is only active once then continue with loading
                if (!isRunning)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            return isRunning;
        }

        private void Run(InspireBootstrapper bootstrapper, string initialAction, ModuleIDEnum manufacturerToLaunchAs)
        {
            // A second helper instance is made here; the one created in Main is not passed in.
            var remoteFittingStartingHelper = new RemoteFittingStartingHelper();
            remoteFittingStartingHelper.LiveRemoteFittingRequested += (sender, e) => remoteFittingStartingHelper.AttemptToLaunchInspireSession(e);
            var isLiveRfom = RemoteFittingStartingHelper.IsRemoteFittingStartingAction(initialAction);

            var mainHostHandle = IntPtr.Zero;
            try
            {
                var observer = new PatientBaseOfficeSystemObserver();

                PatientBaseRoot.Instance.UIObserver = observer;

                PatientBaseRoot.Instance.DataTrackingManager.Manufacturer = manufacturerToLaunchAs.ToString();

                IPatientBaseActionToken token = null;
                string skinChoice = null;

                ManufacturerInfos info = ManufacturerInfos.Instance;
                IManufacturerInfo manufacturerInfo = info.GetByModuleID((int)manufacturerToLaunchAs);

                // ModuleID int.MinValue marks an unknown module; it falls back to ZenrovioFitting
                // so the skin and CreateUI get real values.
                if (manufacturerInfo.ModuleID == int.MinValue)
                {
                    // Unknown module - use the default id
                    manufacturerInfo = info.GetByModuleID((int)ModuleIDEnum.ZenrovioFitting);
                }

                //Load the skin
                switch (manufacturerInfo.Manufacturer)
                {
                    case Manufacturer.SyleDor:
                        skinChoice = "SyleDor";
                        break;
                    case Manufacturer.AudiofonBrazil:
                        skinChoice = "AudioSync Brazil";
                        break;
                    case Manufacturer.Elroto:
                    case Manufacturer.Unitron:
                        // For these two brands the skin name is the enum member name itself.
                        skinChoice = manufacturerInfo.Manufacturer.ToString();
                        break;
                    default:
                        skinChoice = "Zenrovio";
                        break;
                }
                // The skin is loaded before CreateUI so the main window is built with the brand's
                // resources.
                SkinResources.LoadSkin(skinChoice);

                // token is always null here. A zero handle means no window was created, and the
                // app then shuts down below.
                mainHostHandle = bootstrapper.CreateUI(
                            false,
                            () => PatientBaseRoot.Instance,
                            manufacturerInfo.ModuleID,
                            manufacturerInfo.DocumentType_HIMSA_GUID,
                            AppDomain.CurrentDomain.BaseDirectory,
                            token);

                if (PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
                {
                    PatientBaseRoot.Instance.UIObserver.CreatePatientBaseMenu();
                }

                PatientBaseRoot.Instance.DataTrackingManager.TrackPatientBaseLaunch();
                PatientBaseRoot.Instance.DataTrackingManager.TrackFirstLaunch();
                PatientBaseRoot.Instance.DataTrackingManager.TrackJoinTheCloud();
                PatientBaseRoot.Instance.DataTrackingManager.TrackProHearImport();
            }
            catch (Exception ex)
            {
                // Each exception in the inner chain gets its own message box, with the stack trace
                // as text and the message as caption.
                for (var currEx = ex; currEx != null; currEx = currEx.InnerException)
                {
                    System.Windows.MessageBox.Show(currEx.StackTrace, currEx.Message);
                }
            }

            // This also catches failures before CreateUI finished, because the handle keeps its
            // IntPtr.Zero start value.
            if (mainHostHandle == IntPtr.Zero)
            {
                PatientBaseRoot.Instance.Shutdown();
                return;
            }

            try
            {
                // The post-startup action is set before RunApplication, which blocks until the app
                // closes.
                remoteFittingStartingHelper.SetPostStartupAction(bootstrapper, initialAction);
                bootstrapper.RunApplication();
            }
            catch
            {
            }
            finally
            {
                // Shutdown runs on every exit path once the UI exists, including when
                // RunApplication throws, since that exception is swallowed.
                PatientBaseRoot.Instance.Shutdown();
            }
        }
    }
}
