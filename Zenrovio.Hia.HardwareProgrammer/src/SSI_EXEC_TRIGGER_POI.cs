namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SSI_EXEC_TRIGGER_POI : SlaveCommandBase
    {
        public SSI_EXEC_TRIGGER_POI()
            : base()
        {
        }
    }
}
