using System.IO;
using System.Reflection;
using Zenrovio.Hia.Audiology.Communications.Services;

namespace Zenrovio.Hia.Audiology.Communications.Services
{
    /// <summary>
    /// A static factory to get the Services Instance
    /// </summary>
    public class ManufacturerUpdateServiceFactory
    {
        /// <summary>
        /// The Object we are trying to create
        /// </summary>
        static IManufacturerUpdateService _mfrUpdateService = null;
        /// <summary>
        /// Create the manufacturer update service using an external assembly
        /// </summary>
        /// <returns>The newly created manufacturer update service</returns>
        public static IManufacturerUpdateService GetManufacturerUpdateService()
        {
            if(_mfrUpdateService != null)
                return _mfrUpdateService;
            // Some properties that we are interrogating for
            string modelDLL = "Zenrovio.Hia.Audiology.CommunicationsBase.Hia.dll";
            // The type name is looked up with ignoreCase set to true. If the type is absent,
            // CreateInstance returns null, and the cast passes that null through to the caller.
            string serviceName = "Zenrovio.Hia.Audiology.CommunicationsBase.Hia.ManufacturerUpdateService";
            // Make sure that our our config directory is set
            string appConfigPath = SDKAppSettings.ConfigPath;
            // When ConfigPath is set, the assembly is taken from that directory. A relative path
            // is resolved by Assembly.LoadFrom against the current directory. The fallback
            // assembly is used only when the file is missing and a fallback exists.
            if (!string.IsNullOrEmpty(appConfigPath))
                modelDLL = SDKAppSettings.ConfigPath + "\\" + modelDLL;

            // Load our .dll
            var assembly = File.Exists(modelDLL) || Zenrovio.Hia.LateBoundConfigLoader.FallbackAssembly == null
                               ? Assembly.LoadFrom(modelDLL)
                               : Zenrovio.Hia.LateBoundConfigLoader.FallbackAssembly;

            // Create an instance of our object
            IManufacturerUpdateService resourceManager =
                (IManufacturerUpdateService)assembly.CreateInstance(serviceName, true, BindingFlags.CreateInstance, null,
                                                                      null, null, null);

            // Return this new instance
            return resourceManager;
        }
    }
}
