using Zenrovio.SpeedPortProgrammerSDK.Logging;
using Zenrovio.SpeedPortProgrammerSDK;
using Zenrovio.SpeedPortProgrammerSDK.Interop;
using System.Globalization;


namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// Sends command 28 with only the login handle. It returns true only when the result byte in
    /// the reply is zero.
    /// </summary>
    internal class EnableBootloaderUpgradeCommand
    {
        // the name of this class
        private const string m_myClassName = "EnableBootloaderUpgradeCommand";

        /// <summary>
        /// Name of the class.
        /// </summary>
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnableBootloaderUpgradeCommand()
        {
           
        }

        /// <summary>
        /// Enables the bootloader upgrade and validates the result.
        /// </summary>
        public bool EnableBootloaderUpgrade(USBProgrammer programmer)
        {
            //log method enter
            Logger.Instance.Log(ClassName, "EnableBootloaderUpgrade", "ENTER");

            // Failures are reported in two ways. A bad transport reply or status throws from
            // ExecuteCommand, while a nonzero result byte in the reply only returns false.
            CommandResponseInfo commandResponse = CommandRequestInfo.PerformCommand(programmer,
                (ushort)Constants.CommandID,
                programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "EnableBootloaderUpgrade", "Performed a EnableBootloaderUpgradeCommand command");

            bool verified = ProcessResponse(commandResponse);

            //log method exit.
            Logger.Instance.Log(ClassName, "EnableBootloaderUpgrade", "EXIT");

            return verified;
        }

        /// <summary>
        /// Process the output response from the command.
        /// </summary>
        /// <param name="response"></param>
        private bool ProcessResponse(CommandResponseInfo response)
        {
            byte cmdResult;

            // The payload must be large enough to hold the result byte at index 2.
            if (response.PayloadSize >= (int)Constants.OutputResponse_PayloadSize)
            {
                // Byte 2 of the reply payload holds the command result.
                cmdResult = response.Payload[(int)Constants.CmdResult_StartIndex];
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " +
                    response.PayloadSize.ToString(CultureInfo.InvariantCulture));

                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }

            if (cmdResult == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// C# constants.
        /// </summary>
        private enum Constants
        {
            /// <summary>
            /// 28 is the command ID that is sent on the wire.
            /// </summary>
            CommandID = 28,
            CmdResult_StartIndex = 2,
            OutputResponse_PayloadSize = (CmdResult_StartIndex + 1)
        }

    }
}
