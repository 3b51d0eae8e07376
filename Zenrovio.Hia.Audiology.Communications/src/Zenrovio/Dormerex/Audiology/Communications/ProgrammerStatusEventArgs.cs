using System;

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// ProgrammerStatusEventArgs
	/// </summary>
	public class ProgrammerStatusEventArgs : EventArgs
    {
		#region Data members
		/// <summary>Programmer current status</summary>
		public readonly ProgrammerStatus ProgrammerStatus;

		/// <summary>Programmer Instance</summary>
		public readonly string ProgrammerHandle;

		/// <summary>Error occurred with a given status</summary>
		public readonly Exception Error;
		#endregion Data members

		#region Con/Destructors
		/// <summary>
		/// Creates the args for the Programmer Stated Changed event (ProgrammerStatusEvent)
		/// </summary>
		/// <param name="programmerHandle">Programmer Instance</param>
		/// <param name="status">Programmer status</param>
		/// <param name="ex">Exception, if any</param>
		public ProgrammerStatusEventArgs(string programmerHandle, ProgrammerStatus status, Exception ex)
		{
			// No value is checked here, so the handle and the error may both be null when the
			// programmer reports a status.
			this.ProgrammerHandle = programmerHandle;
			this.ProgrammerStatus = status;
			// Error is optional and only describes the failure that came with this status.
			this.Error = ex;
		}
#endregion

    }
}
