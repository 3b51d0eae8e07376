/*
 * Declares CheckHearingAidLockCodeEvent with a method of the same name taking bookmark name,
 * fitting side and view type.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckHearingAidLockCodeNotifier
	{
		event EventHandler<CheckHearingAidLockCodeEventArgs> CheckHearingAidLockCodeEvent;
		void CheckHearingAidLockCode(string bookmarkName, Side fittingSide, NavigateViewType viewType);
	}
}
