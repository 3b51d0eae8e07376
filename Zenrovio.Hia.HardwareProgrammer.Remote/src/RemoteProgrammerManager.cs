/*
 * Coordinates remote programmer discovery and session setup for the process through one lazily
 * created shared instance. A registration channel resolves the tracked location codes into
 * LocationInfo records, each naming a programming server. Short-lived admin channels to that
 * server list programmers, detect one, or initiate a programming session.
 * InitiateProgrammingSession blocks on a shared state object until a Set call releases it,
 * CancelProgrammingSession can make that call from another thread, and a lock around _state allows
 * only one initiation at a time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Zenrovio.Rpc;
using Zenrovio.RemoteProgrammer.Protocol.Messages;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    public class RemoteProgrammerManager : IDisposable
    {
        /// <summary>
        /// The constructor creates this channel and Dispose disposes it; Refresh and
        /// LogProgrammingSession both use it.
        /// </summary>
        private RegistrationChannel _registrationChannel;

        /// <summary>
        /// Guards only _state. The steps between the two locked sections of
        /// InitiateProgrammingSession run without it.
        /// </summary>
        private readonly object _lock = new Object();

        private static RemoteProgrammerManager _instance;

        /// <summary>
        /// Non-null while an initiation is running; it is created and cleared under _lock. Its
        /// presence is what makes a second concurrent initiation fail.
        /// </summary>
        private InitiateProgrammingSessionState _state;

        private RemoteProgrammerManager()
        {
            //Creating the SessionId for the manager. 
            SessionId = Guid.NewGuid();
            _registrationChannel = new RegistrationChannel();
        }

        static RemoteProgrammerManager()
        {
            // MachineName defaults to this machine's name. Its public static setter can replace
            // it, which affects every later initiation.
            MachineName = Environment.MachineName;
        }

        public static RemoteProgrammerManager Instance
        {
            get
            {
                // Created on first access. Dispose clears the field, so the next access builds a
                // fresh manager.
                if (_instance == null)
                {
                    _instance = new RemoteProgrammerManager();
                }

                return _instance;
            }
        }

        public string ActiveLocationCode
        {
            // Null when no RemoteProgrammer is current. Otherwise it reads the programmer's
            // LocationCode, which itself needs that programmer's channel.
            get { return RemoteProgrammer.Current != null ? RemoteProgrammer.Current.LocationCode : null; }
        }

        public RemoteProgrammer CurrentProgrammer
        {
            get { return RemoteProgrammer.Current; }
        }

        public IList<string> LocationCodes { get; private set; }

        /// <summary>
        /// Refresh sets this from the registration server. It is null before the first refresh and
        /// again after Dispose.
        /// </summary>
        public IList<LocationInfo> Locations { get; private set; }

        public Guid SessionId { get; private set; }

        public static string MachineName { get; set; }

        public string TargetAudience { get; set; }

        public string Locale { get; set; }

        /// <summary>
        /// RemoteProgrammer.Open passes this to every session initiation; it is set through
        /// SetEncryptedPassword.
        /// </summary>
        internal string EncryptedPassword { get; private set; }
        
        public event InitiatingProgrammingSessionEventHandler InitiatingProgrammingSession;
        
        public event RemoteProgrammerConnectionEventHandler ProgrammerOpened;

        public event RemoteProgrammerConnectionEventHandler ProgrammerClosed;

        public void SetEncryptedPassword(string encryptedPassword)
        {
            EncryptedPassword = encryptedPassword;
        }

        public void SetLocationCodes(List<string> locationCodes)
        {
            LocationCodes = locationCodes;

            // Every change to the location list triggers a refresh, so adding a location code
            // costs one registration call.
            Refresh();
        }

        public void Refresh()
        {
            try
            {
                // The whole list is sent, so every tracked location is refreshed, not only the one
                // the caller asked about.
                Locations = _registrationChannel.GetLocationInfo(LocationCodes);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
        }

        public IList<ProgrammerInfo> GetProgrammers(string locationCode)
        {
            AdminChannel channel = null;

            try
            {
                // If this location is not part of the previously connected locations, set the locations and force a refresh.
                if (LocationCodes == null)
                {
                    // With no list yet, a new one is started; an unknown code is appended to a
                    // copy, leaving the old list object unchanged. In both cases SetLocationCodes
                    // refreshes Locations.
                    var locationCodes = new List<string>();
                    locationCodes.Add(locationCode);
                    SetLocationCodes(locationCodes);
                }
                else if (!LocationCodes.Contains(locationCode))
                {
                    var locationCodes = new List<string>(LocationCodes);
                    locationCodes.Add(locationCode);
                    SetLocationCodes(locationCodes);
                }

                // Passes refresh: false because a new location was just refreshed above, while a
                // known location uses the cached Locations.
                var programmingServer = GetProgrammingServer(locationCode, refresh: false);

                if (programmingServer == null || String.IsNullOrEmpty(programmingServer.Address))
                {
                    // A missing server or an empty address becomes HostNotConnectedException,
                    // which the catch below passes to ExceptionMapper.
                    throw new HostNotConnectedException(locationCode);
                }

                // The admin channel lives only for this call and is disposed in finally, whether
                // or not GetProgrammers throws.
                channel = new AdminChannel(programmingServer.Address, locationCode);

                return channel.GetProgrammers();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
            finally
            {
                if (channel != null)
                {
                    channel.Dispose();
                }
            }
        }

        public ProgrammerHandle[] GetProgrammerHandles(string locationCode)
        {
            try
            {
                var programmers = GetProgrammers(locationCode);

                if (programmers == null)
                {
                    // A null list from the server is passed on as null rather than as an empty
                    // array.
                    return null;
                }

                var handles = new ProgrammerHandle[programmers.Count];

                for (var i = 0; i < programmers.Count; ++i)
                {
                    handles[i] = new RemoteProgrammerHandle(programmers[i]);
                }

                return handles;
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
        }

        public bool Detect(RemoteProgrammerHandle handle)
        {
            AdminChannel channel = null;

            try
            {
                var programmingServer = GetProgrammingServer(handle.LocationCode, refresh: false);

                // Unlike GetProgrammers, only a missing server is checked here, and it yields
                // false instead of an exception.
                if (programmingServer == null)
                {
                    return false;
                }

                channel = new AdminChannel(programmingServer.Address, handle.LocationCode);
                return channel.Detect(handle.ProgrammerId);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
            finally
            {
                if (channel != null)
                {
                    channel.Dispose();
                }
            }
        }

        public ProgrammingSessionInfo InitiateProgrammingSession(RemoteProgrammerHandle handle, string password)
        {
            // The check and the assignment happen under one lock, so of two concurrent callers the
            // second gets InitiateProgrammingSessionDenied. That throw happens before the try, so
            // the rejected caller's finally never clears the running initiation's state.
            lock (_lock)
            {
                if (_state != null)
                {
                    throw new RemoteProgrammerException("A remote programming session is already being initiated.",
                                                        RemoteProgrammerServerType.RegistrationServer, RemoteProgrammerError.InitiateProgrammingSessionDenied);
                }

                _state = new InitiateProgrammingSessionState();
            }

            try
            {
                // Passes refresh: true, which forces a registration call even for a known location
                // before the server address is used.
                _state.Server = GetProgrammingServer(handle.LocationCode, refresh: true);
                if (_state.Server == null)
                {
                    throw new RemoteProgrammerException("No programming servers are available.",
                                                        RemoteProgrammerServerType.RegistrationServer, RemoteProgrammerError.NoProgrammingServerAvailable);
                }

                _state.SessionId = SessionId;
                _state.LocationCode = handle.LocationCode;
                _state.ProgrammerId = handle.ProgrammerId;
                _state.MachineName = MachineName;
                _state.Password = password;

                // From this assignment on, CancelProgrammingSession finds the channel and sends
                // the cancelled state through it itself.
                _state.Channel = new AdminChannel(_state.Server.Address, _state.LocationCode);
                _state.Channel.InitiateProgrammingSession(_state);

                // Subscribers get Close false just before the blocking wait and Close true right
                // after it, whatever the outcome.
                OnInitiatingProgrammingSession(new InitiatingProgrammingSessionEventArgs(close: false));

                // Blocks this thread until a Set call on the state. A cancel that happened earlier
                // has already signalled the AutoResetEvent, so in that case the wait returns at
                // once.
                _state.Wait();

                OnInitiatingProgrammingSession(new InitiatingProgrammingSessionEventArgs(close: true));

                ProgrammingSessionInfo info = null;

                lock (_lock)
                {
                    // A cancel stores its exception in Error through Set, so a cancelled
                    // initiation is rethrown here. Like any other error, it still goes through the
                    // catch and ExceptionMapper.
                    if (_state.Error != null)
                    {
                        throw _state.Error;
                    }

                    if (_state.Cancel)
                    {
                        // If the initiation of the programming session was Canceled, the state Cancel field is set. In some cases we may have already 
                        // sent the request to programming sever to start a programming session. In that case we send the message to cancel the session.
                        // It is the responsibility of the caller after the Cancel stop sending command to devices.
                        _state.Channel.InitiateProgrammingSession(_state);
                        throw new RemoteProgrammerException("The initiation of the remote programming session was canceled.",
                                                            RemoteProgrammerServerType.RegistrationServer, RemoteProgrammerError.InitiateProgrammingSessionCancelled);
                    }

                    // HostName comes from the Set call that ended the wait.
                    info = new ProgrammingSessionInfo(_state.HostName, _state.Server);
                }

                // Logging runs after the lock is released. If it throws, the caller gets the
                // mapped exception instead of the session info.
                LogProgrammingSession(_state.LocationCode, _state.Server);

                return info;
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
            finally
            {
                // Runs on every exit from the try: the admin channel is disposed and _state is
                // cleared under the lock, which lets the next initiation start.
                if (_state.Channel != null)
                {
                    _state.Channel.Dispose();
                }

                lock (_lock)
                {
                    _state = null;
                }
            }
        }

        /// <summary>
        /// Does nothing when no initiation is running. Otherwise it marks the state cancelled,
        /// wakes the waiting initiator, and sends the state back to the server when the admin
        /// channel is open.
        /// </summary>
        public void CancelProgrammingSession()
        {
            lock (_lock)
            {
                if (_state == null)
                {
                    return;
                }

                // Cancel and the error are both set while the lock is held, so the initiator's
                // locked check after its wait sees them together.
                _state.Cancel = true;

                // Setting the state to the Exception will cause the InitiateProgrammingSession method to be be Canceled and removes the request from the channel queue.
                _state.Set(new RemoteProgrammerException("The remote programming session was Canceled.",RemoteProgrammerServerType.RegistrationServer, RemoteProgrammerError.InitiateProgrammingSessionCancelled));
                // An initiator still resolving the server has no admin channel yet; it sends the
                // cancelled state itself once the channel is open.
                if (_state.Channel != null)
                {
                    _state.Channel.InitiateProgrammingSession(_state);
                }
            }
        }

        /// <summary>
        /// For example, with LocationCodes [A], asking for B makes the list [A, B] and refreshes
        /// once. Asking for A with refresh false makes no registration call unless Locations is
        /// null, and with refresh true makes one.
        /// </summary>
        internal ProgrammingServer GetProgrammingServer(string locationCode, bool refresh)
        {
            try
            {
                // If this location is not part of the previously connected locations, set the locations and force a refresh.
                if (LocationCodes == null)
                {
                    var locationCodes = new List<string>();
                    locationCodes.Add(locationCode);
                    SetLocationCodes(locationCodes);
                }
                else if (!LocationCodes.Contains(locationCode))
                {
                    var locationCodes = new List<string>(LocationCodes);
                    locationCodes.Add(locationCode);
                    SetLocationCodes(locationCodes);
                }
                else if (refresh)
                {
                    Refresh();
                }
                
                // If the refresh set locations to null due to a timeout.
                if (Locations == null)
                {
                    // Retries the refresh once when Locations is still null after the steps above.
                    Refresh();
                }

                // Find the programming servers for this location.
                foreach (var location in Locations)
                {
                    // The first location whose code matches wins, compared ordinally and
                    // case-sensitively. With no match the method returns null, which callers treat
                    // as having no server.
                    if (location.LocationCode == locationCode)
                    {
                        return location.ProgrammingServer;
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
        }

        private void LogProgrammingSession(string locationCode, ProgrammingServer programmingServer)
        {
            try
            {
                // Get the Assembly of the Program which initiated the connection.
                AssemblyName callingAssemblyName = Assembly.GetEntryAssembly().GetName();
                // Reports the entry assembly's name and version together with TargetAudience and
                // Locale, which may still be null if they were never set.
                _registrationChannel.LogProgrammingSession(locationCode, MachineName, callingAssemblyName.Name, callingAssemblyName.Version.ToString(),
                                                           TargetAudience, Locale, programmingServer);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.RegistrationServer, e);
            }
        }

        protected virtual void OnInitiatingProgrammingSession(InitiatingProgrammingSessionEventArgs e)
        {
            // Copying the delegate to a local means an unsubscribe on another thread between the
            // null check and the call cannot leave it null. The two raisers below follow the same
            // pattern.
            var handler = InitiatingProgrammingSession;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected internal virtual void OnProgrammerOpened(RemoteProgrammerConnectionEventArgs e)
        {
            var handler = ProgrammerOpened;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected internal virtual void OnProgrammerClosed(RemoteProgrammerConnectionEventArgs e)
        {
            var handler = ProgrammerClosed;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void Dispose()
        {
            // Clears the shared instance first, so the next Instance access builds a new manager
            // with a new SessionId even if this object is still referenced.
            _instance = null;

            LocationCodes = null;
            Locations = null;

            if (_registrationChannel != null)
            {
                _registrationChannel.Dispose();
                _registrationChannel = null;
            }
        }
    }
}
