using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Globalization;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Get Firmware Build Date command.
    /// </summary>
    internal class GetFwBuildDateCommand
    {
        private const string m_myClassName = "GetFwBuildDateCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            CommandID = 0x2003                     // Command ID of get firmware build date command
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public GetFwBuildDateCommand()
        {
        }


        /// <summary>
        /// This method gets the firmware build date.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public string GetBuildDate(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetBuildDate", "ENTER");

            // Unlike the version commands, this query sends the login handle.
            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.CommandID,
                                                                          Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetBuildDate", "Performed a get firmware build date command");
            string FirmwareBuildDate = ProcessResponse(Response);

            Logger.Instance.Log(ClassName, "GetBuildDate", "EXIT");
            return FirmwareBuildDate;
        }

        /// <summary>
        /// This method processes the response of the get firmware build date command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private string ProcessResponse(StarcomCommandResponseInfo response)
        {
            string BuildDate = null;
            // Any non-empty payload is accepted. No fixed length or date format is enforced.
            if (response.Payload.Length > 0)
            {
                // The whole payload array is decoded as ASCII, so any trailing bytes appear in the
                // string.
                BuildDate = System.Text.Encoding.ASCII.GetString(response.Payload);
                Logger.Instance.Log(ClassName, "ProcessResponse", "Firmware Build Date -> " + BuildDate.ToString());
            }
            else
            {
                // The message reports PayloadSize even though the test is on the length of the
                // Payload array.
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return BuildDate;

        }
    }
}
