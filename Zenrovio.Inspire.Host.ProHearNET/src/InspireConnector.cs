namespace Zenrovio.Inspire.Host.ProHearNET
{
    using Zenrovio.Inspire.Host.Common;

    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Globalization;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Threading;

    using Zenrovio.Framework.Logging;
    using Zenrovio.ModuleInterfaces;

    /// <summary>
    /// Wraps all communcation with FSTI for this DLL by implementing the <c>IFittingSystemConnector</c> inerface.
    /// </summary>
    /// <remarks>
    /// This is a singleton.
    /// </remarks>
    public class InspireConnector : MarshalByRefObject, IFittingSystemConnector, IDisposable
    {
        #region Fields

        /// <summary>
        /// Contains the <c>IntelliFit</c> system entry point.
        /// </summary>
        private InspireBootstrapper _inspireBootstrapper;

        /// <summary>
        /// Contains the thread that the <c>IntelliFit</c> application is running on.
        /// </summary>
        private Thread _appThread;

        /// <summary>
        /// Contains the OfficeSystem thread that is communicating with <c>IntelliFit</c>.
        /// </summary>
        private Thread _officeSystemThread;

        /// <summary>
        /// Contains the <c>IOfficeSystemProxy</c>
        /// </summary>
        /// <remarks>
        /// Cached to support the <see cref="InspireConnector.Executing"/> property.
        /// </remarks>
        private IOfficeSystemProxy _proxy;

        /// <summary>
        /// Cached for the <see cref="InspireConnector.Release"/> method.
        /// </summary>
        private int _sessionID = int.MinValue;

        /// <summary>
        /// Cached for the <see cref="InspireConnector.Release"/> method.
        /// </summary>
        private int _actionID = int.MinValue;

        /// <summary>
        /// Cached for the <see cref="InspireConnector.Release"/> method.
        /// </summary>
        private int _moduleID = int.MinValue;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="InspireConnector"/> class.
        /// </summary>
        public InspireConnector()
        {
            // The handler is added per instance and is never removed. It only hands back
            // assemblies already loaded in this domain.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(this.CurrentDomain_AssemblyResolve);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value determining if this Object's application (Inspire) is currently executing.
        /// </summary>
        /// <value>
        /// <c>true</c> if executing; otherwise, <c>false</c>.
        /// </value>
        public bool Executing
        {
            get
            {
                return this._inspireBootstrapper != null;
            }
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Directs a host application to cause its plugin to execute.
        /// </summary>
        /// <param name="officeSystemProxy">An object used by the plugin to pass data back to the host
        /// application.</param>
        /// <param name="ModuleID">The id of the task in the office system's workflow to be executedin the plugin.</param>
        /// <param name="SessionID">The id of the session (case) to run the plugin on.</param>
        /// <param name="ActionID">The id of the action retrieved from the office system that defines the plugin.</param>
        public void Execute(IOfficeSystemProxy officeSystemProxy, int ModuleID, int SessionID, int ActionID)
        {
            try
            {
                if (this.Executing)
                {
                    // Already in execution.
                    return;
                }

                // The start flag is set before any thread is launched, so the host sees it even if
                // StartApplication later fails.
                officeSystemProxy.ModuleStarted = true;                
                _proxy = officeSystemProxy;
                _moduleID = ModuleID;
                _sessionID = SessionID;
                _actionID = ActionID;
                _appThread = new Thread(StartApplication);
                // The UI created in StartApplication needs a single-threaded apartment, and the
                // apartment must be set before Start.
                _appThread.SetApartmentState(ApartmentState.STA);
                _appThread.Start();
                _appThread.Name = "InspireConnectorThread";
                _officeSystemThread = Thread.CurrentThread;

                // Execute blocks the calling thread for the whole session. After the initial wait
                // it polls every 100 ms until the application thread is in exactly one of the
                // listed states.
                System.Threading.Thread.Sleep(2000);

                 while (true)
                {                 
                  if(_appThread == null)
                  {
                      break;
                  }
                  
                  if(_appThread.ThreadState == System.Threading.ThreadState.Unstarted)
                  {
                      break;
                  }
                  
                  if(_appThread.ThreadState == System.Threading.ThreadState.Stopped)
                  {                   
                      break;
                  }
                  
                  if (_appThread.ThreadState == System.Threading.ThreadState.Aborted)
                  {                     
                      break;
                  }
                  Thread.Sleep(100);                
                }
            }
            catch (ThreadAbortException)
            {
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, string.Empty);

                // ResetAbort cancels the abort on the calling thread so the finally block still
                // runs, and the application thread is aborted in its place.
                Thread.ResetAbort();
               _appThread.Abort();
            }
            catch (Exception ex)
            {
                this._inspireBootstrapper.HandleUnhandledException(ex);
            }
            finally
            {
                // This check runs after every Execute, including the early return when already
                // executing. If no process named ProHearNet is found, this process is killed.
                bool isFound = false;
                foreach (Process process in Process.GetProcesses())
                {
                    if (process.ProcessName == "ProHearNet") 
                    {
                        isFound = true;
                        break;
                    }
                }

                if (!isFound)
                {
                    Process.GetCurrentProcess().Kill();
                }
            }
        }

        /// <summary>
        /// Manages the instantiating and execution of the <c>IntelliFit</c> applicaiton.
        /// </summary>
        private void StartApplication()
        {
            try
            {
                // Executing becomes true only once this runs on the application thread, not when
                // Execute starts the thread.
                _inspireBootstrapper = InspireBootstrapper.Instance;
                // The arguments go in the order proxy, module, session, action.
                _inspireBootstrapper.CreateUI(
                    false,
                    new OfficeSystemRootProvider(() => OfficeSystem.ProHearNet.ProHearNetRoot.Instance),
                    new object[] { _proxy, _moduleID, _sessionID, _actionID });
                _inspireBootstrapper.RunApplication();
            }
            catch (ThreadAbortException)
            {
                BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, string.Empty);

                Thread.ResetAbort();

                // swallow
            }
            catch (Exception ex)
            {
                this._inspireBootstrapper.HandleUnhandledException(ex);
            }
            finally
            {
                // Clearing the bootstrapper makes Executing false again, so a later Execute can
                // start a new session.
                this.Dispose();
            }
        }

        /// <summary>
        /// Signals the hosting application that the plugin execution has quit. The hosting application should shut
        /// down the plugin regardless of the value returned by this method.
        /// </summary>
        /// <param name="force">if set to <c>true</c> force the shutdown regardless of if the applicaiton is
        /// executing.</param>
        /// <returns>
        /// <c>true</c> if the application is shutting down; otherwise <c>false</c>.
        /// </returns>
        public bool Shutdown(bool force)
        {
            // When nothing runs, this counts as already shut down.
            if (this.Executing == false)
            {
                return true;
            }

            return this._inspireBootstrapper.ShutDown();
        }

        /// <summary>
        /// Signals the plugin to become visible.
        /// </summary>
        public void Show()
        {
            if (this._inspireBootstrapper != null)
            {
                this._inspireBootstrapper.Show();
            }
        }

        /// <summary>
        /// Signals the plugin to become hidden.
        /// </summary>
        public void Hide()
        {
            if (this._inspireBootstrapper != null)
            {
                this._inspireBootstrapper.Hide();
            }
        }

        #endregion

        #region IDisposable members

        /// <summary>
        /// Performs the actual dispose.
        /// </summary>
        public void Dispose()
        {
            // Nulling after ShutDown makes Dispose repeatable: a second call only resets the
            // cached values to int.MinValue.
            if (_inspireBootstrapper != null)
            {
                _inspireBootstrapper.ShutDown();
                _inspireBootstrapper = null;
            }

            this._proxy = null;
            this._moduleID = int.MinValue;
            this._sessionID = int.MinValue;
            this._actionID = int.MinValue;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Event is fired when the application is unable to locate the assembly.
        /// This resolver is needed when the application is run using Remoting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.ResolveEventArgs" /> instance containing the event data.</param>
        /// <returns>The assembly</returns>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (Assembly assembly in assemblies)
            {
                // The full name must match exactly, including version, culture and public key
                // token. Otherwise null lets the normal load failure proceed.
                if (assembly.FullName == args.Name)
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Called when [init lifetime service].
        /// </summary>
        /// <returns>Nothing</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoted singleton an unlimited lease, so remoting never
            // disconnects it while the host is idle between calls.
            return null;
        }

        #endregion
        
        [STAThread]
        private static void Main(string[] args)
        {
            // The first argument must be /portname, compared case-insensitively, followed by the
            // port name. Any other command line throws.
            if (args.Length >= 2
                && string.Compare(args[0], "/portname", true, CultureInfo.InvariantCulture) == 0)
            {
                // Running within ProHearNET
                Hashtable properties = new Hashtable();
            
                // The IpcChannel uses portName as the name of the pipe the host connects to.
                properties.Add("portName", args[1]);

                BinaryServerFormatterSinkProvider formatterProvider =
                    new BinaryServerFormatterSinkProvider();
                BinaryClientFormatterSinkProvider clientFormatter =
                    new BinaryClientFormatterSinkProvider();
            
                // Full is needed so that object references such as the proxy passed to Execute can
                // be deserialized over the channel; the Low level rejects them.
                formatterProvider.TypeFilterLevel = TypeFilterLevel.Full;
                IpcChannel inspireChannel = new IpcChannel(properties, clientFormatter, formatterProvider);
                ChannelServices.RegisterChannel(inspireChannel, false);
                // Singleton mode routes every host call to one shared instance at the URI
                // connector.rem.
                RemotingConfiguration.RegisterWellKnownServiceType(
                    typeof(InspireConnector),
                    "connector.rem",
                    WellKnownObjectMode.Singleton);
            
                // Stay alive only as long as P7 is running.
                Process p7Process = Process.GetCurrentProcess();
                // The main thread waits on its own process, so it blocks until the process ends
                // and the registered channel keeps serving calls.
                p7Process.WaitForExit();
            }
            else
            {
                throw new ApplicationException("This plugin must be run from within ProHear.NET, version 7.4 or higher.");
            }
        }
    }
}
