/*
 * Holds per-session signaling state: the ICE servers received so far, queued candidates, the call
 * state, the peers in the room and the remote answer. Reset empties all of it and creates any list
 * that is still null, so the object can be reused for a new session.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using static Telriria.Programmer.Core.Signaling.Model.AuthResponse;
using Telriria.Programmer.Core.Signaling.Model;

namespace Telriria.Programmer.Core.WebRTC
{
    internal class SignalingSessionState
    {
        private List<IceServer> IceServers { get; set; }
		/// <summary>
		/// False when IceServers is null.
		/// </summary>
		internal bool HasReceivedICEServers() => (IceServers?.Count ?? 0) != 0;

		public void AddICEServers(List<IceServer> servers) {

			if (IceServers == null) {
				// The first batch is copied into a new list, so later changes to the caller's list
				// are not seen here.
				IceServers = new List<IceServer>(servers);
			}
			else
				IceServers.AddRange(servers);
		}

		/// <summary>
		/// Each read builds a new native array from the current list, so the list must already
		/// exist, created either by AddICEServers or by Reset.
		/// </summary>
		public TelririaProgrammerCoreNative.IceServer[] InternalIceServers { 
            get => IceServers.Select(i => new TelririaProgrammerCoreNative.IceServer() {
					urls = i.urls,
					credential = i.credential,
					username = i.username
				}).ToArray();
        }

        internal List<Candidate> ScheduledCandidates { get; set; }
		internal CallState CallState = CallState.noCall;

		internal bool HasBackingVideocall = false;
		internal List<RoomPeer> RoomPeers = new List<RoomPeer>();
        /// <summary>
        /// Peers are counted by their role string, "patient" here and "programmer" below. A flag
        /// turns true once at least one peer with that role is listed.
        /// </summary>
        public bool HasAppJoinedRoom { get => RoomPeers?.Count(peer => peer.Role == "patient") != 0; }
		public bool HasJoinedRoom { get => RoomPeers?.Count(peer => peer.Role == "programmer") != 0; }
		internal string RemoteAnswer = string.Empty;
		/// <summary>
		/// An empty string means no answer yet, and Reset puts it back to that state.
		/// </summary>
		internal bool HasRemoteAnswer() => !RemoteAnswer.Equals(string.Empty);
		public void Reset()
		{
			RemoteAnswer = "";
			CallState = CallState.noCall;
			RoomPeers.Clear();
			HasBackingVideocall = false;

			if (IceServers != null)
				IceServers.Clear();
			else
				IceServers = new List<IceServer>();

			if (ScheduledCandidates != null)
				ScheduledCandidates.Clear();
			else
				ScheduledCandidates = new List<Candidate>();
		}
    }
}
