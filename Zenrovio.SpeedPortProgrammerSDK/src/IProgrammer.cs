using System;
using System.Collections;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// Values that represent login handle.
    /// </summary>
    public enum LoginHandle
    {
        /// <summary>
        /// Zero is the default value of an enum, so a LoginHandle field or variable that is never
        /// assigned reads as Invalid. Login and the other members of IProgrammer pass handles as
        /// UInt32, not as this enum, so comparing a returned handle with Invalid needs an explicit
        /// cast in either direction.
        /// </summary>
        Invalid = 0,
    }


    /// <summary>
    /// All the functions needed to use the SpeedPort as a Programmer, DFP, etc.
    /// </summary>
    public interface IProgrammer
    {
        /// <summary>
        /// This method returns a list of strings representing the device names (COM ports) of 
        /// all the programmers connected to the system.
        /// </summary>
        ArrayList GetProgrammers { get; }

        /// <summary>
        /// This method echoes a given payload and the same payload is returned by the programmer.
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send the commands</param>
        /// <param name="payloadSize">size of the payload passed as the second parameter</param>
        /// <param name="payload">the payload data that needs to be echoed</param>
        /// <returns>the echoed payload</returns>
        byte[] LoopBack(string devicePath, UInt16 payloadSize, byte[] payload);

        /// <summary>
        /// This method logs in to the programmer that is connected to the serial port given
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send login command</param>
        /// <returns>a handle which needs to be passed as parameter for any subsequent transactions to the programmer</returns>
        UInt32 Login(string devicePath);
        
        /// <summary>
        /// This method logs out of a programmer. 
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by @ref Login</param>
        /// <returns>a true if the login was successful that is, if the programmer was connected to the serial port otherwise false</returns>
        bool Logout(UInt32 loginHandle);

        /// <summary>
        /// This method can be used to determine if login has happened already or not for the serial port to which the programmer was connected
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by @ref Login</param>
        /// <returns>true if login has already happened for the serial port otherwise false</returns>
        bool LoggedIn(UInt32 loginHandle);

        /// <summary>
        /// This function returns if the device at the path is logged in.
        /// </summary>
        /// <param name="devicePath">The path to the device.</param>
        /// <returns>true if any login handle is still open to this device.</returns>
        bool AnyLoggedIn(string devicePath);

        /// <summary>
        /// This method can be used to get the status of the programmer
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by @ref Login</param>
        /// <returns>a byte array that represents a status value. Each bit in the byte array has a meaning and is combined with one of the following
        /// to get a meaningful status out of the given status value:-
        /// status can be one of the below :-
        ///     BOOTLOADER_PORT_ACTIVE - The Microchip PIC16F1502 microprocessor is running the boot loader and not the application. 
        ///     IDLE - Programmer is idle and is awaiting a command.
        ///     BUSY1 - The DFP is busy viewing some streaming or other data but is responsive.
        ///     BUSY2 - The DFP is busy and will not accept new commands.
        /// </returns>
        Status GetStatus(UInt32 loginHandle);

        /// <summary>
        /// This method will get the embedded software version of the programmer which is currently logged into
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send login command</param>
        /// <returns>embedded software version as a string</returns>
        string GetEmbeddedSoftwareVersion(string devicePath);

        /// <summary>
        /// This method will get the hardware version of the programmer which is currently logged into
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send login command</param>
        /// <returns>hardware version as a string</returns>
        string GetHardwareVersion(string devicePath);

        /// <summary>
        /// This method will get the maximum size of a message that the Programmer supports
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send login command</param>
        /// <returns>maximum message size as an unsigned integer</returns>
        UInt32 GetMaxMsgSize(string devicePath);

        /// <summary>
        /// This method is used to check if the programmer is connected and responds by echoing uin64 of value 0xAABBCCDD
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <returns>true if programmer is connected otherwise false if there was no response or response was invalid</returns>
        bool Ping(UInt32 loginHandle);
        
        /// <summary>
        /// This method resets the programmer that is connected to the serial port
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send login command</param>
        /// <returns>true if programmer is reset otherwise returns false of programmer did not respond positively within the time stipulated</returns>
        bool Reset(string devicePath);

        /// <summary>
        /// This method goes through a list of devicenames in the array which is preinitialized with potential device names, finds if the programmer
        /// and reset it if its already logged in
        /// </summary>
        /// <returns>true if a programmer is found otherwise false</returns>
        bool DetectProgrammer();

        /// <summary>
        /// This method will write data that needs to be stored onto the programmers EEPROM
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="memoryBlock">file content, that is stored in a block</param>
        /// <param name="data">the block to be written on to memory</param>
        void WriteEeprom(UInt32 loginHandle, UInt16 memoryBlock, byte[] data);

        /// <summary>
        /// This method reads the data stored in the memory
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="memoryBlock">file content, that is stored in a block</param>
        /// <param name="numberOfBytesToRead">number of bytes that needs to be read from memory</param>
        /// <returns>data that was read from the memory</returns>
        byte[] ReadEeprom(UInt32 loginHandle, UInt16 memoryBlock, UInt16 numberOfBytesToRead);

        /// <summary>
        /// This method upgrades the firmware
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="binaryFileNameWithFullPath">full path to the binary file that contains the firmware</param>
        /// <returns>true if upgrade was successful else false </returns>
        bool UpgradeFirmware(UInt32 loginHandle, string binaryFileNameWithFullPath);

        /// <summary>
        /// This method download the embedded software
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <returns>returns true if downloading the embedded software was successful else false </returns>
        bool DownloadEmbeddedSoftware(UInt32 loginHandle);

        /// <summary>
        /// A command sent to a programmer introduced as a part of upgrade firmware capability, this will double check if a valid binary has been downloaded and can ensure 
        /// that there is an error free, good binary resident into the programmer buffer. 
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="numberOfMemoryBlocks">total number of memory blocks</param>
        /// <returns>true if the embedded software update happened correctly, false if the CRC check failed.</returns>
        bool CommitFirmware(UInt32 loginHandle, UInt16 numberOfMemoryBlocks);

        /// <summary>
        /// This method sets the serial number on the given serial port (comm port). It can also be used to ship the programmer into production mode.
        /// The given serial port should have an already logged in programmer for this method to succeed.
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="password">to ensure if the right serial number is set</param>
        /// <param name="serialNumber">the programmer serial number</param>
        void SetSerialNumber(UInt32 loginHandle, UInt16 password, byte[] serialNumber);

        /// <summary>
        /// This method performs the same operation as SetSerialNumber, but is meant to be used when we cannot go into production mode
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="password">to ensure if the right serial number is set</param>
        /// <param name="serialNumber">the programmer serial number</param>
        void SetSerialNumberForUnitTest(UInt32 loginHandle, UInt16 password, byte[] serialNumber);

        /// <summary>
        /// This method gets the serial number from the programmer at the given serial port.
        /// </summary>
        /// <param name="devicePath">the name of the device to which this API should send login command</param>
        /// <returns>the serial number of the programmer as a string</returns>
        string GetSerialNumber(string devicePath);

        /// <summary>
        /// This method instructs the LEDs on the Programmer(Speedport) to blink
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="side">represents the side on which LED was present</param>
        /// <param name="action">the action to take on the LEDs</param>
        void LedAction(UInt32 loginHandle, LED_SIDE side, LED_ACTIONS action);

        /// <summary>
        /// This method sends the addresses of the EEPROM and DAC chip on the I2C bus over USB to the programmer.
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <param name="bootEepromAddress">EEPROM address</param>
        /// <param name="secondaryEepromAddress">secondary EEPROM address</param>
        /// <param name="dacAddress">DAC address</param>
        void SetEEPROMI2CAddresses(UInt32 loginHandle, byte bootEepromAddress, byte secondaryEepromAddress, byte dacAddress);

        /// <summary>
        /// Gets the device path of the specified login handle.
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <returns>The path to the device for the specified login handle.</returns>
        string GetDevicePath(UInt32 loginHandle);

        /// <summary>
        /// This method intializes the top 128 bytes of the EEPROM with data to preserve them over bootloader upgrade
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <returns>true if protection is set in EEPROM false otherwise </returns>
        bool InitializeEEPROM(UInt32 loginHandle);

        /// <summary>
        /// This method enables the boot upgrade after EEPROM protection was enabled using InitializeEEPROM API
        /// </summary>
        /// <param name="loginHandle">the login handle which was returned by Login</param>
        /// <returns>true if enabled false otherwise</returns>
        bool EnableBootloaderUpgrade(UInt32 loginHandle);

        /// <summary>
        /// Flushes the serial port for the device that matches this device path.
        /// </summary>
        /// <param name="devicePath">The device path to flush.</param>
        /// <returns>Returns false if there is no serial port open to the device.</returns>
        bool Flush(string devicePath);

        /// <summary>
        /// Sets a flag that will cause mutex functions to ignore requests for buffered serial port access.
        /// </summary>
        /// <param name="bIngore">true if the mutex should be ignored</param>
        void IgnoreThreadAccessMutex(bool bIngore);

    }

    /// <summary>
    /// Enum to represent various LED actions
    /// </summary>
    public enum LED_ACTIONS { TURN_ON = 1, TURN_OFF = 2, FLICKER = 3 };
    /// <summary>
    /// Enum to represent the side of LEDs
    /// </summary>
    public enum LED_SIDE { LEFT_LED = 2, RIGHT_LED = 1, BOTH_LEDS = 3};
}
