namespace Inspire.InstallProcess
{
    /// <summary>
    /// A RegistryKey entry of an install item: the key path Key under the hive named by Root.
    /// </summary>
    public class RegistryKey
    {
        public string Root { get; set; }
        public string Key { get; set; }
    }
}
