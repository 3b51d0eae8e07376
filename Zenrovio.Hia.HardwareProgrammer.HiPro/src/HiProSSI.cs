
/*
 * Drives the SSI protocol over a HiPro programmer and implements IProtocolDriver. Initialize
 * registers the "SSI001" protocol and the command stream with the HiProProgrammer, and every other
 * operation checks the Initialized flag first. Transfers stage bytes in the programmer's output
 * buffer with SetOutputData, start an I2C transfer on the HiProProgrammer, and collect replies
 * with GetInputData. When a step fails, GetError refreshes the programmer's error code and the
 * code is mapped to a NoAcknowledgement, Timeout, BusError or ProgrammerNotResponding exception.
 * Identify reads a platform id and uses it to set AllowHighSpeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    class HiProSSI : Zenrovio.Hia.HardwareProgrammer.IProtocolDriver
    {
        #region private members
        /// <summary>
        /// Shared programmer used by every operation, and the source of ErrorCode. It must be a
        /// HiProProgrammer for Initialize, Identify, IsModeSupported and the transfer calls to
        /// work.
        /// </summary>
        private ProgrammerBase m_Programmer;
        /// <summary>
        /// Gate for all I/O methods. Only Initialize sets it to true, and nothing in this class
        /// resets it, so a later change of DeviceId does not re-run protocol setup.
        /// </summary>
        private bool m_Initialized;
        /// <summary>
        /// Device id passed to InitializeProtocol as a byte, so only the low 8 bits reach the
        /// programmer. A value of 0 makes Initialize fail and throw.
        /// </summary>
        private uint m_DeviceId;
        #endregion

        #region constants
        /// <summary>
        /// Command stream handed to InitializeProtocol. SendCommand logs the entry at the chosen
        /// command offset, so SendIDCmd, StatusCmd, ExecuteCmd and FirmwareVersionCmd index into
        /// this array.
        /// </summary>
        private byte[] m_SsiCmdStream = { 0x05, 0x07, 0x03, 0x08, 0x01, 0x10 };

        /// <summary>
        /// Numeric codes compared against ErrorCode after GetError to pick which exception type the
        /// I/O methods throw.
        /// </summary>
        protected enum HiProApiError
        {
           // general HiPro API Errors -- currently not 100% sure that Hipro will actually return those since that is the error collision with HIAPI
           // these error codes are more from the velocity API
            Err_HiProInUse = 100,          // Trying to talk when not logged in - HiPro in use
            Err_HiProIICTimeOut = 101,     // HiPro Timed out waiting for device to ACK
            Err_HiProIICCollision = 102,   // HiPro collision with API call
            Err_HiProIICNoAck = 103,       // HiPro got NAK from device
            Err_HiProNoConfig = 104,       // HiPro not configured
        }

        #endregion

        #region public accessors

        /// <summary>
        /// Setting a new value triggers Initialize, so the setter can throw when protocol setup
        /// fails. Assigning the current value does nothing.
        /// </summary>
        public uint DeviceId
        {
            get
            {
                return m_DeviceId;
            }
            set
            {
                if (m_DeviceId != value)
                {
                    m_DeviceId = value;
                    // Initialize returns at once when already initialized, so this call only has
                    // an effect before the first successful setup.
                    Initialize();
                }
            }
        }

        /// <summary>
        /// Reads the programmer's last error code, which GetError refreshes first in the failure
        /// paths. This throws if Programmer is null.
        /// </summary>
        public int ErrorCode { get { return Programmer.ErrorCode; } }

        public ProgrammerBase Programmer
        {
            get { return m_Programmer; }
            set { m_Programmer = value; }
        }

        /// <summary>
        /// Resolves to null when Programmer is some other ProgrammerBase, and calls made through it
        /// then fail with a NullReferenceException.
        /// </summary>
        protected HiProProgrammer HiProProgrammer { get { return Programmer as HiProProgrammer; } }

        #region command codes for the HiPro

        /// <summary>
        /// AddressOffset (5) and DataOffset (7) are positions in the programmer's output data
        /// buffer. Read and Write stage address frames at 5, and WriteData and the single-byte
        /// commands stage data at 7.
        /// </summary>
        protected int AddressOffset { get { return 5; } }
        protected int DataOffset { get { return 7; } }
        protected int ExecuteCmd { get { return 2; } }
        protected bool Initialized
        {
            get { return m_Initialized; }
            set { m_Initialized = value; }
        }
        /// <summary>
        /// ReadCmd is the first argument Read passes to I2CWriteRead.
        /// </summary>
        protected int ReadCmd { get { return 4; } }
        protected int ResetCmd { get { return 4; } }
        protected int SendIDCmd { get { return 0; } }
        protected byte[] SsiCmdStream { get { return m_SsiCmdStream; } }
        protected int StatusCmd { get { return 1; } }
        protected int FirmwareVersionCmd { get { return 3; } }
        protected int StopSineCmd { get { return 5; } }
        #endregion
        #endregion

        #region constructors
        /// <summary>
        /// The device id is stored without running Initialize, because no programmer is attached
        /// yet; Initialize must be called once Programmer has been set.
        /// </summary>
        public HiProSSI()
        {
            Initialized = false;
            Programmer = null;
            m_DeviceId = 0x40; // set memory address
        }

        /// <summary>
        /// m_DeviceId starts at 0, so assigning 0x40 through the property counts as a change and
        /// runs Initialize. This constructor therefore throws if the programmer cannot set up the
        /// SSI protocol.
        /// </summary>
        public HiProSSI(ProgrammerBase programmer)
        {
            Initialized = false;
            Programmer = programmer;
            DeviceId = 0x40; // set memory address
        }
        #endregion

        /// <summary>
        /// Returns the platform id, or 0 if nothing non-zero was read. Throws ProgrammerException
        /// when the protocol is not initialized. The active channel is switched before any bus
        /// traffic.
        /// </summary>
        public int Identify(ulong programmerChannel)
        {
            int platformId = 0;

            HiProLogger.LogDebugEntry("HiProSSI::Identify - ENTER");

            if (Initialized)
            {
                Programmer.SetActiveChannel(programmerChannel);

                // A ProtocolException from the identify exchange is caught and ignored. The id
                // read so far (possibly 0) is then returned, and AllowHighSpeed keeps whatever
                // value it had if the exception occurs before the throttle check.
                try
                {
                    // The buffer is 4 bytes, but each ReadMore fills only bytes 0 and 1, so the
                    // second read overwrites the first.
                    byte[] responses = new byte[4];
                    // query device platform id and firmware version
                    SendCommand((int)SSI_Command.SSI_Identify);
                    ReadMore(0x00000002, 0x00000000, responses);
                    platformId = responses[0];

                    // Falls back through the bytes in turn, each scaled to its own position. For
                    // example, a first read of {0x00, 0x05} gives 0x05 * 0x100 = 0x500. A first
                    // read of {0x00, 0x00} followed by {0x00, 0x03} gives 0x03 * 0x1000000.
                    if (platformId == 0)
                        platformId = responses[1] * 0x100;

                    // Two more bytes are read only when both of the first two were zero.
                    if (platformId == 0)
                    {
                        // read next 2 bytes for firmware version
                        ReadMore(0x00000002, 0x00000000, responses);

                        platformId = responses[0] * 0x10000;
                    }

                    if (platformId == 0)
                        platformId = responses[1] * 0x1000000;

                    // A platform id of 0xA2 turns high speed off, and any other value, including
                    // 0, turns it on. The direct cast throws InvalidCastException for a programmer
                    // that is not a HiProProgrammer.
                    if (ThrottleHiProForPlatform(platformId))
                        ((HiProProgrammer)Programmer).AllowHighSpeed = false; // don't allow high speed
                    else
                        ((HiProProgrammer)Programmer).AllowHighSpeed = true; // allow high speed
                }
                catch (Zenrovio.Hia.HardwareProgrammer.ProtocolException)
                {
                }
                
            }
            else
            {
                Zenrovio.Hia.HardwareProgrammer.ProgrammerException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerException("Protocol is not initialized.");
                HiProLogger.LogErrorEntry("HiProSSI::Identify Exception", Ex);
                HiProLogger.LogDebugEntry("HiProSSI::Identify - EXIT VIA EXCEPTION");
                throw Ex;
            }
            HiProLogger.LogDebugEntry("HiProSSI::Identify - EXIT");

            return platformId;
        }

        // determines if the platformID requires single command execution with a latency to prevent BUSY error conditions
        private bool ThrottleHiProForPlatform(int platformId)
        {
            // Platform id 0x0000a2 should always have the latency of HiPros to prevent BUSY problems
            //      The Output Controller has an issue where HiPro need to wait for the previous command to
            //      be serviced before sending the new command otherwise the HiPro will return busy error (-1005).
            return platformId == 0x000a2;
        }

        /// <summary>
        /// Returns true at once if already initialized. Otherwise it sets the protocol id, then
        /// initializes the protocol with the device id and command stream, and marks the driver
        /// initialized only if both succeed. Any failure, including DeviceId == 0, throws
        /// ProgrammerNotRespondingException carrying the HiPro error code, so a false return value
        /// never reaches the caller.
        /// </summary>
        public bool Initialize()
        {
            bool returnCode = true;

            HiProLogger.LogDebugEntry("HiProSSI::Initialize - ENTER");

            if (!Initialized)
            {
                // Starts as false, so that skipping the setup because DeviceId is 0 still reaches
                // the throw below.
                returnCode = false;

                if (DeviceId != 0x00000000)
                {
                    returnCode = HiProProgrammer.SetProtocolID("SSI001");   // protocol to support SSI or SSI Match

                    if (returnCode)
                    {
                        HiProLogger.LogDebugEntry("InitializeProtocol - ENTER");
                        returnCode = HiProProgrammer.InitializeProtocol((byte)DeviceId, SsiCmdStream);
                        HiProLogger.LogDebugEntry("InitializeProtocol - EXIT");

                        if (returnCode)
                        {
                            Initialized = true;
                            // The programmer's device address is always set to 0x40 here, whatever
                            // DeviceId holds.
                            Programmer.SetDeviceAddress(0x40);
                        }
                    }
                }

                // GetError must run before ErrorCode is read, so that the exception records the
                // error from this failure.
                if (returnCode == false)
                {
                    GetError("HiProSSI Initialize Error");
                    Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException("HiProSSI Initialize Error");
                    Ex.AdditionalInformation.Add("HiPro Error", ErrorCode.ToString(CultureInfo.InvariantCulture));
                    HiProLogger.LogErrorEntry("HiProSSI::Initialize Exception", Ex);
                    HiProLogger.LogDebugEntry("HiProSSI::Initialize - EXIT VIA EXCEPTION");
                    throw Ex;
                }
            }

            HiProLogger.LogDebugEntry("HiProSSI::Initialize - EXIT");

            return returnCode;
        }

        /// <summary>
        /// Returns whether the electrical pull-up test on pin 4 sees an aid on the given channel.
        /// Throws ProgrammerException when the protocol is not initialized.
        /// </summary>
        public bool IsAidConnected(ulong programmerChannel)
        {
            bool retcode = false;

            HiProLogger.LogDebugEntry("HiProSSI::IsAidConnected - ENTER");

            if (Initialized)
            {
                // The channel switch and the pin test run under a programmer lock only when the
                // programmer implements ILockingProgrammer. Otherwise the using statement gets
                // null and nothing is disposed.
                using (IDisposable ioLock = this.m_Programmer as ILockingProgrammer != null ? (m_Programmer as ILockingProgrammer).CreateLock() : null)
                {
                    Programmer.SetActiveChannel(programmerChannel);
                    retcode = this.HiProProgrammer.TestPullupOnPin4();

                    if (retcode)
                    {
                       HiProLogger.LogInfoEntry("HiProSSI::IsAidConnected - The HiPro electrical detection process has detected an aid for channel - " + programmerChannel.ToString(CultureInfo.InvariantCulture));
                    }
                }
            }
            else
            {
                Zenrovio.Hia.HardwareProgrammer.ProgrammerException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerException("Protocol is not initialized.");
                HiProLogger.LogErrorEntry("HiProSSI::IsAidConnected Exception", Ex);
                HiProLogger.LogDebugEntry("HiProSSI::IsAidConnected - EXIT VIA EXCEPTION");
                throw Ex;
            }
            HiProLogger.LogDebugEntry("HiProSSI::IsAidConnected - EXIT");

            return retcode;
        }

        /// <summary>
        /// Normal mode is always supported. AutoExecute needs version component 1 above 230, for
        /// example 231 passes and 230 fails. Any other mode returns false.
        /// </summary>
        public bool IsModeSupported(SSI_Modes mode)
        {
	        bool returnCode = false;

	        switch (mode)
	        {
		        case SSI_Modes.SSI_Normal:
			        returnCode = true;
			        break;
		        case SSI_Modes.SSI_AutoExecute:
                    // Version info is fetched from the hardware on every AutoExecute query. The
                    // cast throws if the programmer is not a HiProProgrammer.
                    HiProProgrammer hiProProgrammer = (HiProProgrammer)m_Programmer;
                    hiProProgrammer.GetVersionInfo();
			        if (hiProProgrammer.Version(1) > 230)
			        {
				        returnCode = true;
			        }
			        break;
	        }

	        return returnCode;
        }

        /// <summary>
        /// Fixed upper bound the driver reports for a single message, in bytes.
        /// </summary>
        public uint MaximumMessageLength { get { return 1000; } }

        /// <summary>
        /// Reads length bytes from a 16-bit device address into data starting at destOffset. When
        /// not initialized it returns false without any I/O. Any transfer failure throws, so a
        /// completed call returns true.
        /// </summary>
        public bool Read(int address, int length, int destOffset, byte[] data)
        {
            const int AddressAndReadSize = 2;
            
            bool returnCode = false;

            HiProLogger.LogDebugEntry("HiProSSI::Read - ENTER");

            if (Initialized)
            {
                byte[] dataBytes = new byte[AddressAndReadSize];
                byte[] inputBuffer = new byte[length];

                // Only the low 16 bits of the address are sent. For example, 0x1234 is staged as
                // 0x12, 0x34, and 0x51234 is sent the same way.
                dataBytes[0] = (byte)((address >>  8) & 0xFF);       // MSB
                dataBytes[1] = (byte)((address & 0xFF)      );       // LSB

                // The two address bytes go into the output buffer at AddressOffset, ready for the
                // write-then-read transfer.
                returnCode = Programmer.SetOutputData(AddressOffset, AddressAndReadSize, dataBytes);

                if (returnCode)
                {
                    HiProLogger.LogDebugEntry("I2CWriteRead - ENTER");
                    // The reply is read into the programmer's input buffer, and GetInputData then
                    // copies it out starting at input offset 0.
                    returnCode = HiProProgrammer.I2CWriteRead(ReadCmd, 3, inputBuffer.Length);
                    HiProLogger.LogDebugEntry("I2CWriteRead - EXIT");
                }

                if (returnCode)
                {
                    returnCode = Programmer.GetInputData(0x00000000, length, inputBuffer);   // extract the bytes
                }

                if (returnCode)
                {
                    // Copying throws if data lacks length bytes after destOffset. This happens
                    // only after the bus transfer has already completed.
                    inputBuffer.CopyTo(data, destOffset);
                }

                if (returnCode == false)
                {
                    GetError("HiProSSI Read Error");
                    StringBuilder message = new StringBuilder("HiPro SSI Read failed with Error Code:");
                    message.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    message.Append(" " + this.Programmer.GetErrorString());

                    // The exception type depends on the refreshed error code: 103 gives
                    // NoAcknowledgement, 101 gives Timeout, 102 gives BusError, and any other code
                    // gives ProgrammerNotResponding, which also logs the login state.
                    if (this.ErrorCode == (int)HiProApiError.Err_HiProIICNoAck)
                    {
                        Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException Ex = new Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException(this.Programmer.ActiveChannel, message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Read Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::Read - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICTimeOut)
                    {
                        Zenrovio.Hia.HardwareProgrammer.TimeoutException Ex = new Zenrovio.Hia.HardwareProgrammer.TimeoutException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Read Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::Read - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICCollision)
                    {
                        Zenrovio.Hia.HardwareProgrammer.BusErrorException Ex = new Zenrovio.Hia.HardwareProgrammer.BusErrorException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Read Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::Read - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else
                    {
                        Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Read Exception", Ex);
                        HiProLogger.LogLoginStatus("HiProSSI::Read", AreWeLoggedIn());
                        HiProLogger.LogDebugEntry("HiProSSI::Read - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiProSSI::Read - EXIT");

            return returnCode;
        }

        /// <summary>
        /// Reads length more bytes without sending an address first, continuing a transfer started
        /// earlier, for example by SendCommand in Identify. Its failure handling follows the same
        /// rules as Read.
        /// </summary>
        public bool ReadMore(int length, int destOffset, byte[] data)
        {
            bool returnCode = false;

            HiProLogger.LogDebugEntry("HiProSSI::ReadMore - ENTER");

            if (Initialized)
            {
                byte[] inputBuffer = new byte[length];

                HiProLogger.LogDebugEntry("HP_SSI_ReadOnly - ENTER");
                // Only a read is issued here, so whatever command or address precedes it must
                // already have been sent on the bus.
                returnCode = HiProProgrammer.I2CRead(inputBuffer.Length);
                HiProLogger.LogDebugEntry("HP_SSI_ReadOnly - EXIT");

                if (returnCode)
                {
                    // extract the bytes
                    returnCode = Programmer.GetInputData(0x00000000, length, inputBuffer);
                }

                if (returnCode)
                {
                    inputBuffer.CopyTo(data, destOffset);
                }

                if (returnCode == false)
                {
                    GetError("HiProSSI ReadMore Error");
                    StringBuilder message = new StringBuilder("HiPro SSI ReadMore failed with Error Code:");
                    message.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    message.Append(" " + this.Programmer.GetErrorString());

                    if (this.ErrorCode == (int)HiProApiError.Err_HiProIICNoAck)
                    {
                        Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException Ex = new Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException(this.Programmer.ActiveChannel, message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::ReadMore Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::ReadMore - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICTimeOut)
                    {
                        Zenrovio.Hia.HardwareProgrammer.TimeoutException Ex = new Zenrovio.Hia.HardwareProgrammer.TimeoutException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::ReadMore Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::ReadMore - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICCollision)
                    {
                        Zenrovio.Hia.HardwareProgrammer.BusErrorException Ex = new Zenrovio.Hia.HardwareProgrammer.BusErrorException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::ReadMore Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::ReadMore - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else
                    {
                        Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::ReadMore Exception", Ex);
                        HiProLogger.LogLoginStatus("HiProSSI::ReadMore", AreWeLoggedIn());
                        HiProLogger.LogDebugEntry("HiProSSI::ReadMore - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiProSSI::ReadMore - EXIT");
            return returnCode;
        }

        /// <summary>
        /// Sends a single command byte. Identify, Status, Execute and GetFirmware write from their
        /// fixed command offsets. Three special commands and the pass-through codes first place one
        /// byte at DataOffset and write from there. Returns false without I/O when not initialized,
        /// and throws on bus failure.
        /// </summary>
        public bool SendCommand(int CommandType)
        {
            bool returnCode = false;

            // An ActiveChannel of 0 is logged as Left, and any other channel as Right.
            HiProLogger.LogDebugEntry("HiProSSI::SendCommand - ENTER - " + (Programmer.ActiveChannel == 0 ? "Left" : "Right"));

            if (Initialized)
            {
                // Any code below 0x40, other than those handled by name or the wireless RTD code,
                // leaves this at 0. The write then uses the same offset as SSI_Identify.
                int datOffset = 0;

                switch (CommandType)
                {
                    case (int)SSI_Command.SSI_Identify:
                        datOffset = this.SendIDCmd;
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + m_SsiCmdStream[datOffset].ToString(CultureInfo.InvariantCulture));
                        break;

                    case (int)SSI_Command.SSI_Status:
                        datOffset = this.StatusCmd;
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + m_SsiCmdStream[datOffset].ToString(CultureInfo.InvariantCulture));
                        break;

                    case (int)SSI_Command.SSI_Execute:
                        datOffset = this.ExecuteCmd;
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + m_SsiCmdStream[datOffset].ToString(CultureInfo.InvariantCulture));
                        break;

                    case (int)SSI_Command.SSI_GetFirmware:
                        datOffset = this.FirmwareVersionCmd;
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + m_SsiCmdStream[datOffset].ToString(CultureInfo.InvariantCulture));
                        break;

                    case (int)SSI_Command.SSI_Capabilities_Tesla:
                        // In the special cases, the result of SetOutputData is not checked. Only
                        // the following I2CWrite decides success.
                        byte[] hiProMode = new byte[] { 0x11 };
                        datOffset = this.DataOffset;
                        m_Programmer.SetOutputData(this.DataOffset, 0x01, hiProMode);
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + hiProMode[0].ToString(CultureInfo.InvariantCulture));
                        break;

                    case (int)SSI_Command.SSI_StopSineGen:
                        byte[] stopSineRapid = new byte[] { 0x10 };
                        datOffset = this.DataOffset;
                        m_Programmer.SetOutputData(this.DataOffset, 0x01, stopSineRapid);
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + stopSineRapid[0].ToString(CultureInfo.InvariantCulture));
                        break;

                    case (int)SSI_Command.SSI_SendFirmwareVersion:
                        byte[] hardReset = new byte[] { 0x0B };
                        datOffset = this.DataOffset;
                        m_Programmer.SetOutputData(this.DataOffset, 0x01, hardReset);
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + hardReset[0].ToString(CultureInfo.InvariantCulture));
                        break;

                    default:
                        // The code value itself is sent as the byte. For example, 0x45 is written
                        // as byte 0x45 at DataOffset, and a code of 0x100 is cut to 0x00 by the
                        // byte cast.
                        if ((CommandType >= 0x40) || (CommandType == (int)SSI_Command.SSI_WirelessReadRtd_Tesla)) // 0x40...0x7f or 0x08 
                        {
                            byte[] byteData = new byte[1];
                            byteData[0] = (byte)CommandType;
                                
                            datOffset = this.DataOffset;
                            m_Programmer.SetOutputData(this.DataOffset, 0x01, byteData);
                            HiProLogger.LogDebugEntry("HiProSSI::SendCommand - Command -> " + byteData[0].ToString(CultureInfo.InvariantCulture));
                        }
                        break;
                }

                HiProLogger.LogDebugEntry("HP_SSI_WriteOnly - ENTER");
                // Exactly one byte is written from the chosen offset, for every command.
                returnCode = this.HiProProgrammer.I2CWrite(datOffset,0x01);
                HiProLogger.LogDebugEntry("HP_SSI_WriteOnly - EXIT");

                if (returnCode == false)
                {
                    GetError("HiProSSI SendCommand Error");
                    StringBuilder message = new StringBuilder("HiPro SSI SendCommand failed with Error Code:");
                    message.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    message.Append(" " + this.Programmer.GetErrorString());

                    if (this.ErrorCode == (int)HiProApiError.Err_HiProIICNoAck)
                    {
                        Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException Ex = new Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException(this.Programmer.ActiveChannel, message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::SendCommand Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICTimeOut)
                    {
                        Zenrovio.Hia.HardwareProgrammer.TimeoutException Ex = new Zenrovio.Hia.HardwareProgrammer.TimeoutException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::SendCommand Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICCollision)
                    {
                        Zenrovio.Hia.HardwareProgrammer.BusErrorException Ex = new Zenrovio.Hia.HardwareProgrammer.BusErrorException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::SendCommand Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else
                    {
                        Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::SendCommand Exception", Ex);
                        HiProLogger.LogLoginStatus("HiProSSI::SendCommand", AreWeLoggedIn());
                        HiProLogger.LogDebugEntry("HiProSSI::SendCommand - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiProSSI::SendCommand - EXIT");
            return returnCode;
        }

        /// <summary>
        /// SendCommandWithRead, SendSlaveCommandWithResponse and SendStatusCommandWithRead throw
        /// NotSupportedException. The WriteWithRead and WriteWithStatus variants return false
        /// instead, so callers must handle both styles.
        /// </summary>
        public byte[] SendCommandWithRead(int CommandType, int expectedBytes)
        {
            throw new NotSupportedException("SendCommandWithRead is not supported.");
        }

        public byte[] SendSlaveCommandWithResponse(byte[] slaveCommand, int expectedBytes)
        {
            throw new NotSupportedException("SendSlaveCommandWithResponse is not supported.");
        }

        /// <summary>
        /// Passes the address to the programmer and does nothing when no programmer is attached.
        /// Initialize separately forces the address to 0x40.
        /// </summary>
        public void SetDeviceAddress(int address)
        {
            if (Programmer != null)
                Programmer.SetDeviceAddress(address);
        }

        /// <summary>
        /// Builds a frame of a 0x02 byte, the address MSB, the address LSB, and then the payload.
        /// For example, address 0x0100 with 2 bytes gives 02 01 00 d0 d1, so 5 bytes are staged at
        /// AddressOffset and written in one transfer.
        /// </summary>
        public bool Write(int address, int length, int sourceOffset, byte[] data)
        {
            const int AddressAndLength = 3;

            bool returnCode = false;

            HiProLogger.LogDebugEntry("HiProSSI::Write - ENTER");

            if (Initialized)
            {
                int dataLength = length + AddressAndLength;
                int byteIndex = 0;
                byte[] dataBytes = new byte[dataLength];

                dataBytes[byteIndex++] = 0x02;                                // Write command
                dataBytes[byteIndex++] = (byte)((address >> 8) & 0xFF);       // MSB
                dataBytes[byteIndex++] = (byte)((address & 0xFF));            // LSB
                // Throws ArgumentException if data has fewer than length bytes after sourceOffset.
                // This happens before anything reaches the programmer.
                System.Array.Copy(data, sourceOffset, dataBytes, AddressAndLength, length);
                returnCode = Programmer.SetOutputData(this.AddressOffset, dataLength, dataBytes);

                if (returnCode)
                {
                    HiProLogger.LogDebugEntry("HP_SSI_WriteOnly - ENTER");
                    returnCode = this.HiProProgrammer.I2CWrite(this.AddressOffset, dataLength);
                    HiProLogger.LogDebugEntry("HP_SSI_WriteOnly - EXIT");
                }

                if (returnCode == false)
                {
                    GetError("HiProSSI Write Error");
                    StringBuilder message = new StringBuilder("HiPro SSI Write failed with Error Code:");
                    message.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    message.Append(" - " + m_Programmer.GetErrorString());

                    if (this.ErrorCode == (int)HiProApiError.Err_HiProIICNoAck)
                    {
                        Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException Ex = new Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException(this.Programmer.ActiveChannel, message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Write Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::Write - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICTimeOut)
                    {
                        Zenrovio.Hia.HardwareProgrammer.TimeoutException Ex = new Zenrovio.Hia.HardwareProgrammer.TimeoutException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Write Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::Write - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICCollision)
                    {
                        Zenrovio.Hia.HardwareProgrammer.BusErrorException Ex = new Zenrovio.Hia.HardwareProgrammer.BusErrorException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Write Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::Write - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else
                    {
                        Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::Write Exception", Ex);
                        HiProLogger.LogLoginStatus("HiProSSI::Write", AreWeLoggedIn());
                        HiProLogger.LogDebugEntry("HiProSSI::Write - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiProSSI::Write - EXIT");
            return returnCode;
        }

        /// <summary>
        /// Writes the whole array unframed from DataOffset, with no command or address prefix. A
        /// null array throws before any I/O. Its failure handling follows the same rules as Write.
        /// </summary>
        public bool WriteData(byte[] data)
        {
            bool returnCode = false;

            HiProLogger.LogDebugEntry("HiProSSI::WriteData - ENTER");

            if (Initialized)
            {
                int dataLength = data.Length;

                returnCode = Programmer.SetOutputData(this.DataOffset, dataLength, data);

                if (returnCode)
                {
                    HiProLogger.LogDebugEntry("HP_SSI_WriteOnly - ENTER");
                    returnCode = this.HiProProgrammer.I2CWrite(this.DataOffset, dataLength);
                    HiProLogger.LogDebugEntry("HP_SSI_WriteOnly - EXIT");
                }

                if (returnCode == false)
                {
                    GetError("HiProSSI WriteData Error");
                    StringBuilder message = new StringBuilder("HiProSSI WriteData failed with Error Code:");
                    message.Append(ErrorCode.ToString(CultureInfo.InvariantCulture));
                    message.Append(" - " + m_Programmer.GetErrorString());
                    if (this.ErrorCode == (int)HiProApiError.Err_HiProIICNoAck)
                    {
                        Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException Ex = new Zenrovio.Hia.HardwareProgrammer.NoAcknowledgementException(this.Programmer.ActiveChannel, message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::WriteData Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::WriteData - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICTimeOut)
                    {
                        Zenrovio.Hia.HardwareProgrammer.TimeoutException Ex = new Zenrovio.Hia.HardwareProgrammer.TimeoutException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::WriteData Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::WriteData - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else if (this.ErrorCode == (int)HiProApiError.Err_HiProIICCollision)
                    {
                        Zenrovio.Hia.HardwareProgrammer.BusErrorException Ex = new Zenrovio.Hia.HardwareProgrammer.BusErrorException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::WriteData Exception", Ex);
                        HiProLogger.LogDebugEntry("HiProSSI::WriteData - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                    else
                    {
                        Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException Ex = new Zenrovio.Hia.HardwareProgrammer.ProgrammerNotRespondingException(message.ToString());
                        HiProLogger.LogErrorEntry("HiProSSI::WriteData Exception", Ex);
                        HiProLogger.LogLoginStatus("HiProSSI::WriteData", AreWeLoggedIn());
                        HiProLogger.LogDebugEntry("HiProSSI::WriteData - EXIT VIA EXCEPTION");
                        throw Ex;
                    }
                }
            }

            HiProLogger.LogDebugEntry("HiProSSI::WriteData - EXIT");
            return returnCode;
        }

        // Status methods
        public bool IsWirelessSSIExtSupported()
        {
            return false;
        }

        // write/read command set methods
        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData,
                                    int ReadAddress, int RespLength, int RespDataOffset, byte[] RespData)
        {
            // always returns false (not supported)
            return false;
        }

        /// <summary>
        /// This variant and the next one do nothing and report false.
        /// </summary>
        public bool WriteWithRead(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData,
                                    int RespLength, int RespDataOffset, byte[] RespData)
        {
            // always returns false (not supported)
            return false;
        }

        public bool WriteWithStatus(int WriteAddress, int ReqLength, int ReqDataOffset, byte[] ReqData,
                                    int RespDataOffset, byte[] RespData)
        {
            // always returns false (not supported)
            return false;
        }

        public byte[] SendStatusCommandWithRead()
        {
            throw new NotSupportedException("SendStatusCommandWithRead is not supported.");
        }

        #region public methods
        /// <summary>
        /// The category text is ignored, and only the programmer's error state is refreshed. Each
        /// failure path calls this before reading ErrorCode.
        /// </summary>
        protected void GetError(string ErrorCategory)
        {
            Programmer.GetError();
        }

        /// <summary>
        /// Checks login using the programmer's window handle as the owner id. This throws
        /// InvalidCastException if the programmer is not a HiProProgrammer.
        /// </summary>
        protected bool AreWeLoggedIn()
        {
            HiProProgrammer programmer = (HiProProgrammer)Programmer;

            return HiProProgrammer.LoggedIn(programmer.HWnd);
        }

        protected bool AnybodyLoggedIn()
        {
            return HiProProgrammer.AnyLoggedIn();
        }

        /// <summary>
        /// Writes two debug lines: whether this application is still logged in, and whether any
        /// application is logged in to the HiPro.
        /// </summary>
        protected void LogLoginStatus(string sText)
        {
            if (AreWeLoggedIn() == true)
            {
                HiProLogger.LogDebugEntry(sText + " - We are still logged into the HI-PRO.");
            }
            else
            {
                HiProLogger.LogDebugEntry(sText + " - We are no longer logged into the HI-PRO.");
            }

            if (AnybodyLoggedIn() == true)
            {
                HiProLogger.LogDebugEntry(sText + " - Somebody is logged into the HI-PRO.");
            }
            else
            {
                HiProLogger.LogDebugEntry(sText + " - Nobody is logged into the HI-PRO.");
            }

        }
        #endregion
    }
}
