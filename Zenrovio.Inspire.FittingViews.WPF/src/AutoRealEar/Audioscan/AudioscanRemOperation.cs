using System;
using System.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar.Audioscan
{
	/// <summary>
	/// An Audioscan operation implemented by thread and signal operations in the remote programmer utility classes.
	/// </summary>
	public abstract class AudioscanRemOperation : RemOperation
	{
		/// <summary>
		/// Gets the Audioscan tool.
		/// </summary>
		protected AudioscanRemTool Tool { get; }

		/// <summary>
		/// Signal to handle the stop of an operation.
		/// </summary>
		protected ManualResetEvent StopSignal { get; } = new ManualResetEvent(initialState: false);

		#region Life Cycle...

		/// <summary>
		/// Initializes a new instance of the <see cref="AudioscanRemOperation"/> class.
		/// </summary>
		public AudioscanRemOperation(AudioscanRemTool _tool)
		{
			Tool = _tool;
		}

		#endregion Life Cycle...

		/// <summary>
		/// Passes through to overridable OnError method.
		/// </summary>
		public void OnError(RemToolError error)
		{
			SetError(error);
		}

		/// <summary>
		/// Called when reset.
		/// </summary>
		protected override void OnReset()
		{
			// The stop signal is cleared on reset so a stop from the previous run does not cancel
			// the next one.
			StopSignal.Reset();
			base.OnReset();
		}

		/// <summary>
		/// Synchronizes setting the state of the completed operation to ensure that it's only set once.
		/// </summary>
		protected override void SetComplete()
		{
			// The shared tool lock serialises state changes across all operations of the tool, so
			// competing completion, error and stop calls cannot interleave.
			lock (this.Tool.LockOperationStateChanges)
			{
				base.SetComplete();
			}
		}

		/// <summary>
		/// Synchronizes setting the state of an error operation to ensure that it's only set once.
		/// </summary>
		protected override void SetError(RemToolError error)
		{
			lock (this.Tool.LockOperationStateChanges)
			{
				base.SetError(error);
			}
		}

		/// <summary>
		/// Synchronizes setting the state of a stopped operation to ensure that it's only set once.
		/// </summary>
		protected override void SetStopped()
		{
			lock (this.Tool.LockOperationStateChanges)
			{
				base.SetStopped();
			}
		}

		/// <summary>
		/// Executes a synchronous command using the base tools implementation that allows for stopping the command.
		/// </summary>
		protected TResult ExecuteSynchronousCommand<TResult>(string logMessage, Func<bool> commandAction, Action<AudioscanRemTool.SynchronousCommand<TResult>> attachCompleteAction, Action<AudioscanRemTool.SynchronousCommand<TResult>> detachCompleteAction)
		{
			// The stop signal is passed on so a stop request can end the wait for the device
			// reply.
			return Tool.ExecuteSynchronousCommand(logMessage, commandAction, attachCompleteAction, detachCompleteAction, StopSignal);
		}
	}
}
