using System;
using SPPComms = Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
	/// <summary>
	/// Description of GetVoltageCalOffsetCommand.
	/// </summary>
	internal class GetVoltageCalOffsetCommand
	{
		/// <summary>
		/// All members are static, so the private constructor stops anyone from creating instances.
		/// </summary>
		private GetVoltageCalOffsetCommand()
		{
		}

        private enum Constants
        {
            CommandID = 0x001A,

            /// <summary>
            /// Needs 5 bytes, though only offsets 2 (sign) and 3 (magnitude) are read.
            /// </summary>
            OutputResponse_PayloadSize = 5,

            OutputResponse_ResultSignByte = 2,
            OutputResponse_ResultVoltageOffset = 3,
        }

        private const string m_myClassName = "GetVoltageCalOffsetCommand";

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// This function takes in the hid device and performs the voltageCalOffset.
        /// </summary>
        /// <param name="programmer"></param>
        /// <returns>the result of the voltage cal offset operation</returns>
        public static sbyte GetVoltageCalOffset(SPPComms.USBProgrammer programmer)
        {
            Logging.Logger.Instance.Log(ClassName, "GetVoltageCalOffset", "ENTER");
            // create the command object, perform the command and evaluate the response

            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(programmer,
                (UInt16)Constants.CommandID, programmer.GetLoginHandle());

            SByte returnedCalOffset = ProcessResponse(responseInfo);
            Logging.Logger.Instance.Log(ClassName, "GetVoltageCalOffset", "Performed a get voltage calibration offset command");
            
            Logging.Logger.Instance.Log(ClassName, "GetVoltageCalOffset", "EXIT");
            return returnedCalOffset;
        }

        /// <summary>
        /// This function accepts the response message from the Get Voltage Cal Offset command, and returns
        /// the value of the voltage cal offset.  It can be positive or non-positive.
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static SByte ProcessResponse(CommandResponseInfo response)
        {
            SByte returnedCalOffset = 0;

            if (response.PayloadSize >= (UInt32)Constants.OutputResponse_PayloadSize)
            {
                Byte sign = response.Payload[(Int32)Constants.OutputResponse_ResultSignByte];
                // The magnitude byte is cast to SByte before the sign is applied, so bytes 128 to
                // 255 come out as negative values before negation.
                returnedCalOffset = (SByte)response.Payload[(Int32)Constants.OutputResponse_ResultVoltageOffset];

                // The sign byte indicates whether the returned cal value is positive or negative
                
                if (sign <= 0)
                {
                    returnedCalOffset = (SByte)(0 - returnedCalOffset); // negate it before returning
                }
            }
            else
            {
                // error - not sure what is in this packet!
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize);
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }

            return returnedCalOffset;
        }
    }
}
