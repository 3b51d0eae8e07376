/*
 * Turns the command-line arguments into an initial action and a module ID, then starts the host
 * for that module. Main takes the first argument as the action, defaulting to "launch". It picks
 * the module either by matching a second argument that contains "Fitting" against the ModuleIDEnum
 * names, or by parsing the number after the last "Module" in the last argument. Run looks up the
 * manufacturer info for that ID, falling back to ZenrovioFitting, and installs the observer on
 * GaesRoot. It then either registers with Gaes, or starts a splash process, creates the UI and
 * runs the application.
 */
using System;
using System.Reflection;

using Zenrovio.Inspire.Host.Common;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Weltelix;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Host.AlriTo
{
    public class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            BenchmarkController.OnLaunch();

            string noAction = "launch";

            if (args.Length > 0)
            {
                noAction = args[0];
            }
            // ZenrovioFitting is kept whenever neither branch below finds a usable module.
            ModuleIDEnum moduleID = ModuleIDEnum.ZenrovioFitting;

            // If the second argument names a fitting module, it is matched case-insensitively
            // against the enum names, and Enum.Parse ignores case as well.
            if(args.Length > 1 && args[1].Contains("Fitting"))
            {
                // The Contains gate above is case-sensitive, and when no enum name matches,
                // moduleID keeps its default.
                foreach (ModuleIDEnum modEnum in Enum.GetValues(typeof(ModuleIDEnum)))
                {
                    if(modEnum.ToString().Equals(args[1],StringComparison.InvariantCultureIgnoreCase))
                    {
                        moduleID = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), args[1], true);
                        break;
                    }
                }
            }
            else if(args.Length > 0)
            {
                // This branch is also reached with a single argument, in which case the last
                // argument is the action itself.
                int modInt = 0;
                String modID = args[args.Length-1];
                // Keeps the text after the last "Module": for "/Module12", LastIndexOf gives 1,
                // and 1 + 6 = 7 leaves "12".
                modID = modID.Substring(modID.LastIndexOf("Module")+6);
                // NumberStyles.Any also accepts signs, separators and surrounding white space.
                bool didParse = int.TryParse(modID, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out modInt);
                if(didParse)
                {
                    // Any parsed integer is cast without a range check, and Run falls back to
                    // ZenrovioFitting when the lookup reports no such module.
                    moduleID = (ModuleIDEnum)modInt;
                }
            }
            new Program().Run(InspireBootstrapper.Instance, noAction, moduleID);
        }

        private void Run(InspireBootstrapper bootstrapper, string initialAction, ModuleIDEnum manufacturerToLaunchAs)
        {
            IntPtr window = IntPtr.Zero;

            try
            {
                // The module ID and the document type GUID, in this order, are handed to CreateUI.
                object[] creationArgs = new object[2];

                ManufacturerInfos manufacturerInfos = ManufacturerInfos.Instance;
                var manufacturerInfo = manufacturerInfos.GetByModuleID((int)manufacturerToLaunchAs);
                if(manufacturerInfo.ModuleID == Int32.MinValue) //Failsafe for when an unknown module ID was passed.
                {
                    manufacturerInfo = manufacturerInfos.GetByModuleID((int)ModuleIDEnum.ZenrovioFitting);
                }
                creationArgs[0] = manufacturerInfo.ModuleID;
                creationArgs[1] = manufacturerInfo.DocumentType_HIMSA_GUID;

                // The observer is installed before either registration or UI creation below.
                GaesRoot.Instance.UIObserver = new WeltelixOfficeSystemObserver();
                // Any initial action other than "/WeltelixHub", including "register" and "launch",
                // counts as standalone.
                GaesRoot.Instance.IsLaunchedAsStandalone = !initialAction.Equals("/WeltelixHub", StringComparison.InvariantCultureIgnoreCase);

                if (initialAction.Equals("register", StringComparison.InvariantCultureIgnoreCase))
                {
                    // No window is created on this path, so window stays zero and the Shutdown
                    // after the try block runs.
                    GaesRoot.Instance.RegisterWithGaes(manufacturerInfo,false, true, false);
                }
                else
                {
                    //Launch the splash screen before creating the UI.
                    try
                    {
                        // CodeBase is a URI string, and LocalPath turns it into a file-system
                        // path, so the splash executable is looked for in the folder of this
                        // assembly.
                        String codeBase = Assembly.GetExecutingAssembly().CodeBase;
                        Uri path = new Uri(codeBase);
                        String executableFolder = System.IO.Path.GetDirectoryName(path.LocalPath);
                        if (!String.IsNullOrEmpty(executableFolder))
                        {
                            String marqueePath = System.IO.Path.Combine(executableFolder, "splash.exe");
                            // Any failure to start the splash is swallowed, so the launch goes on
                            // without it.
                            System.Diagnostics.Process.Start(marqueePath);
                        }
                    }catch
                    {
                    }


                    window = bootstrapper.CreateUI(true, new OfficeSystemRootProvider(() => GaesRoot.Instance), creationArgs);
                    if (window == IntPtr.Zero)
                    {
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                // Shows one message box per exception in the inner-exception chain, with the stack
                // trace as text and the message as caption. Window is still zero here, so Shutdown
                // follows.
                for (Exception exception = e; exception != null; exception = exception.InnerException)
                {
                    System.Windows.MessageBox.Show(exception.StackTrace, exception.Message);
                }
            }
            if (window == IntPtr.Zero) //Create UI failed for some reason.
            {
                GaesRoot.Instance.Shutdown();
                return;
            }
            try
            {
                // Exceptions from the application run are swallowed, and the finally block still
                // shuts GaesRoot down.
                bootstrapper.RunApplication();
            }
            catch
            {
            }
            finally
            {
                GaesRoot.Instance.Shutdown();
            }
        }
    }
}
