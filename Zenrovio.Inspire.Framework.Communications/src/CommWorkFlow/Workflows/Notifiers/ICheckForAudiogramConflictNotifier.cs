/*
 * Declares CheckForAudiogramConflictEvent and a method taking bookmark, side, fitting type and a
 * new-instrument flag, plus the session and its right and left instruments typed only as object.
 */
using System;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface ICheckForAudiogramConflictNotifier
	{
		event EventHandler<CheckForAudiogramConflictEventArgs> CheckForAudiogramConflictEvent;
		void CheckForAudiogramConflict(string bookmarkName, Side fittingSide, FittingType type, bool addingNewInstrument, object selectedSession, object rightSessionInstrument, object leftSessionInstrument);
	}
}
