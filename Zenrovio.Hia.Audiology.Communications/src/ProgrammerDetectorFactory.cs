/*
 * Creates the programmer detector by late binding: a fixed assembly file name and class name go to
 * LateBoundConfigLoader.CreateObject, and the returned object is cast to IProgrammerDetector.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Factory class to create the IProgrammingService.
    /// </summary>
    public class ProgrammerDetectorFactory
    {
        private ProgrammerDetectorFactory() { }

        /// <summary>
        /// This factory method creates an IProgrammingService.
        /// </summary>
        /// <returns>A new IProgrammingService.</returns>
        public static IProgrammerDetector Create()
        {
            string assemblyName = "Zenrovio.Hia.Audiology.CommunicationsBase.Hia.dll";
            string className = "Zenrovio.Hia.Audiology.CommunicationsBase.Hia.HIAProgrammerDetector";

            string configPath = Zenrovio.Hia.Audiology.SDKAppSettings.ConfigPath;

            if (!string.IsNullOrEmpty(configPath))
            {
                // A config path, when one is set, is joined with a backslash in front of the file
                // name; with none, the bare file name goes to the loader.
                assemblyName = Zenrovio.Hia.Audiology.SDKAppSettings.ConfigPath + "\\" + assemblyName;
            }

            return (IProgrammerDetector)Zenrovio.Hia.LateBoundConfigLoader.CreateObject(assemblyName, className);
        }
    }
}
