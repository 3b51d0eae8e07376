using Zenrovio.Framework;
using System;
using System.Threading;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Class TaskRemoteControlAddressCollection.
	/// </summary>
	/// <seealso cref="Zenrovio.Hia.Audiology.Communications.CommunicationAgent.Task" />
	public class TaskRemoteControlAddressCollection : CommunicationAgent.Task
	{
		/// <summary>
		/// The _cancel request
		/// </summary>
		private bool _cancelRequest;
		/// <summary>
		/// Stays 0 until a collection returns a nonzero address, and 0 is the value that means
		/// nothing was found.
		/// </summary>
		private UInt32 _remoteControlAddress;
		private bool _IsWellKnownAddress;
		private TimeSpan _collectionDuration = TimeSpan.Zero;

		/// <summary>
		/// Guards _cancelRequest between the caller's thread and the comm thread.
		/// </summary>
		private object _lock = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskRemoteControlAddressCollection"/> class.
		/// Poll the instrument for wired remote connection changes at the handset polling frequency. 
		/// </summary>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		/// <param name="taskRepeatInterval">Task repeat interval.</param>
		/// <param name="collectionDuration">Collection duration.</param>
		public TaskRemoteControlAddressCollection(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, TimeSpan taskRepeatInterval, TimeSpan collectionDuration)
		: base(userCallback, stateObject, commAgent, Side.Binaural)
		{
			// The repeat interval and auto-reset event are set only when an interval is given.
			// With TimeSpan.Zero the base class defaults apply.
			if (taskRepeatInterval != TimeSpan.Zero)
			{
				UseAutoResetEvent = true;
				_repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(taskRepeatInterval.TotalMilliseconds);
			}

			_collectionDuration = collectionDuration;
		}

		/// <summary>
		/// Determines whether this instance is write task.
		/// </summary>
		/// <returns><c>true</c> if this instance is write task; otherwise, <c>false</c>.</returns>
		public override bool IsWriteTask
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [abort on write failure].
		/// </summary>
		/// <value><c>true</c> if [abort on write failure]; otherwise, <c>false</c>.</value>
		public override bool AbortOnWriteFailure
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Cancels the remote control detection.
		/// </summary>
		public void CancelRemoteControlDetection()
		{
			lock (_lock)
			{
				// Only a flag is set here; the task notices it at the next CheckForCancel, which
				// can be up to a full collection duration later.
				_cancelRequest = true;
			}
		}

		/// <summary>
		/// Collects remote control addresses for the collection duration and stops
		/// the task once an address has been found.
		/// </summary>
		public override void ExecuteBodyOnCommThread()
		{
			bool isWellKnownAddress = false;
			var programmingService = CommunicationAgent.GetInitializedProgrammingService();
			// Checking before starting avoids opening a collection window after a cancel request.
			CheckForCancel();
			if (!_cancelled)
			{
				programmingService.StartRemoteControlAddressCollection();
				// The comm thread is blocked for the whole collection window. For example, a 2 s
				// duration sleeps 2000 ms, and durations are truncated to whole milliseconds.
				Thread.Sleep((int)_collectionDuration.TotalMilliseconds);
				var address = programmingService.StopAndRetrieveRemoteControlAddresses(out isWellKnownAddress);

				// A zero address means nothing was collected this round, so the task keeps
				// repeating.
				if (address != 0)
				{
					_remoteControlAddress = address;
					_IsWellKnownAddress = isWellKnownAddress;
					// A found address ends the repeating task without reporting a cancellation,
					// and the results stay readable through the properties below.
					SilentCancel();
				}
			}


			// A cancel requested during the sleep is handled here instead of waiting for the next
			// repeat.
			CheckForCancel();
		}


		/// <summary>
		/// Detected remote control address
		/// </summary>
		public UInt32 RemoteControlAddress
		{
			get
			{
				return _remoteControlAddress;
			}
		}

		/// <summary>
		/// True the detected remote address is well-known address else false
		/// </summary>
		public bool IsWellKnownAddress
		{
			get
			{
				return _IsWellKnownAddress;
			}
		}

		/// <summary>
		/// Checks for cancel.
		/// </summary>
		private void CheckForCancel()
		{
			lock (_lock)
			{
				if (_cancelRequest)
				{
					// Called while holding _lock, so SilentCancel must not wait on anything that
					// needs this lock.
					SilentCancel();
				}
			}
		}
	}
}
