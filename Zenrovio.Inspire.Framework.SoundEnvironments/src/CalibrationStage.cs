/*
 * Calibration stages. Several names share the same numeric value, so a stored number cannot tell
 * those names apart.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public enum CalibrationStage
    {
        Undefined = -1,
        PauseCalibration = 0,
        ResumeCalibration = 1,
        /// <summary>
        /// Implicit numbering continues from 1, so NotStarted through ReadyToSave get 2 to 5 and
        /// share values with Avoidance through Complete.
        /// </summary>
        NotStarted,
        SeventyDBCalibration,
        ChannelCalibration,
        ReadyToSave,
        // Names that Zenrovio.Inspire.Main uses.
        Avoidance = 2,
        CalibratingChannels = 3,
        CalibratingVolume = 4,
        Complete = 5,
        ComplianceAndHeadroom = 6,
        Paused = 7,
        Start = 8,
        Unpaused = 9,
    }
}
