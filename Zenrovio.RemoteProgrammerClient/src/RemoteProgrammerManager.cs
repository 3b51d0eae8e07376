/*
 * Wraps the hardware-programmer library's remote manager singleton in a process-wide singleton of
 * its own, so callers see this namespace's event and argument types. The constructor takes the
 * inner instance, copies translation settings to it and subscribes to its three events. Each
 * handler rebuilds the arguments and re-raises the matching public event with this wrapper as
 * sender. Most operations forward to the inner manager and pass any EngineeringException to
 * ExceptionMapper.MapAndThrowEngineeringException. Dispose releases the inner manager and clears
 * the singleton, so the next Instance access builds a fresh wrapper.
 */
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.Remote;
using Zenrovio.Translation;
using System.Collections.Generic;
using System.Linq;
using InitiatingProgrammingSessionEventHandler = Zenrovio.RemoteProgrammerClient.InitiatingProgrammingSessionEventHandler;

namespace Zenrovio.RemoteProgrammerClient
{
    public class RemoteProgrammerManager
    {
        /// <summary>
        /// Guards creation and clearing of _instance in Instance and Dispose.
        /// </summary>
        private static readonly object _syncroot = new object();
        private static RemoteProgrammerManager _instance;
        /// <summary>
        /// The inner manager; Dispose sets it to null, after which Locations returns an empty list.
        /// </summary>
        private Hia.HardwareProgrammer.Remote.RemoteProgrammerManager _manager;

        private RemoteProgrammerManager()
        {
            _manager = Hia.HardwareProgrammer.Remote.RemoteProgrammerManager.Instance;
            // Target audience and locale are read from TranslationManager once, when the wrapper
            // is built.
            _manager.TargetAudience = TranslationManager.TargetAudience;
            _manager.Locale = TranslationManager.Locale;
            // These subscriptions route inner events into the handlers below, which re-raise them
            // as this class's public events.
            _manager.InitiatingProgrammingSession += Manager_InitiatingProgrammingSession;
            _manager.ProgrammerOpened += Manager_ProgrammerOpened;
            _manager.ProgrammerClosed += Manager_ProgrammerClosed;
        }

        public static RemoteProgrammerManager Instance
        {
            get
            {
                // The null check and the construction share one lock, so concurrent first calls
                // create only one wrapper.
                lock (_syncroot)
                {
                    if (_instance == null)
                    {
                        _instance = new RemoteProgrammerManager();
                    }

                    return _instance;
                }
            }
        }

        public string ActiveLocationCode
        {
            get { return _manager.ActiveLocationCode; }
        }

        public IProgrammer CurrentProgrammer
        {
            get { return _manager.CurrentProgrammer; }
        }

        public IList<string> LocationCodes
        {
            get { return _manager.LocationCodes; }
        }

        public IList<RemoteProgrammerLocation> Locations
        {
            get
            {
                // A new list is built on every call, so callers may change it without affecting
                // the inner manager; it is empty when the manager is disposed or reports no
                // locations.
                List<RemoteProgrammerLocation> locations = new List<RemoteProgrammerLocation>();
                if (_manager != null && _manager.Locations != null)
                {
                    foreach (Zenrovio.RemoteProgrammer.Protocol.Messages.LocationInfo loc in _manager.Locations)
                    {
                        // Only the code and name are copied from each LocationInfo.
                        locations.Add(new RemoteProgrammerLocation(loc.LocationCode, loc.LocationName));
                    }
                }

                return locations;
            }
        }

        /// <summary>
        /// Static and forwarded to the inner manager's static property, so it can be used without
        /// an instance.
        /// </summary>
        public static string MachineName
        {
            get { return Hia.HardwareProgrammer.Remote.RemoteProgrammerManager.MachineName; }
            set { Hia.HardwareProgrammer.Remote.RemoteProgrammerManager.MachineName = value; }
        }

        public void SetEncryptedPassword(string encryptedPassword)
        {
            Hia.HardwareProgrammer.Remote.RemoteProgrammerManager.Instance.SetEncryptedPassword(encryptedPassword);
        }

        public string Encrypt(string data)
        {
            // Encrypt and Decrypt are pass-throughs to the protocol utilities and do not use the
            // manager.
            return Zenrovio.RemoteProgrammer.Protocol.Utilities.Encrypt(data);
        }

        public string Decrypt(string data)
        {
            return Zenrovio.RemoteProgrammer.Protocol.Utilities.Decrypt(data);
        }

        public void SetLocationCodes(List<string> locationCodes)
        {
            try
            {
                _manager.SetLocationCodes(locationCodes);
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        public void Refresh()
        {
            try
            {
                _manager.Refresh();
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        public string[] GetProgrammerHandles(string locationCode)
        {
            // Starts empty so a null result from the inner manager yields a zero-length array
            // instead of null.
            string[] handles = new string[0];
            try
            {
                ProgrammerHandle[] retrieved_handles = _manager.GetProgrammerHandles(locationCode);
                if (retrieved_handles != null)
                {
                    List<ProgrammerHandle> handleList = new List<ProgrammerHandle>(retrieved_handles);
                    // Each handle becomes its ToString text; three retrieved handles give a
                    // three-element string array in the same order.
                    handles = handleList.ConvertAll(h => h.ToString()).ToArray();
                }
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }

            return handles;
        }

        public void CancelProgrammingSession()
        {
            try
            {
                _manager.CancelProgrammingSession();
            }
            catch (EngineeringException ex)
            {
                ExceptionMapper.MapAndThrowEngineeringException(ex);
            }
        }

        public void Dispose()
        {
            // The null check makes a second Dispose call skip the inner manager.
            if (_manager != null)
            {
                _manager.InitiatingProgrammingSession -= Manager_InitiatingProgrammingSession;
                _manager.Dispose();
                _manager = null;
            }

            lock (_syncroot)
            {
                // Clearing the singleton lets a later Instance access build a new wrapper around
                // the inner manager's Instance.
                _instance = null;
            }
        }

        private void Manager_InitiatingProgrammingSession(object sender, Hia.HardwareProgrammer.Remote.InitiatingProgrammingSessionEventArgs e)
        {
            // Only the Close flag is copied into this namespace's argument type.
            OnInitiatingProgrammingSession(new InitiatingProgrammingSessionEventArgs(e.Close));
        }

        private void Manager_ProgrammerOpened(object sender, Hia.HardwareProgrammer.Remote.RemoteProgrammerConnectionEventArgs e)
        {
            // The same programmer object is passed on; only the argument wrapper and the sender
            // change.
            OnProgrammerOpened(new RemoteProgrammerConnectionEventArgs(e.RemoteProgrammer));
        }

        private void Manager_ProgrammerClosed(object sender, Hia.HardwareProgrammer.Remote.RemoteProgrammerConnectionEventArgs e)
        {
            OnProgrammerClosed(new RemoteProgrammerConnectionEventArgs(e.RemoteProgrammer));
        }

        public event InitiatingProgrammingSessionEventHandler InitiatingProgrammingSession;
        public event RemoteProgrammerConnectionEventHandler ProgrammerOpened;
        public event RemoteProgrammerConnectionEventHandler ProgrammerClosed;

        protected virtual void OnInitiatingProgrammingSession(InitiatingProgrammingSessionEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the check and the call cannot cause a null invocation.
            InitiatingProgrammingSessionEventHandler handler = InitiatingProgrammingSession;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Protected internal access lets other types in this assembly raise ProgrammerOpened and
        /// ProgrammerClosed directly.
        /// </summary>
        protected internal virtual void OnProgrammerOpened(RemoteProgrammerConnectionEventArgs e)
        {
            RemoteProgrammerConnectionEventHandler handler = ProgrammerOpened;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected internal virtual void OnProgrammerClosed(RemoteProgrammerConnectionEventArgs e)
        {
            RemoteProgrammerConnectionEventHandler handler = ProgrammerClosed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
