/*
 * Describes one memory's share of a version-one data log as read-only statistics. These cover its
 * memory type, the volume control position with a validity flag, and the average input level. They
 * also cover input-level, environment and microphone-mode percentages, and per-channel gain
 * reduction arrays for several noise conditions.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDataLogMemoryV1 : IDataLogMemory
    {

        MemoryType MemoryType { get; } 
        int VolumeControlPosition { get; }
        bool IsVolumeControlPositionValid{ get ; }
        double AverageInputLevel { get; }
        DisplayInputLevelDoubleCollection InputLevelPercentage { get; }
        FirmwareInputLevelDoubleCollection FirmwareInputLevelPercentage { get; }
        double OmniDirectionalPercentage { get; }
        double DirectionalPercentage { get; }
        double NoiseManagementPercentage { get; }
        double[] NoiseManagementGainReductionPerChannel { get; }
        double[] NoiseOnlyGainReductionPerChannel { get; }
        double[] WindNoiseGainReductionPerChannel { get; }
        double[] MachineNoiseGainReductionPerChannel { get; }
        double[] QuietGainReductionPerChannel { get; }
        double ExpansionPercentage { get; }
        EnvironmentTypeDoubleCollection EnvironmentPercentage { get ; }
        /// <summary>
        /// These two flags are the only writable members here. They record whether an increase or
        /// decrease gain recommendation has been applied to this memory.
        /// </summary>
        bool IncreaseGainRecommendationHasBeenApplied { get; set; }
        bool DecreaseGainRecommendationHasBeenApplied { get; set; }
        MemoryEnvironment MemoryEnvironmentWhenDataLogWasRead { get; }
    }
}
