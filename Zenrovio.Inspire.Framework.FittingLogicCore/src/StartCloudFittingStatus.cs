/*
 * Outcome codes for starting a cloud fitting, with Success as zero.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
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
        /// <summary>
        /// Implicitly 8; the explicit values from 9 continue without a gap, so a member inserted
        /// above here would share 9 with CloudSessionCreationFailure.
        /// </summary>
        IncompatibleModuleRunning,
        // Named by the framework MVC (Zenrovio.Inspire.Framework.MVC).
        CloudSessionCreationFailure = 9,
        InstrumentDeserializationError = 10,
        PatientProfileConverstionError = 11,
        NoCloudAids = 12,
        IncorrectReferenceInformationForCloudDevice = 13,
        CatalogIncompatibility = 14,
        AlreadyInFitting = 15,
        InspireLicenseStatusIneligible = 16
    }
}
