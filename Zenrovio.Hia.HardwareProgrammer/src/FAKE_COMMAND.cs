/*
 * Slave command that adds no behaviour of its own, so running it falls through to the base
 * Execute, which throws.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class FAKE_COMMAND : SlaveCommandBase
    {
        public FAKE_COMMAND()
            : base()
        {
        }
        
    }
}
