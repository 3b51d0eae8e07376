/*
 * Holds two small data types for real-time capture. RealTimeCaptureConditions records, at
 * construction, whether the uncorrected or the calibration ISTS sound is playing and whether the
 * speech mapping wizard is active. It exposes these flags read-only, along with a combined
 * any-sound flag. DummyRealTimeData implements IRealTimeData_v3 with plain settable
 * auto-properties and no logic.
 */
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime {

    public class RealTimeCaptureConditions {

        private bool _isISTSCalibrationSoundPlaying;
        private bool _isISTSUncorrectedSoundPlaying;
        private bool _inSpeechMappingWizard;

        /// <summary>
        /// The argument order is uncorrected, calibration, wizard, which differs from the field
        /// declaration order; swapping positional booleans silently swaps their meanings.
        /// </summary>
        public RealTimeCaptureConditions( bool isISTSUncorrectedSoundPlaying, bool isISTSCalibrationSoundPlaying, bool inSpeechMappingWizard ) {

            _isISTSUncorrectedSoundPlaying = isISTSUncorrectedSoundPlaying;
            _isISTSCalibrationSoundPlaying = isISTSCalibrationSoundPlaying;
            _inSpeechMappingWizard = inSpeechMappingWizard;
        }

        public bool InSpeechMappingWizard {
            get {
                return _inSpeechMappingWizard;
            }
        }

        public bool IsISTSUncorrectedSoundPlaying {
            get {
                return _isISTSUncorrectedSoundPlaying;
            }
        }
        public bool IsISTSCalibrationSoundPlaying {
            get {
                return _isISTSCalibrationSoundPlaying;
            }
        }

        public bool IsAnyISTSSoundPlaying {
            get {
                // True when either ISTS sound is playing; the wizard flag plays no part.
                return this.IsISTSUncorrectedSoundPlaying || this.IsISTSCalibrationSoundPlaying;
            }
        }

    }

    /*********************************************************************************
* Dummy class to make it easier to code for accessing data members from IRealTimeData
**********************************************************************************/

    public class DummyRealTimeData : IRealTimeData_v3 {
        /// <summary>
        /// Array properties start as null and numeric ones as zero until set, and nothing checks
        /// array lengths.
        /// </summary>
        public bool IsNoiseOnlyDetected { get; set; }
        public bool IsSpeechDetected { get; set; }
        public bool IsSpeechInNoiseDetected { get; set; }
        public double[] EstimatedInputLevel { get; set; }
        public double[] AdaptationGainPerChannel { get; set; }
        public double[] BandLevels { get; set; }
        public double DirectionalityWeighting { get; set; }
        public double[] ExpansionGainPerChannel { get; set; }
        public double[] GainPerChannel { get; set; }
        public double InputLevelInDbSpl { get; set; }
        public bool[] IsExpansionActive { get; set; }
        public bool IsMachineNoiseDetected { get; set; }
        public bool IsOtherNoiseDetected { get; set; }
        public bool IsOwnSpeechDetected { get; set; }
        public bool IsWindNoiseDetected { get; set; }
        public bool IsQuietDetected { get; set; }
        public bool[] FBC_DetectorStatus { get; set; }
        public bool[] FBC_FalseAlarmDetectorStatus { get; set; }
        public double[] FBC_WhoopManagementGainAttenuation { get; set; }
        public double[] SignalToNoiseRatio { get; set; }
        public double[] VoiceActivityDetectorResuts { get; set; }
    }


}
