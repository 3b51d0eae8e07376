namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// A feature that is created once the instrument's features are composed and lives as long as the
    /// instrument. A discovery exported as <c>IFeatureDiscovery&lt;ILongRunningFeature&gt;</c> is its own
    /// lifetime, so this lifetime is also that discovery.
    /// </summary>
    public interface ILongRunningFeature : IFeatureLifetime, IFeatureDiscovery<ILongRunningFeature>
    {
        /// <summary>
        /// Creates and initializes the feature for the life of the instrument.
        /// </summary>
        void CreateForLongRunning();
    }
}
