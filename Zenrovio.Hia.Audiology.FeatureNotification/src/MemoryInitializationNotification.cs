/*
 * Internal carrier that names, by index, the memory being initialized.
 */
namespace Zenrovio.Hia.Audiology.FeatureNotification
{
    internal class MemoryInitializationNotification : IMemoryInitializationNotification
    {
        public int MemoryIndex { get; set; }
    }
}
