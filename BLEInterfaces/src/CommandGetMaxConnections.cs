using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Asks for the number of connection slots; the dongle then sends a connection status event
    /// for each slot.
    /// </summary>
    public class CommandGetMaxConnections : CommandWithResponse<CommandGetMaxConnections.Response>
    {
        #region NET

        public CommandGetMaxConnections()
            : base(ClassEnum.System, 0x06, null)
        {
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            public byte MaxConnections;
        }

        #endregion
    }
}
