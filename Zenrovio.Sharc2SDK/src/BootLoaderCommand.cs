/*
 * Sends command 0x2004, which tells the programmer to permit a boot loader upgrade, with the
 * current login handle and no payload.
 */
using Zenrovio.Sharc2SDK.Logging;
using Zenrovio.Sharc2SDK.Interop;

namespace Zenrovio.Sharc2SDK
{
    internal class BootLoaderCommand
    {
        private enum Constants
        {
            AllowBootLoaderUpgrade_CommandID = 0x2004,
        }

        #region Class Name
        private const string m_myClassName = "BootLoaderCommand";
        private static string ClassName
        {
            get
            {
                return m_myClassName;
            }
        }
        #endregion

        #region Constructors
        public BootLoaderCommand() { }
        #endregion

        /// <summary>
        /// Returns nothing and discards the PerformCommand response, so the caller gets no
        /// confirmation from the device's reply.
        /// </summary>
        public void AllowBootLoaderUpgrade(USBProgrammer Programmer)
        {
            Logger.Instance.Log(ClassName, "AllowBootLoaderUpgrade", "ENTER");
            StarcomCommandRequestInfo.PerformCommand(Programmer, (ushort)Constants.AllowBootLoaderUpgrade_CommandID, Programmer.GetLoginHandle());
            Logger.Instance.Log(ClassName, "AllowBootLoaderUpgrade", "Performed a allow boot loader upgrade command");
            Logger.Instance.Log(ClassName, "AllowBootLoaderUpgrade", "EXIT");
        }
    }
}
