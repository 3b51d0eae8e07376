namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders
{
    /// <summary>
    /// Supplied from outside the instrument (the SoundPoint view): the target settings of the fitting. The SoundPoint
    /// providers need it present before a session starts.
    /// </summary>
    public interface ISoundPointTargetVariableProvider : IExternalFeatureProvider
    {
    }
}
