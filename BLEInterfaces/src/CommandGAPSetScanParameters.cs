using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Sets how often and how long the dongle listens while scanning, in units of 0.625 ms, and
    /// whether it asks advertisers for their scan response data.
    /// </summary>
    public class CommandGAPSetScanParameters : CommandWithResponse<CommandGAPSetScanParameters.Response>
    {
        #region NET

        public CommandGAPSetScanParameters(ushort scanInterval, ushort scanWindow, bool active)
            : base(ClassEnum.GAP, 0x07, new Payload(scanInterval, scanWindow, active))
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            ushort ScanInterval;
            ushort ScanWindow;
            byte Active;

            public Payload(ushort scanInterval, ushort scanWindow, bool active)
            {
                ScanInterval = scanInterval;
                ScanWindow = scanWindow;
                Active = (byte)(active ? 1 : 0);
            }
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
        }

        #endregion
    }
}
