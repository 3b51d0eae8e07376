/*
 * Declares GetIsInLiveFittingEvent and a method taking only a bookmark name.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IGetIsInLiveFittingNotifier
	{
		event EventHandler<GetIsInLiveFittingEventArgs> GetIsInLiveFittingEvent;
		void GetIsInLiveFitting(string bookmarkName);
	}
}
