/*
 * Ends the current procedure. It sends a header with no payload, so the message length is 0 and
 * the transfer size is 4.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandGAPEndProcedure : CommandWithResponse<CommandGAPEndProcedure.Response>
    {
        #region NET

        public CommandGAPEndProcedure()
            : base(ClassEnum.GAP, 0x04, null)
        {
            // Sets the flag the base leaves false. No other command in this set changes it.
            IgnoreWrongStateError = true;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Response
        {
            ushort result;
        }

        #endregion
    }
}
