namespace Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces
{
    /// <summary>
    /// The ear-to-ear (E2E) tinnitus feature of one instrument, fetched with GetFeature.
    /// </summary>
    public interface ITinnitusE2EFeature : IFeature
    {
        /// <summary>
        /// The controller of the E2E tinnitus level control (the same instance on every call).
        /// </summary>
        ITinnitusE2EController GetE2EController();
    }
}
