namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// Marks a feature support token (see Unity.txt) that a SoundPoint provider is created for: the SoundPoint and
    /// the Tinnitus SoundPoint features.
    /// </summary>
    public interface ISoundPointToken
    {
    }
}
