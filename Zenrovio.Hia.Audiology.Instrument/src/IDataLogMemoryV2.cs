/*
 * Extends the version-one memory record with FSMNR gain reductions and activity percentages,
 * feedback histograms, and average volume control position per sound class.
 */
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDataLogMemoryV2 : IDataLogMemoryV1, IDataLogMemory
    {
        double[] FSMNRNoiseInSpeechInNoiseGainReduction { get; }
        double[] FSMNRSpeechInSpeechInNoiseGainReduction { get; }
        double FSMNRMachineActivePercentage { get; }
        double NonFSMNRMachineActivePercentage { get; }
        double[] FeedbackDetectionHistogram { get; }
        double[] FeedbackFalseAlarmHistogram { get; }
        EnvironmentTypeDoubleCollection AverageVCPositionPerSoundClass { get; }
        /// <summary>
        /// Tells, per environment, whether its AverageVCPositionPerSoundClass entry is valid.
        /// </summary>
        bool IsEnvironmentVCValid(EnvironmentType envType);
    }
}
