using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Linq;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Get and Set frequency band command.
    /// </summary>
    internal class FreqBandCommand
    {
        private const string m_myClassName = "FreqBandCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
            SetFreqBand_CommandID = 0x2103,                // Command ID of set frequency band command
            GetFreqBand_CommandID = 0x2104,                // Command ID of get frequency band command

            // Parameter offset.
            FreqBand_StartIndex = 0,                       // Input/Output response start index in message for frequency 

            FreqBand_Size = 1,                             // Size in bytes for frequency 
            FreqBandFlag_StartIndex = 0,                   // Input/Output response start index in message for frequency band flag
            FreqBandFlag_Size = 1,                          // Size in bytes for frequency band flag 

            Set_InputRequest_PayloadSize = 1,               // Payload Size of the set frequency band input request
            Get_InputRequest_PayloadSize = 1,               // Payload Size of the get frequency band input request
            OutputResponse_PayloadSize = 1                 // Payload Size of the get frequency band output response
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public FreqBandCommand()
        {
        }


        /// <summary>
        /// This method sets the frequency band.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public void SetFrequencyBand(USBProgrammer Programmer, byte FrequencyBandID)
        {
            // The set request is one byte holding the band ID, which is sent without any range
            // check.
            byte[] reqInputData = new byte[(int)Constants.Set_InputRequest_PayloadSize];

            Logger.Instance.Log(ClassName, "SetFrequencyBand", "ENTER");

            // Form command request.
            reqInputData[(int)Constants.FreqBand_StartIndex] = FrequencyBandID;

            // The set response is not inspected.
            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.SetFreqBand_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)reqInputData.Length,
                                                                          reqInputData);

            Logger.Instance.Log(ClassName, "SetFrequencyBand", "Performed a set frequency band command");

            Logger.Instance.Log(ClassName, "SetFrequencyBand", "EXIT");
        }

        /// <summary>
        /// This method gets the frequency band.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public Byte GetFrequencyBand(USBProgrammer Programmer)
        {
            byte[] reqInputData = new byte[(int)Constants.Get_InputRequest_PayloadSize];

            Logger.Instance.Log(ClassName, "GetFrequencyBand", "ENTER");

            // Form command request.
            reqInputData[(int)Constants.FreqBandFlag_StartIndex] = 0x00;

            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.GetFreqBand_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)reqInputData.Length,
                                                                          reqInputData);

            Logger.Instance.Log(ClassName, "GetFrequencyBand", "Performed a get frequency band command");
            Byte Value = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "GetFrequencyBand", "EXIT");
            return Value;
        }

        /// <summary>
        /// This method gets the selected frequency band for a specified RF Profile.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        /// <param name="profile">RF Profile to be read.</param>
        public Byte GetFrequencyBand(USBProgrammer Programmer, RF_PROFILE profile)
        {
            byte[] reqInputData = new byte[(int)Constants.Get_InputRequest_PayloadSize];

            Logger.Instance.Log(ClassName, "GetFrequencyBand", "ENTER");

            // Form command request.
            reqInputData[(int)Constants.FreqBandFlag_StartIndex] = (byte)profile;

            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.GetFreqBand_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)reqInputData.Length,
                                                                          reqInputData);

            Logger.Instance.Log(ClassName, "GetFrequencyBand", "Performed a get frequency band command");
            // Both get overloads share ProcessGetResponse, so both require a one-byte reply.
            Byte Value = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "GetFrequencyBand", "EXIT");
            return Value;
        }

        /// <summary>
        /// This method processes the response of the get frequency band command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private Byte ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            Byte Value = 0;

            // The payload must be exactly one byte, and that byte is returned as the band ID.
            if(response.PayloadSize == (int)Constants.OutputResponse_PayloadSize)
            {
                Value = response.Payload[(int)Constants.FreqBand_StartIndex];
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return Value;
        }
    }
}
