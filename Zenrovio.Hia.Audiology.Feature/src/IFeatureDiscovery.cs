namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// Tells whether a feature is supported and usable on the current instrument, and which lifetime it has.
    /// </summary>
    /// <typeparam name="TLifetime">The lifetime kind of the discovered feature.</typeparam>
    public interface IFeatureDiscovery<out TLifetime> where TLifetime : IFeatureLifetime
    {
        /// <summary>
        /// Whether the instrument supports the feature at all.
        /// </summary>
        bool IsFeatureSupported { get; }

        /// <summary>
        /// Whether the feature can be used now (supported and everything it needs is present).
        /// </summary>
        bool IsFeatureUsable { get; }

        /// <summary>
        /// The lifetime of the discovered feature.
        /// </summary>
        TLifetime Lifetime { get; }
    }
}
