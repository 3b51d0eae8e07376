using System;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This interface defines a set of functions that can be used to set the voltage,current, pull up resistor, I2C set up and to read and write data
    /// using the I2C bus
    /// </summary>
    public interface II2CProtocol
    {
        /// <summary>
        /// This method sets the I2C bus voltage to the given voltage in millivolts
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="voltage">Voltage in millivolts to set the I2C bus to</param>
        void SetVoltage(UInt32 loginHandle, UInt16 voltage);

        /// <summary>
        /// This method sets the voltage calibration offset in the EEPROM
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="password">password that authorizes the change</param>
        /// <param name="voltageCalOffset">percentage of offset required for calibration</param>
        void SetVoltageCalOffset(UInt32 loginHandle, UInt16 password, sbyte voltageCalOffset);

        /// <summary>
        /// This method gets the voltage calibration from the EEPROM
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <returns>calibration offset from the EEPROM</returns>
        sbyte GetVoltageCalOffset(UInt32 loginHandle);
        
    

        /// <summary>
        /// This method sets the current on the I2C bus to the given value
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="current">current in millimpears to be set on the I2C bus</param>
        void SetCurrent(UInt32 loginHandle, UInt16 current);

        /// <summary>
        /// This method sets the pull up resistor to the given value
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="resistance">resistance in kilo-ohms</param>
        void SetPullups(UInt32 loginHandle, UInt16 resistance);

        /// <summary>
        /// This method will set up the I2C bus by setting up the clock speed
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="clockRate">I2C clock rate</param>
        /// <param name="writeTimeout">timeout for I2C write</param>
        /// <param name="readTimeout">timeout for I2C read</param>
        void I2CSetup(UInt32 loginHandle, byte clockRate, byte writeTimeout, byte readTimeout);
          
        /// <summary>
        /// This method will write into the I2C bus
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="channel">I2C channel </param>
        /// <param name="slaveAddress">slave address to which data has to be written</param>
        /// <param name="ackFlag">acknowledgment flag</param>
        /// <param name="data">data to be written</param>
        bool I2CWrite(UInt32 loginHandle, byte channel, byte slaveAddress, bool ackFlag, byte[] data);

        /// <summary>
        /// This method will read from the I2C bus
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="channel">I2C channel </param>
        /// <param name="slaveAddress">slave address from which data will be read</param>
        /// <param name="ackFlag">acknowledgment flag</param>
        /// <param name="respTimeout">response timeout</param>
        /// <param name="numberOfBytesToRead">number of bytes expected to be read</param>
        /// <returns>data read from the I2C bus</returns>
        byte[] I2CRead(UInt32 loginHandle, byte channel, byte slaveAddress, bool ackFlag, UInt16 respTimeout, UInt16 numberOfBytesToRead);

        /// <summary>
        /// Method to read the I2C line states
        /// </summary>
        /// <param name="loginHandle">handle returned by the login method</param>
        /// <param name="channelRight">right ear mold</param>
        /// <param name="channelLeft">left ear mold</param>
        /// <returns>reads line states from EEPROM</returns>
        byte[] ReadI2CLineStates(UInt32 loginHandle, byte channelRight, byte channelLeft);


    }

}
