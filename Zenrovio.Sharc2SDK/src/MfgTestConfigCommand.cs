/*
 * Writes and reads manufacturing test configuration values on the programmer. A set request is one
 * byte naming the config item followed by its value. That value must be 5 bytes for CWPT_TXPattern
 * and 4 bytes for every other item. A get request sends only the item byte, and ProcessResponse
 * accepts only a reply of exactly 4 bytes, returning a copy of it. Both calls use the programmer's
 * login handle.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Sharc2SDK
{
    internal class MfgTestConfigCommand
    {
        private enum Constants
        {
            SetMfgTestConfig_CommandID = 0x2301,
            GetMfgTestConfig_CommandID = 0x2302,
            Set_InputRequest_PayloadSize = 0x01
        }

        private const string m_myClassName = "MfgTestConfigCommand";
        private static string ClassName { get { return m_myClassName; } }

        public MfgTestConfigCommand() { }

        public void SetMfgTestConfig(USBProgrammer Programmer, MFG_TESTCONFIG mfgTestConfig, byte[] value)
        {
            byte[] inputPayload = null;

            Logger.Instance.Log(ClassName, "SetMfgTestConfig", "ENTER");
            // For example, a 5-byte TX pattern gives a 6-byte payload, and any other item with 4
            // bytes gives 5. A null value throws NullReferenceException at value.Length.
            if (mfgTestConfig == MFG_TESTCONFIG.CWPT_TXPattern)
            {
                //Test pattern is 5 bytes.
                if (value.Length != 5)
                {
                    throw new ParameterOutOfRangeException("value must be 5 bytes");
                }

                inputPayload = new byte[(int)Constants.Set_InputRequest_PayloadSize + value.Length];
            }
            else
            {
                if (value.Length != 4)
                {
                    throw new ParameterOutOfRangeException("value must be 4 bytes");
                }

                inputPayload = new byte[(int)Constants.Set_InputRequest_PayloadSize + value.Length];
            }

            // Only the low 8 bits of the enum value are kept by the cast. The value bytes start at
            // offset 1, right after it.
            inputPayload[0] = (byte)mfgTestConfig;
            HelperMethods.MyArrayCopy(ref inputPayload, 1, value);

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetMfgTestConfig_CommandID, Programmer.GetLoginHandle(), (ushort)inputPayload.Length, inputPayload);

            Logger.Instance.Log(ClassName, "SetMfgTestConfig", "Performed a set manufacturing test config command");

            Logger.Instance.Log(ClassName, "SetMfgTestConfig", "EXIT");
        }

        /// <summary>
        /// Every item is read back through ProcessResponse, which requires exactly 4 bytes,
        /// CWPT_TXPattern included.
        /// </summary>
        public byte[] GetMfgTestConfig(USBProgrammer Programmer, MFG_TESTCONFIG MfgTestConfig)
        {
            Logger.Instance.Log(ClassName, "GetMfgTestConfig", "ENTER");

            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetMfgTestConfig_CommandID, Programmer.GetLoginHandle(), (ushort)1, new byte[] { (byte)MfgTestConfig });

            Logger.Instance.Log(ClassName, "GetMfgTestConfig", "Performed a get manufacturing test config command");

            byte[] configValue = ProcessResponse(response);

            Logger.Instance.Log(ClassName, "GetMfgTestConfig", "EXIT");

            return configValue;
        }

        private byte[] ProcessResponse(StarcomCommandResponseInfo response)
        {
            byte[] mfgTestConfig = new byte[4];

            // Any other size, larger or smaller, throws InvalidDataException. The log entry names
            // ProcessGetResponse.
            if (response.PayloadSize == 4)
            {
                Array.Copy(response.Payload, mfgTestConfig, 4);
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGetResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return mfgTestConfig;
        }
    }
}
