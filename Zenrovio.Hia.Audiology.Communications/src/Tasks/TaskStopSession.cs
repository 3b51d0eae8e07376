using System;
using Zenrovio.Framework;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Purpose : Stops the wireless session and marks both instruments as not connected.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskStopSession : CommunicationAgent.Task
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskStopSession" /> class.
		/// </summary>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		public TaskStopSession(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
			: base(userCallback, stateObject, commAgent)
		{
		}

		/// <summary>
		/// Gets a value indicating whether this instance is write task.
		/// </summary>
		/// <value><c>true</c> if this instance is write task; otherwise, <c>false</c>.</value>
		public override bool IsWriteTask
		{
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
		/// Executes the body on comm thread.
		/// </summary>
		/// <param name="programmingService">The programming service.</param>
		/// <param name="rightInstrumentHandle">The right instrument handle.</param>
		/// <param name="leftInstrumentHandle">The left instrument handle.</param>
		protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
		{
			// With a programmer that is not wireless, the task does nothing and the connection
			// states are left as they are.
			if (CommunicationAgent.IsProgrammerWireless())
			{
				// Both sides are marked as not connected only after StopSession returns. If it
				// throws, the states stay as they were.
				programmingService.StopSession();
				// Both entries are indexed directly, so both Left and Right must exist in the
				// collection.
				CommunicationAgent._instruments[Side.Left].ConnectionStatus = InstrumentConnectionStatus.NotConnected;
				CommunicationAgent._instruments[Side.Right].ConnectionStatus = InstrumentConnectionStatus.NotConnected;
				CommunicationAgent._instruments[Side.Left].InSharcSession = false;
				CommunicationAgent._instruments[Side.Right].InSharcSession = false;
			}
		}
	}
}
