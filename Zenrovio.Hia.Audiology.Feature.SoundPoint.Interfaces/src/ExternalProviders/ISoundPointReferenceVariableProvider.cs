namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders
{
    /// <summary>
    /// Supplied from outside the instrument (the SoundPoint view): the reference response curves the SoundPoint
    /// feature is fitted against. The SoundPoint providers need it present before a session starts.
    /// </summary>
    public interface ISoundPointReferenceVariableProvider : IExternalFeatureProvider
    {
    }
}
