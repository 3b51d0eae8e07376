using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// This command sets the EEPROM_VALID bit in the status register.  When the RTD application header checksum and RTD datablock checksum are calculated as valid
    /// then the app will hit the break point at address 0x0219 and this command will be executed and we will set the EEPROM_VALID bit.
    /// </summary>
    public class SSI_EXEC_VERIFY_EEPROM : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_VERIFY_EEPROM()
            : base()
        { }

        /// <summary>
        /// Executes the verify EEPROM command.
        /// </summary>
        /// <remarks>Set the EEPROM_VALID bit in the Status Register.</remarks>
        /// <param name="vInst">Virtual instrument being manipulated.</param>
        /// <param name="command">Data for command.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Only the EEPROM_VALID bit changes here; the command bytes are ignored and no other
            // status bit is touched.
            vInst.StatusRegister.SetEEPROM_VALID_Bit();
        }
    }

    /// <summary>
    /// This command actually does two things in the SC188 implementation, starts streaming FLMN data and starts streaming FLM4 data.  Two different slave commands ID'ed by
    /// StartFLMN and StartFLM4 should probably be used to differentiate the two actions.  The instrument has two commands that streams data out at 50Hz.  One command 
    /// (StartFLMN) sends out FLMN data, while the other (StreamFLM4) sends out FLM4 data. In SSI mode, the interrupt breakpoint at 0x66ED kicks off this command.
    /// </summary>
    public class SSI_EXEC_READ_FLMN : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SSI_EXEC_READ_FLMN()
            : base()
        {
        }
    }

    /// <summary>
    /// This command actually does two things in the SC188 implementation, starts streaming FLMN data and starts streaming FLM4 data.  Two different slave commands ID'ed by
    /// StartFLMN and StartFLM4 should probably be used to differentiate the two actions.  The instrument has two commands that streams data out at 50Hz.  One command 
    /// (StartFLMN) sends out FLMN data, while the other (StreamFLM4) sends out FLM4 data. In SSI mode, the interrupt breakpoint at 0x66ED kicks off this command.
    /// </summary>
    public class SSI_EXEC_READ_FLM4 : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_READ_FLM4() : base() 
        {
        }
    }

    /// <summary>
    /// This command gets the current volume level of that aid.
    /// </summary>
    public class SSI_EXEC_GET_VOLUME : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SSI_EXEC_GET_VOLUME() : base() 
        {
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // The volume goes into the first byte of the general purpose buffer, and the read
            // pointer is moved there next so the host's following read returns that byte.
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] = ((byte)vInst.RoxoVolumeControl.CurrentVolume);
            // Without this the next read would start wherever the previous command left the
            // pointer and would miss the volume.
            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
        }
    }

    /// <summary>
    /// Used to set the instrumnets volume.
    /// </summary>
    public class SSI_EXEC_SET_VOLUME : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_SET_VOLUME() : base() 
        {
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Only the low five bits are kept, so the volume is always 0 to 31; for example 0x25
            // becomes 5.
            vInst.RoxoVolumeControl.CurrentVolume = vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] & 0x1F;
        }
    }

    /// <summary>
    /// This command instructs an aid to play specific beeps.
    /// </summary>
    public class SSI_EXEC_BURST_TONES : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_BURST_TONES() : base() 
        { 
        }
    }

    /// <summary>
    /// This command enables user interface, so the CPRM application can stream data as configured 
    /// by the GFI's REALTIME_UPDATE_CONFIG register.
    /// </summary>
    public class SSI_EXEC_SET_USER_INTERFACE : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_SET_USER_INTERFACE()
            : base()
        {
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // The flag is the command byte at the Target_Mem offset, so the command array must be
            // at least that long. A zero clears the enable bit and any other value sets it.
            if (0 == command[vInst.SSIControlStructure.Target_Mem_Offset])
            {
                vInst.StatusRegister.ClearUserInterfaceEnable_Bit();
            }
            else
            {
                vInst.StatusRegister.SetUserInterfaceEnable_Bit();
            }  
        }
    }

    /// <summary>
    /// This command is used to start ID
    /// </summary>
    public class SSI_EXEC_START_RESISTIVE_ID : SlaveCommandBase
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public SSI_EXEC_START_RESISTIVE_ID() : base()
        {       
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
                // Only marks the ID as valid; no measurement is simulated.
                vInst.StatusRegister.SetResistive_ID_Valid_Bit();
        }
    }

    /// <summary>
    /// This command is used to get the ID
    /// </summary>
    public class SSI_EXEC_GET_RESISTIVE_ID : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SSI_EXEC_GET_RESISTIVE_ID() : base() 
        {
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Three zero bytes are returned as the ID, then the read pointer is moved onto them.
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset] = 0;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = 0;
            vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = 0;
            vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
            // The valid bit is cleared after the read, so a second GET without a new START returns
            // an ID that is no longer flagged valid.
            vInst.StatusRegister.ClearResistive_ID_Valid_Bit();
        }
    }

    /// <summary>
    /// This command is executed to begin the Conformal Calibration Test 
    /// </summary>
    public class SSI_EXEC_FW_TEST : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_FW_TEST()
            : base() 
        {
        }
    }

    /// <summary>
    /// This command shuts off the RF Radio
    /// </summary>
    public class SSI_EXEC_SHUT_OFF_RADIO : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_SHUT_OFF_RADIO() : base()
        {
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            vInst.StatusRegister.ClearRF_Enabled_Bit();
        }
    }

    /// <summary>
    /// This command is used to reinitialize the status register and the memory context.
    /// </summary>
    public class SSI_EXEC_REINIT : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SSI_EXEC_REINIT()
            : base()
        { 
        }

        /// <summary>
        /// Execute the Slave Command
        /// </summary>
        /// <param name="vInst">Rpxo Instrument that we are emulating</param>
        /// <param name="command">Byte array that contains the slave command and param to execute.</param>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Only bits whose default is 1 are set again. Bits that default to 0 but were set
            // earlier stay set, because the method never clears anything.
            vInst.StatusRegister.InitializeStatusRegisterToDefaults();
            // The storage manager is reset after the status register, so both end up back in their
            // initial state together.
            vInst.StorageManager.Reset();
        }
    }

    /// <summary>
    /// This command returns stats (key,value)
    /// </summary>
    public class SSI_EXEC_GET_CM3_STATS : SlaveCommandBase
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SSI_EXEC_GET_CM3_STATS() : base() 
        {
        }
    }
}
