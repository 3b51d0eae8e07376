/*
 * Sets and reads a temporary frequency band identifier on the programmer, each through one command
 * sent with the login handle. SetTemporaryFrequencyBand packs the band byte into a one-byte
 * request through SetTemporaryRFProfileRequestInfo and sends command 0x210A.
 * GetTemporaryFrequencyBand sends 0x210B with no payload. ProcessGetResponse then checks that the
 * reply is exactly one byte and unpacks it through GetTemporaryRFProfileResponseInfo, throwing
 * InvalidDataException otherwise. No state is kept between calls.
 */
using Zenrovio.WirelessProgrammerSDK.Interop;
using Zenrovio.WirelessProgrammerSDK.Logging;
using System;
using System.Linq;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// This class represents the Mainland Asia Set and Get temporary frequency band commands.
    /// </summary>
    internal class FreqBandTemporaryCommand
    {
        private const string m_myClassName = "FreqBandTemporaryCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        private enum Constants : int
        {
           SetTemporaryFreqBand_CommandID = 0x210A,                // Command ID of set frequency band command
           GetTemporaryFreqBand_CommandID = 0x210B                 // Command ID of get frequency band command
        }

        /// <summary>
        /// Mirrors the one-byte request layout, and ToByteArray is how its contents reach
        /// PerformCommand.
        /// </summary>
        private struct SetTemporaryRFProfileRequestInfo
        {
            public byte m_TempProfile;

            /// <summary>
            /// Private and instance-level, unlike the static GetSizeOf of the response struct. It
            /// sizes the array ToByteArray allocates, so adding a field means raising it and
            /// writing that field in ToByteArray.
            /// </summary>
            private int GetSizeOf
            {
                get
                {
                    return 1;
                }
            }

            public SetTemporaryRFProfileRequestInfo(byte TempProfile)
            {
                m_TempProfile = TempProfile;
            }

            /// <summary>
            /// Builds a new array on each call. For example, a band ID of 3 yields {3}, whose
            /// Length of 1 is sent as the payload size.
            /// </summary>
            public byte[] ToByteArray()
            {
                byte[] data = new byte[GetSizeOf];
                data[0] = m_TempProfile;
                return data;
            }
        }

        /// <summary>
        /// Reply layout of one byte holding the temporary band identifier.
        /// </summary>
        private struct GetTemporaryRFProfileResponseInfo
        {
            public byte m_TempProfile;

            /// <summary>
            /// Static so ProcessGetResponse can compare the payload length before building the
            /// struct.
            /// </summary>
            public static int GetSizeOf
            {
                get
                {
                    return 1;
                }
            }

            /// <summary>
            /// Requires data to hold a byte at dataIndex. ProcessGetResponse meets this by checking
            /// the reported payload size first.
            /// </summary>
            public GetTemporaryRFProfileResponseInfo(byte[] data, int dataIndex)
            {
                m_TempProfile = data[dataIndex];
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public FreqBandTemporaryCommand()
        {
        }

        /// <summary>
        /// This method sets the temporary band profile.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public void SetTemporaryFrequencyBand(USBProgrammer Programmer, byte TempFrequencyBandID)
        {
            Logger.Instance.Log(ClassName, "SetTemporaryFrequencyBand", "ENTER");

            // Form command request.
            SetTemporaryRFProfileRequestInfo Request = new SetTemporaryRFProfileRequestInfo(TempFrequencyBandID);
            byte[] requestInputData = Request.ToByteArray();

            //Send out command
            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.SetTemporaryFreqBand_CommandID,
                                                                          Programmer.GetLoginHandle(),
                                                                          (UInt16)requestInputData.Length,
                                                                          requestInputData);

            // The returned response is not examined here, so nothing in its payload affects the
            // outcome of the set.
            Logger.Instance.Log(ClassName, "SetTemporaryFrequencyBand", "Performed a set temporary frequency band command");

            Logger.Instance.Log(ClassName, "SetTemporaryFrequencyBand", "EXIT");
        }

        /// <summary>
        /// This method gets the frequency band.
        /// </summary>
        /// <param name="Programmer">The usb wireless programmer.</param>
        public byte GetTemporaryFrequencyBand(USBProgrammer Programmer)
        {
            // Unlike the setter, no request payload is sent, and the band comes back in the reply
            // alone.
            Logger.Instance.Log(ClassName, "GetTemporaryFrequencyBand", "ENTER");

            //Send out command
            StarcomCommandResponseInfo Response = StarcomCommandRequestInfo.PerformCommand(Programmer,
                                                                          (UInt16)Constants.GetTemporaryFreqBand_CommandID,
                                                                          Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "GetTemporaryFrequencyBand", "Performed a get frequency band command");
            byte Value = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "GetTemporaryFrequencyBand", "EXIT");
            return Value;
        }

        /// <summary>
        /// This method processes the response of the get frequency band command.
        /// </summary>
        /// <param name="response">The command response info.</param>
        private byte ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            byte tempFrequencyBandID = 0;

            // An exact match is required, so a zero-byte or a two-byte reply both throw rather
            // than being truncated or padded.
            if (response.PayloadSize == GetTemporaryRFProfileResponseInfo.GetSizeOf)
            {
                GetTemporaryRFProfileResponseInfo responseInfo = new GetTemporaryRFProfileResponseInfo(response.Payload, 0);
                // The byte is returned unmapped, and interpreting the band identifier is left to
                // the caller.
                tempFrequencyBandID = responseInfo.m_TempProfile;
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size)-> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return tempFrequencyBandID;
        }
    }

}
