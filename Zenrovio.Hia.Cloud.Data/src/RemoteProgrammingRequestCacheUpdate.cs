/*
 * Carries one sync result: the changed requests, a map from each string key to a string array, and
 * the timestamp to resume the next sync from.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class RemoteProgrammingRequestCacheUpdate
    {
        /// <summary>
        /// The collections are stored as given; parameter order differs from the order in which
        /// they are assigned, which is harmless but easy to misread.
        /// </summary>
        public RemoteProgrammingRequestCacheUpdate(IEnumerable<ICloudRemoteProgrammingRequest> updatedRequests, Dictionary<string, string[]> allAudsWithPatients, double lastSyncedTimestamp)
        {
            this.UpdatedRequests = updatedRequests;
            this.LastSyncedTimestamp = lastSyncedTimestamp;
            this.AllAudiologistsWithPatients = allAudsWithPatients;
        }

        public IEnumerable<ICloudRemoteProgrammingRequest> UpdatedRequests { get; }
        public Dictionary<string, string[]> AllAudiologistsWithPatients { get; }
        public double LastSyncedTimestamp { get; }
    }
}
