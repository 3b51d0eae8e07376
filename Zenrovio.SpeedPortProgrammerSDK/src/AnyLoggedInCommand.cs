using System;
using System.Globalization;
using Zenrovio.SpeedPortProgrammerSDK.Interop;

namespace Zenrovio.SpeedPortProgrammerSDK
{
    /// <summary>
    /// This module wraps the any logged in command report.  It sends it to
    /// the Speed Port Programmer, and parses the response.  It exposes the  response 
    /// data to allow a user to query the unit for its logged in state.
    /// </summary>
    internal class AnyLoggedInCommand
    {
        /// <summary>
        /// The logged-in flag sits at offset 2, so a valid response needs at least 3 payload bytes.
        /// </summary>
        private enum Constants 
        { 
            CommandID = 0x0007,

            CmdResult_StartIndex = 2,       // Byte

            OutputResponse_PayloadSize = (CmdResult_StartIndex + 1),

            LoginHandle_StartIndex = 0,     //  32-bit value

        }

        private const string m_myClassName = "AnyLoggedInCommand";

        private Status m_status;

        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        /// <summary>
        /// Private Member Variable for tracking Status
        /// </summary>
        private Status MyStatus
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }

        /// <summary>
        /// Constructor initializes the packge to the  reset condition.
        /// </summary>
        public AnyLoggedInCommand()
        {
               MyStatus = new Status(0, 0, 0);
        }

        /// <summary>
        /// This function takes in the hid device and performs the any logged in query.
        /// </summary>
        /// <param name="Programmer"></param>
        /// <returns>the result of the any logged in operation</returns>
        public Status AnyLoggedIn(USBProgrammer Programmer)
        {
            // Cleared first so a throw during the exchange never leaves an earlier result to be
            // returned.
            MyStatus = null;
            Logging.Logger.Instance.Log(ClassName, m_myClassName, "ENTER");

            CommandResponseInfo responseInfo = CommandRequestInfo.PerformCommand(Programmer, 
                                                                                (UInt16) Constants.CommandID);
            Logging.Logger.Instance.Log(ClassName, m_myClassName, "Performed a Get Status command");
            ProcessResponse(responseInfo);
            Logging.Logger.Instance.Log(ClassName, m_myClassName, "EXIT");
            return MyStatus;
        }

        /// <summary>
        /// This function processes the response to the any logged in command.
        /// </summary>
        private void ProcessResponse(CommandResponseInfo response)
        {
            // A fresh Status is built per response and only LoggedInFlag is set from the payload;
            // its other fields stay at zero.
            MyStatus = new Status(0, 0, 0);
            if (response.PayloadSize >= (UInt32) Constants.OutputResponse_PayloadSize)
            {
                MyStatus.LoggedInFlag = response.Payload[(Int32) Constants.CmdResult_StartIndex];
            }
            else
            {
                // error - not sure what is in this packet!
                MyStatus = null;
                Logging.Logger.Instance.Log(ClassName, "ProcessResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture)); 
                throw new InvalidDataException("Invalid data from the USB speed port programmer");
            }
        }
    }
}
