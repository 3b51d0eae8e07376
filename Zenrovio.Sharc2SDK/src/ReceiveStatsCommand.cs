/*
 * Fetches the programmer's receive statistics. GetStats sends command 0x1104 with the login handle
 * and no payload, and ProcessGetResponse checks that the reply is at least 28 bytes.
 * ParseReceiveStatsData then reads seven 32-bit counters in sequence and packs them into a
 * ReceiveStats. A short reply ends in InvalidDataException before any counter is read.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

// Access to the receive statistic commands.

namespace Zenrovio.Sharc2SDK
{    
    /// <summary>
    /// Encapsulate data required for getting Starcom receive statistics
    /// </summary>
    public class ReceiveStatsCommand
    {
        #region Constants
        private enum Constants
        {

            GetReceiveStats_CommandID      = 0x1104,

            /// <summary>
            /// 0x1C is 28 bytes, exactly seven 4-byte counters at offsets 0, 4, 8, 12, 16, 20 and
            /// 24.
            /// </summary>
            OutputResponse_PayloadSize     = 0x1C
        }
        #endregion

        #region Member Declarations

        //ClassName used for logging
        private const string m_myClassName = "ReceiveStatsCommand";

        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }

        #endregion Properties

        #region Construction
        public ReceiveStatsCommand()
        {
        }
        #endregion Construction

        /// <summary>
        /// Wrapper for the Get Starcom receive statistics command.
        /// </summary>
        /// <param name="Programmer"></param>
        /// <returns></returns>
        public ReceiveStats GetStats(USBProgrammer Programmer)
        {
            ReceiveStats Result;
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "GetStats", "ENTER");

            // No input payload is sent; the command ID and login handle alone select the request.
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetReceiveStats_CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetStats", "Performed a get receive stats command");

            Result = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "GetStats", "EXIT");

            return Result;
        } 

        /// <summary>
        /// Given a generic response from the "command response handler" process the response data
        /// for correctness and return a data structure for the specific command response
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private ReceiveStats ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            ReceiveStats Result;

            // This length check is what keeps the fixed-offset reads in ParseReceiveStatsData in
            // bounds; a longer payload is accepted and bytes past offset 27 are ignored.
            if (response.PayloadSize >= (int)Constants.OutputResponse_PayloadSize)
            {
                Result = ParseReceiveStatsData(response.Payload);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));				
                // The message carries the actual payload size, for example 20 for a reply holding
                // only five counters.
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return Result;
        }

        /// <summary>
        /// Given the data payload for the specific command response, parse the data into
        /// the receive statistics counters
        /// </summary>
        /// <param name="Payload"></param>
        /// <returns></returns>
        private ReceiveStats ParseReceiveStatsData(byte[] Payload)
        {
            // IndexCount advances by 4 after each counter, so the reads land at offsets 0 through
            // 24 in the same order the counters are passed to ReceiveStats below. Inserting or
            // reordering a read shifts every later counter.
            int IndexCount = 0;

            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "ENTER");

            uint ValidPkts = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            IndexCount += 4;
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "Received counter value -> " + ValidPkts.ToString(System.Globalization.CultureInfo.InvariantCulture));

            uint InvalidPkts = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            IndexCount += 4;
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "ReceiveErrors counter value -> " + InvalidPkts.ToString(System.Globalization.CultureInfo.InvariantCulture));

            uint IncorrectAddress = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            IndexCount += 4;
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "Incorrect address counter value -> " + IncorrectAddress.ToString(System.Globalization.CultureInfo.InvariantCulture));

            uint IncorrectToggle = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            IndexCount += 4;
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "Incorrect sequence number counter value -> " + IncorrectToggle.ToString(System.Globalization.CultureInfo.InvariantCulture));

            uint IncorrectChannel = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            IndexCount += 4;
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "Incorrect channel counter value -> " + IncorrectChannel.ToString(System.Globalization.CultureInfo.InvariantCulture));

            uint DupPkts = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            IndexCount += 4;
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "Duplicate packets counter value -> " + DupPkts.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // The seventh counter sits at offset 24 and ends at byte 27, the last byte the size
            // check guarantees, so no further advance is needed.
            uint PongPkts = HelperMethods.GetUInt32FromByteBuffer(Payload, IndexCount);
            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "Pong packets counter value -> " + PongPkts.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Arguments must stay in read order, since the constructor receives them by position
            // and a swap would silently mislabel counters.
            ReceiveStats Result = new ReceiveStats(ValidPkts, InvalidPkts, IncorrectAddress, IncorrectToggle, IncorrectChannel, DupPkts, PongPkts);

            Logger.Instance.Log(ClassName, "ParseReceiveStatsData", "EXIT");

            return Result;
        }
    }
}
