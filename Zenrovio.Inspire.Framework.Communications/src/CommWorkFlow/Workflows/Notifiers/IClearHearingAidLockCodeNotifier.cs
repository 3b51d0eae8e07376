/*
 * Declares ClearHearingAidLockCodeEvent and a same-named method taking just a bookmark name and
 * the fitting side.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IClearHearingAidLockCodeNotifier
	{
		event EventHandler<ClearHearingAidLockCodeEventArgs> ClearHearingAidLockCodeEvent;
		void ClearHearingAidLockCode(string bookmarkName, Side fittingSide);
	}
}
