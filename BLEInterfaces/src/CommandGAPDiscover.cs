using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Starts a scan; each device heard then comes as a scan response event until the procedure
    /// is ended.
    /// </summary>
    public class CommandGAPDiscover : CommandWithResponse<CommandGAPDiscover.Response>
    {
        #region NET

        public CommandGAPDiscover(GapDiscoverModeEnum mode)
            : base(ClassEnum.GAP, 0x02, new Payload((byte)mode))
        {
            // A procedure still running gives WrongState; the caller ends it and tries again.
            IgnoreWrongStateError = true;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte Mode;

            public Payload(byte mode)
            {
                Mode = mode;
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
