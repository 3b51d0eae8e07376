/*
 * Writes and reads calibration blocks on the programmer, using command 0x2105 to set and 0x2106 to
 * get. Each request starts with a type byte. An RF profile block is keyed by the caller's
 * CALIBRATION_DATA_TYPE and carries transmit power, RX AGC and modulation index. The generic block
 * is keyed by 0 and carries an RSSI offset and an RSSI value. The get overloads send only the type
 * byte, then pass the reply to a matching parser that checks its length and copies bytes into a
 * new block object.
 */
using Zenrovio.Sharc2SDK.Interop;
using System.Globalization;
using Zenrovio.Sharc2SDK.Logging;
namespace Zenrovio.Sharc2SDK
{
    internal class CalibrationBlockCommand
    {
        #region Constants
        /// <summary>
        /// Generic = 0 is the type byte used for the generic block in both the set and get
        /// requests.
        /// </summary>
        private enum Constants
        {
            SetCalibrationBlock_CommandID = 0x2105,
            GetCalibrationBlock_CommandID = 0x2106,
            Generic = 0
        }
        #endregion

        #region Class Name
        private const string m_myClassName = "CalibrationBlockCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Constructors
        public CalibrationBlockCommand() { }
        #endregion

        /// <summary>
        /// The payload is 4 bytes in the order type, TransmitPower, RX_AGC, ModulationIndex. These
        /// are the same positions ProcessRFProfileCalibrationResponse reads back from. A null block
        /// argument throws NullReferenceException while the payload is being filled, before
        /// anything is sent.
        /// </summary>
        public void SetCalibrationBlocks(USBProgrammer Programmer, CALIBRATION_DATA_TYPE CalDataType, RFProfileCalibrationBlock RF_Profile_CalibrationBlock)
        {
            Logger.Instance.Log(ClassName, "SetCalibrationBlock", "ENTER");
            //input payload size = 1 (CalType) + calibration block -> TransmitPower (1), RX_AGC(1), ModulationIndex (1)
            byte[] cmdPayload = new byte[4];
            cmdPayload[0] = (byte)CalDataType;
            cmdPayload[1] = RF_Profile_CalibrationBlock.TransmitPower;
            cmdPayload[2] = RF_Profile_CalibrationBlock.RX_AGC;
            cmdPayload[3] = RF_Profile_CalibrationBlock.ModulationIndex;
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetCalibrationBlock_CommandID, Programmer.GetLoginHandle(), (ushort)cmdPayload.Length, cmdPayload);
            Logger.Instance.Log(ClassName, "SetCalibrationBlock", "Performed a set calibration block command");
            Logger.Instance.Log(ClassName, "SetCalibrationBlock", "EXIT");
        }

        /// <summary>
        /// The payload is 3 bytes: type 0, then LQAtoCommSURFRSSIOffset and CommSURFRSSIValue,
        /// mirroring the layout ProcessGenericCalibrationResponse expects.
        /// </summary>
        public void SetCalibrationBlocks(USBProgrammer Programmer, GenericCalibrationBlock Generic_CalibrationBlock)
        {
            Logger.Instance.Log(ClassName, "SetCalibrationBlock", "ENTER");
            //input payload size = 1 (CalType) + calibration block -> LQA to CommSURF RSSI (1), CommSURF RSSI(1)
            byte[] cmdPayload = new byte[3];
            cmdPayload[0] = (byte)Constants.Generic;
            cmdPayload[1] = Generic_CalibrationBlock.LQAtoCommSURFRSSIOffset;
            cmdPayload[2] = Generic_CalibrationBlock.CommSURFRSSIValue;
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.SetCalibrationBlock_CommandID, Programmer.GetLoginHandle(), (ushort)cmdPayload.Length, cmdPayload);
            Logger.Instance.Log(ClassName, "SetCalibrationBlock", "Performed a set calibration block command");
            Logger.Instance.Log(ClassName, "SetCalibrationBlock", "EXIT");
        }

        /// <summary>
        /// The caller's type byte selects which profile the device reports, and the reply is
        /// decoded into a new RFProfileCalibrationBlock.
        /// </summary>
        public RFProfileCalibrationBlock GetCalibrationBlock(USBProgrammer Programmer, CALIBRATION_DATA_TYPE CalDataType)
        {
            Logger.Instance.Log(ClassName, "GetCalibrationBlock", "ENTER");
            //input payload size = 1 (Caldatatype)
            byte[] cmdPayload = new byte[1];
            cmdPayload[0] = (byte)CalDataType;
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetCalibrationBlock_CommandID, Programmer.GetLoginHandle(), (ushort)cmdPayload.Length, cmdPayload);
            RFProfileCalibrationBlock ReturnedBlock = ProcessRFProfileCalibrationResponse(response);
            Logger.Instance.Log(ClassName, "GetCalibrationBlock", "EXIT");
            return ReturnedBlock;
        }

        /// <summary>
        /// Requests type 0 and decodes the reply as a generic block.
        /// </summary>
        public GenericCalibrationBlock GetCalibrationBlock(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "GetCalibrationBlock", "ENTER");
            //input payload size = 1 (Programmer Generic = 0)
            byte[] cmdPayload = new byte[1];
            cmdPayload[0] = (byte)Constants.Generic;
            StarcomCommandResponseInfo response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.GetCalibrationBlock_CommandID, Programmer.GetLoginHandle(), (ushort)cmdPayload.Length, cmdPayload);
            GenericCalibrationBlock ReturnedBlock = ProcessGenericCalibrationResponse(response);
            Logger.Instance.Log(ClassName, "GetCalibrationBlock", "EXIT");
            return ReturnedBlock;
        }

        private RFProfileCalibrationBlock ProcessRFProfileCalibrationResponse(StarcomCommandResponseInfo response)
        {
            RFProfileCalibrationBlock ReturnedBlock = null;
            // Expects 4 bytes. Byte 0 sits where the request placed the type and is not read; the
            // three fields come from bytes 1 to 3. Any other size throws, so this method never
            // returns null.
            if (response.PayloadSize == 4)
            {
                ReturnedBlock = new RFProfileCalibrationBlock();
                ReturnedBlock.TransmitPower = response.Payload[1];
                ReturnedBlock.RX_AGC = response.Payload[2];
                ReturnedBlock.ModulationIndex = response.Payload[3];
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessRFProfileCalibrationResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return ReturnedBlock;
        }

        private GenericCalibrationBlock ProcessGenericCalibrationResponse(StarcomCommandResponseInfo response)
        {
            GenericCalibrationBlock ReturnedBlock = null;
            // Expects 3 bytes, and skips byte 0 in the same way. The offset comes from byte 1 and
            // the value from byte 2; any other size throws.
            if (response.PayloadSize == 3)
            {
                ReturnedBlock = new GenericCalibrationBlock();
                ReturnedBlock.LQAtoCommSURFRSSIOffset = response.Payload[1];
                ReturnedBlock.CommSURFRSSIValue = response.Payload[2];
            }
            else
            {
                Logger.Instance.Log(ClassName, "ProcessGenericCalibrationResponse", "Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
                throw new InvalidDataException("Invalid data from the USB wireless programmer: Invalid response data (payload size) -> " + response.PayloadSize.ToString(CultureInfo.InvariantCulture));
            }
            return ReturnedBlock;
        }
    }
}
