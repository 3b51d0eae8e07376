/*
 * Converts ICE candidates between the native IceCandidate type and the JSON object exchanged over
 * signaling.
 */
using System;
using System.Text.Json.Serialization;
using TelririaProgrammerCoreNative;

namespace Telriria.Programmer.Core.Signaling.Model
{
    internal class Candidate
    {

        /// <summary>
        /// Marked for the JSON deserializer, which creates an empty object and then fills the
        /// properties through their setters.
        /// </summary>
        [JsonConstructor]
        public Candidate()
        {

        }

        public Candidate(IceCandidate candidate)
        {
            id = candidate.id;
            label = candidate.label;
            this.candidate = candidate.candidate;
            // Tags the outgoing JSON object with type "candidate".
            type = "candidate";
        }

        public String type { get; set; }
        public int label { get; set; }
        public String id { get; set; }
        public String candidate { get; set; }

        public override string ToString()
        {
            return String.Format("[type {0}, id {1}, label {2}, candidate {3}]", type, id, label, candidate);
        }

        /// <summary>
        /// Copies candidate, id and label back; type is not carried over.
        /// </summary>
        internal IceCandidate ToWebRTCCandidate()
        {
            var iceCandidate = new IceCandidate();
            iceCandidate.candidate = candidate;
            iceCandidate.id = id;
            iceCandidate.label = label;
            return iceCandidate;
        }
    }
}
