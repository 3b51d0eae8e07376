/*
 * Loads an external test assembly named by the CustomUITestingAssembly setting and opens the
 * custom UI test screen it provides. Action captures both host instruments and hooks assembly
 * resolution to the test assembly's folder. It then loads the file, instantiates the first type
 * implementing ICustomUITestScreen, and calls Open with the instruments and a callback that
 * force-writes all fitting data to each present device. Load or lookup failures are shown in a
 * message box and logged. The item is removed when the file does not exist and is enabled only in
 * a fitting.
 */
using System;
using System.Linq;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.IO;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Globalization;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Main.Menu_Items
{
    public class MenuItem_Tools_OpenCustomUITestWindow:IRemovableCommand
    {
        /// <summary>
        /// These are the host instruments captured by Action and passed to the test screen.
        /// </summary>
        private IAudiologyInstrument _rightAI, _leftAI;
        
        /// <summary>
        /// The setting is read once, when the type is first used. A null value makes File.Exists
        /// return false, which removes the item.
        /// </summary>
        private static string _assemblyFileName = SDKAppSettings.GetAppSettingFromAnywhere("CustomUITestingAssembly");

        /// <summary>
        /// Holds the directory of the loaded test assembly, shared with the static resolve handler
        /// so that it can find dependencies stored next to the assembly.
        /// </summary>
        private static string _pathOfAssemblyWeAreProcessing = null;
        public void Action()
        {
            if (DoesTestDLLExist())
            {
                // prepare an error message in case we hit a snag
                string errorMessage = "Error Opening Custom UI Test Screen";

                string title = errorMessage;
                // Either failure path sets this flag. The message box is shown once, after the
                // try, so both paths share the reporting code.
                bool showMessageBox = false;

                try
                {
                    // a place to hold our loaded assembly's class
                    Object userClass = null;

                    _rightAI = AppController.Instance.SessionController.FittingController.Model.GetHostInstrument(Side.Right);
                    _leftAI = AppController.Instance.SessionController.FittingController.Model.GetHostInstrument(Side.Left);

                    if (_assemblyFileName != null)
                    {
                        // Establish the path to the assembly we are processing for the dependent assembly event handler
                        _pathOfAssemblyWeAreProcessing = Path.GetDirectoryName(_assemblyFileName);

                        string className = Path.GetFileNameWithoutExtension(_assemblyFileName);

                        // Make sure we direct the runtime to our external assemblies
                        AppDomain domain = AppDomain.CurrentDomain;
                        // The handler lets the runtime find the test assembly's dependencies in
                        // the assembly's own folder when normal probing fails.
                        domain.AssemblyResolve += new ResolveEventHandler(ResolveDependentAssemblies);

                        // call the load command
                        Assembly assembly = Assembly.LoadFile(_assemblyFileName);

                        // search the class to find one which supports our interface                                    
                        Type[] typelist = assembly.GetTypes();

                        // Only the first matching type is used; any later implementations are
                        // ignored.
                        foreach (Type type in typelist)
                        {
                            if (typeof(ICustomUITestScreen).IsAssignableFrom(type))
                            {
                                // The file name without its extension is passed as the assembly
                                // name; for example, a path ending in Tests.dll gives Tests. The
                                // created instance is unwrapped from its handle.
                                userClass = Activator.CreateInstance(className, type.FullName).Unwrap();

                                break;
                            }
                        }


                        // check to ensure we got a valid class            
                        if (userClass != null)
                        {
                            Action refreshCallback = (Action)(() => ForceWriteToDevices());
                            ((ICustomUITestScreen)userClass).Open(_rightAI, _leftAI, refreshCallback);
                        }
                        else
                        {
                            // if we didn't get a class, then the file was loaded, but the class never inherrited from ICustomUITestScreen apparently
                            // show an error message
                            title = string.Format(
                                CultureInfo.InvariantCulture,
                                "Assembly {0} does not contain a class which implements ICustomUITestScreen",
                                className
                                );

                            showMessageBox = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception text becomes the message body, covering load, type lookup and
                    // instance creation failures.
                    title = ex.Message;

                    // an error occurred, file perhaps not found, show it
                    showMessageBox = true;
                }

                if (showMessageBox)
                {
                    SimpleCustomWpfMessageBox.Show(title, errorMessage, MessageBoxButtons.OK, CustomMessageBoxIcon.Stop);
                    // The same title and error text are written to the log at Info level.
                    BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", errorMessage, title));
                }
            }
        }


        /// <summary>
        /// Uses the instrument fields captured in Action, so a side is written only if it had a
        /// host instrument at that time.
        /// </summary>
        private void ForceWriteToDevices()
        {
            if (_rightAI != null)
            {
                WriteToSingleDevice(Side.Right);
            }

            if (_leftAI != null)
            {
                WriteToSingleDevice(Side.Left);
            }
        }

        /// <summary>
        /// Builds a write transaction for all fitting data with the ForceWrite and
        /// ReportOnlyInstrumentWriteTransaction options. It captures the transaction from the
        /// instrument's firmware definition support and sends it through the agent's programming
        /// service.
        /// </summary>
        private void WriteToSingleDevice(Side side)
        {
            CommunicationAgent agent = Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.Agent;
            Instrument instrument = agent.GetInstrument(side);
            InstrumentContentTypes instrumentContentTypes = InstrumentContentTypes.AllFittingData;
            IProgrammingService programmingService = agent.GetInitializedProgrammingService();
            IAudiologyInstrumentHandle instrumentHandle = instrument.HiaAudiologyInstrumentHandle;
            WriteTransactionInstructions writeTransactionInstructions = new WriteTransactionInstructions(side, instrumentContentTypes, InstrumentWriteOptions.ForceWrite|InstrumentWriteOptions.ReportOnlyInstrumentWriteTransaction);
            IInstrumentWriteTransaction writeTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(instrumentHandle, writeTransactionInstructions);

            programmingService.WriteTransaction(instrumentHandle, writeTransaction);
        }
        
        private static Assembly ResolveDependentAssemblies(object sender, ResolveEventArgs args)
        {
            // Load the requested assembly if it is our path
            if (_pathOfAssemblyWeAreProcessing != null)
            {
                string assemblyFileName = Path.Combine(_pathOfAssemblyWeAreProcessing, new AssemblyName(args.Name).Name + ".dll");
                if (!File.Exists(assemblyFileName))
                {
                    return null;
                }
                Assembly loadedAssembly = Assembly.LoadFrom(assemblyFileName);
                return loadedAssembly;
            }
            return null;
        }

        public String DisplayString()
        {
            return "Open Custom UI Test Window...";
        }

        public int EnabledState()
        {
            if (!CurrentViewManager.Instance.IsInFitting)
            {
                return ((int)MenuStateEnum.UncheckedDisabled);
            }
            return ((int)MenuStateEnum.UncheckedEnabled);
        }

        public int RemovedState()
        {
            if (!DoesTestDLLExist())
            {
                return ((int)MenuStateEnum.Removed);
            }

            return ((int)MenuStateEnum.Keep);
        }

        public int CheckedState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        public int RadioState()
        {
            return ((int)MenuStateEnum.UncheckedDisabled);
        }

        private bool DoesTestDLLExist()
        {
            return File.Exists(_assemblyFileName);
        }
    }
}
