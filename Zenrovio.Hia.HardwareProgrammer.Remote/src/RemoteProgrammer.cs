/*
 * Connects the local programmer and protocol-driver interfaces to programmer hardware reached
 * through a remote programming server. Configure stores a RemoteProgrammerHandle. Open then asks
 * RemoteProgrammerManager to initiate a programming session, builds a session channel for the
 * returned server address and host name, and waits for that host. Every command after that
 * forwards to the channel. Each forwarder catches any exception and throws whatever
 * ExceptionMapper.MapException returns for the programming server instead. The static Current
 * points at the instance most recently opened, and the manager reads it to report the active
 * programmer, so the expected order is Configure, Open, commands, Close.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.RemoteProgrammer.Protocol;

namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Most IProtocolDriver members are implemented explicitly, so they can only be called through
    /// an IProtocolDriver reference, such as the one the constructor hands to the base.
    /// SendCommandWithRead and SendSlaveCommandWithResponse are public members instead.
    /// </summary>
    public class RemoteProgrammer : ProgrammerBase, IProgrammer, IProtocolDriver
    {
        #region Private Fields

        private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(RemoteProgrammer));

        /// <summary>
        /// Only Configure sets this field. Open and the two wireless getters dereference it, so
        /// Configure has to come first; RequiresPassword reports false while it is null.
        /// </summary>
        private RemoteProgrammerHandle _handle;

        /// <summary>
        /// Configure builds this only when the handle reports IsIWirelessProgrammer; otherwise it
        /// stays null.
        /// </summary>
        private RemoteWirelessProgrammer _wirelessProgrammer;

        /// <summary>
        /// Open assigns this field, and Close or a failed Open set it back to null. IsOpen and the
        /// Channel getter both test it to decide whether the programmer is open.
        /// </summary>
        private ISessionChannel _channel;

        /// <summary>
        /// All instances share this field. Open points it at the instance being opened, and Close
        /// or a failed Open set it to null regardless of which instance it currently refers to.
        /// </summary>
        private static RemoteProgrammer _current;

        #endregion

        public RemoteProgrammer()
            : base(ProgrammerType.RemoteProgrammer)
        {
            // Hands this object to the base class as its protocol driver, which gives the base an
            // IProtocolDriver reference through which the explicit members below can be called.
            m_ProtocolDriver = this;
        }

        #region Public Properties

        public static RemoteProgrammer Current
        {
            get { return _current; }
        }

        public bool IsOpen
        {
            // Reads the field directly, so callers can ask whether the programmer is open without
            // triggering the Channel getter's exception.
            get { return _channel != null; }
        }

        public string LocationCode
        {
            // Goes through the Channel getter, so reading it while closed throws
            // ProgrammerInitializationException without mapping. When open, it returns the client
            // channel's host name, or null if there is no client channel.
            get { return Channel.ClientChannel != null ? Channel.ClientChannel.HostName : null; }
        }

        public ISessionChannel Channel
        {
            get
            {
                if (_channel == null)
                {
                    // Every forwarding command reads the channel through this getter inside its
                    // try block. A call made before Open or after Close therefore fails here and
                    // leaves through ExceptionMapper, just like a channel failure.
                    throw new ProgrammerInitializationException("The programmer is not open.");
                }

                return _channel;
            }
            // Open and Close assign through this setter, and assigning null is what makes IsOpen
            // report false.
            set { _channel = value; }
        }

        public bool RequiresPassword
        {
            // Returns false until Configure has supplied a handle.
            get { return _handle != null ? _handle.RequiresPassword : false; }
        }

        #endregion

        #region RemoteProgrammer Commands 

        /// <summary>
        /// This property and every command below follow the same pattern: call the session channel,
        /// and on any exception throw the mapped programming-server exception instead.
        /// </summary>
        public override int ErrorCode
        {
            get
            {
                try
                {
                    return Channel.GetErrorCode();
                }
                catch (Exception e)
                {
                    throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
                }
            }
        }

        public override int GetError()
        {
            try
            {
                return Channel.GetError();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override bool GetInputData(int bufferOffset, int length, byte[] data)
        {
            try
            {
                // The base implementation runs only after the channel reports success, so a false
                // return or an exception never reaches it. The channel takes data by ref, so the
                // base receives whatever that local reference holds afterwards.
                if (Channel.GetInputData(bufferOffset, length, ref data))
                {
                    base.GetInputData(bufferOffset, length, data);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override void SetDeviceAddress(int address)
        {
            try
            {
                Channel.SetDeviceAddress(address);
                // The base records the address only if the remote call returned without throwing.
                base.SetDeviceAddress(address);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override bool SetOutputData(int bufferOffset, int length, byte[] data)
        {
            try
            {
                if (Channel.SetOutputData(bufferOffset, length, data))
                {
                    // The data is mirrored to the base only when the channel returns true.
                    base.SetOutputData(bufferOffset, length, data);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override bool SystemReset()
        {
            try
            {
                return Channel.SystemReset();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        #endregion RemoteProgrammer Commands

        #region ProgrammerBase Overrides

        public override ProgrammerHandle Handle
        {
            // Returns the handle given to Configure, or null before that.
            get { return _handle; }
        }

        public override void Open(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                if (_channel != null)
                {
                    // A channel left over from an earlier Open is disposed before a new session is
                    // requested. The field itself is overwritten a few lines further down.
                    _channel.Dispose();
                }

                // Issue the InitiateProgrammingSession message to the Admin Channel.
                var info = RemoteProgrammerManager.Instance.InitiateProgrammingSession(_handle, RemoteProgrammerManager.Instance.EncryptedPassword);

                // The session channel is built for exactly the server address and host name that
                // the initiation returned. Current is set as soon as that channel exists; if the
                // host wait or Open below throws, the catch resets it.
                Channel = RemoteProgrammerFactory.CreateChannel(_handle, info.ProgrammingServer.Address, info.HostName);
                _current = this;

                // Waits for the host before opening the session. Any failure here lands in the
                // catch, which disposes the new channel.
                Channel.ClientChannel.WaitForHost(5, true);
                Channel.Open();
                // ProgrammerOpened subscribers are notified only after the channel has opened
                // without throwing.
                RemoteProgrammerManager.Instance.OnProgrammerOpened(new RemoteProgrammerConnectionEventArgs(this));
            }
            catch (Exception e)
            {
                // Undoes what Open set up, so a failed Open leaves IsOpen false and Current null
                // before the mapped exception is thrown.
                _current = null;

                if (_channel != null)
                {
                    _channel.Dispose();
                    _channel = null;
                }

                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override void Close()
        {
            try
            {
                if (_channel != null)
                {
                    // CloseProgrammer is sent before Dispose. An exception from either is
                    // swallowed, so the finally block still runs.
                    Channel.CloseProgrammer();
                    Channel.Dispose();
                }
            }
            catch (Exception e)
            {
                // Ignore Exceptions
            }
            finally
            {
                // Current is cleared even when it refers to another instance.
                _current = null;

                if (_channel != null)
                {
                    Channel = null;

                    // The null test above reads the field, which Dispose does not clear.
                    // ProgrammerClosed therefore fires once per Close of an open programmer, and
                    // not at all when Close is called while already closed.
                    RemoteProgrammerManager.Instance.OnProgrammerClosed(new RemoteProgrammerConnectionEventArgs(this));
                }
            }
        }

        public override void Configure(ProgrammerHandle handle)
        {
            // The cast throws InvalidCastException for a handle that is not a
            // RemoteProgrammerHandle.
            _handle = (RemoteProgrammerHandle)handle;

            if (_handle.IsIWirelessProgrammer)
            {
                // The wireless helper takes the handle's debug flag as it is at configuration
                // time.
                _wirelessProgrammer = new RemoteWirelessProgrammer(this, _handle.IsWirelessProgrammerDebug);
            }
        }

        public override ulong[] GetActiveChannels()
        {
            try
            {
                return Channel.GetActiveChannels();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override string GetFirmwareVersion()
        {
            try
            {
                return Channel.GetFirmwareVersion();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override string GetHardwareVersion()
        {
            try
            {
                return Channel.GetHardwareVersion();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override Dictionary<string, Version> GetProgrammerVersionInfo()
        {
            try
            {
                return Channel.GetProgrammerVersionInfo();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override string GetSerialNumber()
        {
            try
            {
                return Channel.GetSerialNumber();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override void InitializeProtocol(ProtocolIdentifier protocol)
        {
            try
            {
                Channel.InitializeProtocol(protocol);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override bool IsProgrammerConnected()
        {
            try
            {
                return Channel.IsProgrammerConnected();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override bool IsInstrumentConnected(ulong channel)
        {
            try
            {
                return Channel.IsInstrumentConnected(channel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override void PowerCycleInstrument(ulong channel)
        {
            try
            {
                Channel.PowerCycleInstrument(channel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override void SetActiveChannel(ulong channel)
        {
            try
            {
                Channel.SetActiveChannel(channel);
                // The base records the active channel only after the remote call returned without
                // throwing.
                base.SetActiveChannel(channel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        public override IWirelessProgrammer GetWirelessCommands()
        {
            // Both wireless getters dereference _handle, so they need Configure first. They return
            // the same RemoteWirelessProgrammer object under two interfaces, each gated by its own
            // handle flag.
            if (_handle.IsIWirelessProgrammer)
            {
                return _wirelessProgrammer;
            }

            return null;
        }

        public override IWirelessProgrammerDebug GetWirelessDebugCommands()
        {
            if (_handle.IsWirelessProgrammerDebug)
            {
                // Gated on the debug flag alone. The object returned is the one Configure built,
                // which exists only for IsIWirelessProgrammer handles, so null comes back for
                // other handles as well.
                return _wirelessProgrammer;
            }

            return null;
        }

        #endregion

        #region IProtocolDriver Implementation

        uint IProtocolDriver.MaximumMessageLength
        {
            get
            {
                try
                {
                    // The value is not cached here; each read asks the channel.
                    return Channel.MaximumMessageLength();
                }
                catch (Exception e)
                {
                    throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
                }
            }
        }

        int IProtocolDriver.Identify(ulong programmerChannel)
        {
            try
            {
                return Channel.Identify(programmerChannel);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.Initialize()
        {
            try
            {
                // Calls the channel's parameterless InitializeProtocol, which is a different call
                // from the ProtocolIdentifier overload used by the public InitializeProtocol.
                return Channel.InitializeProtocol();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.IsModeSupported(SSI_Modes mode)
        {
            try
            {
                return Channel.IsModeSupported(mode);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.IsWirelessSSIExtSupported()
        {
            try
            {
                return Channel.IsWirelessSSIExtSupported();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.Read(int address, int length, int destOffset, byte[] data)
        {
            try
            {
                // The channel takes data by ref, and the bool it returns is passed through
                // unchanged as the success flag.
                return Channel.Read(address, length, destOffset, ref data);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.ReadMore(int length, int destOffset, byte[] data)
        {
            try
            {
                return Channel.ReadMore(length, destOffset, ref data);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.SendCommand(int CommandType)
        {
            try
            {
                return Channel.SendCommand(CommandType);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }
        
        public byte[] SendCommandWithRead(int CommandType, int expectedBytes)
        {
            throw new NotImplementedException();
        }

        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
            throw new NotImplementedException();
        }

        bool IProtocolDriver.Write(int address, int length, int sourceOffset, byte[] data)
        {
            try
            {
                return Channel.Write(address, length, sourceOffset, data);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.WriteData(byte[] data)
        {
            try
            {
                return Channel.WriteData(data);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespLength,
                                           int RespDataOffset, byte[] RespData)
        {
            try
            {
                // This overload sends no separate read address; the next overload adds
                // ReadAddress. In both, only RespData goes by ref to the channel, while ReqData is
                // sent as given.
                return Channel.WriteWithRead(WriteAddress, ReqLength, ReqDataOffset, ReqData, RespLength, RespDataOffset, ref RespData);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        bool IProtocolDriver.WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int ReadAddress,
                                           int RespLength, int RespDataOffset, byte[] RespData)
        {
            try
            {
                return Channel.WriteWithRead(WriteAddress, ReqLength, ReqDataOffset, ReqData, ReadAddress, RespLength, RespDataOffset,
                                             ref RespData);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }
        
        bool IProtocolDriver.WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData, int RespDataOffset,
                                             byte[] RespData)
        {
            try
            {
                return Channel.WriteWithStatus(WriteAddress, ReqLength, ReqDataOffset, ReqData, RespDataOffset, ref RespData);
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        byte[] IProtocolDriver.SendStatusCommandWithRead()
        {
            try
            {
                // The byte array comes straight from the channel without any change here.
                return Channel.SendStatusCommandWithRead();
            }
            catch (Exception e)
            {
                throw ExceptionMapper.MapException(RemoteProgrammerServerType.ProgrammingServer, e);
            }
        }

        #endregion
    }
}
