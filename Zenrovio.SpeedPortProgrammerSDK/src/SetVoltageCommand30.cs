using Zenrovio.SpeedPortProgrammerSDK;
using Zenrovio.SpeedPortProgrammerSDK.Logging;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// Sets the IC voltage
    /// </summary>
    internal class SetVoltageCommand30
    {
        // the name of this class
        private const string m_myClassName = "SetVoltageCommand30";

        /// <summary>
        /// Enumeration of the command constants
        /// </summary>
        private enum Constants
        {
            /// <summary>
            /// The ID 0x24 is sent low byte first, as 0x24, 0x00.
            /// </summary>
            CommandID = 0x24
        }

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
        /// Private Constructor
        /// </summary>
        private SetVoltageCommand30()
        {
            //nothing to do.
        }

        //this version doesn't have a reserved byte.
        public static void SetVoltage(USBProgrammer programmer, ushort voltage)
        {
            //log method enter
            Logger.Instance.Log(ClassName, "SetVoltage", "ENTER");

            // The voltage is written high byte first into 2 bytes and sent right after the login
            // handle, with no destination or size field.
            byte[] payload = new byte[2];
           
            CommandRequestInfo.CopyUInt16ToByteBuffer(payload, 0, voltage);

            // The response is not checked here. Errors come only as exceptions from
            // ExecuteCommand.
            CommandResponseInfo commandResponse = CommandRequestInfo.PerformCommand(programmer, 
                (ushort) Constants.CommandID, 
                programmer.GetLoginHandle(), 
                payload);

            Logger.Instance.Log(ClassName, "SetVoltage", "Performed a set voltage command");
  
            //log method exit
            Logger.Instance.Log(ClassName, "SetVoltage", "EXIT");
        }
    }
}
