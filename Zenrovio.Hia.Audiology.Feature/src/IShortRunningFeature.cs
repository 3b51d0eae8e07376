namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// A feature that is built only when asked for (triggerable). A discovery exported as
    /// <c>IFeatureDiscovery&lt;IShortRunningFeature&gt;</c> is its own lifetime, so this lifetime is also that discovery.
    /// </summary>
    public interface IShortRunningFeature : IFeatureLifetime, IFeatureDiscovery<IShortRunningFeature>
    {
    }
}
