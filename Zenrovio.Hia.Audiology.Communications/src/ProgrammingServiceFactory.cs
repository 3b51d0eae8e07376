using System.IO;
using System.Reflection;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Factory class to create the IProgrammingService.
    /// </summary>
    internal class ProgrammingServiceFactory
    {
        /// <summary>
        /// This factory method creates an IProgrammingService.
        /// </summary>
        /// <param name="programmerHandle">This is the programmer handle string.</param>
        /// <param name="blackListedAssemblies">Array of assembly names that are black
        /// blacklisted</param>
        /// <returns>A new IProgrammingService.</returns>
        public static IProgrammingService Create(string programmerHandle, string[] blackListedAssemblies = null)
        {
            string assemblyName = "Zenrovio.Hia.Audiology.CommunicationsBase.Hia.dll";
            string className = "Zenrovio.Hia.Audiology.CommunicationsBase.Hia.HIAProgrammingService";

            // ConfigPath decides which directory the service assembly is loaded from.
            string configPath = Zenrovio.Hia.Audiology.SDKAppSettings.ConfigPath;

            if (!string.IsNullOrEmpty(configPath))
            {
                assemblyName = Zenrovio.Hia.Audiology.SDKAppSettings.ConfigPath + "\\" + assemblyName;
            }

            System.Reflection.Assembly assembly = null;
            // FallbackAssembly is used only when the file is missing; otherwise LoadFrom runs and
            // throws if the file cannot be loaded.
            if (!File.Exists(assemblyName) && Zenrovio.Hia.LateBoundConfigLoader.FallbackAssembly != null)
            {
                assembly = Zenrovio.Hia.LateBoundConfigLoader.FallbackAssembly;
            }
            else
            {
                assembly = System.Reflection.Assembly.LoadFrom(assemblyName);
            }

            // The handle and the blacklist are passed as constructor arguments, so the loaded
            // class needs a matching (string, string[]) constructor; the type name is matched
            // ignoring case.
            IProgrammingService service = (IProgrammingService)assembly.CreateInstance(
                className, true, BindingFlags.CreateInstance, null,
                new object[] { programmerHandle, blackListedAssemblies }, null, null);
            return service;
        }
    }
}
