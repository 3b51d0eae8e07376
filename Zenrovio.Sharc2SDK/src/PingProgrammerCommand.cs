/*
 * Sends the programmer's ping command, command ID 0x0000 with the login handle and no payload, and
 * reports the outcome as a boolean.
 */
using Zenrovio.Sharc2SDK.Interop;
using Zenrovio.Sharc2SDK.Logging;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Ping stuff
    /// </summary>
    internal class PingProgrammerCommand
    {

        #region Constants
        private enum Constants
        {
            CommandID           = 0x0000
        }
        #endregion

        #region Member Declarations
        //ClassName used for logging
        private const string m_myClassName = "PingProgrammerCommand";
        #endregion Member Declarations

        #region Properties
        private static string ClassName { get { return m_myClassName; } }
        #endregion Properties

        #region Construction
        public PingProgrammerCommand()
        {
        }
        #endregion

        /// <summary>
        /// Sends a ping command to the wireless programmer.
        /// </summary>
        /// <param name="Programmer"></param>
        /// <returns></returns>
        public bool Ping(USBProgrammer Programmer)
        {
            // Result starts true and nothing changes it, so every call that returns yields true
            // and the response is never inspected.
            bool Result = true;
            
            Logger.Instance.Log(ClassName, "Ping", "ENTER");

            // The response of PerformCommand is discarded; only completing the call matters here.
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.CommandID, Programmer.GetLoginHandle());

            Logger.Instance.Log(ClassName, "Ping", "Performed a Ping command");

            Logger.Instance.Log(ClassName, "Ping", "EXIT");

            return Result;
        }
 
    }
}
