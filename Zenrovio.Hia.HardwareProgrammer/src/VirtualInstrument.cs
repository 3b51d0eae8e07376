/*
 * Forms the base of an emulated instrument whose behaviour comes from tables keyed by application
 * ID. The constructor records the side and the storage manager and then calls Initialize.
 * Initialize reads the app ID, label and firmware details from the storage manager and asks
 * VirtualInstrumentFactory for the message and slave command tables, the SSI control structure
 * layout and the status register bits, wrapping each in an object that holds a reference back to
 * this instance. WriteData passes incoming bytes to the message command processor and then, if
 * ProcessSlaveCommand is set, runs the slave command processor over the whole SSI buffer. ReadData
 * returns bytes from that same buffer starting at ReadPointer, first stamping a checksum into it
 * when ChecksumRequired is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Abstract Virtual Instrument class that will be extended by the specific virtual instrument devices. 
    /// </summary>
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class VirtualInstrument
    {
        private string _label = string.Empty;
        /// <summary>
        /// Sentinel until the constructor stores the real side. The app ID below likewise stays
        /// Int32.MinValue until Initialize reads it, and Dispose resets it to 0.
        /// </summary>
        private int _side = Int32.MaxValue;
        private int _appID = Int32.MinValue;
        private FirmwareVersion _firmwareVersion;
        private FirmwareConfig _firmwareConfig; 
        private bool _checksumRequired = false;
        private bool _processSlaveCommand = false;
        /// <summary>
        /// Start offsets into the SSI control structure buffer. ReadData copies from ReadPointer,
        /// and both offsets are public so command code can move them.
        /// </summary>
        private int _readPointer = 0;
        private int _writePointer = 2;
        private VirtualInstrumentStatusRegister _statusRegister;
        private VirtualInstrumentSSIControlStructure _ssiControlStructure;
        private VirtualInstrumentMsgCmdProc _messageCommandProcessor;
        private VirtualInstrumentSlaveCmdProc _slaveCommandProcessor;
        private IStorageManager _storageManager;
        private RTDThread _rtdThread;

        /// <summary>
        /// The last two bytes of a checksummed read window hold the checksum, most significant byte
        /// first.
        /// </summary>
        private const int ChecksumLengthInBytes = 2;

        /// <summary>
        /// Virtual Instrument constructor.
        /// </summary>
        public VirtualInstrument(int side, IStorageManager storageManager)
        {
            // Both fields must be set before Initialize runs, since it reads everything through
            // the storage manager. An override of Initialize runs before the derived constructor's
            // body, so it sees only fields set by initializers or by this base constructor.
            _side = side;
            _storageManager = storageManager;
            Initialize(); // CAll out to polymorphic function to be defined by the inheriting virtual instrument.
        }

        #region VirtualInstrument Properties

        public string Label
        {
            get { return _label; }
        }

        public int Side
        {
            get { return _side; }
        }

        public int AppID
        {
            get { return _appID; }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return _firmwareVersion; }
        }

        public FirmwareConfig FirmwareConfig
        {
            get { return _firmwareConfig; }
        }
        
        public bool ChecksumRequired
        {
            get { return _checksumRequired; }
            set { _checksumRequired = value; }
        }

        public bool ProcessSlaveCommand
        {
            get { return _processSlaveCommand; }
            set { _processSlaveCommand = value; }
        }
        
        public VirtualInstrumentStatusRegister StatusRegister
        {
            get { return _statusRegister; }
        }

        public IStorageManager StorageManager
        {
            get { return _storageManager; }
        }
        
        public VirtualInstrumentSSIControlStructure SSIControlStructure
        {
            get { return _ssiControlStructure; }
        }        
        
        public VirtualInstrumentMsgCmdProc MessageCommandProcessor
        {
            get { return _messageCommandProcessor; }
        }
        
        public VirtualInstrumentSlaveCmdProc SlaveCommandProcessor
        {
            get { return _slaveCommandProcessor; }
        }
        
        public int ReadPointer
        {
            get { return _readPointer; }
            set { _readPointer = value; }
        }

        public int WritePointer
        {
            get { return _writePointer; }
            set { _writePointer = value; }
        }

        /// <summary>
        /// Instruments that do not override these accessors throw on any use of volume control or
        /// RF status.
        /// </summary>
        public virtual RoxoVolume RoxoVolumeControl
        {
            get { throw new Exception("Not supported by this virtual instrument"); }
        }

        public virtual bool RF_Status
        {
            get { throw new Exception("Not supported by this virtual instrument"); }
            set { throw new Exception("Not supported by this virtual instrument"); }
        }

        public RTDThread RTDThread
        {
            get { return _rtdThread; }
            set { _rtdThread = value; }
        }
        
        #endregion
        
        #region VirtualInstrument Methods

        /// <summary>
        /// Reads the contents of the Data Register.
        /// </summary>
        public byte[] ReadData(int dataLength)
        {
            // Example: ReadPointer 4 and dataLength 10 sum buffer bytes 4 to 11. A checksum of
            // 0x1234 is then written as 0x12 at byte 12 and 0x34 at byte 13, and bytes 4 to 13 are
            // returned. The checksum goes into the shared buffer itself, and the base
            // CalculateChecksum throws, so the flag only works on instruments that override it.
            if (ChecksumRequired)
            {
                int checkSum = CalculateChecksum(SSIControlStructure.Buffer, ReadPointer, dataLength - ChecksumLengthInBytes);
                SSIControlStructure.Buffer[ReadPointer + dataLength - 2] = (byte)(checkSum >> 8); // MSB
                SSIControlStructure.Buffer[ReadPointer + dataLength - 1] = (byte)(checkSum & 0xFF); // LSB
            }

            byte[] returnData = new byte[dataLength];
            Array.Copy(SSIControlStructure.Buffer, ReadPointer, returnData, 0, dataLength);
            // The flag covers one read only and has to be set again before the next checksummed
            // read.
            ChecksumRequired = false;
            return returnData;
        }

        /// <summary>
        /// Wrties message command (data) to the Message Command structure in shared memory.
        /// </summary>
        public void WriteData(int bufferOffset, int length, byte[] data)
        {
            // Copies length bytes starting at bufferOffset, so bufferOffset + length must not
            // exceed data.Length or Array.Copy throws before any command runs.
            byte[] dataWrittenForProcessing = new byte[length];
            Array.Copy(data, bufferOffset, dataWrittenForProcessing, 0, length);
            MessageCommandProcessor.ExecuteCommand(dataWrittenForProcessing);

            // Checked after the message command has run, so a message command that sets the flag
            // has its slave work done in the same call. Clearing the flag afterwards limits that
            // to one run per set.
            if (ProcessSlaveCommand) // Slave command has been sent
            {
                SlaveCommandProcessor.ExecuteCommand(SSIControlStructure.Buffer); // Have the Slave Command Processor work with the full SSIControlStructure.
                ProcessSlaveCommand = false;
            }
        }

        /// <summary>
        /// Takes the count of bytes to sum, not counting the two checksum bytes. This base version
        /// throws with the app ID in the message.
        /// </summary>
        public virtual int CalculateChecksum(byte[] buffer, int offset, int len)
        {
            throw new Exception("No checksum algorithm supported for AppID -> " + AppID.ToString(CultureInfo.InvariantCulture));
        }
        
		/// <summary>
		/// The storage manager passed to the constructor is disposed here, so the instrument owns
		/// it from then on. The RTD thread is shut down only if one was assigned through the
		/// RTDThread property.
		/// </summary>
		public virtual void Dispose()
		{
            _appID = 0;
            _firmwareVersion = null;
            _firmwareConfig = null;
            _messageCommandProcessor = null;
            _slaveCommandProcessor = null;
            _ssiControlStructure = null;
            _statusRegister = null;
            
            _storageManager.Dispose();
            _storageManager = null;

            if (_rtdThread != null)
            {
                _rtdThread.Shutdown();
                _rtdThread = null;
            }
		}
		
        protected virtual void Initialize()
        {
            // Get virtual instrument specific command tables.
            _appID = _storageManager.GetApplicationId();
            _label = _storageManager.Label;
            _firmwareVersion = new FirmwareVersion(new Version(_storageManager.GetFirmwareVersion()), 0);
            // The firmware config string needs at least five dot-separated integers: "10.2.7.3.1"
            // gives PlatformID 10, PlatformVersion 2, FirmwareID 7, FittingBreakingVersion 3 and
            // FittingCompatibleVersion 1. Extra pieces are ignored, and fewer than five throw
            // IndexOutOfRangeException.
            string [] fcpieces = _storageManager.GetFirmwareConfig().Split('.');
            _firmwareConfig = new FirmwareConfig();
            _firmwareConfig.PlatformID = Convert.ToInt32(fcpieces[0], CultureInfo.InvariantCulture);
            _firmwareConfig.PlatformVersion = Convert.ToInt32(fcpieces[1], CultureInfo.InvariantCulture);
            _firmwareConfig.FirmwareID = Convert.ToInt32(fcpieces[2], CultureInfo.InvariantCulture);
            _firmwareConfig.FittingBreakingVersion = Convert.ToInt32(fcpieces[3], CultureInfo.InvariantCulture);
            _firmwareConfig.FittingCompatibleVersion = Convert.ToInt32(fcpieces[4], CultureInfo.InvariantCulture);

            
            // Every factory lookup below is keyed on _appID, so it must be read from the storage
            // manager first. An app ID with no matching entry in the configuration XML makes these
            // calls throw.
            Dictionary<int, IMsgCommand> messageCommandList = VirtualInstrumentFactory.GetMessageCommandList(_appID);
            _messageCommandProcessor = new VirtualInstrumentMsgCmdProc(this, messageCommandList);
            
            Dictionary<int, ISlaveCommand> slaveCommandList = VirtualInstrumentFactory.GetSlaveCommandList(_appID);
            _slaveCommandProcessor = new VirtualInstrumentSlaveCmdProc(this, slaveCommandList);
            
            Dictionary<string, int> ssiControlStructure = VirtualInstrumentFactory.GetSSIControlStructure(_appID);
            int ssiControlStructureIdLength = VirtualInstrumentFactory.GetSSIControlStructureIDLength(_appID);
            int ssiControlStructureRTDOffset = VirtualInstrumentFactory.GetSSIControlStructureRTDOffset(_appID);
            int ssiControlStructureRTDLength = VirtualInstrumentFactory.GetSSIControlStructureRTDLength(_appID);
            // The layout dictionary maps field descriptions to offsets, and the three integers
            // come from attributes of the same SSI control structure entry.
            _ssiControlStructure = new VirtualInstrumentSSIControlStructure(this, ssiControlStructure, ssiControlStructureIdLength, ssiControlStructureRTDOffset, ssiControlStructureRTDLength);
            
            Dictionary<string, StatusRegisterBit> statusRegister = VirtualInstrumentFactory.GetStatusRegister(_appID);
            _statusRegister = new VirtualInstrumentStatusRegister(this, statusRegister);
        }
        
        #endregion
    }
}
