/*
 * Resets the device. It sends the reset type as a single byte and keeps the base's empty
 * SetResponse, so no reply is parsed.
 */
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    public class CommandSystemReset : BluegigaCommandBase
    {
        public CommandSystemReset(ResetType resetType)
            : base(ClassEnum.System, 0x00, new Payload((byte)resetType))
        {
        }

        /// <summary>
        /// One byte holding the reset type's numeric value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct Payload
        {
            byte Data;

            public Payload(byte data)
            {
                Data = data;
            }
        }
    }
}
