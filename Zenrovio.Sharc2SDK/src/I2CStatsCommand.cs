/*
 * Reads I2C bus statistics from the programmer. GetI2CStats sends command 0x0106 with no login
 * handle and no payload, then ProcessResponse decodes the reply into an I2CStats object. The reply
 * must hold at least 16 bytes: eight UInt16 counters packed back to back, covering errors and
 * negative acknowledgements in both directions on two buses. Each decoded value is logged. A
 * shorter reply raises InvalidDataException instead of returning partial data.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    internal class I2CStatsCommand
    {
        private const String m_myClassName = "I2CStatsCommand";
        private static String ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #region commands

        /// <summary>
        /// Unlike the other command classes here, this enum is public and typed as ushort. That
        /// lets CommandID cast to UInt16 directly and sets the 16-byte minimum reply size.
        /// </summary>
        public enum Constants : ushort
        {
            CommandID = 0x0106,
            OutputResponse_PayloadSize = 16,
        }

        /// <summary>
        /// Byte offsets into the reply payload. Each counter takes two bytes, so the offsets step
        /// by 2 from 0 to 14, and the last counter ends at byte 16, the minimum payload size.
        /// </summary>
        private enum ResponsePayloadIndexes
        {
            TransmitComBusErrors = 0,
            TransmitComBusNegativeAcknowledgements = 2,

            ReceiveComBusErrors = 4,
            ReceiveComBusNegativeAcknowledgements = 6,

            TransmitLqaBusErrors = 8,
            TransmitLqaBusNegativeAcknowledgements = 10,

            ReceiveLqaBusErrors = 12,
            ReceiveLqaBusNegativeAcknowledgements = 14,
        }
        #endregion
        public I2CStatsCommand()
        {

        }

        public I2CStats GetI2CStats(USBProgrammer Programmer)
        {
            Logger.Instance.Log(I2CStatsCommand.ClassName, "GetI2CStats", Logger.SF.Enter);

            // This overload passes only the command ID, so no login handle goes out with the
            // statistics request.
            StarcomCommandResponseInfo StarcomResponse = StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.CommandID);

            Logger.Instance.Log(I2CStatsCommand.ClassName, "GetI2CStats", "Performed a get I2C statistics command");

            I2CStats RetVal = ProcessResponse(StarcomResponse);

            Logger.Instance.Log(I2CStatsCommand.ClassName, "GetI2CStats", Logger.SF.Exit);

            return RetVal;
        }

        private I2CStats ProcessResponse(StarcomCommandResponseInfo response)
        {
            I2CStats RetVal = new I2CStats();

            // Any bytes past the 16th are ignored. For example, a 20-byte reply decodes normally,
            // while a 15-byte reply goes to the error branch.
            if (response.PayloadSize >= (Int32)Constants.OutputResponse_PayloadSize)
            {
                RetVal.ReceiveComBusErrors = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.ReceiveComBusErrors);
                RetVal.ReceiveLqaBusErrors = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.ReceiveLqaBusErrors);
                RetVal.ReceiveLqaBusNegativeAcknowledgements = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.ReceiveLqaBusNegativeAcknowledgements);
                RetVal.ReceiveComBusNegativeAcknowledgements = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.ReceiveComBusNegativeAcknowledgements);

                RetVal.TransmitComBusErrors = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.TransmitComBusErrors);
                RetVal.TransmitLqaBusErrors = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.TransmitLqaBusErrors);
                RetVal.TransmitLqaBusNegativeAcknowledgements = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.TransmitLqaBusNegativeAcknowledgements);
                RetVal.TransmitComBusNegativeAcknowledgements = HelperMethods.GetUInt16FromByteBuffer(response.Payload, (Int32)ResponsePayloadIndexes.TransmitComBusNegativeAcknowledgements);
                
                // The eight values are logged only after all of them have been decoded, so no log
                // line appears for a reply that is too short.
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "I2C Bus Errors, SURF Receiving -> " + RetVal.ReceiveComBusErrors.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "LQA Bus Errors, SURF Receiving -> " + RetVal.ReceiveLqaBusErrors.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "LQA Bus Negative Acknowledgements, SURF Receiving -> " + RetVal.ReceiveLqaBusNegativeAcknowledgements.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "I2C Bus Negative Acknowledgements, SURF Receiving -> " + RetVal.ReceiveComBusNegativeAcknowledgements.ToString(CultureInfo.InvariantCulture));

                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "I2C Bus Errors, SURF Transmitting -> " + RetVal.TransmitComBusErrors.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "LQA Bus Errors, SURF Transmitting -> " + RetVal.TransmitLqaBusErrors.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "LQA Bus Negative Acknowledgements, SURF Transmitting -> " + RetVal.TransmitLqaBusNegativeAcknowledgements.ToString(CultureInfo.InvariantCulture));
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "I2C Bus Negative Acknowledgements, SURF Transmitting -> " + RetVal.TransmitComBusNegativeAcknowledgements.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // A short reply is logged and then thrown as InvalidDataException, and no
                // partially filled I2CStats reaches the caller.
                Logger.Instance.Log(I2CStatsCommand.ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> "
                    + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }

            return RetVal;
        }
    }  // <<== end class I2CStatsCommand
}
