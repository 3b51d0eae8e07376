/*
 * Declares DisplayProgrammerFailureEvent and a method that names the programmer by a string
 * handle, with a ProgrammerFailureType and a RemoteProgrammerError but no side.
 */
using System;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
	public interface IDisplayProgrammerFailureNotifier
	{
		event EventHandler<DisplayProgrammerFailureEventArgs> DisplayProgrammerFailureEvent;
		void DisplayProgrammerFailure(string bookmarkName, string programmerHandle, ProgrammerFailureType failureType, RemoteProgrammerError remoteError);
	}
}
