using Zenrovio.Framework;
using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// The Reboot hearing instrument task
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskRebootHearingInstrument : CommunicationAgent.Task
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskRebootHearingInstrument" /> class.
		/// </summary>
		/// <param name="userCallback">The user callback</param>
		/// <param name="stateObject">The state object</param>
		/// <param name="commAgent">The communications agent</param>
		/// <param name="side">The side</param>
		/// <param name="initiator">Specifies that the Task was initiated by the framework or the user.</param>
		public TaskRebootHearingInstrument(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, InstrumentOperationInitiator initiator)
			: base(userCallback, stateObject, commAgent, initiator, side, InstrumentOperation.WriteToVolatileAndNonVolatile)
		{
		}

		/// <summary>
		/// Gets a value indicating whether this instance is write task.
		/// </summary>
		/// <value><c>true</c> if this instance is write task; otherwise, <c>false</c>.</value>
		public override bool IsWriteTask
		{
			// A reboot is not reported as a write task, even though its operation type is
			// WriteToVolatileAndNonVolatile.
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [abort on write failure].
		/// </summary>
		/// <value><c>true</c> if [abort on write failure]; otherwise, <c>false</c>.</value>
		public override bool AbortOnWriteFailure
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether [abort on programmer failure].
		/// </summary>
		/// <value><c>true</c> if [abort on programmer failure]; otherwise, <c>false</c>.</value>
		public override bool AbortOnProgrammerFailure
		{
			get
			{
				// A programmer failure during the reboot does not abort the task.
				return false;
			}
		}

		/// <summary>
		/// Executes the body on comm thread.
		/// </summary>
		/// <param name="programmingService">The programming service</param>
		/// <param name="rightInstrumentHandle">The right instrument handle</param>
		/// <param name="leftInstrumentHandle">The left instrument handle</param>
		protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
		{
			// The reboot is sent to one handle only, the left one when it is present, and it is
			// called without the programmer lock that the other tasks take.
			IAudiologyInstrumentHandle activeInstrument = leftInstrumentHandle ?? rightInstrumentHandle;
			programmingService.RebootHearingInstrument(activeInstrument);
		}
	}
}
