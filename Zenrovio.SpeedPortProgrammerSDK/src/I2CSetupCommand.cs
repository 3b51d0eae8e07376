using System;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the i2c setup command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes the  response 
    /// data to allow a user to setup the i2c controll.
    /// </summary>
    internal class I2CSetupCommand
    {
        private enum Constants 
        { 
            CommandID = 0x0030, 
        }

        private const string m_myClassName = "I2CSetupCommand";

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Constructor initializes the packge to the  reset condition.
        /// </summary>
        private I2CSetupCommand()
        {
        }

        /// <summary>
        /// This function takes in the hid device and performs the setup of the i2c.
        /// </summary>
        /// <param name="programmer"></param>
        public static void SetI2C(USBProgrammer programmer, Byte clockRate, Byte writeTimeout, Byte readTimeout)
        {
            Logging.Logger.Instance.Log(ClassName, "SetI2C", "ENTER");
            // Byte order is clock rate, write timeout, then read timeout.
            Byte[] data = new Byte[3]{clockRate, writeTimeout, readTimeout};
            // create the command object, perform the command and evaluate the response
            CommandRequestInfo.PerformCommand(programmer, 
                (UInt16) Constants.CommandID, 
                programmer.GetLoginHandle(),
                data);

            Logging.Logger.Instance.Log(ClassName, "SetI2C", "Performed an I2C Setup command");
            Logging.Logger.Instance.Log(ClassName, "SetI2C", "EXIT");
        }
    }
}
