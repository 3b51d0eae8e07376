using System;
using System.Reflection;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Remote
{
    public static class RemoteFirmwareProtocolFactory
    {
        private static readonly Type _protocolAdapterType = typeof(RemoteableFirmwareProtocolAdapter<>);

        /// <summary>
        /// The class name must resolve in the loaded assembly. GetType returns null otherwise, and
        /// MakeGenericType then throws. The adapter must have a public parameterless constructor.
        /// </summary>
        public static IFirmwareProtocol Create(string protocolAssemblyPath, string protocolClassName)
        {
            // Load the assembly
            Assembly protocolAssembly = Assembly.LoadFrom(protocolAssemblyPath);

            // Create a generic adapter with the protocol type then instantiate it
            Type protocolAdapterType = _protocolAdapterType.MakeGenericType(protocolAssembly.GetType(protocolClassName));

            // Create an instance of it and cast it to the correct type
            return (IFirmwareProtocol)Activator.CreateInstance(protocolAdapterType);
        }
    }
}
