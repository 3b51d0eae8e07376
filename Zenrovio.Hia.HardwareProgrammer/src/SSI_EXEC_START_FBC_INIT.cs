/*
 * Declares no Execute, so running it throws through SlaveCommandBase.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_START_FBC_INIT : SlaveCommandBase
    {
        public SSI_EXEC_START_FBC_INIT()
            : base()
        {

        }
    }
}   
