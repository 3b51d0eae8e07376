namespace Zenrovio.Hia.Audiology.InternalProviders
{
    /// <summary>
    /// The SoundPoint provider of the tinnitus stimulus (Tinnitus SoundPoint feature).
    /// </summary>
    public interface ISoundPointTinnitusProvider : ISoundPointProvider
    {
    }
}
