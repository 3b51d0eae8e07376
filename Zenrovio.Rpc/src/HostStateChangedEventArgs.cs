using System;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// Represents the method that will be used to HostStateChanged events.
	/// </summary>
	/// <param name="sender">The Object the event will be sent to.</param>
	/// <param name="e">The HostStateChangedEventArgs object that contains the event data.</param>
	public delegate void HostStateChangedEventHandler(object sender, HostStateChangedEventArgs e);

	/// <summary>
	/// Provides data for the HostStateChanged event.
	/// </summary>
	public class HostStateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the HostStateChangedEventArgs class.
		/// </summary>
		/// <param name="host">The HostChannel instance.</param>
		/// <param name="state">The OperationState.</param>
		public HostStateChangedEventArgs(HostChannel host, OperationState state)
		{
			// Host and state are fixed at construction; handlers get a snapshot of the state at
			// the moment it changed.
			this.Host = host;
			this.State = state;
		}

		/// <summary>
		/// Gets the HostChannel instance.
		/// </summary>
		public HostChannel Host
		{
			// The same instance as the sender in practice, giving typed access without a cast.
			get; private set;
		}

		/// <summary>
		/// Gets the OperationState
		/// </summary>
		public OperationState State
		{
			get; private set;
		}
	}
}
