/*
 * Describes one real-time change message. Type, payload, session and patient are fixed at
 * construction, and SequenceNumber starts at 0 and can be set later.
 */
using System;

namespace Zenrovio.Hia.Cloud.Data
{
    [Serializable]
    public class SynchronousRemoteProgrammingChange : ISynchronousRemoteProgrammingChange
    {
        public SynchronousRemoteProgrammingChange(string type, string payload, string sessionId, string patientId)
        {
            this.Type = type;
            this.Payload = payload;
            this.SessionId = sessionId;
            this.PatientId = patientId;
        }

        /// <summary>
        /// For messages with no content, this overload sets Payload to an empty string rather than
        /// leaving it null.
        /// </summary>
        public SynchronousRemoteProgrammingChange(string type, string sessionId, string patientId)
        {
            this.Type = type;
            this.Payload = string.Empty;
            this.SessionId = sessionId;
            this.PatientId = patientId;
        }

        public string SessionId { get; }
        public string PatientId { get; }
        public string Type { get; }
        public string Payload { get; }
        /// <summary>
        /// The only setter, so a sequence number can be assigned after creation without rebuilding
        /// the message.
        /// </summary>
        public int SequenceNumber { get; set; }
    }
}
