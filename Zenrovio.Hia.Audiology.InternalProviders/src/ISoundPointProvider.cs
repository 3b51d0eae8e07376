/*
 * Contract for the Sound Point feature. It covers setup, applying and undoing feature changes,
 * interpolating at an (x, y) point, and keeping subjective-space parameters in step with the
 * current memory's models and adjustments. It also reports support, channel limits and rule
 * enforcement on raw parameters.
 */
namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface ISoundPointProvider : IAudiologyProvider
    {
        void Initialize();

        void DoFeatureChanges();
        void UndoFeatureChanges();

        void DoInterpolation(double x, double y);

        void UpdateAudiologyModelsForSubjectiveSpaceInCurrentMemory();

        bool IsMemoryAllowedForSoundPoint(int memIndex);

        void ReflectSubjectiveSpaceParametersToAdjustmentsInCurrentMemory();

        void ApplyFirmwareExtension();

        int MaxChannels { get; }

        bool DoesProductFamilySupportSoundPoint { get; }


        bool HasAllNeededExternalServices { get; }

        T GetProvider<T>();

        string GetPresetFolder();

        double[] EnforceRules(double[] rawParameters);
    }
}
