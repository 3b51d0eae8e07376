using Microsoft.Win32;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// A RegistryValue entry of an install item: value Name of kind ValueKind under Root\Key.
    /// </summary>
    public class RegistryValue
    {
        public string Root { get; set; }
        public string Key { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public RegistryValueKind ValueKind { get; set; }
    }
}
