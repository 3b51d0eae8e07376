using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces
{
    /// <summary>
    /// Keeps the parameters whose values SoundPoint tracks in the session.
    /// </summary>
    public interface ISoundPointParameterTracker
    {
        ObservableCollection<ISoundPointParameterView> TrackedParameters { get; }
    }
}
