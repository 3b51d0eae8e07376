using System;
using Zenrovio.SpeedPortProgrammerSDK.Logging;
using Zenrovio.SpeedPortProgrammerSDK;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// Sends command 23 with the block count in the destination field, and checks that the device
    /// reports the same number of blocks written.
    /// </summary>
    internal class CommitFirmwareCommand
    {
        // the name of this class
        private const string m_myClassName = "CommitFirmwareCommand";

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
        /// Private constructor.
        /// </summary>
        private CommitFirmwareCommand()
        {
            // nothing to do.
        }

        /// <summary>
        /// Commit the firmware download and validate the result.
        /// </summary>
        public static bool Commit(USBProgrammer programmer, UInt16 numberOfMemoryBlocks)
        {
            //log method enter
            Logger.Instance.Log(ClassName, "Commit", "ENTER");

            // The block count is passed where the overload expects a destination, so it goes out
            // at bytes 4 and 5, high byte first.
            CommandResponseInfo commandResponse = CommandRequestInfo.PerformCommand(programmer,
                (ushort)Constants.CommandID,
                programmer.GetLoginHandle(),
                numberOfMemoryBlocks);

            Logger.Instance.Log(ClassName, "Commit", "Performed a logout command");

            bool verified = ProcessResponse(commandResponse, numberOfMemoryBlocks);

            //log method exit.
            Logger.Instance.Log(ClassName, "Commit", "EXIT");

            return verified;
        }

        /// <summary>
        /// Process the output response from the command.
        /// </summary>
        /// <param name="response"></param>
        private static bool ProcessResponse(CommandResponseInfo response, UInt16 originalNumberOfMemoryBlocks)
        {
            bool verified = false;

            // The literal 4 matches OutputResponse_PayloadSize. The block count is read from bytes
            // 2 and 3, so any shorter reply simply returns false.
            if (response.PayloadSize >= 4)
            {
                UInt16 numberOfMemoryBlocks = CommandRequestInfo.GetUInt16FromByteBuffer(response.Payload,
                    (int)Constants.OutputResponse_BlocksWrittenStartIndex);

                // A count that does not match returns false rather than throwing.
                if (numberOfMemoryBlocks.Equals(originalNumberOfMemoryBlocks))
                {
                    verified = true;
                }
            }

            return verified;
        }

        /// <summary>
        /// C# constants.
        /// </summary>
        private enum Constants
        {
            CommandID = 23,
            OutputResponse_PayloadSize = 4,
            OutputResponse_BlocksWrittenStartIndex = 2
        }
    }
}
