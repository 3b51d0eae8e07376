using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Text;
using System.Globalization;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Get BootLoader Version command.
    /// </summary>
    internal class GetBootLoaderVersionCommand
    {
        private const string m_myClassName = "GetBootLoaderVersionCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            CommandID = 0x010A,                     // Command ID of get boot loader version command

            // Parameter offsets.
            Version_StartIndex = 0,                 // Output response start index in message
            Version_Size = 10,                      // Size in bytes for version

            OutputResponse_PayloadSize = 10         // Payload Size of the output response
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GetBootLoaderVersionCommand()
        {
        }


        /// <summary>
        /// This method gets the boot loader version.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public string GetVersion(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetVersion", "ENTER");

            // This command uses the overload without a login handle.
            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.CommandID);

            Logger.Instance.Log(ClassName, "GetVersion", "Performed a get boot loader version command");
            string Version = ProcessResponse(Response);

            Logger.Instance.Log(ClassName, "GetVersion", "EXIT");
            return Version;
        }

        /// <summary>
        /// This method processes the response of the get boot loader version command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private string ProcessResponse(StarcomCommandResponseInfo response)
        {
            string  Version = null;

            // The payload must be exactly ten bytes, which is what BuildString reads.
            if(response.PayloadSize == (int)Constants.OutputResponse_PayloadSize)
            {
                Version = BuildString(response.Payload);
                Logger.Instance.Log(ClassName, "ProcessResponse", "Firmware Version -> " + Version.ToString());
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return Version;
        }

        /// <summary>
        /// This method builds the string.
        /// </summary>
        /// <param name="Data">The data used to build the string.</param>
        private string BuildString(byte[] Data)
        {
            StringBuilder BootLoaderBuilder = new StringBuilder();

            BootLoaderBuilder.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 0).ToString(CultureInfo.InvariantCulture));
            BootLoaderBuilder.Append(".");

            BootLoaderBuilder.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 2).ToString(CultureInfo.InvariantCulture));
            BootLoaderBuilder.Append(".");

            // The third field is four bytes wide, so it alone can exceed 65535.
            BootLoaderBuilder.Append(HelperMethods.GetUInt32FromByteBuffer(Data, 4).ToString(CultureInfo.InvariantCulture));
            BootLoaderBuilder.Append(".");

            BootLoaderBuilder.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 8).ToString(CultureInfo.InvariantCulture));

            return BootLoaderBuilder.ToString();
        }
    }
}
