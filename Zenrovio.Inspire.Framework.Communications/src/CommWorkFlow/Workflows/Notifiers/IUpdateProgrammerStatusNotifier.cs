/*
 * Declares UpdateProgrammerStatusEvent and a method taking current and previous
 * InspireProgrammerStatus, a wireless flag and the programmer handle string.
 */
using System;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IUpdateProgrammerStatusNotifier
	{
		event EventHandler<UpdateProgrammerStatusEventArgs> UpdateProgrammerStatusEvent;
		void UpdateProgrammerStatus(InspireProgrammerStatus programmerStatus, InspireProgrammerStatus previousProgrammerStatus, bool isWireless, string programmerHandle);
	}
}
