namespace Zenrovio.Hia.Audiology.Feature
{
    /// <summary>
    /// A feature an instrument can offer (tinnitus, SoundPoint, auto acclimatization...). Features are
    /// handed out by an <see cref="IFeatureGateway"/>.
    /// </summary>
    public interface IFeature
    {
    }
}
