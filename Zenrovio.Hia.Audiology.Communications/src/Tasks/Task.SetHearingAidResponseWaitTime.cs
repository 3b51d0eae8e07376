using Zenrovio.Framework;
using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Sets wait time through programming service and calls a function in programming service set hearing aid response wait time.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskSetHearingAidResponseWaitTime : CommunicationAgent.Task
	{
		/// <summary>
		/// Denotes the hearing aid response time
		/// </summary>
		private UInt32 _hearingAidResponseTime;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetHearingAidResponseWaitTime"/> class.
		/// </summary>
		/// <param name="HARespTime">The Hearing aid response time.</param>
		/// <param name="userCallback">The asynchronous call back.</param>
		/// <param name="stateObject">The state.</param>
		/// <param name="commAgent">The communication agent.</param>
		public TaskSetHearingAidResponseWaitTime(UInt32 HARespTime, AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
			: base(userCallback, stateObject, commAgent)
		{
			// The unit and range of the wait time are not checked here; the value goes unchanged
			// to the programming service.
			_hearingAidResponseTime = HARespTime;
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
			// This is a programmer-wide setting, applied without the programmer lock and
			// independent of the instrument handles.
			programmingService.SetHearingAidResponseWaitTime(_hearingAidResponseTime);
		}
	}
}
