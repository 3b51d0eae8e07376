/*
 * Describes one remote programming request as stored in the cloud, with patient and audiologist
 * IDs, messages, memory changes and ratings, and with JSON names mapped to the stored keys.
 * Timestamps are kept as Unix seconds and exposed as local DateTime values that are not
 * serialized. The memory dictionaries are also offered in a display order: indexes below 6 by
 * number, the rest by name. Equality and hashing use RequestID alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Zenrovio.Hia.Cloud.Data.Firebase
{
    [Serializable]
    public class FirebaseRemoteProgrammingRequest : ICloudRemoteProgrammingRequest, IEquatable<ICloudRemoteProgrammingRequest>, ICloudFittableItem
    {
        // ### Public Properties ###

        public RemoteProgrammingRequestStatus Status { get; set; }
        /// <summary>
        /// Each JsonProperty name is the stored key, so renaming the C# property keeps the key,
        /// while changing the attribute changes which stored field is read and written.
        /// </summary>
        [JsonProperty("PatientId")]
        public string PatientID { get; set; }
        [JsonProperty("AudId")]
        public string AudiologistID { get; set; }
        [JsonProperty("DateSubmitted")]
        public long DateSubmittedUnixTimestamp { get; set; }
        [JsonProperty("DateReplied")]
        public long DateRepliedUnixTimestamp { get; set; }
        /// <summary>
        /// Computed from DateRepliedUnixTimestamp and ignored by JSON: a stamp of 3600 gives one
        /// hour after the Unix epoch in UTC, which is then converted to the local time zone, and a
        /// stamp of 0 gives the epoch itself.
        /// </summary>
        [JsonIgnore]
        public DateTime DateReplied
        {
            get
            {
                DateTime returnValue = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                returnValue = returnValue.AddSeconds(DateRepliedUnixTimestamp);
                returnValue = returnValue.ToLocalTime();
                return returnValue;
            }
        }
        /// <summary>
        /// Same conversion as DateReplied, from DateSubmittedUnixTimestamp.
        /// </summary>
        [JsonIgnore]
        public DateTime DateSubmitted
        {
            get
            {
                DateTime returnValue = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                returnValue = returnValue.AddSeconds(DateSubmittedUnixTimestamp);
                returnValue = returnValue.ToLocalTime();
                return returnValue;
            }
        }
        public string EarSide { get; set; }
        public string AudMessage { get; set; }
        public string Message { get; set; }
        [JsonProperty("Request")]
        public string RequestDetails { get; set; }
        public string RequestTitle { get; set; }
        public string Severity { get; set; }
        [JsonProperty("UniqueId")]
        public string RequestID { get; set; }
        public Dictionary<string, string> WhenOccurs { get; set; }
        public bool Viewed { get; set; }
        public Dictionary<string, SelfCheckStatus> SelfCheckResults { get; set; }
        public Dictionary<string, MemoryRequestedDetails> MemoriesRequested { get; set; }
        /// <summary>
        /// Entries with Index below 6 come first, ordered by Index, and the rest follow ordered by
        /// Name; for example, indexes 3 and 0 plus 9 named A and 7 named B yield 0, 3, A, B. The
        /// query runs anew on each enumeration and throws if MemoriesRequested or any of its values
        /// is null.
        /// </summary>
        public IEnumerable<KeyValuePair<string, MemoryRequestedDetails>> MemoriesRequestedSorted
        {
            get
            {
                var alphanumericallyFiltered = MemoriesRequested
                    .Where(x => x.Value.Index < 6)
                    .OrderBy(x => x.Value.Index);
                var remainingFiltered = MemoriesRequested
                    .Where(x => x.Value.Index >= 6)
                    .OrderBy(x => x.Value.Name);
                return alphanumericallyFiltered
                    .Concat(remainingFiltered);
            }
        }
        public Dictionary<string, MemoryUpdatedDetails> MemoriesUpdated { get; set; }
        /// <summary>
        /// Same two-part order as MemoriesRequestedSorted, applied to MemoriesUpdated.
        /// </summary>
        public IEnumerable<KeyValuePair<string, MemoryUpdatedDetails>> MemoriesUpdatedSorted
        {
            get
            {
                var alphanumericallyFiltered = MemoriesUpdated
                    .Where(x => x.Value.Index < 6)
                    .OrderBy(x => x.Value.Index);
                var remainingFiltered = MemoriesUpdated
                    .Where(x => x.Value.Index >= 6)
                    .OrderBy(x => x.Value.Name);
                return alphanumericallyFiltered
                    .Concat(remainingFiltered);
            }
        }
        public string AidOne { get; set; }
        public string AidTwo { get; set; }
        public string Manufacturer { get; set; }
        public Dictionary<string, OSInfoDetails> OSInfo { get; set; }
        public RemoteProgrammingRequestGlobalUpdateStatus GlobalParametersUpdatedStatus { get; set; }

        /// <summary>
        /// The current and prior ratings are stored under Rating and RatingSecondary and under the
        /// same names prefixed with Prior.
        /// </summary>
        [JsonProperty("Rating")]
        public PatientSatisfactionRating PatientSatisfactionRating { get; set; }
        [JsonProperty("RatingSecondary")]
        public PatientSatisfactionRatingSecondary PatientSatisfactionRatingSecondary { get; set; }
        [JsonProperty("PriorRating")]
        public PatientSatisfactionRating PriorPatientSatisfactionRating { get; set; }
        [JsonProperty("PriorRatingSecondary")]
        public PatientSatisfactionRatingSecondary PriorPatientSatisfactionRatingSecondary { get; set; }
        public bool IsFollowup { get; set; }
        [JsonProperty("FitInOffice")]
        public bool WasFitInOffice { get; set; }

        // ### Public Methods ###

        public FirebaseRemoteProgrammingRequest()
        {
            // New requests start Pending and unviewed, with empty dictionaries, so the sorted
            // views and the flattened memory list can be enumerated without null checks.
            Status = RemoteProgrammingRequestStatus.Pending;
            SelfCheckResults = new Dictionary<string, SelfCheckStatus>();
            MemoriesRequested = new Dictionary<string, MemoryRequestedDetails>();
            MemoriesUpdated = new Dictionary<string, MemoryUpdatedDetails>();
            OSInfo = new Dictionary<string, OSInfoDetails>();
            Viewed = false;
            WhenOccurs = new Dictionary<string, string>();
        }

        /// <summary>
        /// Hashes RequestID alone, to match Equals; every request without an ID hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (RequestID == null)
                return 0;
            else
                return RequestID.GetHashCode();
        }

        public bool Equals(ICloudRemoteProgrammingRequest other)
        {
            if (other == null)
                return false;

            // Two requests are equal when their RequestIDs match by ordinal string comparison,
            // whatever their other fields; two null IDs also count as equal.
            if (RequestID == other.RequestID)
                return true;
            else
                return false;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            // Any ICloudRemoteProgrammingRequest implementation can equal this one, not only this
            // class.
            ICloudRemoteProgrammingRequest objAsIRemoteProgrammingRequest = obj as ICloudRemoteProgrammingRequest;
            if (objAsIRemoteProgrammingRequest == null)
                return false;
            else
                return Equals(objAsIRemoteProgrammingRequest);
        }

        /// <summary>
        /// Flattens MemoriesUpdatedSorted into name and status pairs and drops the dictionary keys;
        /// the list keeps that order and repeats a name if two entries share it.
        /// </summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, RemoteProgrammingRequestMemoryUpdateStatus>> GetMemoriesUpdatedWithoutIdentifiers()
        {
            List<KeyValuePair<string, RemoteProgrammingRequestMemoryUpdateStatus>> memoryStatusUpdates = new List<KeyValuePair<string, RemoteProgrammingRequestMemoryUpdateStatus>>();
            foreach(var thisKeyAndValue in this.MemoriesUpdatedSorted)
            {
                memoryStatusUpdates.Add(new KeyValuePair<string, RemoteProgrammingRequestMemoryUpdateStatus>(thisKeyAndValue.Value.Name, thisKeyAndValue.Value.Status));
            }
            return memoryStatusUpdates;
        }

    }
}
