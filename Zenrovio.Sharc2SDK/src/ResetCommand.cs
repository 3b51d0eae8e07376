using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;
//Handles the wireless programming reset command.

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Encapsulate data required for resetting the control channel inside the wireless programmer
    /// </summary>
    internal class ResetCommand
    {
        #region Constants
        private enum Constants
        {
            CommandID      = 0x0001
        }
        #endregion

        #region Member Declarations
        //ClassName used for logging
        private const string m_myClassName = "ResetCommand";
        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }
        #endregion Properties

        #region Construction
        public ResetCommand()
        {
        }
        #endregion Construction

        /// <summary>
        /// Sends a command to the wireless programmer to reset the control channel
        /// </summary>
        /// <param name="Programmer"></param>
        public void Reset(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "Reset", "ENTER");

            // No response payload is inspected; completion of PerformCommand is the only result.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.CommandID);

            Logger.Instance.Log(ClassName, "Reset", "Performed a reset command");

            Logger.Instance.Log(ClassName, "Reset", "EXIT");
        }
    }
}
