using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// All the commands for RF stuff
    /// </summary>
    internal class RFCommand
    {
        #region Constants
        /// <summary>
        /// Both RF commands send a single byte at index 0, so the two start indexes and sizes share
        /// values and the one payload size constant.
        /// </summary>
        private enum Constants
        {
            Set_RF_CommandID            = 0xF004,

            Set_Controller_CommandID    = 0xF005,

            RF_State_StartIndex         = 0x00,
            RF_Controller_StartIndex    = 0x00,            

            RF_State_Size               = 0x01,
            RF_Controller_Size          = 0x01,

            Transmit_InputRequest_PayloadSize             = 0x01   //Constant at 1 byte
        }
        #endregion

        #region Member Declarations

        //ClassName used for logging
        private const string m_myClassName = "RFCommand";

        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }

        #endregion Properties

        #region Construction
        public RFCommand()
        {
        }
        #endregion Construction

        #region RF functions

        /// <summary> 
        /// Updates the internal RF Tx enable state of the wireless programmer.
        /// </summary>
        /// <param name="Programmer"></param>
        /// <param name="RFState"></param>
        public void SetRFState(USBProgrammer Programmer, byte RFState)
        {
            byte[] InputData = new byte[(uint)Constants.Transmit_InputRequest_PayloadSize];
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "SetRFState", "ENTER");

            InputData[(uint)Constants.RF_State_StartIndex] = RFState;
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Set_RF_CommandID, Programmer.GetLoginHandle(), (ushort)InputData.Length, InputData);

            Logger.Instance.Log(ClassName, "SetRFState", "Performed a set RF state command");

            //No processing on the response data. No data required in response other than header data.

            Logger.Instance.Log(ClassName, "SetRFState", "EXIT");
        }
        /// <summary>
        /// Updates the RF Tx controller state of the wireless programmer
        /// </summary>
        /// <param name="Programmer"></param>
        /// <param name="RFController"></param>
        public void SetRFController(USBProgrammer Programmer, byte RFController)
        {
            byte[] InputData = new byte[(uint)Constants.Transmit_InputRequest_PayloadSize];
            StarcomCommandResponseInfo Response;

            Logger.Instance.Log(ClassName, "SetRFController", "ENTER");

            InputData[(uint)Constants.RF_Controller_StartIndex] = RFController;
            Response = StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.Set_Controller_CommandID, Programmer.GetLoginHandle(), (ushort)InputData.Length, InputData);

            Logger.Instance.Log(ClassName, "SetRFController", "Performed a set RF controller command");

            //No processing on the response data. No data required in response other than header data.

            Logger.Instance.Log(ClassName, "SetRFController", "EXIT");

        }

        #endregion
    }
}
