using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces
{
    /// <summary>
    /// Supplies the gain targets placed in the SoundPoint space.
    /// </summary>
    public interface ISoundPointGainTargetProvider
    {
        ObservableCollection<ISoundPointGainTargetView> GainTargets { get; }
    }
}
