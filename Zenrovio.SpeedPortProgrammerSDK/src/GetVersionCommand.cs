using System;
using System.Globalization;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the get version command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes the 
    /// response data to allow a user to query the firmware for the hardware
    /// revision and running firmware version, etc., etc...
    /// </summary>
    internal class GetVersionCommand
    {
        private enum Constants 
        {   CommandID = 0x0002, 
        
            /// <summary>
            /// The six bytes are hardware MSB and LSB, firmware major, firmware minor, and build
            /// MSB and LSB, in that order.
            /// </summary>
            Version_StartIndex = 0,       // Six uint8_t entries

            OutputResponse_PayloadSize = 6,
         }

        private const string m_myClassName = "GetVersionCommand";
        private Version m_version;

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        /// <summary>
        /// Constructor initializes the version to its default value.
        /// </summary>
        public GetVersionCommand()
        {
            MyVersion = new Version();
        }

        /// <summary>
        /// This function takes in the hid device and performs the get version.
        /// </summary>
        /// <param name="Programmer"></param>
        /// <returns>the result of the get version operation</returns>
        public Version GetVersion(Interop.USBProgrammer Programmer)
        {
            Logging.Logger.Instance.Log(ClassName, "GetVersion", "ENTER");

            // create the command object, perform the command and evaluate the response
            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID);
            Logging.Logger.Instance.Log(ClassName, "GetVersion", "Performed a get version command");
            ProcessResponse(responseInfo);
            Logging.Logger.Instance.Log(ClassName, "GetVersion", "EXIT");

            return MyVersion;
        }

        /// <summary>
        /// This function takes a waits for a response from the device, then 
        /// processes the response.
        /// </summary>
        private void ProcessResponse(CommandResponseInfo response)
        {
            // This check measures the reported PayloadSize, and BuildVersion separately checks the
            // actual buffer length; both must be at least 6.
            if(response.PayloadSize >= (UInt32) Constants.OutputResponse_PayloadSize)
            {
                BuildVersion(response.Payload);
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", " Version -> " + MyVersion.ToString());
            }
            else
            {
                // error - not sure what is in this packet!
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }
        }

        /// <summary>
        /// This function builds the version from the six bytes of the response payload.
        /// </summary>
        /// <param name="data">the response payload</param>
        private void BuildVersion(Byte[] data)
        {
            if(data.Length >= 6)
            {
                Version ver = new Version();

                ver.HardwareVersionMsb = data[0];
                ver.HardwareVersionLsb = data[1];
                ver.FirmwareVersionMajor = data[2];
                ver.FirmwareVersionMinor = data[3];
                ver.FirmwareBuildMsb = data[4];
                ver.FirmwareBuildLsb = data[5];

                // MyVersion is replaced only after all six fields are filled, so a failed parse
                // keeps the previous or default Version.
                MyVersion = ver; 
            }
            else
            {
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)");
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }
        }

        /// <summary>
        /// Holds the version read from the programmer
        /// </summary>
        private Version MyVersion
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version = value;
            }
        }
    }
}
