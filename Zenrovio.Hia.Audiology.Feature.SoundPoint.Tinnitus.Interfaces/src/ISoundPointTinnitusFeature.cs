using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Tinnitus.Interfaces
{
    /// <summary>
    /// The SoundPoint feature applied to the tinnitus stimulus; used wherever an <see cref="ISoundPointFeature"/> is.
    /// </summary>
    public interface ISoundPointTinnitusFeature : ISoundPointFeature
    {
    }
}
