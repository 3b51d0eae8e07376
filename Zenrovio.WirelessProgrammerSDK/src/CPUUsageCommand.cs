/*
 * Queries the programmer for four CPU usage figures and returns them as a CPUUsage object.
 * GetCPUUsage sends command 0x0105 and hands the response to ProcessResponse. ProcessResponse
 * copies the first four payload bytes onto the result, or logs and throws InvalidDataException
 * when fewer than four bytes came back. No state is kept between calls.
 */
using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the CPUUsage command.
    /// </summary>
    internal class CPUUsageCommand
    {
        private const string m_myClassName = "CPUUsageCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Backed by UInt16 so CommandID casts straight to the command-ID argument of
        /// PerformCommand. OutputResponse_PayloadSize is the minimum payload length ProcessResponse
        /// accepts, not an index.
        /// </summary>
        public enum Constants : UInt16
        {
            CommandID = 0x0105,                         // Command ID of get CPU usage command.

            // Parameter offset.
            OutputResponse_PayloadSize = 4
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CPUUsageCommand()
        {

        }

        /// <summary>
        /// This method gets the CPUUsage statistics.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <returns></returns>
        public CPUUsage GetCPUUsage(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetCPUUsage", "ENTER");
            StarcomCommandResponseInfo Response;

            // Only the programmer and command ID are passed, so no login handle or request payload
            // goes with this command.
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID);

            Logger.Instance.Log(ClassName, "GetCPUUsage", "Performed a get CPU usage command");

            CPUUsage CPUUsageStats = ProcessResponse(Response);


            Logger.Instance.Log(ClassName, "GetCPUUsage", "EXIT");
            return CPUUsageStats;
        }

        /// <summary>
        /// This method processes the response of the get CPU usage command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private CPUUsage ProcessResponse(StarcomCommandResponseInfo response)
        {
            CPUUsage CPUUsageStats = new CPUUsage();

            // This is a minimum, not an exact match. A 6-byte payload such as {12, 30, 85, 40, 0,
            // 0} passes and gives current 12, average 30, peak 85 and peak average 40, with the
            // last two bytes ignored. A 3-byte payload throws.
            if (response.PayloadSize >= (int)Constants.OutputResponse_PayloadSize)
            {
                // Each figure is one raw byte taken as is, so values run from 0 to 255 with no
                // scaling applied here.
                CPUUsageStats.CurrentUsage = response.Payload[0];
                CPUUsageStats.AverageUsage = response.Payload[1];
                CPUUsageStats.PeakUsage = response.Payload[2];
                CPUUsageStats.PeakAverageUsage = response.Payload[3];

                Logger.Instance.Log(ClassName, "ProcessResponse", "Current Usage -> " + CPUUsageStats.CurrentUsage.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(ClassName, "ProcessResponse", "Average Usage -> " + CPUUsageStats.AverageUsage.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(ClassName, "ProcessResponse", "Peak Usage -> " + CPUUsageStats.PeakUsage.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(ClassName, "ProcessResponse", "Peak Average Usage -> " + CPUUsageStats.PeakAverageUsage.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                // The size is logged before the throw, so it reaches the SDK log even if the
                // caller catches the exception.
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return CPUUsageStats;
        }
    }

}
