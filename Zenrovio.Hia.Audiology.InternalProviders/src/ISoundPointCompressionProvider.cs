namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// The SoundPoint provider of the compression (gain) settings (SoundPoint feature).
    /// </summary>
    public interface ISoundPointCompressionProvider : ISoundPointProvider
    {
    }
}
