/*
 * Handles a reconnect to a hearing aid in two phases. Execute tells the reconnect notifier, if
 * registered, to begin, then idles on a named bookmark. When the host resumes it, Resumed
 * resynchronizes mute status and active memory, reads the reboot status, disables user controls
 * and passes the reboot status to the notifier. Aborted-operation and communication failures go to
 * the exception notifier; any other exception is only logged. The activity never faults from a
 * failure inside that block.
 */
#region

using System;
using System.Activities;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers;

#endregion

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
	public class HandleReconnect : NativeActivity
	{
		public InArgument<string> BookmarkName { get; set; }

		public InArgument<ICommunicationAgentAdapter> AgentAdapter { get; set; }

		public InArgument<Side> Side { get; set; }

		protected override void Execute(NativeActivityContext context)
		{
			var bookmarkName = BookmarkName.Get(context);

			var notifier = context.GetExtension<IReconnectNotifier>();

			if (notifier != null)
			{
				notifier.BeginReconnect(bookmarkName);
			}

			// The bookmark is created even when no notifier exists; the workflow then stays idle
			// until the host resumes this name.
			context.CreateBookmark(bookmarkName, Resumed);
		}

		private void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
		{
			var adapter = AgentAdapter.Get(context);
			var side = Side.Get(context);

			try
			{
				adapter.SynchronizeMuteStatus(side);
				adapter.SynchronizeActiveMemory(side);

				// The reboot status is read after both syncs and reaches CompleteReconnect only if
				// every adapter call in the block succeeded.
				var rebootStatus = adapter.GetRebootStatus(side);

				adapter.SetUserControlsEnabled(side, false);

				var reconnectNotifier = context.GetExtension<IReconnectNotifier>();

				if (reconnectNotifier != null)
				{
					reconnectNotifier.CompleteReconnect(rebootStatus);
				}

			}
			catch (Exception ex)
			{
				if (ex is OperationAbortedException || ex is CommunicationsException)
				{
               var exceptionNotifier = context.GetExtension<IReconnectExceptionNotifier>();
               exceptionNotifier.DisplayReconnectException(side, ex);
				}
			    else
			    {
			        BasicLogManager.GetLogger(GetType()).Info(ex.Message);
			    }
			}
		}

		protected override bool CanInduceIdle
		{
			get { return true; }
		}
	}
}
