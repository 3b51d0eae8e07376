/*
 * Drives a HiPro unit that moves I2C-style data between a host and a connected instrument,
 * wrapping one HiProCom object and keeping a single numeric error code. Calls are expected in
 * order: Configure creates the unit for a COM port, Open connects and caches version data, then
 * InitializeProtocol with a protocol identifier builds and initializes the HiProSSI driver that
 * the public Read, Write, Identify and similar members forward to. The byte-array
 * InitializeProtocol overload records numbered pin sequences on the unit; the I2C transfer helpers
 * replay one of them before each transfer and move data in 400-byte blocks through a 1500-byte
 * input buffer. Most unit calls run inside a CreateTransaction scope, each step runs only if the
 * previous one succeeded, and a failure refreshes the stored error code from the unit.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// Serves as programmer, protocol driver and locking programmer over one HiProCom unit. The
    /// Programmer property returns the object itself. Error state lives only in _errorCode, which
    /// is either set directly by local checks or copied from the unit by GetHiProError and
    /// IsProgrammerConnected.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    internal class HiProProgrammer : ProgrammerBase, IProgrammer, IProtocolDriver ,ILockingProgrammer
    {
        /// <summary>
        /// Numeric codes reported through ErrorCode and named by GetErrorString. A member without
        /// an explicit value takes the previous value plus one, so ReceiverOverrunError is 11,
        /// TooFewDataInStreamArgument is 31 and DataArgumentOutOfValidRange is 33. The 100 to 104
        /// range is where nonzero I2C control bytes are mapped by the read and write helpers.
        /// </summary>
        public enum HiProError
        {
            NoHiproError = 0
            , ReceiverFramingError = 0xA
            , ReceiverOverrunError
            , ReceiverNoiseOnLineError
            , ReceiverTimeoutError = 0xF
            , InvalidMessageNumber = 0x14
            , InvalidMessageHeader
            , InvalidData
            , MessageTerminationError
            , TooManyCharactersInArgument = 0x1E
            , TooFewDataInStreamArgument
            , TooManyDataInStreamArgument
            , DataArgumentOutOfValidRange
            , ToFewDataInHexbyteDataBlock
            , ReqDataNotAvailable
            , InvalidDataInInputBuffer
            , InvalidCommunicationMode
            , TimingTooFast
            , OutOfMemory = 0x28
            , NotInLearnSequence
            , AllreadyInLearnSequence
            , NoOutputBitStreamDefined
            , NoInputSpecificationDefined
            , NoPinSpecificationDefined
            , HITimeOut
            , InputBufferFull = 0x30
            , ChecksumError = 50
            , FlashVerifyError = 51
            , InvalidDownloadedProgram = 52
            , UndefinedError = 0x63
            , Err_HiProInUse = 100
            , Err_HiProIICTimeOut
            , Err_HiProIICCollision
            , Err_HiProIICNoAck
            , Err_HiProNoConfig
            , InstrumentTimeout = 200
            , WriteCommError
            , OpenCommError
            , SetCommStateError
            , BuildCommDCBError
            , UserNotLoggedIn
            , HIPROwasReset
            , Rx_InvalidData
            , Rx_InvalidHeader
            , Rx_TooBigStream
            , Rx_RangeERR
            , Rx_TermERR
            , Rx_IncompleteBlock
            , Rx_ReadCommError
            , Rx_UnexpectedMessage
            , Rx_CheckSumError
            , CloseCommError
            , ParamError
            , VBatLow
            , SelfTestStatusError
            , Rx_Overflow = 221
            , Rx_Overrun
            , Rx_ParityError
            , Rx_FramingError
            , Rx_BreakDetected
            , Tx_Full = 226
            , ModeError
            , Tx_NeverEmpties = 228
            , LanguageFileNotFound = 253
            , NoHiProObject = 254
            , UnknownError = 255
        }

        /// <summary>
        /// Largest chunk handed to the unit in one call by SetOutputData and I2CReadToInputBuffer;
        /// a 1000-byte transfer goes as blocks of 400, 400 and 200.
        /// </summary>
        const Int32 MAXBLOCKLENGTH = 400;
        /// <summary>
        /// Upper limit for an I2C write length and for bufferOffset plus length in SetOutputData;
        /// going over it fails with code 33 before the unit is touched.
        /// </summary>
        const Int32 MAXSSIWRITELENGTH = 1500;
        /// <summary>
        /// Upper limit for one I2C read; it also sizes _inputBuffer, so every accepted read length
        /// fits from index 0.
        /// </summary>
        const Int32 MAXSSIREADLENGTH = 1500;

        /// <summary>
        /// Sequence numbers recorded by the Init*Sequence methods and replayed with
        /// ExecuteSequence. Numbers 1 and 4 are alternatives picked by GetI2CInitSequenceId; 2 is
        /// replayed by TestPullupOnPin4.
        /// </summary>
        private const int LEGACY_I2C_INIT_SEQUENCE = 1;
        private const int HARDWARE_PULLUP_DETECTOR_SEQUENCE = 2;
        private const int I2C_CLOCK_DETECT_SEQUENCE = 3;
        private const int HIGH_SPEED_I2C_INIT_SEQUENCE = 4;

        /// <summary>
        /// Port number that marks a USB-attached unit: on it GetVersionInfo fetches the long serial
        /// number and reports IsUSB as true.
        /// </summary>
        private const int HIPRO_USB_COMPORT_STUB = 255;


        /// <summary>
        /// Stays null until Configure gets a unit from HiProFactory; Unit returns it, and many
        /// members dereference it without a null check, so they require Configure first.
        /// </summary>
        private HiProCom _HiProUnit;
        /// <summary>
        /// Cached attach flag; the Attached getter overwrites it from Unit.Connected on each read,
        /// while AreWeLoggedIn returns it as last stored.
        /// </summary>
        Boolean m_Attached;
        Boolean m_Configured;
        /// <summary>
        /// Handle value passed to Connect by Open and SystemReset; HWnd can change it before Open.
        /// </summary>
        Int32 m_hWnd = 2352;
        /// <summary>
        /// Last error; 0 means none recorded. Several paths query the unit for a code only while
        /// this is still 0, so a code set locally is kept.
        /// </summary>
        Int32 _errorCode;

        /// <summary>
        /// Set once a version read succeeds, after which GetVersionInfo stops asking the unit and
        /// reuses the cached strings.
        /// </summary>
        private Boolean _versionInfoAvailable = false;
        private String _programmerName;
        private String _serialNumber;
        private String _monitorVersion;
        private String _firmwareVersion;

        private String _DllVersion;
        private String _hardwareVersion;
        private String _protocolID;
        private String m_Name = "HiPro";

        /// <summary>
        /// Default handle until Configure swaps in the caller's; GetVersionInfo writes version
        /// properties into whichever handle is current.
        /// </summary>
        private HiProProgrammerHandle _handle;

        /// <summary>
        /// Destination of every I2C read, always filled from index 0; GetInputData copies out of
        /// it.
        /// </summary>
        private byte[] _inputBuffer = new byte[MAXSSIREADLENGTH];
        private byte[] _outputBuffer = new byte[MAXSSIWRITELENGTH];

        public HiProProgrammer()
            : base(ProgrammerType.HIPRO)
        {
            // Runs before Configure, so Unit is still null here.
            CommonConstruction();
        }

        void CommonConstruction()
        {
            // Only sets the cached flag; with no unit the getter would report false anyway.
            Attached = false;
            _errorCode = 0;
            // Gives Handle and GetVersionInfo a non-null handle before Configure supplies one.
            _handle = new HiProProgrammerHandle();
        }

        /// <summary>
        /// Asks the unit whether any client is logged in; needs a configured unit because Unit is
        /// dereferenced directly, whereas AnybodyLoggedIn returns false without one.
        /// </summary>
        public Boolean AnyLoggedIn()
        {
            return Unit.AnyoneLoggedIn();
        }

        /// <summary>
        /// Queries login for the given handle value, which need not equal the m_hWnd used by Open.
        /// </summary>
        public Boolean LoggedIn(Int32 hWnd)
        {
            return Unit.IsLoggedIn(hWnd);
        }

        /// <summary>
        /// Refreshes _errorCode from the unit only when attached; otherwise it returns whatever was
        /// stored last, such as 254 set by GetError or 33 from a length check.
        /// </summary>
        public Int32 GetHiProError()
        {
            if (Attached)
            {
                _errorCode = Unit.GetErrorCode();
            }
            return _errorCode;
        }

        /// <summary>
        /// Names ErrorCode through the enum. Enum.IsDefined compares the boxed Int32 with the
        /// enum's values, so 0 gives "NoHiproError", 103 gives "Err_HiProIICNoAck", and an unlisted
        /// number such as 220, which sits between SelfTestStatusError (219) and Rx_Overflow (221),
        /// gives "UndefinedError".
        /// </summary>
        public override string GetErrorString()
        {
            HiProError eHiProError = HiProError.UndefinedError;
            if( Enum.IsDefined( eHiProError.GetType(), this.ErrorCode ) )
            {
                eHiProError = (HiProError)this.ErrorCode;
            }
            return eHiProError.ToString();
        }

        /// <summary>
        /// Reads the version strings from the unit until one read succeeds, then serves them from
        /// the cached fields; on every call where data is available it copies them into the
        /// handle's Properties. Open calls it after connecting and IsModeSupported calls it before
        /// checking the firmware string.
        /// </summary>
        public void GetVersionInfo()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::GetVersionInfo - ENTER");
            if (Unit != null && !_versionInfoAvailable)
            {
                // The out parameters overwrite the cached fields even when the call reports
                // failure; _versionInfoAvailable is what marks them usable.
                Boolean versionRetrievalSuccessful = Unit.GetVersionInfo(out _programmerName, out _monitorVersion, out _firmwareVersion, out _serialNumber, out _DllVersion);
                if (versionRetrievalSuccessful)
                {
                    // The hardware version is the two characters at indices 10 and 11 of the
                    // programmer name.
                    _hardwareVersion = _programmerName.Substring(10, 2);

                }

                String sLongSerialNumber;
                // For a USB unit on port 255 the long serial number replaces the one from
                // GetVersionInfo; if the long read fails, the short serial stays.
                if (versionRetrievalSuccessful && _handle.ComPortNumber == HIPRO_USB_COMPORT_STUB)
                {
                    if (Unit.GetLongSerialNumber(out sLongSerialNumber))
                        _serialNumber = sLongSerialNumber;
                }

                // A failed read leaves the flag false so the next call tries again, and the unit's
                // error code is copied into _errorCode.
                _versionInfoAvailable = versionRetrievalSuccessful;
                if (!versionRetrievalSuccessful)
                {
                    GetHiProError();
                }
            }

            // Runs even when the strings came from the cache, so after Configure swaps in a new
            // handle the next call fills that handle's properties too.
            if (_handle != null && _versionInfoAvailable)
            {

                _handle.Properties["SerialNumber"] = _serialNumber;
                _handle.Properties["MonitorVersion"] = _monitorVersion;
                _handle.Properties["FirmwareVersion"] = _firmwareVersion;
                _handle.Properties["HiProDLLVersion"] = _DllVersion;
                _handle.Properties["HardwareVersion"] = _hardwareVersion;
                _handle.Properties["IsUSB"] = (_handle.ComPortNumber == HIPRO_USB_COMPORT_STUB) ? "true" : "false";
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::GetVersionInfo - EXIT");
        }

        public override String GetSerialNumber()
        {
            return _serialNumber;
        }

        public override String GetHardwareVersion()
        {
            return _hardwareVersion;
        }
        public override String GetFirmwareVersion()
        {
            return _firmwareVersion;
        }

        /// <summary>
        /// Puts the unit into a known state and records the pin sequences the transfer methods
        /// replay. Every step runs only if all earlier ones succeeded, the whole chain shares one
        /// transaction, and the error code is refreshed after the scope closes. When not attached
        /// it returns false and leaves _errorCode untouched.
        /// </summary>
        public Boolean InitializeProtocol(Byte deviceId, byte[] stream)
        {
            Boolean bRet = false;
            if (Attached)
            {
                using (Unit.CreateTransaction())
                {
                    bRet = Unit.SetHiProToDefault();
                    if (bRet)
                    {
                        bRet = Unit.Enable50mAbat(true);
                    }

                    if (bRet)
                    {
                        // The output buffer is allocated before SetOutputData loads the caller's
                        // stream into it at offset 0.
                        bRet = Unit.OutputBufferAllocate(5600);
                    }

                    if (bRet)
                    {
                        // Side 0 is the same SetSide value SetActiveChannel uses for channel 0,
                        // but the base class's active channel is not updated here.
                        bRet = Unit.SetSide(0);
                    }

                    if (bRet)
                    {
                        bRet = Unit.SetInputThreshold(106);
                    }

                    if (bRet)
                    {
                        // The unit's device ID comes from the argument, while the later I2C spec
                        // calls build the address from the base DeviceId.
                        bRet = Unit.SetDeviceID(deviceId);
                    }

                    if (bRet)
                    {
                        bRet = Unit.SetOutputData(stream, 0);
                    }

                    if (bRet)
                    {
                        // Sequences 1, 2 and 3 are recorded in that order; each method opens and
                        // closes its own learn sequence on the unit.
                        bRet = InitLegacyI2CSetupSequence();
                    }
                    if (bRet)
                    {
                        bRet = InitHardwarePullupDetectorTestSequence();
                    }
                    if (bRet)
                    {
                        bRet = InitI2CClockDetectSequence();
                    }

                    // Sequence 4 is recorded only when the unit uses active pullup, whereas
                    // GetI2CInitSequenceId picks 4 based on HighSpeedSupported and AllowHighSpeed.
                    if (bRet && Unit.UseActivePullup)
                    {
                        HiProLogger.LogDebugEntry("HiPro4Transactional::Initialize Protocol - High Speed mode supported in this programmer");
                        bRet = InitHighSpeedI2CSetupSequence();
                    }
                }
                if (!bRet)
                {
                    GetHiProError();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reads length bytes from the device into _inputBuffer: set the I2C spec, replay the
        /// chosen init sequence, then read in blocks. A length above 1500 fails at once with code
        /// 33 (DataArgumentOutOfValidRange), so 1600 returns false without a unit call.
        /// </summary>
        public Boolean I2CRead( Int32 length )
        {
            Boolean bRet = false;
            if (Attached)
            {
                if ( length > MAXSSIREADLENGTH )
                {
                    _errorCode = 33;
                    return false;
                }
                using( Unit.CreateTransaction() )
                {

                    // The address byte is DeviceId shifted left by one, the usual 7-bit I2C
                    // address layout; 0x50 becomes 0xA0, and the byte cast keeps only the low
                    // eight bits.
                    bRet = Unit.SetI2CSpec(0, 0, 2, (byte)(DeviceId << 1));

                    if (bRet)
                    {
                        bRet = Unit.ExecuteSequence(GetI2CInitSequenceId());
                    }

                    if (bRet)
                    {
                        bRet = I2CReadToInputBuffer(length);
                    }
                }
                // A code already stored by a control-byte check or a length check is kept; the
                // unit is asked only when nothing was recorded.
                if (!bRet && _errorCode == 0)
                {
                    GetHiProError();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns 4 only when the unit both supports and allows high speed; supported but not
        /// allowed gives 1.
        /// </summary>
        private int GetI2CInitSequenceId()
        {
            if (Unit.HighSpeedSupported && Unit.AllowHighSpeed)
                return HIGH_SPEED_I2C_INIT_SEQUENCE;
            return LEGACY_I2C_INIT_SEQUENCE;
        }

        /// <summary>
        /// Sends length bytes taken from the unit's output buffer at outputBufferOffset, where
        /// SetOutputData placed them, then turns the IO lines off. A length above 1500 fails with
        /// code 33 before any unit call.
        /// </summary>
        public Boolean I2CWrite( Int32 outputBufferOffset, Int32 length )
        {
            Boolean bRet = false;
            if (Attached)
            {
                if ( length > MAXSSIWRITELENGTH )
                {
                    _errorCode = 33;
                    return false;
                }
                using (Unit.CreateTransaction())
                {
                    bRet = I2CWriteFromOutputBuffer(outputBufferOffset, length);

                    if (bRet)
                    {
                        // IO is disabled here only after a successful write; the read helper
                        // disables IO itself on every exit.
                        bRet = Unit.EnableIO(false);
                    }
                }
                if (!bRet && _errorCode == 0)
                {
                    GetHiProError();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Writes and then reads within one transaction; both lengths are checked before anything
        /// is sent, and the read runs only if the write succeeded, with its result landing in
        /// _inputBuffer from index 0.
        /// </summary>
        public Boolean I2CWriteRead(Int32 outputBufferOffset, Int32 writeLength, Int32 readLength)
        {
            Boolean bRet = false;
            if (Attached)
            {
                if (writeLength > MAXSSIWRITELENGTH || readLength > MAXSSIREADLENGTH)
                {
                    _errorCode = 33;
                    return false;
                }
                using (Unit.CreateTransaction())
                {
                    bRet = I2CWriteFromOutputBuffer(outputBufferOffset, writeLength);


                    if (bRet)
                    {
                        bRet = I2CReadToInputBuffer(readLength);
                    }
                }
                if (!bRet && _errorCode == 0)
                {
                    GetHiProError();
                }
            }
            return bRet;
        }


        /// <summary>
        /// Reads in chunks of at most 400 bytes, checking each chunk before appending it to
        /// _inputBuffer. For length 1000 the blocks are 400, 400 and 200, copied to offsets 0, 400
        /// and 800. The first failing chunk ends the loop; chunks already copied stay in the
        /// buffer. With length 0 or less the loop never runs and the method returns false.
        /// </summary>
        protected Boolean I2CReadToInputBuffer( Int32 length )
        {
            Boolean bRet = false;
            Int32 remainingLength = length;
            Int32 offset = 0;

            while( remainingLength > 0 )
            {
                Int32 blockLength = Math.Min( remainingLength, MAXBLOCKLENGTH);
                Byte rspCtrl;
                // The out control byte is always assigned by the call and is checked after the
                // block even when the data steps succeeded.
                bRet = Unit.StartI2CRead((UInt16)blockLength, out rspCtrl);

                byte[] databuffer = new byte[blockLength];
                if (bRet)
                {
                    bRet = Unit.GetInputData( databuffer );
                }

                if (bRet)
                {
                    // The unit reports the received length in units eight times the byte count, so
                    // a 400-byte block must report 3200; a mismatch is stored as
                    // Err_HiProIICTimeOut (101) and the block is dropped without moving the
                    // offset.
                    Int32 dataLength = blockLength * 8;
                    Int32 recLength = Unit.GetInputBlockLength();

                    // We can get false-positives from getdata responses with corrupted data.
                    // Ensure buffer size matches expected data from command response
                    if (dataLength == recLength)
                    {
                        Buffer.BlockCopy( databuffer, 0, _inputBuffer, offset, blockLength );
                        offset += blockLength;
                        remainingLength -= blockLength;

                    }
                    else
                    {
                        _errorCode = (Int32)HiProError.Err_HiProIICTimeOut;
                        bRet = false;
                    }
                }

                // A nonzero control byte is added to 0x64 (100); byte plus byte is int arithmetic
                // in C#, so 3 gives 103, Err_HiProIICNoAck, and nothing wraps. This overrides a
                // block that otherwise passed.
                if (rspCtrl != (byte)(0x00))
                {
                    _errorCode = (Int32)(rspCtrl + (byte)(0x64));
                    bRet = false;
                }
                // The unit is asked for an error only if no code was set locally; then the loop
                // stops.
                if (!bRet)
                {
                    if (_errorCode == 0)
                    {
                        GetHiProError();
                    }
                    break;
                }
            }
            // Runs on both success and failure, so every read leaves IO disabled.
            Unit.EnableIO(false);
            return bRet;
        }

        /// <summary>
        /// Sets the I2C spec, replays the init sequence and starts the write; it opens no
        /// transaction of its own, so callers wrap it. The byte offset is passed times eight, the
        /// same scale the read path uses, so offset 50 goes to the unit as 400.
        /// </summary>
        protected Boolean I2CWriteFromOutputBuffer(Int32 offset, Int32 length)
        {
            Boolean bRet = false;
            byte ctrlByte = 0;
            bRet = Unit.SetI2CSpec(0, 0, 2, (byte)(DeviceId << 1));

            if (bRet)
            {
                bRet = Unit.ExecuteSequence(GetI2CInitSequenceId());
            }

            if (bRet)
            {
                bRet = Unit.StartI2CWrite((UInt16)(offset * 8), (UInt16)length, out ctrlByte);
            }

            // ctrlByte keeps its initial 0 when an earlier step failed and StartI2CWrite never
            // ran, so only the failed step's result counts; a nonzero byte maps into the 100 range
            // as in the read helper.
            if (ctrlByte != (byte)(0x00))
            {
                _errorCode = (Int32)(ctrlByte + (byte)(0x64));
                bRet = false;
            }

            return bRet;
        }


        /// <summary>
        /// Needs only a configured unit, not an attached one, and uses no transaction; the ID is
        /// stored locally only when the unit accepts it.
        /// </summary>
        public Boolean SetProtocolID(String id)
        {
            Boolean bRet = false;
            if (Unit != null)
            {
                bRet = Unit.SetUserID(id);
                if (bRet)
                {
                    _protocolID = id;
                }
                if (!bRet)
                {
                    GetHiProError();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Reports whether bit 0 of the data lines goes high after replaying sequence 2, which is
        /// recorded only by InitHardwarePullupDetectorTestSequence from InitializeProtocol.
        /// </summary>
        public Boolean TestPullupOnPin4()
        {
            Boolean bRet = false;
            Boolean pullupFound = false;
            if (Attached)
            {
                using (Unit.CreateTransaction())
                {
                    bRet = Unit.ExecuteSequence(HARDWARE_PULLUP_DETECTOR_SEQUENCE);
                    if (bRet)
                    {
                        Byte databyte;
                        // Polls up to ten times and stops at the first reading with bit 0 set; a
                        // failed read does not end the loop, so a later successful read can still
                        // detect it.
                        for (int iLoop = 0; iLoop < 10; iLoop++)
                        {
                            bRet = Unit.GetDataLines(out databyte);
                            if (bRet)
                            {
                                pullupFound = ((databyte & 1) == 1);
                                if (pullupFound) break;
                            }
                        }
                    }
                    // IO is turned off only on the success path; on failure the unit's error code
                    // is stored instead.
                    if (!bRet)
                    {
                        GetHiProError();
                    }
                    else
                    {
                        Unit.EnableIO(false);
                    }

                    // The net result equals pullupFound: a detection implies the read that saw it
                    // succeeded, and any other outcome is false.
                    if (!pullupFound) bRet = false;
                }
            }
            return bRet;
        }

        #region ProgrammerBase Overrides
        /// <summary>
        /// Connects a configured unit and caches its version data; if already attached it does
        /// nothing. It throws when Configure has not produced a unit, when Connect fails (naming
        /// the COM port), or when Connect reports success but the unit does not show as connected.
        /// </summary>
        public override void Open( CancellationToken cancellationToken = default )
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::Open - ENTER");
            if (Unit == null)
            {
                throw new ProgrammerNotRespondingException( "HiPro Programmer has not been configured before Open() call." );
            }
            if (!Attached)
            {
                if (!Unit.Connect( m_hWnd ))
                {
                    throw new ProgrammerNotRespondingException( string.Format( System.Globalization.CultureInfo.InvariantCulture, "HiPro Programmer on COM{0} failed to Open.", HiProHandle.ComPortNumber ) );
                }
                else
                {
                    // The Attached getter re-reads Unit.Connected, so this catches a Connect call
                    // that returned true without the unit flagging itself connected.
                    if (!Attached)
                    {
                        GetHiProError();
                        var prex = new ProgrammerNotRespondingException( "HiProProgrammer Open Error " + ErrorCode.ToString( System.Globalization.CultureInfo.InvariantCulture ) + " " + GetErrorString(), null );
                        prex.AdditionalInformation.Add( "HiPro Error", ErrorCode.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
                        HiProLogger.LogErrorEntry( "HiPro4Transactional::Open Exception", prex );
                        HiProLogger.LogDebugEntry( "HiPro4Transactional::Open - EXIT VIA EXCEPTION" );
                        throw prex;
                    }
                    // Version data is fetched only after the connection is confirmed.
                    GetVersionInfo();
                    HiProLogger.LogDebugEntry( "HiPro4Transactional::Open Success" );
                }
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Open - EXIT");
        }

        /// <summary>
        /// Only an attached unit is disconnected; afterwards the error code is cleared and the
        /// protocol identifier is reset to none.
        /// </summary>
        public override void Close()
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::Close - ENTER");
            if (Attached)
            {
                HiProLogger.LogDebugEntry("HiProCom.Disconnect - ENTER");
                Unit.Disconnect();
                HiProLogger.LogDebugEntry("HiProCom.Disconnect - EXIT");
                // This value lies outside the 0 to 1 range SetActiveChannel accepts; it goes
                // straight to the base, skipping that range check and the SetSide call.
                base.SetActiveChannel(0xFFFFFFFF);
                _errorCode = 0;
                m_ProtocolId = ProtocolIdentifier.Protocol_None;
                HiProLogger.LogDebugEntry("HiPro4Transactional::Close Success");
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Close - EXIT");
        }

        /// <summary>
        /// Before Configure this is the default handle created during construction.
        /// </summary>
        public override ProgrammerHandle Handle
        {
            get
            {
                return _handle;
            }
        }

        /// <summary>
        /// Method to configure the HiProProgrammer for use.
        /// </summary>
        /// <param name="handle">HiPro Specific Handle containing a defined ComPortNumber for configuring a HiPro instance.</param>
        public override void Configure(ProgrammerHandle handle)
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::Configure - ENTER");
            if (handle is HiProProgrammerHandle)
            {
                // The caller's handle replaces the default one and supplies the COM port for the
                // factory.
                _handle = (HiProProgrammerHandle)handle;
                HiProLogger.LogDebugEntry( String.Format( System.Globalization.CultureInfo.InvariantCulture, "Creating HiPro on COM{0}.", _handle.ComPortNumber ) );
                _HiProUnit = HiProFactory.Create( _handle.ComPortNumber );
                // If the factory returns null, Unit stays null and m_Configured is not set,
                // without an exception; Open then throws.
                if( _HiProUnit != null )
                {
                    HiProLogger.LogDebugEntry( String.Format( System.Globalization.CultureInfo.InvariantCulture, "Create HiPro on COM{0} succeeded.", _handle.ComPortNumber ) );
                    m_Configured = true;
                }
            }
            else
            {
                var prex = new ArgumentOutOfRangeException(String.Format( System.Globalization.CultureInfo.InvariantCulture, "Expected type HiProProgrammerHandle.  Received {0}", handle.ToString()));
                HiProLogger.LogErrorEntry("HiPro4Transactional::Configure Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::Configure - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Configure - EXIT");
        }

        /// <summary>
        /// Only Protocol_SSI is accepted; CreateProtocol throws for any other identifier.
        /// </summary>
        public override void InitializeProtocol(ProtocolIdentifier protocol)
        {
            CreateProtocol(protocol);
        }

        /// <summary>
        /// Fixed pair of channels, matching the 0 and 1 values SetActiveChannel accepts.
        /// </summary>
        public override UInt64[] GetActiveChannels()
        {
            return new UInt64[] { 0, 1 };
        }

        /// <summary>
        /// Function to retrieve error information from an action performed in the Hipro driver.
        /// </summary>
        /// <returns>Code of the last error; NoHiProObject when the programmer is not attached.</returns>
        public override Int32 GetError()
        {
            // When not attached the stored code is overwritten with NoHiProObject (254) on every
            // call; when attached the stored code is returned without asking the unit, unlike
            // GetHiProError.
            if (!Attached)
            {
                _errorCode = (Int32)HiProError.NoHiProObject;
            }
            return ErrorCode;
        }

        /// <summary>
        /// Method used to retrieve requested data as to what has been returned from the instrument.
        /// </summary>
        /// <param name="bufferOffset">Offset in bytes in memory to start byte stream to be retrieved.</param>
        /// <param name="length">Amount of data, in bytes, to be retrieved.</param>
        /// <param name="data">The memory in the SSI_Driver memory to be returned by the method.</param>
        /// <returns>True;  False on Failure.  Use GetLastError method to retrieve error details.</returns>
        public override Boolean GetInputData(Int32 bufferOffset, Int32 length, Byte[] data)
        {
            Boolean bRet = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::GetInputData - ENTER");
            if (Attached)
            {
                HiProLogger.LogDebugEntry("GetInputData - ENTER");
                // Copies from the local buffer filled by the last I2C read; no unit call happens.
                // Buffer.BlockCopy throws ArgumentException when offset plus length runs past
                // either array, so offset 1400 with length 200 fails against the 1500-byte buffer.
                Buffer.BlockCopy(_inputBuffer, bufferOffset, data, 0, length);
                bRet = true;
                HiProLogger.LogDebugEntry("GetInputData - EXIT");
                HiProLogger.LogDebugArray("HiPro4Transactional::GetInputData", length, data);
            }
            if (bRet)
            {
                // The base class sees the data only after a successful copy.
                base.GetInputData(bufferOffset, length, data);
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::GetInputData - EXIT");
            return bRet;
        }

        /// <summary>
        /// Method to buffer data in the programmer for transmission to the instrument.
        /// </summary>
        /// <param name="bufferOffset">Offset where to insert data.</param>
        /// <param name="length">Amount of data in bytes to be transmitted.</param>
        /// <param name="data">The memory in the SSI_Driver to be returned by the method.</param>
        /// <returns>True;  False on Failure.  Use GetLastError method to retrieve error details.</returns>
        public override Boolean SetOutputData(Int32 bufferOffset, Int32 length, Byte[] data)
        {
            Boolean bRet = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::SetOutputData - ENTER");
            // Checked before attachment; offset 1200 with length 400 totals 1600, which exceeds
            // 1500 and gives code 33.
            if (bufferOffset + length > MAXSSIWRITELENGTH)
            {
                _errorCode = (Int32)HiProError.DataArgumentOutOfValidRange;
                return bRet;
            }
            if (Attached)
            {
                HiProLogger.LogDebugEntry("SetOutputData - ENTER");
                using (Unit.CreateTransaction())
                {
                    // The unit-side offset, the source position and the remaining count advance
                    // together by each block. For bufferOffset 100 and length 900, blocks of 400,
                    // 400 and 100 go to unit offsets 100, 500 and 900.
                    Int32 remainingLength = length;
                    Int32 offset = bufferOffset;
                    Int32 copyPos = 0;
                    while (remainingLength > 0)
                    {
                        Int32 blockLength = Math.Min(remainingLength, MAXBLOCKLENGTH);
                        Byte[] copyData = new Byte[blockLength];
                        Buffer.BlockCopy(data, copyPos, copyData, 0, blockLength);
                        bRet = Unit.SetOutputData(copyData, offset);
                        // A failing block ends the loop; blocks already written stay in the unit's
                        // buffer.
                        if (!bRet)
                        {
                            break;
                        }
                        offset += blockLength;
                        remainingLength -= blockLength;
                        copyPos += blockLength;
                    }
                }
                // With length 0 the loop never runs, bRet stays false, and the call reports
                // failure with the unit's current error code.
                if (!bRet)
                {
                    GetHiProError();
                }
                HiProLogger.LogDebugEntry("SetOutputData - EXIT");
                HiProLogger.LogDebugArray("HiPro4Transactional::SetOutputData", length, data);
            }
            if (bRet)
            {
                base.SetOutputData(bufferOffset, length, data);
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::SetOutputData - EXIT");
            return bRet;
        }

        /// <summary>
        /// Function to perform a physical and logical reset of the connected device.  This function will be executed prior to closing the serial port, if an open is in effect.
        /// </summary>
        public override Boolean SystemReset()
        {
            // Needs a configured and connected unit. After a successful reset the unit is marked
            // disconnected and connected again with the same handle value, and the result of that
            // connect becomes the return value; a failed reset skips the reconnect.
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::SystemReset - ENTER");
            if (Unit != null && Unit.Connected)
            {
                using (Unit.CreateTransaction())
                {
                    bRes = Unit.ResetSystem();
                    if (bRes)
                    {
                        Unit.Connected = false;
                        // reconnect, so that the port remains open (assumption made by calling codes)
                        bRes = Unit.Connect(m_hWnd);
                    }
                }
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::SystemReset - EXIT");
            return bRes;
        }

        /// <summary>
        /// Set the channel to be used for write and read requests.
        /// </summary>
        /// <param name="channel">Channel of the nanotransmitter or Auto detect.</param>
        public override void SetActiveChannel(UInt64 channel)
        {
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::SetActiveChannel - ENTER");
            {
                // Asking for the channel already active returns at once without touching the unit.
                if (channel != ActiveChannel)
                {
                    // Only 0 and 1 go to SetSide; anything larger throws
                    // ArgumentOutOfRangeException.
                    if (channel < 2)
                    {
                        HiProLogger.LogDebugEntry("SetSide - ENTER");
                        using (Unit.CreateTransaction())
                        {
                            bRes = Unit.SetSide((Int32)channel);
                        }
                        HiProLogger.LogDebugEntry("SetSide - EXIT");
                        if (bRes)
                        {
                            // The base class records the channel only after the unit confirms the
                            // side change.
                            base.SetActiveChannel(channel);
                            HiProLogger.LogDebugEntry("HiPro4Transactional::SetActiveChannel - Channel set to -> " + channel.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            GetHiProError();
                            var prex = new ProgrammerNotRespondingException("HP_SetChannel failed with errorcode " + ErrorCode.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + GetErrorString(), null);
                            HiProLogger.LogErrorEntry("HiPro4Transactional::SetActiveChannel Exception", prex);
                            HiProLogger.LogDebugEntry("HiPro4Transactional::SetActiveChannel - Channel trying to be set -> " + channel.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            // The logged login status is the cached m_Attached flag, not a fresh
                            // query.
                            HiProLogger.LogLoginStatus("HiPro4Transactional::SetActiveChannel", AreWeLoggedIn());
                            HiProLogger.LogDebugEntry("HiPro4Transactional::SetActiveChannel - EXIT VIA EXCEPTION");
                            throw prex;
                        }
                    }
                    else
                    {
                        var prex = new ArgumentOutOfRangeException("ActiveChannel = " + channel.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        HiProLogger.LogErrorEntry("HiPro4Transactional::SetActiveChannel Exception", prex);
                        HiProLogger.LogDebugEntry("HiPro4Transactional::SetActiveChannel - EXIT VIA EXCEPTION");
                        throw prex;
                    }
                }
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::SetActiveChannel - EXIT");
        }

        /// <summary>
        /// Tells whether the Nanotransmitter is connected to a programmer on the specified channel.
        /// </summary>
        /// <param name="channel">Nanotransmitter Programmer Channel.</param>
        /// <returns>True: is connected on the given channel;  False: not connected.</returns>
        public override Boolean IsInstrumentConnected(UInt64 channel)
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::IsInstrumentConnected - ENTER");
            Boolean bRes;

            // Uses the base class's GetActiveProtocolDriver rather than ProtocolDriver and checks
            // no attach state; any nonzero result, including the -1 Identify documents, counts as
            // connected.
            if (GetActiveProtocolDriver().Identify(channel) != 0)
            {
                bRes = true;
            }
            else
            {
                bRes = false;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::IsInstrumentConnected - EXIT");

            return bRes;
        }

        /// <summary>
        /// Tells whether the programmer is still connected.
        /// </summary>
        /// <returns>True: is connected;  False: is not connected.</returns>
        public override Boolean IsProgrammerConnected()
        {
            // Probes the link by reading the user ID. It either returns true or throws: a failed
            // probe throws after logging the unit's code, and so does an unattached unit, so false
            // is never returned.
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::IsProgrammerConnected - ENTER");
            if (Attached)
            {
                HiProLogger.LogDebugEntry("IsProgrammerConnected - ENTER");
                string sUser;
                bRes = Unit.GetUserID(out sUser);
                if (!bRes)
                {
                    // The code is copied straight from the unit, which here is attached.
                    _errorCode = Unit.GetErrorCode();
                }
                HiProLogger.LogDebugEntry("IsProgrammerConnected - EXIT");
                if (!bRes)
                {
                    StringBuilder sb = new StringBuilder("HiPro::IsProgrammerConnected failed with Error Code:");
                    sb.Append(ErrorCode.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    sb.Append(" " + GetErrorString());
                    HiProLogger.LogErrorEntry(sb.ToString());
                    var prex = new ProgrammerNotRespondingException("Programmer communication error.");
                    HiProLogger.LogErrorEntry("HiPro4Transactional::IsProgrammerConnected Exception", prex);
                    HiProLogger.LogDebugEntry("HiPro4Transactional::IsProgrammerConnected - EXIT VIA EXCEPTION");
                    throw prex;
                }
            }
            else
            {
                var prex = new ProgrammerNotRespondingException("Programmer is not attached.");
                HiProLogger.LogErrorEntry("HiPro4Transactional::IsProgrammerConnected Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::IsProgrammerConnected - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::IsProgrammerConnected - EXIT");
            return bRes;
        }
        #endregion

        /// <summary>
        /// Function to determine the version number for the current Programmer.  For a HiPro, there are multiple possible version numbers that can be identified.
        /// </summary>
        /// <param name="level">
        /// <para>Level of version number being requested.</para>
        /// <list type="">
        /// <item>MonitorVersion</item>
        /// <item>FirmwareVersion</item>
        /// <item>DLLVersion</item>
        /// </list>
        /// </param>
        public Int32 Version(Int32 level)
        {
            // Level 0 selects the monitor version, 1 the firmware version and 2 the DLL version;
            // any other level keeps "0" and returns 0.
            Int32 iReturn;
            double dVersion;
            String sVersion = "0";
            switch(level)
            {
                case(0):    
                    {
                        sVersion = _monitorVersion; 
                        break;
                    }
                case(1):
                    {
                        sVersion = _firmwareVersion;                    
                        break;
                    }
                case(2):    
                    {
                        sVersion = _DllVersion;
                        break;
                    }
                default:    
                    {
                        break;
                    }
            }

            // The string is parsed with the invariant culture and NumberStyles.Any and scaled by
            // 100, with Convert.ToInt32 rounding to the nearest integer and ties to even: "1.23"
            // gives 123 and "2.5" gives 250. A null or unparseable string gives 0.
            if (!double.TryParse(sVersion, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out dVersion))
            {
                iReturn = 0;
            }
            else
            {
                //Translate floating point into hard integer.
                iReturn = Convert.ToInt32(dVersion * 100.0);
            }

            return iReturn;
        }


        /// <summary>
        /// Function to determine which channel an instrument is connected.  The 'Scan All' argument can be supplied to search both channels until one is found, or until there are no more channels to search.
        /// </summary>
        /// <param name="programmerChannel">Programmer Channel.  To be used in conjunction with SetChannel.</param>
        /// <returns>
        /// <list type="table">
        /// <item> 0 = Nano is not connected </item>
        /// <item> 1 = Nano is connected </item>
        /// <item> -1 = Nano failure is present </item>
        /// </list>
        /// </returns>
        public Int32 Identify(UInt64 programmerChannel)
        {
            // Forwards to the protocol driver. A missing driver or a detached unit both throw
            // NullReferenceException with the same message, so the message does not tell the two
            // apart.
            Int32 iRet = 0;
            HiProLogger.LogDebugEntry("HiPro4Transactional::Identify - ENTER");
            if (ProtocolDriver != null && Attached)
            {
                iRet = ProtocolDriver.Identify(programmerChannel);
                HiProLogger.LogDebugEntry("HiPro4Transactional::Identify - Id = " + iRet.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::Identify Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::Identify - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Identify - EXIT");
            return iRet;
        }

        /// <summary>
        /// Function to enable power to a connected nano, and issue a hardware reset to the nano in preparation for communication.
        /// </summary>
        public Boolean Initialize()
        {
            Boolean bRet = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::Initialize - ENTER");
            if (ProtocolDriver != null && Attached)
            {
                // The driver's Initialize also runs once inside CreateProtocol right after the
                // driver is built.
                bRet = ProtocolDriver.Initialize();
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::Initialize Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::Initialize - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Initialize - EXIT");
            return bRet;
        }

        /// <summary>
        /// SSI_Normal is always supported; any mode not listed returns false.
        /// </summary>
        public bool IsModeSupported( SSI_Modes mode )
        {
            bool bRet = false;
            switch (mode)
            {
                case SSI_Modes.SSI_Normal:
                    bRet = true;
                    break;
                case SSI_Modes.SSI_AutoExecute:
                    // The version data is refreshed first so the firmware string is available when
                    // the unit can provide it.
                    this.GetVersionInfo();
                    // Indexing a string yields a char, so the second character's numeric code is
                    // compared with 230.
                    if (this._firmwareVersion[1] > 230)
                    {
                        bRet = true;
                    }
                    break;
            }
            return bRet;
        }

        public UInt32 MaximumMessageLength
        {
            get
            {
                // Unlike the forwarding methods, this checks only that a driver exists, not that
                // the unit is attached.
                if (ProtocolDriver != null)
                {
                    return ProtocolDriver.MaximumMessageLength;
                }
                else
                {
                    var prex = new NullReferenceException("Protocol Driver is not available");
                    HiProLogger.LogErrorEntry("HiPro4Transactional::MaximumMessageLength Exception", prex);
                    throw prex;
                }
            }
        }

        /// <summary>
        /// Method used to read any amount of data from the Nano.
        /// </summary>
        /// <param name="address">Nano Address to read data from.</param>
        /// <param name="length">Amount of bytes to be reade from the given address.</param>
        /// <param name="destOffset">Destination offset to start writing the read result.</param>
        /// <param name="data">Array to store the result of the read command in the destination offset.</param>
        /// <returns>True if successfull, False otherwise. Error can be retrieved by calling GetLastError.</returns>
        public Boolean Read(Int32 address, Int32 length, Int32 destOffset, byte[] data)
        {
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::Read - ENTER");
            // Same guard as Identify: a driver must exist and the unit must be attached, or
            // NullReferenceException is thrown.
            if (ProtocolDriver != null && Attached)
            {
                bRes = ProtocolDriver.Read(address, length, destOffset, data);
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::Read Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::Read - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Read - EXIT");
            return bRes;
        }

        /// <summary>
        /// Method to be used in concert with the Read SSI token.
        /// </summary>
        /// <param name="length">Amount of bytes to be reade from the given address.</param>
        /// <param name="destOffset">Destination offset to start writing the read result.</param>
        /// <param name="data">Array to store the result of the read command in the destination offset.</param>
        /// <returns>True if successfull, False otherwise. Error can be retrieved by calling GetLastError.</returns>
        public Boolean ReadMore(Int32 length, Int32 destOffset, byte[] data)
        {
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::ReadMore - ENTER");
            if (ProtocolDriver != null && Attached)
            {
                // Takes no address; the arguments go to the driver unchanged.
                bRes = ProtocolDriver.ReadMore(length, destOffset, data);
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::ReadMore Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::ReadMore - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::ReadMore - EXIT");
            return bRes;
        }

        /// <summary>
        /// Used for sending control-only commands to an instrument
        /// </summary>
        /// <param name="CommandType">Type of command to send</param>
        public Boolean SendCommand(Int32 CommandType)
        {
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::SendCommand - ENTER");
            if (ProtocolDriver != null && Attached)
            {
                // The command type is passed through unchanged; the result is whatever the driver
                // reports.
                bRes = ProtocolDriver.SendCommand(CommandType);
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::SendCommand Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::SendCommand - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::SendCommand - EXIT");
            return bRes;
        }


        /// <summary>
        /// Used when sending a status command to an instrument that returns status data in its response
        /// </summary>
        /// <param name="CommandType">Type of status command to send</param>
        /// <returns>Any data that is returned with the command</returns>
        public Byte[] SendCommandWithRead(Int32 CommandType, Int32 expectedBytes)
        {
            // Throws every time, whatever the arguments.
            throw new System.NotSupportedException("SendCommandWithRead is not supported.");
        }
        /// <summary>
        /// Send a slave command with a receive response
        /// </summary>
        /// <param name="slaveCommand">Slave command to be accepted by the non-specific instrument</param>
        public Byte[] SendSlaveCommandWithResponse(Byte[] slaveCommand, Int32 expectedBytes)
        {
            // Also throws every time; responses to slave commands are not available through this
            // programmer.
            throw new System.NotSupportedException("SendSlaveCommandWithResponse is not supported.");
        }

        /// <summary>
        /// Sets the 7-bit address portion of the programmer.
        /// </summary>
        /// <param name="address">7-bit Address of desired instrument for transmission.</param>
        public override void SetDeviceAddress(Int32 address)
        {
            HiProLogger.LogDebugEntry("HiPro4Transactional::SetDeviceAddress - ENTER");
            Boolean bRes = true;
            // Does nothing when detached or when the requested address already equals DeviceId;
            // the comparison uses the unmasked value.
            if (Attached && address != DeviceId)
            {
                // Only the low seven bits reach the unit: 0xD0 becomes 0x50, while the base class
                // is later given the original 0xD0.
                Byte newAddress = Convert.ToByte(address & 0x7F);

                using (Unit.CreateTransaction())
                {
                    bRes = Unit.SetDeviceID(newAddress);
                }
                if (bRes)
                {
                    base.SetDeviceAddress(address);
                }
                else
                {
                    // The exception carries the error name from GetErrorString, not the numeric
                    // code.
                    GetHiProError();
                    var prex = new ProgrammerNotRespondingException("HiProProgrammer SetDeviceAddress Error");
                    prex.AdditionalInformation.Add("HiPro Error", GetErrorString());
                    HiProLogger.LogErrorEntry("HiPro4Transactional::SetDeviceAddress Exception", prex);
                    HiProLogger.LogDebugEntry("HiPro4Transactional::SetDeviceAddress - EXIT VIA EXCEPTION");
                    throw prex;
                }
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::SetDeviceAddress - EXIT");
        }

        /// <summary>
        /// Method to write data to the Nano.
        /// </summary>
        /// <param name="address">Nano Receiver Address.</param>
        /// <param name="length">Amount of data to be written to Nano.</param>
        /// <param name="sourceOffset">Offset in the data that should start the write process.</param>
        /// <param name="data">Array of data to be written to the Nano.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public Boolean Write(Int32 address, Int32 length, Int32 sourceOffset, byte[] data)
        {
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::Write - ENTER");
            if (ProtocolDriver != null && Attached)
            {
                // Same guard as Read, with data taken from sourceOffset in the caller's array.
                bRes = ProtocolDriver.Write(address, length, sourceOffset, data);
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::Write Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::Write - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::Write - EXIT");
            return bRes;
        }

        public Boolean WriteData(byte[] data)
        {
            Boolean bRes = false;
            HiProLogger.LogDebugEntry("HiPro4Transactional::WriteData - ENTER");
            if (ProtocolDriver != null && Attached)
            {
                // Passes the whole array to the driver with no address or offset.
                bRes = ProtocolDriver.WriteData(data);
            }
            else
            {
                var prex = new NullReferenceException("Protocol Driver is not available");
                HiProLogger.LogErrorEntry("HiPro4Transactional::WriteData Exception", prex);
                HiProLogger.LogDebugEntry("HiPro4Transactional::WriteData - EXIT VIA EXCEPTION");
                throw prex;
            }
            HiProLogger.LogDebugEntry("HiPro4Transactional::WriteData - EXIT");
            return bRes;
        }

        /// <summary>
        /// Returns this same object, so callers holding the IProtocolDriver view reach the
        /// programmer behind it.
        /// </summary>
        public IProgrammer Programmer
        {
            get { return this; }
        }

        /// <summary>
        /// Always false for this programmer.
        /// </summary>
        public Boolean IsWirelessSSIExtSupported()
        {
            return false;
        }

        /// <summary>
        /// Returns false without sending anything or setting an error code; the seven-argument
        /// overload and WriteWithStatus do the same.
        /// </summary>
        public Boolean WriteWithRead(Int32 WriteAddress, Int32 ReqLength, Int32 ReqDataOffset, Byte[] ReqData, Int32 ReadAddress, Int32 RespLength, Int32 RespDataOffset, Byte[] RespData)
        {
            return false;
        }

        public Boolean WriteWithRead(Int32 WriteAddress, Int32 ReqLength, Int32 ReqDataOffset, Byte[] ReqData, Int32 RespLength, Int32 RespDataOffset, Byte[] RespData)
        {
            return false;
        }

        public Boolean WriteWithStatus(Int32 WriteAddress, Int32 ReqLength, Int32 ReqDataOffset, Byte[] ReqData, Int32 RespDataOffset, Byte[] RespData)
        {
            return false;
        }

        /// <summary>
        /// Throws every time.
        /// </summary>
        public byte[] SendStatusCommandWithRead()
        {
            throw new System.NotSupportedException("SendStatusCommandWithRead is not supported.");
        }

        /// <summary>
        /// Returns the cached flag without refreshing it from the unit, unlike the Attached getter.
        /// </summary>
        protected Boolean AreWeLoggedIn()
        {
            return m_Attached;
        }

        /// <summary>
        /// Returns false instead of throwing when no unit was configured.
        /// </summary>
        protected Boolean AnybodyLoggedIn()
        {
            Boolean bRes = false;
            if (Unit != null)
            {
                bRes = Unit.AnyoneLoggedIn();
            }
            return bRes;
        }

        protected void CreateProtocol(ProtocolIdentifier ProtocolID)
        {
            // The existing driver and identifier are cleared before anything else, so any later
            // failure leaves no driver in place.
            if (ProtocolDriver != null)
            {
                ProtocolDriver = null;
                m_ProtocolId = ProtocolIdentifier.Protocol_None;
            }
            // Only SSI is built; other identifiers throw after the old driver was already dropped.
            if (ProtocolID == ProtocolIdentifier.Protocol_SSI)
            {
                ProtocolDriver = new HiProSSI( this );
                if (ProtocolDriver == null)
                {
                    var prex = new ProgrammerException("Protocol Creation failed");
                    HiProLogger.LogErrorEntry("HiPro4Transactional::CreateProtocol Exception", prex);
                    throw prex;
                }
                else if (!ProtocolDriver.Initialize())
                {
                    ProtocolDriver = null;
                    var prex = new ProgrammerException("Protocol Initialization failed");
                    HiProLogger.LogErrorEntry("HiPro4Transactional::CreateProtocol Exception", prex);
                    throw prex;
                }
                m_ProtocolId = ProtocolIdentifier.Protocol_SSI;
            }
            else
            {
                var prex = new ProgrammerException("Unsupported Protocol requested");
                HiProLogger.LogErrorEntry("HiPro4Transactional::CreateProtocol Exception", prex);
                throw prex;
            }
        }

        /// <summary>
        /// Records sequence 1: pins 4 and 3 set up with (0, 4, 2), data lines set to 0x7, then IO
        /// enabled. It differs from sequence 4 only in the second pin argument, 4 here and 8 there.
        /// </summary>
        protected Boolean InitLegacyI2CSetupSequence()
        {
            Boolean bRet = false;
            if (Attached)
            {
                bRet = Unit.LearnSequence(LEGACY_I2C_INIT_SEQUENCE);
                if (bRet)
                {
                    bRet = Unit.SetupOutputPin4(0, 4, (byte)(2));
                }

                if (bRet)
                {
                    bRet = Unit.SetupOutputPin3(0, 4, (byte)(2));
                }

                if (bRet)
                {
                    bRet = Unit.SetDataLines((byte)(0x7));
                }
                if (bRet)
                {
                    bRet = Unit.EnableIO(true);
                }
                // EndSequence runs even when a step failed, closing the sequence opened by
                // LearnSequence; its result is not checked.
                Unit.EndSequence();
            }
            return bRet;
        }

        /// <summary>
        /// Records sequence 2: pin 4 set up with (0, 4, 4), IO enabled, then the data lines driven
        /// to 3 and then 7, so bit 2 goes from clear to set while bits 0 and 1 stay set.
        /// </summary>
        protected Boolean InitHardwarePullupDetectorTestSequence()
        {
            Boolean bRet = false;
            if (Attached)
            {
                bRet = Unit.LearnSequence(HARDWARE_PULLUP_DETECTOR_SEQUENCE);

                if (bRet)
                {
                    bRet = Unit.SetupOutputPin4(0, 4, (byte)(4));
                }

                if (bRet)
                {
                    bRet = Unit.EnableIO( true );
                }
                if (bRet)
                {
                    bRet = Unit.SetDataLines((byte)3);
                }
                if (bRet)
                {
                    bRet = Unit.SetDataLines((byte)7);
                }
                Unit.EndSequence();
            }
            return bRet;
        }

        /// <summary>
        /// Records sequence 3 with IO enabled and one input data start; the input timing is
        /// configured before LearnSequence opens the sequence, so it is not one of the recorded
        /// steps.
        /// </summary>
        protected Boolean InitI2CClockDetectSequence()
        {
            Boolean bRet = false;
            if (Attached)
            {
                bRet = Unit.SetupInputTiming(1, true, false, 60, 60, 1, 10);

                if (bRet)
                {
                    bRet = Unit.LearnSequence(I2C_CLOCK_DETECT_SEQUENCE);
                }

                if (bRet)
                {
                    bRet = Unit.EnableIO(true);
                }

                if (bRet)
                {
                    bRet = Unit.StartInputData( 1 );
                }

                Unit.EndSequence();
            }
            return bRet;
        }

        /// <summary>
        /// Records sequence 4, which GetI2CInitSequenceId replays instead of sequence 1 when high
        /// speed is both supported and allowed.
        /// </summary>
        protected Boolean InitHighSpeedI2CSetupSequence()
        {
            Boolean bRet = false;
            if (Attached)
            {
                bRet = Unit.LearnSequence(HIGH_SPEED_I2C_INIT_SEQUENCE);
                if (bRet)
                {
                    bRet = Unit.SetupOutputPin4(0, 8, (byte)(2));
                }

                if (bRet)
                {
                    bRet = Unit.SetupOutputPin3(0, 8, (byte)(2));
                }

                if (bRet)
                {
                    bRet = Unit.SetDataLines((byte)(0x7));
                }
                if (bRet)
                {
                    bRet = Unit.EnableIO(true);
                }
                Unit.EndSequence();
            }
            return bRet;
        }

        #region Properties
        /// <summary>
        /// The getter re-reads Unit.Connected every time; the setter writes only the cache, which
        /// the next read overwrites whenever a unit exists.
        /// </summary>
        public Boolean Attached
        {
            get
            {
                if (Unit != null)
                {
                    m_Attached = Unit.Connected;
                }
                else
                {
                    m_Attached = false;
                }
                return m_Attached;
            }
            set
            {
                m_Attached = value;
            }
        }

        /// <summary>
        /// Becomes true after Configure gets a unit from the factory and is not cleared anywhere in
        /// this class.
        /// </summary>
        public Boolean Configured
        {
            get
            {
                return m_Configured;
            }
        }

        /// <summary>
        /// Returns the stored code without querying the unit; GetHiProError is the refreshing
        /// variant.
        /// </summary>
        public override Int32 ErrorCode
        {
            get
            {
                return _errorCode;
            }
        }

        /// <summary>
        /// A new value takes effect on the next Connect in Open or SystemReset.
        /// </summary>
        public Int32 HWnd
        {
            get
            {
                return m_hWnd;
            }
            set
            {
                m_hWnd = value;
            }
        }

        public String Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Backed by the base class field m_ProtocolDriver, set by CreateProtocol.
        /// </summary>
        protected IProtocolDriver ProtocolDriver
        {
            get
            {
                return m_ProtocolDriver;
            }
            set
            {
                m_ProtocolDriver = value;
            }
        }

        protected HiProCom Unit
        {
            get
            {
                return _HiProUnit;
            }
        }

        protected HiProProgrammerHandle HiProHandle
        {
            get
            {
                return _handle;
            }
        }

        /// <summary>
        /// Passes straight through to the unit, so it needs a configured unit; the value steers
        /// GetI2CInitSequenceId between sequences 1 and 4.
        /// </summary>
        public Boolean AllowHighSpeed
        {
            get
            {
                return Unit.AllowHighSpeed;
            }
            set
            {
                Unit.AllowHighSpeed = value;
            }
        }
        #endregion

        /// <summary>
        /// Hands the caller a transaction scope to dispose, grouping the caller's unit calls; with
        /// no unit it returns null, which a C# using statement accepts.
        /// </summary>
        public IDisposable CreateLock()
        {
            if( Unit != null )
            {
                return Unit.CreateTransaction();
            }
            return null;
        }
    }
}
