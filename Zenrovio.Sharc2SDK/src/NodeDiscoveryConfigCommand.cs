/*
 * Wraps the programmer's get and set commands for node discovery configuration parameters. Each
 * public method encodes a parameter ID into a small request payload, plus a 32-bit value for a
 * set. It sends the payload through StarcomCommandRequestInfo.PerformCommand with the programmer's
 * login handle and logs entry and exit. A set ignores the response payload. A get passes the
 * response to ProcessGetResponse, which decodes one 32-bit value or throws InvalidDataException.
 */
using System;
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// All commands to set and get a node discovery configuration params
    /// </summary>
    internal class NodeDiscoveryConfigCommand
    {

        #region Constants
        /// <summary>
        /// Request payload layouts: a set request is 5 bytes, with the parameter ID in byte 0 and
        /// its 4-byte value in bytes 1 to 4. A get request is the 1-byte ID alone, and its response
        /// must carry at least 4 bytes.
        /// </summary>
        private enum Constants
        {
            SetNodeDiscoveryConfigParam_CommandID       = 0x1202,

            GetNodeDiscoveryConfigParam_CommandID       = 0x1203,

            ParamID_StartIndex                          = 0x00, //One byte
            ParamID_Size                                = 0x01,

            ParamID_Value_StartIndex                    = 0x01,
            ParamID_Value_Size                          = 0x04, //Naturally 4 byte aligned

            Set_InputRequest_PayloadSize                = 0x05,
            Get_InputRequest_PayloadSize                = 0x01,
            Get_OutputResponse_PayloadSize              = 0x04

        }
        #endregion

        #region Member Declarations        

        //ClassName used for logging
        private const string m_myClassName = "NodeDiscoveryConfigCommand";

        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }

        #endregion Properties

        #region Construction
        public NodeDiscoveryConfigCommand()
        {
        }
        #endregion Construction

        public void SetNodeDiscoveryConfigParam(USBProgrammer Programmer, NODE_DISCOVERY_PARAM_IDS ParamID, uint ParamValue)
        {
            // Sized from Set_InputRequest_PayloadSize so the ID byte and the value fit exactly;
            // the two writes below fill every byte.
            byte[] InputPayload = new byte[(int)Constants.Set_InputRequest_PayloadSize];
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "SetNodeDiscoveryConfigParam", "ENTER");

            // Only the low 8 bits of the parameter ID are sent, since the cast to byte drops the
            // rest; the value then starts at index 1, right after the ID.
            InputPayload[(int)Constants.ParamID_StartIndex] = (byte)ParamID;
            HelperMethods.CopyUInt32ToByteBuffer(InputPayload, (int)Constants.ParamID_Value_StartIndex, ParamValue);
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetNodeDiscoveryConfigParam_CommandID, Programmer.GetLoginHandle(), (ushort)InputPayload.Length, InputPayload);

            Logger.Instance.Log(ClassName, "SetNodeDiscoveryConfigParam", "Performed a set discovery node config param command");
            //No processing on the response data. No data required in response other than header data.

            Logger.Instance.Log(ClassName, "SetNodeDiscoveryConfigParam", "EXIT");
        }
        public UInt32 GetNodeDiscoveryConfigParam(USBProgrammer Programmer, NODE_DISCOVERY_PARAM_IDS ParamID)
        {
            UInt32 Result;
            byte[] InputPayload = new byte[(int)Constants.Get_InputRequest_PayloadSize];
            StarcomCommandResponseInfo Response;
            Logger.Instance.Log(ClassName, "GetNodeDiscoveryConfigParam", "ENTER");

            // Index 0 matches ParamID_StartIndex; the get request carries nothing but the ID.
            InputPayload[0] = (byte)ParamID;
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetNodeDiscoveryConfigParam_CommandID, Programmer.GetLoginHandle(), (ushort)InputPayload.Length, InputPayload);

            Logger.Instance.Log(ClassName, "GetNodeDiscoveryConfigParam", "Performed a get node discovery config param command");

            Result = ProcessGetResponse(Response);

            Logger.Instance.Log(ClassName, "GetNodeDiscoveryConfigParam", "EXIT");

            return Result;
        }      
        private UInt32 ProcessGetResponse(StarcomCommandResponseInfo response)
        {
            UInt32 Result;

            // A payload of 4 bytes or more is accepted and only its first 4 bytes are decoded, so
            // trailing bytes are ignored. Anything shorter, including an empty payload, is logged
            // and rejected.
            if ( response.PayloadSize >= (int)Constants.Get_OutputResponse_PayloadSize )
            {
                Result = HelperMethods.GetUInt32FromByteBuffer(response.Payload, 0);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));				
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return Result;
        }

    }
}
