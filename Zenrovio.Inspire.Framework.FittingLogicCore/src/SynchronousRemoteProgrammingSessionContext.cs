/*
 * Holds the state of one synchronous remote programming session: fixed session and patient IDs,
 * changeset counters, the active memory, mute and connection flags, voice indicator checksums and
 * OS info. It also owns the action queue, which reads and updates these fields when actions are
 * added and committed.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore.Cloud;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class SynchronousRemoteProgrammingSessionContext : ICloudFittableItem
    {
        public SynchronousRemoteProgrammingSessionContext(string sessionId, string patientId, Dictionary<string, OSInfoDetails> osInfo)
        {
            SessionID = sessionId;
            PatientID = patientId;
            OSInfo = osInfo;
            // -1 means no changeset has been processed yet. The queue numbers its first change
            // LastChangesetProcessedByInspire + 1, so the first change sent gets sequence number
            // 0.
            LastChangesetProcessedByMobile = -1;
            LastChangesetProcessedByInspire = -1;
            // The session starts on memory 0 with both sides unmuted. The queue's change-memory
            // and mute actions skip any request that matches these values.
            CurrentActiveMemory = 0;
            LeftSideMuteStatus = false;
            RightSideMuteStatus = false;
            LeftAidConnected = false;
            RightAidConnected = false;
            
            // Created last and given this instance, so the queue shares the counters and status
            // fields set above; its constructor only stores the reference.
            ActionQueue = new SynchronousRemoteProgrammingActionQueue(this);
        }

        // Identifiers
        public string SessionID { get; }
        public string PatientID { get; }
        public int LastChangesetProcessedByMobile { get; set; }
        public int LastChangesetProcessedByInspire { get; set; }

        public string AidOne { get; set; }
        public string AidTwo { get; set; }

        /// <summary>
        /// Nullable, so a checksum that has not been received can be told apart from a zero value.
        /// </summary>
        public int? LeftAidIndicatorChecksum { get; set; }
        public int? RightAidIndicatorChecksum { get; set; }
        public bool VoiceIndicatorChecksumsReceived { get; set; }

        public int CurrentActiveMemory { get; set; }
        public bool LeftSideMuteStatus { get; set; }
        public bool RightSideMuteStatus { get; set; }

        public Dictionary<string, OSInfoDetails> OSInfo { get; set; }

        public bool LeftAidConnected { get; set; }
        public bool RightAidConnected { get; set; }

        public SynchronousRemoteProgrammingActionQueue ActionQueue { get; }
    }
}
