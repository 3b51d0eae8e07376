/*
 * Creates an RTD thread with RTDThreadInput(vInst, 250) and starts it, but only if the instrument
 * has none stored yet, then sets the RTD active bit. A repeated call keeps the running thread and
 * only sets the bit again.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_START_RTD : SlaveCommandBase
    {
        public SSI_EXEC_START_RTD()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (vInst.RTDThread == null)
            {
                RTDThreadInput rtdThreadInput = new RTDThreadInput(vInst, 250);
                vInst.RTDThread = new RTDThread(rtdThreadInput);
                vInst.RTDThread.StartThread();
            }

            vInst.StatusRegister.SetRTD_Active_Bit();
        }
    }
}
