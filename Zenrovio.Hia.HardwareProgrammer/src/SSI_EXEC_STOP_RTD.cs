/*
 * Shuts down and drops the instrument's RTD thread if one exists, then clears the RTD active bit
 * even when no thread was running. Setting the field to null lets SSI_EXEC_START_RTD create a new
 * thread later.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_STOP_RTD : SlaveCommandBase
    {
        public SSI_EXEC_STOP_RTD()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (vInst.RTDThread != null)
            {
                vInst.RTDThread.Shutdown();
                vInst.RTDThread = null;
            }

            vInst.StatusRegister.ClearRTD_Active_Bit();
        }
    }
}
