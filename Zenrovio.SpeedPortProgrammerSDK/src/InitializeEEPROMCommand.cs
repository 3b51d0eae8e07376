using System;
using System.Globalization;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// Sends an EEPROM initialise command and reports whether the device returned result code 0.
    /// </summary>
    internal class InitializeEEPROMCommand
    {
        private enum Constants
        {
            CommandID = 0xF0,

            CmdResult_StartIndex = 2,  //Byte

            OutputResponse_PayloadSize = (CmdResult_StartIndex + 1),
        }

        private const string m_myClassName = "InitializeEEPROMCommand";

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Constructor does nothing now.
        /// </summary>
        public InitializeEEPROMCommand()
        {
        }

        /// <summary>
        /// This function takes in the hid device and performs the Initialize EEPROM
        /// </summary>
        /// <param name="programmer"></param>
        /// <returns>True if the Initialize EEPROM operation succeeded</returns>
        public bool InitializeEEPROM(USBProgrammer programmer)
        {
            Logging.Logger.Instance.Log(ClassName, m_myClassName, "ENTER");
            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(programmer, (UInt16)Constants.CommandID, programmer.GetLoginHandle());
            Logging.Logger.Instance.Log(ClassName, m_myClassName, "Performed a Initialize EEPROM command");
            bool result = ProcessResponse(responseInfo);
            Logging.Logger.Instance.Log(ClassName, m_myClassName, "EXIT");
            return result;
        }

        /// <summary>
        /// This function processes the response to the initialize EEPROM command.
        /// </summary>
        private bool ProcessResponse(CommandResponseInfo response)
        {
            Byte resultCode;
            // The payload must be large enough to hold the result byte at its offset.
            if (response.PayloadSize >= (UInt32)Constants.OutputResponse_PayloadSize)
            {

                resultCode = response.Payload[(Int32)Constants.CmdResult_StartIndex];
            }
            else
            {
                // error - not sure what is in this packet!
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }

            // Only a result code of zero means success; any other value returns false instead of
            // throwing.
            if (resultCode == 0)
                return true;
            else
                return false;
        }
    }
}
