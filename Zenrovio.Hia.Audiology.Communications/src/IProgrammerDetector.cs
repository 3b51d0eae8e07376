namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Detects the programmers the drivers enumerate and hands back their handles as strings; the
    /// HIA implementation is loaded late by ProgrammerDetectorFactory.
    /// </summary>
    public interface IProgrammerDetector
    {
        /// <summary>
        /// The handles of all the programmers found, skipping detectors in the black-listed assemblies.
        /// </summary>
        string[] Detect(string[] blackListedAssemblies = null);

        /// <summary>
        /// The handles of the programmers of the given types that are found.
        /// </summary>
        string[] Detect(ProgrammerType[] programmerList, string[] blackListedAssemblies = null);
    }
}
