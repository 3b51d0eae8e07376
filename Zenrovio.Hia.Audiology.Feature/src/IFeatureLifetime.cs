namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// How long a discovered feature lives: <see cref="ILongRunningFeature"/> or <see cref="IShortRunningFeature"/>.
    /// </summary>
    public interface IFeatureLifetime
    {
    }
}
