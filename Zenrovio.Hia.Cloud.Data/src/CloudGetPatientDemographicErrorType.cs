/*
 * Reasons a patient demographic lookup can fail, stored per key in the results' error map.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public enum CloudGetPatientDemographicErrorType
    {
        MissingData,
        InternalError,
        NoAccess,
    }
}
