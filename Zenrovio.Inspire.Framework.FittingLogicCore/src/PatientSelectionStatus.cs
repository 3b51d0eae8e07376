namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public enum PatientSelectionStatus
    {
        /// <summary>
        /// Success must stay first so it is zero, because success checks depend on it.
        /// </summary>
        Success, // Must be first so we know when we succeed
        PatientSelectionFailed,
        PatientIsLocked,
        OSInfoMissing,
        CloudNotSupported,
        IncompatibleOfficeSystem,
        IncompatibleModuleRunning,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        PatientProfileConversionError = 7,
        IncorrectReferencesForCloudDevice = 8
    }
}
