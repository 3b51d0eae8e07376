/*
 * Clears a status bit chosen by application family. Tatra 1 to 3 clear the sine generator active
 * bit, and Tatra 4 and 5 clear busy. Faraday clears busy only when the volume byte at
 * Target_Mem_Offset in the control buffer is nonzero. Other IDs leave the register untouched.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_PLAY_INDICATOR : SlaveCommandBase
    {
        public SSI_EXEC_PLAY_INDICATOR()
            : base()
        {
        }

        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            if (ApplicationID.IsTatra1AppID(vInst.AppID) || ApplicationID.IsTatra2AppID(vInst.AppID) || ApplicationID.IsTatra3AppID(vInst.AppID))
            {
                vInst.StatusRegister.ClearSIN_GEN_Active_Bit();
            }
            else if (ApplicationID.IsTatra4AppID(vInst.AppID) ||
                ApplicationID.IsTatra5AppID(vInst.AppID))
            {
                vInst.StatusRegister.ClearBusy_Bit();
            }
            else if (ApplicationID.IsFaradayAppID(vInst.AppID))
            {
                // Unlike most handlers here, this byte is read from the control structure's
                // buffer, not from the command array.
                int volume = vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.Target_Mem_Offset];
                if (volume != 0)
                {
                    vInst.StatusRegister.ClearBusy_Bit();
                }
            }
        }
    }
}
