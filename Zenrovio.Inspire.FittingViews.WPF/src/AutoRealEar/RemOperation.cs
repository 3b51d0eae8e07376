/*
 * Provides the base state machine for a single REM operation. Start moves from Ready to Executing
 * and runs the subclass's OnStart on a background task. Stop, when allowed, moves to Stopping and
 * runs OnStop in the same way. Subclasses finish by calling SetComplete, SetStopped or SetError.
 * An exception from either hook becomes a critical error. Once the state is final, all updates are
 * ignored until Reset returns it to Ready.
 */
using System;
using System.Threading.Tasks;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
	public abstract class RemOperation : IRemOperation
	{
		/// <summary>
		/// One lock guards both Status and State, so the two never change at the same moment and
		/// their events are raised one at a time.
		/// </summary>
		private object _lockStatus = new object();

		public abstract RemOperationType Operation { get; }

		public string Status { get; private set; }

		public event RemOperationEventHandler StatusUpdated;

		public RemOperationState State { get; private set; }

		public RemToolError Error { get; private set; }

		public event RemOperationEventHandler StateUpdated;

		/// <summary>
		/// False by default, which makes Stop a silent no-op unless a subclass opts in.
		/// </summary>
		public virtual bool CanStop => false;

		public void Reset()
		{
			// Relies on the enum order: states above Ready up to Stopping are in progress and
			// cannot be reset, while Ready itself and the final states can.
			if (State > RemOperationState.Ready && State <= RemOperationState.Stopping)
			{
				throw new Exception("Operation cannot be reset until completed.");
			}

			// Subclass cleanup runs while the old state is still visible.
			OnReset();

			// The state goes back to Ready first; clearing the status while still in a final state
			// would be ignored by UpdateStatus's guard.
			UpdateState(RemOperationState.Ready);
			UpdateStatus(null);
		}

		public void Start()
		{
			// Start is allowed only from Ready, so a finished operation needs Reset before it can
			// run again.
			if (State != RemOperationState.Ready)
			{
				throw new Exception("Operation has already started/completed and must be reset before being re-started.");
			}

			// The state changes synchronously before the task is queued, so a second Start call
			// fails right away instead of starting a second run.
			UpdateState(RemOperationState.Executing);

			// The task is not awaited; OnStart must report its outcome through SetComplete,
			// SetStopped or SetError, or the state stays at Executing.
			Task.Factory.StartNew(() =>
			{
				try
				{
					OnStart();
				}
				catch (Exception e)
				{
					AutoRealEarHelper.LogMessage("RemOperation.Start: Unexpected exception: " + e.ToString());
					SetError(new RemToolError(RemToolErrorType.Critical, e));
				}
			});
		}

		public void Stop()
		{
			// Calls made in any other state, or when CanStop is false, are ignored without an
			// error.
			if (CanStop && State == RemOperationState.Executing)
			{
				UpdateState(RemOperationState.Stopping);
				Task.Factory.StartNew(() =>
				{
					try
					{
						OnStop();
					}
					catch (Exception e)
					{
						AutoRealEarHelper.LogMessage("RemOperation.Stop: Unexpected exception: " + e.ToString());
						SetError(new RemToolError(RemToolErrorType.Critical, e));
					}
				});
			}
		}

		protected virtual void OnReset()
		{
		}

		protected abstract void OnStart();

		/// <summary>
		/// Subclasses that return true from CanStop need to override this; otherwise the throw is
		/// caught in Stop and becomes a critical error.
		/// </summary>
		protected virtual void OnStop()
		{
			throw new NotImplementedException();
		}

		private void UpdateStatus(string newStatus)
		{
			lock (_lockStatus)
			{
				// Status text is frozen once the operation reaches Stopped or a later state.
				if (State >= RemOperationState.Stopped)
				{
					return;
				}

				// The event fires only on an actual change, so repeating the same status is
				// silent.
				if (Status != newStatus)
				{
					Status = newStatus;

					AutoRealEarHelper.LogMessage("RemOperation.UpdateStatus: " + Operation + " operation status updated: " + newStatus);

					// Handlers run while the lock is held; other threads updating this operation
					// wait until they return.
					StatusUpdated?.Invoke(this);
				}
			}
		}

		private void UpdateState(RemOperationState newState, RemToolError error = null)
		{
			lock (_lockStatus)
			{
				// Final states stay fixed and only Reset's move to Ready gets through, so a late
				// SetError after Complete is dropped without an exception.
				if (newState != RemOperationState.Ready && State >= RemOperationState.Stopped)
				{
					return;
				}

				// The Error state and an error object always go together; a mismatch throws in
				// either direction.
				if (newState == RemOperationState.Error && error == null)
				{
					throw new ArgumentNullException("error", "Error must be specified when changing to error state.");
				}

				if (newState != RemOperationState.Error && error != null)
				{
					throw new ArgumentNullException("error", "Error must be null when changing to non-error state.");
				}

				if (State != newState)
				{
					State = newState;
					// Error is cleared on every move to a non-error state, including Reset.
					Error = newState == RemOperationState.Error ? error : null;

					AutoRealEarHelper.LogMessage("RemOperation.UpdateState: " + Operation + " operation state updated: " + State);

					StateUpdated?.Invoke(this);
				}
			}
		}

		protected virtual void SetStatus(string status) => UpdateStatus(status);

		protected virtual void SetStopped() => UpdateState(RemOperationState.Stopped);

		protected virtual void SetError(RemToolError error) => UpdateState(RemOperationState.Error, error);

		protected virtual void SetComplete() => UpdateState(RemOperationState.Complete);
	}

	/// <summary>
	/// Describes one tool or operation error: a type, optional text, an optional exception and
	/// optional extra data.
	/// </summary>
	public class RemToolError
	{
		public RemToolErrorType Type { get; }

		public string Error { get; }

		public Exception Exception { get; }

		public object Data { get; }

		/// <summary>
		/// Without a type argument, Type keeps its enum default value.
		/// </summary>
		public RemToolError(string error, Exception exception = null, object data = null)
		{
			Error = error;
			Exception = exception;
			Data = data;
		}

		public RemToolError(RemToolErrorType type, string error, Exception exception = null, object data = null)
			: this(error, exception, data)
		{
			Type = type;
		}

		/// <summary>
		/// Used for exception-based errors, leaving the text null.
		/// </summary>
		public RemToolError(RemToolErrorType type, Exception exception = null, object data = null)
			: this(type, null, exception, data)
		{
		}
	}
}
