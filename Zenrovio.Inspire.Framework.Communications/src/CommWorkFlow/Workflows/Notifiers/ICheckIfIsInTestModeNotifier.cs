/*
 * Declares CheckIfIsInTestModeEvent and a method taking only a bookmark name, with no side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckIfIsInTestModeNotifier
	{
		event EventHandler<CheckIfIsInTestModeEventArgs> CheckIfIsInTestModeEvent;
		void CheckIfIsInTestMode(string bookmarkName);
	}
}
