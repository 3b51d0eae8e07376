namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Success comes first as zero; every other value is a reason the cloud fitting did not start.
    /// </summary>
    public enum StartCloudFittingStatus
    {
        Success,
        UnexpectedError,
        MissingInformation,
        DataInconsistencies,
        PatientSelectionFailed,
        BrandIncompatibleInstrumentFound,
        VersionIncompatibleInstrumentFound,
        PatientIsLocked,
        IncompatibleModuleRunning
    }
}
