using System.Collections.ObjectModel;

namespace Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces
{
    /// <summary>
    /// The SoundPoint feature of one instrument: the user moves a point in a two-dimensional space and the
    /// settings are interpolated between the gain targets placed in it.
    /// </summary>
    public interface ISoundPointFeature : IFeature
    {
        void InitializeInterpolator();

        /// <summary>
        /// Readies the instrument for a SoundPoint session; <see cref="UndoSoundPointFeatureChanges"/> backs it out.
        /// </summary>
        void DoSoundPointFeatureChanges();

        void UndoSoundPointFeatureChanges();

        /// <summary>
        /// Interpolates the settings at the map position (each axis between 0 and 1).
        /// </summary>
        void DoInterpolation(double xMapPosition, double yMapPosition);

        bool IsMemoryAllowedForSoundPoint(int memIndex);

        void UpdateAudiologyModelsForSubjectiveSpace();

        void ReflectSubjectiveSpaceParametersToAdjustments();

        ObservableCollection<ISoundPointParameterView> TrackedParameters { get; }

        ObservableCollection<ISoundPointGainTargetView> GainTargets { get; }
    }
}
