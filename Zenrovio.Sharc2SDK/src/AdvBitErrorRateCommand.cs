using System;
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Class that represents the advanced start bit error rate commands
    /// </summary>
    internal class AdvBitErrorRateCommand
    {
        private enum Constants
        {
            // Advanced Bit Error Rate command IDs
            Start_Adv_BER_Transmit_CommandID = 0x2404,
            /// <summary>
            /// The transmit and receive IDs are consecutive; each payload size must equal the bytes
            /// its method writes.
            /// </summary>
            Start_Adv_BER_Receive_CommandID = 0x2405,
            /// <summary>
            /// Transmit payload: count (2) + period (2) + size (2) + FEC (1) = 7 bytes.
            /// </summary>
            Transmit_InputRequest_PayloadSize = 0x07,
            /// <summary>
            /// Receive payload: count (2) + size (2) + FEC (1) = 5 bytes.
            /// </summary>
            Receive_InputRequestPayloadSize = 0x05,
        } // Constants

        /// <summary>
        /// Name of this class, used when logging 
        /// </summary>
        private const string m_myClassName = "AdvBitErrorRateCommand";

        /// <summary>
        /// Name of this class
        /// </summary>
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }

        #region Public Constructors

        /// <summary>
        /// Default Constructor, nothing is done here
        /// </summary>
        public AdvBitErrorRateCommand()
        {

        } // Default Constructor

        #endregion // Public Constructors

        #region Public Methods

        /// <summary>
        /// Performs a start transmit BER test
        /// </summary>
        /// <param name="Programmer">the SHARC Programmer in which to perform the command</param>
        /// <param name="PacketCount">Number of packets to transmit</param>
        /// <param name="Period">Number of milli-seconds (1-30,000) between packets ("Period" millisecond period)</param>
        /// <param name="PacketSize">Number of payload bytes (of test data at the end of the packet) within the test packet ("PacketSize" byte packet size)</param>
        /// <param name="FECControl">FEC control setting for the test</param>
        public void StartAdvTransmitBERTest(USBProgrammer Programmer,
            UInt16 PacketCount, UInt16 Period, UInt16 PacketSize, Byte FECControl)
        {
            // The payload size comes from the enum; changing the layout below without updating the
            // constant would overrun or truncate the buffer.
            byte[] payload = new byte[(int)Constants.Transmit_InputRequest_PayloadSize];

            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "StartAdvTransmitBERTest", "ENTER");

            // Offsets 0, 2, 4 each take two bytes; the byte order is set by HelperMethods. Period
            // is not range checked here despite the documented 1-30,000.
            HelperMethods.CopyUInt16ToByteBuffer(payload, 0, PacketCount);
            HelperMethods.CopyUInt16ToByteBuffer(payload, 2, Period);
            HelperMethods.CopyUInt16ToByteBuffer(payload, 4, PacketSize);
            payload[6] = FECControl;

            // The login handle is read at send time; exceptions from the command propagate, and
            // the EXIT log is then skipped.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.Start_Adv_BER_Transmit_CommandID,
                Programmer.GetLoginHandle(), (UInt16)payload.Length, payload);

            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "StartAdvTransmitBERTest", "Performed a start advanced BER transmit test command");
            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "StartAdvTransmitBERTest", "EXIT");
        } // StartAdvTransmitBERTest

        /// <summary>
        /// Performs a start receive BER test.
        /// </summary>
        /// <param name="Programmer">the SHARC Programmer in which to perform the command</param>
        /// <param name="PacketCount">Number of packets to receive</param>
        /// <param name="PacketSize">Number of payload bytes (of test data at the end of the packet) within the test packet ("PacketSize" byte packet size)</param>
        /// <param name="FECControl">FEC control setting for the test</param>
        public void StartAdvReceiveBERTest(USBProgrammer Programmer, UInt16 PacketCount, UInt16 PacketSize,
            Byte FECControl)
        {
            byte[] payload = new byte[(int)Constants.Receive_InputRequestPayloadSize];

            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "StartAdvReceiveBERTest", "ENTER");

            // Offsets 0 and 2, with the FEC byte last at 4; no period field for receive.
            HelperMethods.CopyUInt16ToByteBuffer(payload, 0, PacketCount);
            HelperMethods.CopyUInt16ToByteBuffer(payload, 2, PacketSize);
            payload[4] = FECControl;

            // As with transmit, a failure here propagates and skips the closing log lines.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (UInt16)Constants.Start_Adv_BER_Receive_CommandID,
                Programmer.GetLoginHandle(), (UInt16)payload.Length, payload);

            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "StartAdvReceiveBERTest", "Performed a start BER receive test command");
            Zenrovio.Sharc2SDK.Logging.Logger.Instance.Log(ClassName, "StartAdvReceiveBERTest", "EXIT");
        } // StartAdvReceiveBERTest

        #endregion // Public Methods

    } // Class AdvBitErrorRateCommand
} // Namespace
