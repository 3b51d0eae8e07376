namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.ExternalProviders
{
    /// <summary>
    /// Supplied from outside the instrument (the SoundPoint view) while a SoundPoint session runs: the memory being
    /// fitted and the size of the map the gain targets are placed on.
    /// </summary>
    public interface ISoundPointCurrentFittingVariableProvider : IExternalFeatureProvider
    {
        int CurrentMemoryIndex { get; }

        double CanvasWidth { get; }

        double CanvasHeight { get; }
    }
}
