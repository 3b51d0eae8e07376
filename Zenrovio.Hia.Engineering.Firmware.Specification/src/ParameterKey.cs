using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    ///  Encapsulates the keys used by the Dictionaries returned from AlgoSpecScope.GetParameters(MemoryTypeID) to identify ParameterSpec
    /// objects
    /// </summary>
    public struct ParameterKey
    {
        /// <summary>
        /// Without Equals or GetHashCode overrides, dictionary lookups compare all three fields by
        /// value.
        /// </summary>
        public MemoryTypeID MemoryType;
        public ParamIdentifier ParamId;
        public uint Channel; // Will be zero (0) if not a per-channel parameter
    }
}
