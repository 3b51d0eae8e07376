using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Linq;

/* NOTE TO ENGINEERS
    * For DLL structures with a union -- C# does not currently support unions (Which are structures with a common base
    * All the dll unions are used for fixed length arrays (which are actually structures as well)
    * These are expressed using By Value
    * 
    * For variable length arrays or strings, these are simply expressed as IN- Strings are currently used for this purpose
*/
namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    #region Enumerations and Structures
    /// <summary>
    /// The explicit 12-byte layout must match the native structure byte for byte. The fields are
    /// packed with no padding, so ClockStartBit sits at odd offset 1.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 12)]
    unsafe public struct Bitstream
    {
        [MarshalAs(UnmanagedType.U1)]
        [FieldOffset(0)]
        public byte OutPutSelect;//1 Bytes

        [MarshalAs(UnmanagedType.U2)]
        [FieldOffset(1)]
        public ushort ClockStartBit;//2 Bytes

        [MarshalAs(UnmanagedType.U2)]
        [FieldOffset(3)]
        public ushort RepeatCount;//2 Bytes

        [MarshalAs(UnmanagedType.U1)]
        [FieldOffset(5)]
        public byte ClockDivider;//1 Bytes

        [MarshalAs(UnmanagedType.U2)]
        [FieldOffset(6)]
        public ushort BlockSize;//2 Bytes

        /// <summary>
        /// The native pointer is placed at offset 8 and fills the last 4 bytes only in a 32-bit
        /// process; the declared size of 12 leaves no room for an 8-byte pointer.
        /// </summary>
        [FieldOffset(8)]
        public byte* DataBlock;//4 Bytes(Depends on Compiler)
    }
    #endregion

    #region HiProAPI
    /// <summary>
    /// The API which exposes the HiPro's HiAPI/Velocity API
    /// </summary>
    interface IHiProAPI
    {
        /// <summary>
        /// Reports whether the connected box can run at high speed.
        /// </summary>
        bool HighSpeedSupported { get; set; }

        /// <summary>
        /// Policy switch set by the protocol driver; Identify clears it for platforms that must not
        /// run at high speed.
        /// </summary>
        bool AllowHighSpeed { get; set; }

        #region API for Summagraphics HI-PRO command set ()

        /// <summary>
        /// Result is written to DeviceType, and the return value reports only whether the call
        /// succeeded.
        /// </summary>
        bool GetDeviceType(ref bool DeviceType);

        /// <summary>
        /// This function allows an application to log itself out of the HIPro.
        /// 
        /// A logged out HIPro should no longer be used since some one else 
        /// might change the settings of HIPro.
        /// 
        /// function should be called during the shutdown of an application.
        /// </summary>
        /// <returns>A bool indication of success</returns>
        bool Logout();

        /// <summary>
        /// Locks this application to allow it to use the com ports when other HiPro applications might be running
        /// </summary>
        /// <returns>A bool indication of success</returns>
        bool LockComPort();

        /// <summary>
        /// Unlocks the coms port to allow other applications to access the HiPro
        /// Note each lock must be matched by an unlock
        /// </summary>
        /// <returns>A bool indication of success</returns>
        bool UnLockComPort();

        /// <summary>
        /// 
        /// Function Name:	SetComSettings
        /// 
        /// Description:	This function sets the communication parameter of 
        ///					the host and allows to store this information 
        ///					on non volatile memory
        /// 
        /// Server Command:	N/A
        /// 
        /// Inputs:			ComParam - contains communication settings
        ///						"[port number]:[baud Rate],[data],[parity],[stop bit]"
        ///						i.e.,  1:9600,8,N,1"  - Com 1 with baud rate at 9600, 
        ///						8 bits of data, No parity, 1 bits of stop.   
        ///					Save - If this value is set to true, then it will store this  
        ///					new information on the non volatile memory.
        /// 
        /// Output:			N/A
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ComParam">contains communication settings. Example: "1:9600,8,N,1"  - Com 1 with baud rate at 9600, 8 bits of data, No parity, 1 bits of stop.</param>
        /// <param name="Save">If this value is set to true, then it will store thisnew information on the non volatile memory</param>
        /// <returns>A bool indication of success</returns>
        bool SetComSettings(string ComParam, bool Save);

        /// <summary>
        /// 
        /// Function Name:	    GetComSettings
        /// 
        /// Description:	    This function allows an application to get
        ///					    communication setting of the HIP.
        /// 
        /// Server Command:	    N/A
        /// 
        /// Inputs:			    ComParam - an empty string buffer which will be 
        ///					    filled in with the following format format: 
        ///					    "[port number]:[baud Rate],[data],[parity],[stop bit]"
        /// 
        /// Output:			    ComParam - this contains the comunnication settings
        ///					    of the HIP in the following format: 
        ///					    "[port number]:[baud Rate],[data],[parity],[stop bit]"
        /// 
        /// Globals:		    N/A
        /// 
        /// Returns:		    An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ComParam">An empty string buffer which will be filled in with the communnication settings of the HIP</param>
        /// <returns>A bool indication of success</returns>
        bool GetComSettings(StringBuilder ComParam);

        /// <summary>
        /// 
        /// Function Name:		SetUsbSettings
        /// 
        /// Description:		This function sets the USB communication parameter 
        ///						between the host PC and the HI-PRO and allows to 
        ///						store this information on non volatile memory.
        /// 
        /// Server Command:		N/A
        /// 
        /// Inputs:				UseUsbDrv - setting this to true essentially means changing the 
        ///						PC mode from serial communication to USB mode.
        /// 
        ///						Save - If this value is set to true, then it will store this new 
        ///						information on the non volatile memory.
        /// 
        ///						Test - setting this to true essentially means checking if the 
        ///						requested mode is available on the current PC.
        /// 
        /// Output:				N/A
        /// 
        /// Globals:			N/A
        /// 
        /// Returns:			An bool indication of success.
        /// 
        /// </summary>
        /// <param name="UseUsbDrv">setting this to true essentially means changing the PC mode from serial communication to USB mode.</param>
        /// <param name="Save">If this value is set to true, then it will store thisnew information on the non volatile memory</param>
        /// <param name="Test">setting this to true essentially means checking if the requested mode is available on the current PC</param>
        /// <returns>A bool indication of success</returns>
        bool SetUsbSettings(bool UseUsbDrv, bool Save, bool Test);

        /// <summary>
        /// 
        /// Function Name: SystemReset
        /// 
        /// Description:	This function allows to reset the HIP when selecting a different model
        /// 
        /// Server Command:	PR
        /// 
        /// Inputs:			N/A
        /// 
        /// Output:			N/A
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        ///  
        /// </summary>
        /// <returns>A bool indication of success</returns>
        bool SystemReset();

        /// <summary>
        ///  
        /// 
        /// Function Name:	GetSystemStatus
        /// 
        /// Description:	This function allows to check the interface status
        /// 
        /// Server Command:	GI
        /// 
        /// Inputs:			N/A
        /// 
        /// Output:			Status - this is not a byte code, this command is 
        ///			for internal use, and will provide a abstract boolean 
        ///			result based off of a byte value.
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <returns>A bool indication of success</returns>
        bool GetSystemStatus(out bool Status);

        /// <summary>
        /// Last error from the HiPro, which is mapped to a typed exception after a failed call.
        /// </summary>
        byte GetLastHiProError();

        /// <summary>
        /// 
        /// Function Name:	GetSystemID
        /// 
        /// Description:	This function allows to retrieve the following system
        ///					information: Name, Monitor code version, model name,
        /// 
        ///					system version, system serial number(length = 6 characters)
        ///					and DLL version code.
        /// 
        /// Server Command: GSI
        /// 
        /// Inputs:	All inputs are empty string buffers which will be filled in
        /// 
        /// Output: All the strings are filled in with the requested information
        /// 
        /// Globals: N/A
        /// 
        /// Returns:								An bool indication of success.
        /// 
        /// </summary>
        /// <param name="Name">Name</param>
        /// <param name="MonVersion">Monitor code version</param>
        /// <param name="Version">system version</param>
        /// <param name="SerialNo">system serial number(length = 6 characters)</param>
        /// <param name="DLLVersion">DLL version code</param>
        /// <returns>A bool indication of success</returns>
        bool GetSystemID(StringBuilder Name, StringBuilder MonVersion, StringBuilder Version,
												StringBuilder SerialNo, StringBuilder DLLVersion);

        /// <summary>
        /// 
        /// Function Name:	GetExtendedSN
        /// 
        /// Description:	This function returns the extended serial number 
        ///					of the HI-PRO when connected to an application.
        ///					The number is buffer has a maximum of 20 characters.
        /// 
        /// Server Command:	GESN
        /// 
        /// Inputs:				SerialNo - an empty string buffer
        /// 
        /// Output:				SerialNo - this buffer is filled in with the extended serial number.
        /// 
        /// Globals:				N/A
        /// 
        /// Returns:				An bool indication of success.
        /// 
        /// </summary>
        /// <param name="SerialNo">an empty string buffer that will be filled in with the extended serial number</param>
        /// <returns>A bool indication of success</returns>
        bool GetExtendedSN(StringBuilder SerialNo);

        /// <summary>
        /// 
        /// Function Name:	GetHiProUserID
        /// 
        /// Description:	This procedure allows to retrieve the HIPro user ID 
        ///					which has a max length of 30 characters.
        /// 
        /// Server Command:	GUID
        /// 
        /// Inputs:			ID  - is a empty sting buffer.
        /// 
        /// Output:			ID - ths is filled in with the HIPro use ID.
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ID">An empty sting buffer. This is filled in with the HIPro use ID if the call succeeds.</param>
        /// <returns>A bool indication of success</returns>
        bool GetHiProUserID(StringBuilder ID);

        /// <summary>
        /// 
        /// Function Name:	SetHiProUserID
        /// 
        /// Description:	This procedure allows to set the HIPro user ID.
        /// 
        /// Server Command:	SUID
        /// 
        /// Inputs:		ID - a new HIPro use ID to set.
        /// 
        /// Output:			N/A
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ID">A new HIPro use ID to set</param>
        /// <returns>A bool indication of success</returns>
        bool SetHiProUserID(string ID);

        /// <summary>
        /// 
        /// Function Name:	Login
        /// 
        /// Description:	This function is used to log on to HIPro. If HIPro is already 
        ///					in use, then make sure the handle is different in that case 
        ///					an error code is returned.
        /// 
        ///					There are only two channel, hence if there are more that 2 
        ///					simultaneous programs that are requesting for LOG ON will 
        ///					generate error.
        /// 
        /// Server Command:	LM
        /// 
        /// Inputs:			ownerid - the owner id for purpose of validation
        /// 
        /// Output:			N/A
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ownerid">the owner id for purpose of validation</param>
        /// <returns>A bool indication of success</returns>
        bool Login(int ownerid);

        /// <summary>
        /// 
        /// Function Name:	LoggedIn
        /// 
        /// Description:	This function allows an application to check 
        ///					if it is logged in to the HIPro.
        /// 
        /// Server Command:	N/A
        /// 
        /// Inputs:			ownerid - same owner id as the one which was used during the login
        /// 
        /// Output:			N/A
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ownerid">The ownerid that was used during login</param>
        /// <returns>A bool indication of success</returns>
        bool LoggedIn(int ownerid);

        /// <summary>
        /// 
        /// Function Name:	AnyLoggedIn
        /// 
        /// Description:	This function allows an application to check if the 
        ///					HIPro is attached to any applications.
        /// 
        /// Server Command:	N/A
        /// 
        /// Inputs:			N/A
        /// 
        /// Output:			N/A
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        ///  
        /// </summary>
        /// <returns>A bool indication of success</returns>
        bool AnyLoggedIn();

        /// <summary>
        /// Restores the hearing instrument interface to its default settings.
        /// </summary>
        bool SetHIInterfaceToDefault();

        /// <summary>
        /// Turns the 50 mA battery supply on or off.
        /// </summary>
        bool SetEnable50mAbat(bool Enable);

        /// <summary>
        /// Sizes the output buffer on the box; BufSize is limited to 16 bits.
        /// </summary>
        bool AllocateOutputBuffer(UInt16 BufSize);

        /// <summary>
        /// Selects which ear channel later calls address.
        /// </summary>
        bool SetSelectedHI(int ear);

        /// <summary>
        /// Threshold for the input voltage comparator, given as a raw byte.
        /// </summary>
        bool SetInputThresholdVoltage(byte value);

        /// <summary>
        /// 
        /// Function Name:	SetIICComSpec
        /// 
        /// Description:	This function defines the input and output high and low voltage levels
        ///					and the output transition intervals
        /// 
        /// Server Command:	N/A
        /// 
        /// Inputs:		  Set IIC interface to an alternative configuration for Test Boxes and Automated Programming Stations
        /// 
        ///		              Output Port 3 and 4 on the hardware board can be used for various voltage levels with pullup resistors	
        ///		              to simulate the full expected voltage range.
        /// 
        ///		              The interface of a DUT can also be tested in more detail by these means. Continuous voltage ranges cannot	
        ///		              be produced with the given pin layouts. Thus IIC test tones between the minimum and maximum operating voltage	
        ///		              cannot be generated with these pins.
        /// 
        ///		              With this command output port 3 and 4 can individually be defined for automatic IIC clock generation 
        ///		              used in output sequences (IIC Read and Write) 
        ///
        ///	DataPin			  Must be one of the following:
        ///									 IIC0_PIN 		out3
        ///									 IIC1_PIN 		out4
        ///									 IIC0_1_PIN 	out3 + out4
        /// 
        ///	Speed			  Must be one of the following:
        ///									 SPEED_100k (100 kHz)
        ///									 SPEED_48k (48.4 kHz)
        ///									 SPEED_25k (25 kHz)
        ///									 SPEED_9600 (9600 Hz)
        ///									
        ///	SendAck			  Must be one of the following:
        ///									 ACK_OFF (no data acknowledge output)
        ///									 ACK_ON (generate ACK after data input operation)
        ///
        /// DevAddr			  Device Address used in the Start condition in most IIC access communications.
        /// 
        /// Output:			  none
        /// Globals:		  none
        /// Returns:		  An bool indication of success.
        /// </summary>
        /// <param name="DataPin">see description above</param>
        /// <param name="Speed"> see description above</param>
        /// <param name="SendAck">see description above</param>
        /// <param name="DevAddr">see description above</param>
        /// <returns>A bool indication of success</returns>
        bool SetIICComSpec(byte DataPin, byte Speed, byte SendAck, byte DevAddr);

        /// <summary>
        /// Passed by reference so the native side reads the buffer through the DataBlock pointer,
        /// which must stay valid for the duration of the call.
        /// </summary>
        bool SetOutputBitStream(ref Bitstream lpBitStream);

        /// <summary>
        /// This function makes the HI device (only for devices equipped with IIC interface) 
        /// execute the defined I2C port out sequences (for more details see API reference)
        /// </summary>
        /// <param name="Number"> 1 or 2 for two available sequences</param>
        /// <returns>A bool indication of success</returns>
        bool ExecuteCommandSequence(byte Number);

        /// <summary>
        /// Switches the IO lines on or off.
        /// </summary>
        bool SetEnableIO(bool Enable);

        /// <summary>
        /// 
        /// Function Name:	StartIICRead
        /// 
        /// Description:	This function restarts and controls the automatic Read procedure with the 
        ///					predefined settings for the protocol.  The selected output bits precede 
        ///					in two phases. In the first phase, the number selected output bits are 
        ///					re-defined and output to the data lines, then the specific number of clock 
        ///					cycles is done, in the second phase.
        /// 
        /// Server Command:	N/A
        /// 
        /// Inputs:			BlockSize  - Buffer size to be read in Bytes (up to 60).
        /// 
        /// Output:			Status - HIP_ACK or HIP_NAK are returned as dependent on 
        ///					whether an acknowledge came from the receiving device or not.
        /// 
        /// Globals:		N/A
        /// 
        /// Returns:		An bool indication of success.
        /// 
        /// </summary>
        /// <param name="BlockSize">Number of bytes to read.</param>
        /// <param name="Status"> HIP_ACK or HIP_NAK respectively depending on whether an acknowledgement came from 
        ///                       the receiving device.</param>
        /// <returns>A bool indication of success</returns>
        bool StartIICRead(ushort BlockSize, out byte Status);

        /// <summary>
        /// The native side fills the buffer pointed to by DataBlock, which must hold at least
        /// BlockSize bytes.
        /// </summary>
        bool GetInputData(ref Bitstream lpBitStream);

        /// <summary>
        /// 
        /// Function Name: StartIICWrite
        /// 
        /// Description: This function restarts and controls the automatic Write procedure with the 
        ///	predefined settings for the protocol. The selected output bits precede 
        ///	in two phases. In the first phase, the number selected output bits are 
        ///	re-defined and output to the data lines, then the specific number of clock 
        ///	cycles is done, in the second phase.
        /// 
        /// Server Command: N/A
        /// 
        /// Inputs: ClockStartBit - The output bits of byte 10 are re-defined after the number 
        ///			of clock devisions set by this value.
        ///	BlockSize - Buffer size to be read in Bytes.Up to 48.
        /// 
        /// Output: Status - HIP_ACK or HIP_NAK are returned as dependent on 
        ///			whether an acknowledge came from the receiving device or not.
        /// 
        /// Globals: N/A
        /// 
        /// Returns: An bool indication of success.
        /// 
        /// </summary>
        /// <param name="ClockStartBit">the output bits of byte 10 are re-defined after the number of clock devisions</param>
        /// <param name="BlockSize">number of bytes to write</param>
        /// <param name="Status">HIP_ACK or HIP_NAK are returned as dependent on whether an acknowledge
        ///         came from the receiving device or not.</param>
        /// <returns>A bool indication of success</returns>
        bool StartIICWrite(ushort ClockStartBit, ushort BlockSize, out byte Status);

        /// <summary>
        /// Returns a snapshot of the input pin levels as one byte.
        /// </summary>
        bool GetInputDataLines(out byte LineData);

        /// <summary>
        /// 
        /// Function Name: LearnCommandSequence
        /// 
        /// Description: This function learns and stores the command sequences.
        /// 
        /// Server Command: LCS
        /// 
        /// Inputs: Number - The HIDevice command sequence number to learn.
        /// 
        /// Output: N/A
        /// 
        /// Globals: N/A
        /// 
        /// Returns: An bool indication of success.
        /// 
        /// </summary>
        /// <param name="Number">Is HIDevice command sequence number to learn: 1 or 2.</param>
        /// <returns>An bool indication of success</returns>
        bool LearnCommandSequence(byte Number);

        /// <summary>
        /// 
        /// Function Name:	SetOutput4Specification
        /// 
        /// Description:	This function defines the input and output high and low voltage levels 
        ///					and the output transition intervals for Output 4 of HIP-Pro device
        ///					(NOTE. This function is not supported by HI-Pro hardware with V1.0/V1.1 PCBs)
        /// 
        /// Server Command:	NU4SP
        /// 
        /// Inputs: LowSpec - The Output 4 voltage range when logic low output level. 
        ///					 Possible value of this parameter is specified by hipioDef.h
        ///					(see bit positions of OUT4_RANGE_MASK and O4_RANGE_LOW_VOLT_HI)
        /// 
        ///					HighSpec - The Output 4 voltage range when logic high output level.
        ///					 Possible value of this parameter is specified by hipioDef.h
        ///					(see bit positions of OUT4_RANGE_MASK and O4_RANGE_HIGH_VOLT_HI)
        /// 
        ///					UpDownSpec - The Output 4 voltage when pin is configured as input.
        ///					 Possible value of this parameter is specified by hipioDef.h
        ///					(see bit positions of UP_DOWN_HL_MASK and UP_DOWN_HL_PIN6_HI)
        /// 
        /// Output: None
        /// 
        /// Globals: None
        /// 
        /// Returns: An bool indication of success.
        /// 
        /// </summary>
        /// <returns>An bool indication of success</returns>
        bool SetOutput4Specification(byte LowSpec, byte HighSpec, byte UpDownSpec);

        /// <summary>
        /// 
        /// Function Name:	SetOutput3Specification
        /// 
        /// Description:	This function defines the input and output high and low voltage levels 
        ///					and the output transition intervals for Output 3 of HIP-Pro device
        ///					(NOTE. This function is not supported by HI-Pro hardware with V1.0/V1.1 PCBs)
        /// 
        /// Server Command:	SU3SP
        /// 
        /// Inputs: LowSpec - The Output 3 voltage range when logic low output level. 
        ///					Possible value of this parameter is specified by hipioDef.h
        ///					(see bit positions of OUT3_RANGE_MASK and O3_RANGE_LOW_VOLT_HI)
        ///				
        ///					HighSpec - The Output 3 voltage range when logic high output level.
        ///					Possible value of this parameter is specified by hipioDef.h
        ///					(see bit positions of OUT3_RANGE_MASK and O3_RANGE_HIGH_VOLT_HI)
        ///				
        ///					UpDownSpec - The Output 3 voltage when pin is configured as input.
        ///					Possible value of this parameter is specified by hipioDef.h
        ///					(see bit positions of UP_DOWN_HL_MASK and UP_DOWN_HL_PIN6_HI)
        /// 
        /// Output: None
        /// 
        /// Globals: None
        /// 
        /// Returns: An bool indication of success.
        /// </summary>
        /// <returns>An bool indication of success</returns>
        bool SetOutput3Specification(byte LowSpec, byte HighSpec, byte UpDownSpec);

        /// <summary>
        /// 
        /// Function Name: SetOutputDataLines
        /// 
        /// Description: This function defines the output pins byte.
        /// 
        /// Server Command: OB
        /// 
        /// Inputs: LineData - specifies which output bits need to be set.
        ///			0	Hard Reset EV/IIC Lock (All Test Box Types)
        ///			1	Test Cycle for EV (for test only)
        ///			2	LED ZenroVio Out Indicator
        ///			3	OEM Indicator
        ///			4	LED on BTE I
        ///			5	LED on BTE II
        ///			6	OUT 1 (set via API)
        ///			7	OUT 2 (set via API)
        ///			10	Test Cycle for IIC 0 (for test only)
        ///			11	Test Cycle for IIC 1 (for test only)
        ///			12	(none)
        ///			13	(none)
        ///			14	(none)
        ///			15	(none)
        /// 
        /// Output: None
        /// 
        /// Globals: None
        /// 
        /// Returns: An bool indication of success.  
        /// 
        /// </summary>
        /// <param name="LineData">the output byte which defines which bits to set</param>
        /// <returns>An bool indication of success</returns>
        bool SetOutputDataLines(byte LineData);

        /// <summary>
        /// Closes the command sequence being recorded by LearnCommandSequence.
        /// </summary>
        bool EndCommandSequence();

        /// <summary>
        /// Set plain input data format for action triggered by input levels, timed input, or algorithmic controlled transition
        /// </summary>
        /// <param name="DataPin">
        ///    Note that the list may be different depending on hardware and firmware revisions. 
        ///    XIN_0 - data input for IIC 0
        ///    XIN_1 - data input for IIC 1
        ///    XIN_2 - data input for IIC2 or serial RX
        ///    XIN_3 - data input for pin out3
        ///    XIN_4 - data input for pin out4
        ///    XIN_5 - data input for pin out5
        ///    XIN_6 - data input for pin out6
        ///    XIN_7 - data input for pin out7
        ///    XIN_8 - data input for pin out8
        /// </param>
        ///
        /// <param name="StartOnEdgeDown">False - levels 0->1 are start (high level), True - levels 1->0 are start (low level)</param>
        /// <param name="EndOnEdgeDown">False - levels 0->1 are end (high level), True - levels 1->0 are end (low level)</param>
        /// <param name="LowLevel">Range for low level data.  Can use the following ranges:  0 - 500mV, 1 - 1V, 2 - 1.5V, 3 - 3V</param>
        /// <param name="HighLevel">Range for high level data.  Can use the following ranges: 0 - 2.0V, 1 - 2.5V, 2 - 3.0V, 3 - 3.5V</param>
        /// <param name="DataBits">Up to 65535 individual data items allowed.  Can only use 100% duty for input level validity check.</param>
        /// <param name="TimeOut">
        ///     Delimts time period between data input start and end, in cycide divider units.
        ///     Set to 0 for window of time data is accepted. 
        /// </param>
        bool SetInputTimingComSpec(Byte DataPin, bool StartOnEdgeDown, bool EndOnEdgeDown, 
                                        UInt16 LowLevel, UInt16 HighLevel, UInt16 DataBits, UInt16 TimeOut);

        /// <summary>
        /// repCount is the number of repetitions for data capture under the input timing set by
        /// SetInputTimingComSpec.
        /// </summary>
        bool StartDataInput(ushort repCount);

        #endregion
    }
    #endregion
}
