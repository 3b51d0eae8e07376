/*
 * Defines a remote programming request. It inherits ICloudFittableItem, so implementers also
 * supply PatientID, both aid IDs and OSInfo, and IEquatable, so they must define request equality.
 * Status feeds the grouping checks in CloudEnumExtensions. Memory requests and updates are
 * string-keyed dictionaries, each with a get-only sequence companion.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    public interface ICloudRemoteProgrammingRequest : IEquatable<ICloudRemoteProgrammingRequest>, ICloudFittableItem
    {
        RemoteProgrammingRequestStatus Status { get; set; }
        string AudiologistID { get; set; }
        /// <summary>
        /// Raw timestamp setters, next to get-only DateTime counterparts whose conversion is left
        /// to the implementation.
        /// </summary>
        long DateSubmittedUnixTimestamp { get; set; }
        long DateRepliedUnixTimestamp { get; set; }
        DateTime DateReplied { get; }
        DateTime DateSubmitted { get; }
        string EarSide { get; set; }
        string AudMessage { get; set; }
        string Message { get; set; }
        string RequestDetails { get; set; }
        string RequestTitle { get; set; }
        string Severity { get; set; }
        string RequestID { get; set; }
        Dictionary<string, string> WhenOccurs { get; set; }
        string Manufacturer { get; set; }
        PatientSatisfactionRating PatientSatisfactionRating { get; set; }
        PatientSatisfactionRatingSecondary PatientSatisfactionRatingSecondary { get; set; }
        /// <summary>
        /// Prior ratings sit beside the current ones, so both values can be kept on a single
        /// request.
        /// </summary>
        PatientSatisfactionRating PriorPatientSatisfactionRating { get; set; }
        PatientSatisfactionRatingSecondary PriorPatientSatisfactionRatingSecondary { get; set; }
        bool IsFollowup { get; set; }
        bool WasFitInOffice { get; set; }
        Dictionary<string, SelfCheckStatus> SelfCheckResults { get; set; }
        RemoteProgrammingRequestGlobalUpdateStatus GlobalParametersUpdatedStatus { get; set; }
        Dictionary<string, MemoryRequestedDetails> MemoriesRequested { get; set; }
        /// <summary>
        /// A get-only companion to MemoriesRequested; the order of the sequence is set by the
        /// implementation.
        /// </summary>
        IEnumerable<KeyValuePair<string, MemoryRequestedDetails>> MemoriesRequestedSorted { get; }
        Dictionary<string, MemoryUpdatedDetails> MemoriesUpdated { get; set; }
        IEnumerable<KeyValuePair<string, MemoryUpdatedDetails>> MemoriesUpdatedSorted { get; }
        List<KeyValuePair<string, RemoteProgrammingRequestMemoryUpdateStatus>> GetMemoriesUpdatedWithoutIdentifiers();
    }
}
