namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    public partial class OverallSuccess
    {
        /// <summary>
        /// The validity flags by name; each value is the flag's position in the success array.
        /// </summary>
        public enum StatusCode : uint
        {
            InputStimulusFilterIsValid = VALID_STIMULUS_POS,
            InputOmniMicResponseFilterIsValid = VALID_OMNIRESPONSE_POS,
            InputDirMicResponseFilterIsValid = VALID_DIRRESPONSE_POS,
            InputCalibrationFilterIsValid = VALID_CALIBRATION_POS,
            StimulusLevelIsValid = VALID_STIMULUS_LEVEL_POS,
            OmnimicFeedbackPathIsValid = VALID_OMNIFEEDBACK_PATH_POS,
            DirMicFeedbackPathIsValid = VALID_DIRFEEDBACK_PATH_POS,
            BulkDelayEstimationIsValid = LC_BULKDELAY_POS
        }
    }
}
