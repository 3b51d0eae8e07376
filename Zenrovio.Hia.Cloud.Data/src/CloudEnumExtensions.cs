/*
 * Adds extension methods that sort RemoteProgrammingRequestStatus values into UI-relevant groups,
 * and that map TeleHearFeature values to query-string arguments.
 */
namespace Zenrovio.Hia.Cloud.Data
{
    public static class CloudEnumExtensions
    {
        /// <summary>
        /// True for exactly three statuses; PatientReturnedToOffice also counts as savable, so it
        /// passes both this check and CanBeSaved.
        /// </summary>
        public static bool IsServiced(this RemoteProgrammingRequestStatus status)
        {
            return status == RemoteProgrammingRequestStatus.PatientReturnedToOffice ||
                status == RemoteProgrammingRequestStatus.HearingAidModified ||
                status == RemoteProgrammingRequestStatus.HearingAidReplaced;
        }

        public static bool CanBeSaved(this RemoteProgrammingRequestStatus status)
        {
            return status == RemoteProgrammingRequestStatus.UpdatedPendingPatient ||
                status == RemoteProgrammingRequestStatus.PatientReturnedToOffice;
        }

        /// <summary>
        /// Only New needs action; every other status, serviced or not, returns false.
        /// </summary>
        public static bool NeedsAction(this RemoteProgrammingRequestStatus status)
        {
            return status == RemoteProgrammingRequestStatus.New;
        }

        public static string ToApiArgument(this TeleHearFeature feature)
        {
            // Any feature without a case here maps to an empty string.
            switch (feature)
            {
                case TeleHearFeature.OfficeSystemAssociationLink:
                    return "osAssociationLink";
                default:
                    return string.Empty;
            }
        }
    }
}
