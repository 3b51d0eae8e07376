using System.Collections.Generic;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Defines the public, typed API for detection programmers.
    /// </summary>
    /// <remarks>
    /// This interface exposes specific types for each programmer meaning that each one never gets confused with another.
    /// While this is no-brainer for the developer, automated programmer detection code can not work properly
    /// with this interface.  For the automated behavior, use the IProgrammerDetectorUntyped interface which uses the
    /// ProgrammerHandle object as the base type for each programmer.  This turns the type cast operators of the detected family
    /// of programmers into their base object type.
    /// </remarks>
    public interface IProgrammerDetector
    {
        /// <summary>
        /// Determine if the tools can communicate with the instrument.
        /// </summary>
        /// <returns>True - tools are available, False - tools are not available</returns>
        /// <remarks>
        /// This is a blocking function on the Tatra programmer and it would be better to put it in to an async process that
        /// doesn't disable the GUI.
        /// Call this method to enumerate the list of programmers that are installed/wired for immediate use. This will flag that need to configured, but might not actually be able to be connected to due to being incorrectly connected.
        /// </remarks>
        bool IsProgrammerInstalled();

        /// <summary>
        /// Detects all programmers that are compatible with detection through this programmer family/Namespace on this machine.
        /// </summary>
        /// <returns>
        /// Class or values that is used to identify the type of hardware that was detected and verified to exist.
        /// </returns>
        /// <remarks>
        /// Generally speaking, hardware overhead should not be incurred, but the LPT is an exeption.
        /// </remarks>
        ProgrammerHandle[] Detect();

        /// <summary>
        /// Detects if the specific programmer handle can be connected with on this machine to the programer family/Namespace.
        /// </summary>
        /// <param name="programmerHandle">Programmer handle to use to detect / connect to.</param>
        /// <returns>True - Detection occurred and sucessful, False - Detection occurred but not successful.</returns>
        /// <remarks>
        /// Generally speaking, hardware overhead should not be incurred, but the LPT is an exeption.
        /// </remarks>
        bool Detect(ProgrammerHandle programmerHandle);
    }

    /// <summary>
    /// Adds black listing to programmer detectors.
    /// </summary>
    /// <remarks>
    /// Defines a programmer detector that allows for a list of programmer .NET assembly names to be black listed because
    /// both the .NET assembly name and the programmer family/namespace setup on the local machine must match.  This allows
    /// multiple programmer types to come to be supported since each will likely have a different assembly.
    /// </remarks>
    public interface IProgrammerDetectorWithBlackList
    {
        /// <summary>
        /// Provides a string array of .NET assembly names to block detection of programmers that use this number is
        /// registered key.  The programmer detector is responisble for checking this and it isn't part of the architecture
        /// to check to see if the detected programmer resides in a black listed assembly.
        /// </summary>
        string[] BlackListedAssemblies { get; set; }
    }

    /// <summary>
    /// Provides programmer detection with the ability to supply a list of com ports to ignore.
    /// </summary>
    public interface IProgrammerDetectorWithComPortExcluder : IProgrammerDetector
    {
        /// <summary>
        /// Detects all programmers that are not excluded and that can be detected through this programmer family/Namespace on this machine.
        /// </summary>
        /// <param name="excludedComPorts">List of excludedComPorts</param>
        /// <returns>Class or values that is used to identify the type of hardware that was detected and verified to exist.</returns>
        ProgrammerHandle[] Detect(List<int> excludedComPorts);
    }

    /// <summary>
    /// Extends the IProgrammerDetector to have the ability to return the comports in use.
    /// </summary>
    public interface IProgrammerDetectorWithComPortProvider : IProgrammerDetector
    {
        /// <summary>
        /// Returns a list of com ports the detector is using.
        /// </summary>
        /// <returns>List of com port numbers.</returns>
        List<int> GetComPortsInUse();
    }
}
