using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// This class is the base type for all Programmer Interface
    /// classes, and contains basic programmer wrapper functionality
    /// </summary>
    public abstract class ProgrammerBase : IProgrammer
    {
        /// <summary>
        /// These counters are only changed by the Increment methods and by
        /// GetCommunicationStatistics when it resets them.
        /// </summary>
        private ulong _bytesTransmitted;
        private ulong _bytesReceived;
        ///Vaiables are used by the derived classes, therefore cannot change
        ///them to private.Although this does not conform to Zenrovio's
        ///  coding conventions. 
        /// <summary>
        /// type of programmer interface
        /// </summary>
        protected ProgrammerType m_Programmer;

        /// <summary>
        /// Communication Protocol
        /// </summary>
        protected ProtocolIdentifier m_ProtocolId;

        /// <summary>
        /// Communication Protocol driver
        /// </summary>
        protected IProtocolDriver m_ProtocolDriver;

        /// <summary>
        /// physical communication channel/bus
        /// </summary>
        private UInt64 m_ActiveChannel;

        /// <summary>
        /// This is 0 until SetDeviceAddress is called, so DeviceId reports 0 until then.
        /// </summary>
        private Int32 m_I2CBusAddress;

        /// <summary>
        /// Constructor for ProgrammerBase
        /// Setting the Programmer and ProtocolID to
        /// their default values of None. Their actual
        /// type values will later be determined and
        /// set when the derived class is instantiated
        /// </summary>
        public ProgrammerBase(ProgrammerType programmer)
        {
            // The protocol driver stays null here. Derived classes must assign it before
            // GetActiveProtocolDriver returns anything useful.
            m_Programmer = programmer;
            m_ProtocolId = ProtocolIdentifier.Protocol_None;
            m_ProtocolDriver = null;

            // default the active channel to a channel that's out of normal range
            m_ActiveChannel = 4294967295;
        }
        #region Methods

        public abstract void Close();

        public abstract void Open(System.Threading.CancellationToken cancellationToken = default);

        public abstract ProgrammerHandle Handle { get; }

        public abstract void Configure(ProgrammerHandle handle);

        public abstract UInt64[] GetActiveChannels();

        /// <summary>
        /// Sets the protocol identifier for the specific programmer
        /// interface
        /// </summary>
        public virtual void InitializeProtocol(ProtocolIdentifier protocol)
        {
            m_ProtocolId = protocol;
        }

        /// <summary>
        /// Gets the Deice Id.
        /// </summary>
        /// <returns>device ID</returns>
        public virtual UInt32 DeviceId
        {
            // Convert.ToUInt32 throws OverflowException if the stored address is negative.
            get { return System.Convert.ToUInt32(m_I2CBusAddress); }
        }

        /// <summary>
        ///  Sets the active channel to send data through.
        ///  A non-ActiveChannel has no defined chanel.
        ///  All programmers are communicated via the HIA 
        /// </summary>
        /// <param name="channel"></param>
        public virtual void SetActiveChannel(UInt64 channel)
        {
            // No range check is made. Any value is accepted, including the default value
            // 4294967295.
            m_ActiveChannel = channel;
        }

        /// <summary>
        /// Used to set the communication address for programmer.
        /// Note - this is applicable to Sharc, not BLE programmers
        /// </summary>
        /// <param name="address"></param>
        public virtual void SetDeviceAddress(Int32 address)
        {
            m_I2CBusAddress = address;
        }

        /// <summary>
        /// Increments the input data
        /// </summary>
        /// <param name="bufferOffset">buffer offset</param>
        /// <param name="length">length</param>
        /// <param name="data">input data</param>
        public virtual bool GetInputData(Int32 bufferOffset, Int32 length, Byte[] data)
        {
            // Update the number of bytes received
            IncrementBytesReceived(length);

            // The base implementation only counts bytes and always reports success. It does not
            // touch data.
            return true;
        }

        /// <summary>
        /// Used to update internal data tracking
        /// </summary>
        public void IncrementBytesReceived(Int32 length)
        {
            try
            {
                // In the default unchecked context, ulong addition wraps and does not throw, so
                // this catch only runs under checked arithmetic. A negative length cast to ulong
                // becomes a very large number.
                _bytesReceived += (ulong)length;
            }
            catch (OverflowException)
            {
                // On overflow the counter restarts from this call's length instead of keeping its
                // earlier total.
                _bytesReceived = (ulong)length;
            }
        }

        /// <summary>
        /// increments the output data
        /// </summary>
        /// <param name="bufferOffset">buffer offset value</param>
        /// <param name="length">length</param>
        /// <param name="data">output data</param>
        public virtual bool SetOutputData(Int32 bufferOffset, Int32 length, Byte[] data)
        {
            // Update the number of bytes sent
            IncrementBytesTransmitted(length);

            // This counts length bytes and returns true without sending anything.
            return true;
        }

        /// <summary>
        /// Used to update internal data
        /// </summary>
        public void IncrementBytesTransmitted(Int32 length)
        {
            try
            {
                // This follows the same wrap and reset rules as IncrementBytesReceived.
                _bytesTransmitted += (ulong)length;
            }
            catch (OverflowException)
            {
                _bytesTransmitted = (ulong)length;
            }
        }

        /// <summary>
        /// gets the programmer type
        /// </summary>
        public ProgrammerType Type
        {
            get
            {
                return m_Programmer;
            }
        }

        /// <summary>
        /// gets the protocol ID
        /// </summary>
        public ProtocolIdentifier ProtocolId
        {
            get
            {
                return m_ProtocolId;
            }
        }

        /// <summary>
        /// returns the Active Channel
        /// </summary>
        public ulong ActiveChannel
        {
            get
            {
                return m_ActiveChannel;
            }
        }

        /// <summary>
        /// Returns a pointer to the protocol driver that is currently active
        /// in the programmer module. We need this so that each programmer can
        /// track which instruments are activated and properly be able to route
        /// Tx & Rx events through the programmer.
        /// </summary>
        public IProtocolDriver GetActiveProtocolDriver()
        {
            return m_ProtocolDriver;
        }

        /// <summary>
        /// this method will not be implemented by some of 
        /// the hardware programmer types.  We need to define
        /// it here, in the base class, however since it is a 
        /// pure virtual function
        /// </summary>
        public virtual bool SystemReset()
        {
            // doesn't do anything
            return false;
        }



        #endregion Methods

        #region Error property and routine

        public abstract Int32 ErrorCode { get; }

        /// <summary>
        /// takes the CompactFlash2 error output and converts it into 
        /// a user friendly error
        /// </summary>
        /// <returns>string built from the lasterror value</returns>
        public virtual string GetErrorString()
        {
            // This needs to be overridden by specific programmers!
            return ErrorCode.ToString(CultureInfo.InvariantCulture);
        }

        #endregion Error property and routine

        #region Tracking data via programmer stats tab

        /// <summary>
        /// Both values are read before the optional reset, so the caller gets the totals
        /// accumulated up to this call.
        /// </summary>
        public void GetCommunicationStatistics(out UInt64 txBytes, out UInt64 rxBytes, bool resetCounts)
        {
            // Update the Transmision/Bytes received Staus
            txBytes = _bytesTransmitted;
            rxBytes = _bytesReceived;

            // Reset the count.
            if (resetCounts)
            {
                // The two values are reset separately, with no lock, so counts added from another
                // thread in between may be lost.
                _bytesTransmitted = 0;
                _bytesReceived = 0;
            }
        }

        #endregion Tracking data via programmer stats tab

        #region VirtualFunction Calls

        public abstract bool IsInstrumentConnected(UInt64 channel);

        public abstract bool IsProgrammerConnected();

        /// <summary>
        /// The base implementation returns an empty string, never null. Derived programmers with a
        /// serial number override this.
        /// </summary>
        public virtual string GetSerialNumber()
        {
            // if this programmer type has functionality, this
            // method needs to be overridden
            return string.Empty;
        }

        public virtual string GetFirmwareVersion()
        {
            // if this programmer type has functionality, this
            // method needs to be overridden
            return string.Empty;
        }

        public virtual string GetHardwareVersion()
        {
            // if this programmer type has functionality, this
            // method needs to be overridden
            return string.Empty;
        }

        /// <summary>
        /// Retrieve the versions of the programmer
        /// </summary>
        /// <returns>Dictionary of category, version pairs</returns>
        public virtual Dictionary<string, Version> GetProgrammerVersionInfo()
        {
            // if this programmer type has functionality, this
            // method needs to be overridden
            // this implementation is just a stub for Versions - CFA 90, HiPro
            Dictionary<string, Version> versionInfo = new Dictionary<string, Version>();
            // One 0.0.0 instance is shared by all three entries.
            Version versionStub = new Version(0, 0, 0);

            // Callers can rely on these three keys being present even when the programmer reports
            // no real versions.
            versionInfo.Add("Application", versionStub);
            versionInfo.Add("BootLoader", versionStub);
            versionInfo.Add("Hardware", versionStub);

            return versionInfo;
        }

        #region extended and private (non official) programmer commands

        ///Methods used to access programmer specific methods. All of these
        ///methods raise Exceptions on your programmer is incompatible with
        ///the programmer method. 

        public abstract Int32 GetError();

        /// <summary>
        /// power cycle instrument allows the control of the instrument's power
        /// via the programmer.
        /// </summary>
        /// <param name="channel"></param>
        public virtual void PowerCycleInstrument(UInt64 channel)
        {
            // throw exception indicating that power cycling instrument is not
            // supported by this programmer
            throw new ProgrammerException("Functionality not supported by this programmer.");
        }

        /// <summary>
        /// sets communication speed of the programmer. Not applicable to BLE programmers.
        /// </summary>
        /// <param name="commSpeed">Communication speed</param>
        public virtual void SetCommunicationSpeed(ProgrammerCommunicationsSpeed commSpeed)
        {
            // throw exception indicating that setting the communication speed
            // is not supported by this programmer
            throw new ProgrammerException("Functionality not supported by this programmer.");
        }

        /// <summary>
        /// Used to get a reference to the IWirelessProgrammer interface.
        /// </summary>
        /// <returns></returns>
        public virtual IWirelessProgrammer GetWirelessCommands()
        {
            // A null return means this programmer has no wireless command set, so callers must
            // check for null.
            return null;
        }

        public virtual IWirelessProgrammerDebug GetWirelessDebugCommands()
        {
            // Null here means there is no wireless debug support.
            return null;
        }

        /// <summary>
        /// Get the login handle for this client software.
        /// </summary>
        public virtual UInt32 LoginHandle
        {
            // Every access throws unless a derived class overrides it, so callers should catch
            // ProgrammerException.
            get
            {
                // throw exception indicating that unique handle 
                // is not supported by this programmer
                throw new ProgrammerException("Functionality (i.e. LoginHandle) not supported by this programmer.");
            }
        }

        /// <summary>
        /// reset the connection to the instruement
        /// </summary>
        /// <param name="channel">the channel to reset</param>
        public virtual void ResetConnection(UInt64 channel)
        {
            // Don't throw an exception, because sometimes
            // atleast one of the programmers returns NotSupported on this.
        }

        /// <summary>
        /// used only by the EmulatorProgrammer at this time
        /// </summary>
        public virtual int[] PerformWirelessEnvironmentDiagnostics()
        {
            // Don't throw, just return null until the other programmers implement this.
            return null;

        }

        /// <summary>
        ///  Update the UserInterface Configuration on the Programmer module
        ///  Windows handles were harvested during window initialization and
        ///  saved in the programmer and dispmenu.dll classes.  The HIA can
        ///  request updates to the programmmer's UserInterface configuration.
        /// </summary>
        /// <param name="side">Accepted values are 'Both', 'Left', 'Right'</param>
        /// <param name="iconState">The icon state to be displayed</param>
        public virtual void UpdateUserInterfaceState(string side, string iconState)
        {
            // Don't throw, just return
            return;

        }

        #endregion

        #endregion VirtualFunction Calls
    }
}
