/*
 * Tracks the local WebRTC state: the generated offer, whether the data channel is open, and the
 * last ICE state. Reset returns all three to their disconnected defaults.
 */
using System;
using TelririaProgrammerCoreNative;

namespace Telriria.Programmer.Core.WebRTC {
	internal class WebRTCSessionState {
		internal string LocalOffer = "";
		internal bool IsDataChannelOpened = false;

		private IceState IceState = IceState.kIceStateDisconnected;

		internal bool IsOnLocalOfferReady() {
			return !(LocalOffer.Equals(""));
		}

		public void Reset() {
			IceState = IceState.kIceStateDisconnected;
			IsDataChannelOpened = false;
			LocalOffer = "";
		}

		public void SetIceState(IceState iceState) {
			IceState = iceState;
		}

		/// <summary>
		/// Both the Connected and the Completed ICE states count as connected.
		/// </summary>
		public bool IsICEConnected => IceState == IceState.kIceStateConnected || IceState == IceState.kIceStateCompleted;
	}
}
