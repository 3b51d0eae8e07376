/*
 * Reads the full function trace buffer from the USB programmer in chunks. Each Starcom request
 * sends one offset byte, and each non-empty reply payload is appended in order. A reply with no
 * payload ends the read, and the joined bytes are returned.
 */
using System.Collections.Generic;
using System.Globalization;

using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK.Misc.StarcomCommands
{
    internal class GetFunctionTraceDataCommand
    {
        private const ushort CommandCode = 267;
        private const string ClassName = nameof(GetFunctionTraceDataCommand);

        public byte[] GetFunctionTraceData(USBProgrammer programmer)
        {
            Logger.Instance.Log(ClassName, nameof(GetFunctionTraceData), "ENTER");

            var fullFunctionTraceData = new List<byte>();
            // Starts at 1 so that the loop condition lets the first request go out.
            int amountOfDataRetrieved = 1;

            for (byte offset = 0x00; offset <= byte.MaxValue && amountOfDataRetrieved > 0; offset++)
            {
                // The single payload byte is the current offset, starting at 0 and rising by one
                // per request.
                byte[] commandPayloadData = {offset};

                var responseInfo =
                    StarcomCommandRequestInfo.PerformCommand(programmer, CommandCode, programmer.GetLoginHandle(),
                        1, commandPayloadData);

                Logger.Instance.Log(ClassName, nameof(GetFunctionTraceData),
                    string.Format(CultureInfo.InvariantCulture, "Retrieved {0} bytes", responseInfo.PayloadSize));

                amountOfDataRetrieved = responseInfo.PayloadSize;

                if (amountOfDataRetrieved <= 0)
                    break;

                fullFunctionTraceData.AddRange(responseInfo.Payload);
            }

            // A zero-size reply is the only accepted end to the read; any other final size raises
            // InvalidDataException, with that size in the message.
            if (amountOfDataRetrieved != 0)
            {
                throw new InvalidDataException(
                    "Invalid trace data from the USB wireless programmer. Last response size returned: " +
                    amountOfDataRetrieved.ToString(CultureInfo.InvariantCulture));
            }

            Logger.Instance.Log(ClassName, nameof(GetFunctionTraceData), "EXIT");

            return fullFunctionTraceData.ToArray();
        }
    }
}
