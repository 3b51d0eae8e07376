using Zenrovio.Hia.Audiology.Definition;
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// The catalog must be a list of manufacturers that have purchased IDs.
    /// </summary>
    public enum ReceiverIDCatalog
    {
        /// <summary>
        /// Default is zero and is the fallback catalog.
        /// </summary>
        Default,
        Pelvitix
    }
}
