namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces
{
    /// <summary>
    /// A gain target (preset) placed in the SoundPoint space, as shown to the user.
    /// </summary>
    public interface ISoundPointGainTargetView
    {
        /// <summary>
        /// The title of the gain target, e.g. "Default".
        /// </summary>
        string Title { get; }
    }
}
