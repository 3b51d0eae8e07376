/*
 * Debug variant of WinUSBProxy that keeps the 15000 write timeout and lowers the read timeout from
 * 15000 to 1000.
 */
namespace Zenrovio.Sharc2SDK.Interop
{
    internal class DebugWinUSBProxy : WinUSBProxy
    {
        public override int GetWriteTimeout()
        {
            return 15000;
        }

        public override int GetReadTimeout()
        {
            return 1000;
        }
    }
}
