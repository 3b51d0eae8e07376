using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Text;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// This class represents the Get Version command.
    /// </summary>
    internal class GetFwVersionCommand
    {
        private const string m_myClassName = "GetFwVersionCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            CommandID = 0x0100,                     // Command ID of get firmware version command

            // Parameter offsets.
            Version_StartIndex = 0,                 // Output response start index in message
            Version_Size = 10,                      // Size in bytes for version

            OutputResponse_PayloadSize = 10         // Payload Size of the output response
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GetFwVersionCommand()
        {
        }


        /// <summary>
        /// This method gets the firmware version.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public string GetVersion(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetVersion", "ENTER");

            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.CommandID);

            Logger.Instance.Log(ClassName, "GetVersion", "Performed a get firmware version command");
            string Version = ProcessResponse(Response);

            Logger.Instance.Log(ClassName, "GetVersion", "EXIT");
            return Version;
        }

        /// <summary>
        /// This method gets the firmware version as major.minor.patch.build numbers.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public Version GetVersionAsVersionNumber(USBProgrammer Programmer)
        {
            return new Version(GetVersion(Programmer));
        }

        /// <summary>
        /// This method processes the response of the get firmware version command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private string ProcessResponse(StarcomCommandResponseInfo response)
        {
            string Version = null;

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
            StringBuilder FirmwareVersionBuilder = new StringBuilder();

            FirmwareVersionBuilder.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 0).ToString(CultureInfo.InvariantCulture));
            FirmwareVersionBuilder.Append(".");

            FirmwareVersionBuilder.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 2).ToString(CultureInfo.InvariantCulture));
            FirmwareVersionBuilder.Append(".");

            FirmwareVersionBuilder.Append(HelperMethods.GetUInt32FromByteBuffer(Data, 4).ToString(CultureInfo.InvariantCulture));
            FirmwareVersionBuilder.Append(".");

            FirmwareVersionBuilder.Append(HelperMethods.GetUInt16FromByteBuffer(Data, 8).ToString(CultureInfo.InvariantCulture));

            return FirmwareVersionBuilder.ToString();
        }
    }
}
