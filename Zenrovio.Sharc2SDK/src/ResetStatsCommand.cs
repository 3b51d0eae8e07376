using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

// Handles the logic for resetting statistics

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Encapsulate data required for resetting the receiver statistics inside the wireless programmer
    /// </summary>
    internal class ResetStatsCommand
    {
        #region Constants
        private enum Constants
        {
            CommandID      = 0x1102
        }
        #endregion

        #region Member Declarations
        //ClassName used for logging
        private const string m_myClassName = "ResetStatsCommand";
        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }
        #endregion Properties

        #region Construction
        public ResetStatsCommand()
        {
        }
        #endregion Construction

        /// <summary>
        /// Sends a command to the wireless programmer to reset the receiver statistics
        /// </summary>
        /// <param name="Programmer"></param>
        public void Reset(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "Reset", "ENTER");

            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "Reset", "Performed a reset statistics command");

            Logger.Instance.Log(ClassName, "Reset", "EXIT");

        }


    }
}
