/*
 * Serializable event payload carrying the updater's new state, whether to show a notification, and
 * optional state-specific data.
 */
using System;

namespace Zenrovio.Updater2.Common
{
	[Serializable]
	public class StateChangedEventArgs : EventArgs
	{
		private UpdaterState newState;
		private bool displayNotification;
		private object stateData;

		/// <summary>
		/// Leaves NewState as Ready, the zero value, with no notification and null data.
		/// </summary>
		public StateChangedEventArgs()
		{
		}

		public StateChangedEventArgs(UpdaterState newState, bool displayNotification, object stateData)
		{
			NewState = newState;
			DisplayNotification = displayNotification;
			StateData = stateData;
		}

		public UpdaterState NewState
		{
			get { return this.newState; }
			set { this.newState = value; }
		}

		public bool DisplayNotification
		{
			get { return this.displayNotification; }
			set { this.displayNotification = value; }
		}

		/// <summary>
		/// Any object stored here must itself be serializable for the args to serialize.
		/// </summary>
		public object StateData
		{
			get { return this.stateData; }
			set { this.stateData = value; }
		}
	}
}
