/*
 * Requests the transmit counters from a USB programmer and turns the reply into a TransmitStats
 * object. GetStats sends the command with the programmer's login handle. ProcessGetResponse checks
 * that the reply holds at least twelve payload bytes, and ParseTransmitStatsData reads three
 * consecutive 32-bit counters from them. A short reply is logged in full and raised as an
 * InvalidDataException instead of being parsed.
 */
using System;

using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    public class TransmitStatsCommand
    {
        private const string m_myClassName = "TransmitStatsCommand";
        private static String ClassName { get { return m_myClassName; } }

        private enum Constants
        {
            GetTransmitStats_CommandID = 0x1103,

            MaxTransCounters = 3,
            TransCounterSize = 4,
            /// <summary>
            /// Three 4-byte counters give a required payload of 12 bytes.
            /// </summary>
            OutputResponse_PayloadSize = MaxTransCounters * TransCounterSize,
        }

        public TransmitStatsCommand()
        {
        }

        /// <summary>
        /// The command carries only its ID and the programmer's login handle, with no request
        /// payload. The class keeps no state, so one instance can be reused.
        /// </summary>
        public TransmitStats GetStats(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetStats", "ENTER");
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetTransmitStats_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "GetStats", "Performed a get transmit stats command");
            TransmitStats retObject = ProcessGetResponse(response);
            Logger.Instance.Log(ClassName, "GetStats", "EXIT");
            return retObject;
        }

        private TransmitStats ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            TransmitStats retObject;
            // The test is >=, so a longer payload is accepted and any bytes past offset 11 are
            // ignored. For example, a PayloadSize of 8 fails here and throws.
            if (response.PayloadSize >= (ushort)Constants.OutputResponse_PayloadSize)
            {
                retObject = ParseTransmitStatsData(response.Payload);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.LogArray("TransmitStatsStarcom", "ProcessGetResponse", response.PayloadSize, response.Payload);
                throw new InvalidDataException("Invalid data from the USB wireless programmer: " + "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return retObject;
        }

        private TransmitStats ParseTransmitStatsData(byte[] Payload)
        {
            int buffer_position = 0;

            Logger.Instance.Log(ClassName, "ParseTransmitStatsData", "ENTER");
            // Counters are read at offsets 0, 4 and 8, in the fixed order actual, packets retried,
            // failed.
            uint actual = HelperMethods.GetUInt32FromByteBuffer(Payload, buffer_position);

            buffer_position += (int)Constants.TransCounterSize;
            Logger.Instance.Log(ClassName, "ParseTransmitStatsData", "Actual counter value -> " + actual.ToString(CultureInfo.InvariantCulture));

            uint packetsRetried = HelperMethods.GetUInt32FromByteBuffer(Payload, buffer_position);

            buffer_position += (int)Constants.TransCounterSize;
            Logger.Instance.Log(ClassName, "ParseTransmitStatsData", "Packets retried counter value -> " + packetsRetried.ToString(CultureInfo.InvariantCulture));

            uint failed = HelperMethods.GetUInt32FromByteBuffer(Payload, buffer_position);

            buffer_position += (int)Constants.TransCounterSize;
            Logger.Instance.Log(ClassName, "ParseTransmitStatsData", "Failed counter value -> " + failed.ToString(CultureInfo.InvariantCulture));

            // The three-argument constructor stamps the reading with the current time.
            TransmitStats retStats = new TransmitStats(actual, packetsRetried, failed);
            Logger.Instance.Log(ClassName, "ParseTransmitStatsData", "EXIT");
            return retStats;
        }
    }
}
