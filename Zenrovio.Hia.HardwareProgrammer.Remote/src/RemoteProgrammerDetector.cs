namespace Zenrovio.Hia.HardwareProgrammer.Remote
{
    /// <summary>
    /// Reports that no install is needed and never lists programmers on its own. Programmers are
    /// found per location through RemoteProgrammerManager.
    /// </summary>
    public class RemoteProgrammerDetector : IProgrammerDetector
    {
        public bool IsProgrammerInstalled()
        {
            // Remote programmer does not require installation.
            return true;
        }
        
        public ProgrammerHandle[] Detect()
        {
            // Remote progammers are only detected on a specific location.
            return null;
        }

        public bool Detect(ProgrammerHandle programmerHandle)
        {
            // A handle of another type is passed on as null.
            return RemoteProgrammerManager.Instance.Detect(programmerHandle as RemoteProgrammerHandle);
        }
    }
}
