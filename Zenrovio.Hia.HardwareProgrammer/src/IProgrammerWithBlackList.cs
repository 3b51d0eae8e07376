using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Interface for a programmer (IProgrammer) that uses/implements a black list to prevent detection from updating anothe
    /// family/namespace of programmer from being detected.
    /// </summary>
    /// <remarks>
    /// This hooks in with the programmer detector, and the numerous programmer concrete classes.  This interface set forth a method by
    /// programmer concrete to know when new programmers are added to the system that the detection of them will not step on top of
    /// the detection of other programmers.  This will most often be used to prevent a USB detector from detecting a BLE programmer
    /// as a USB programmer in one of its channels.
    /// </remarks>
    public interface IProgrammerWithBlackList
    {
        /// <summary>
        /// String value of an assembly name that is to be black listed for this programmer instance.
        /// </summary>
        string[] BlackListedAssemblies { get; set; }
    }
}
