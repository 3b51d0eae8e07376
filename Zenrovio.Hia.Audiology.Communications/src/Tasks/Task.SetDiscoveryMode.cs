using Zenrovio.Framework;
using System;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Purpose : Sets the discovery mode of the programming device.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskSetDiscoveryMode : CommunicationAgent.Task
	{
		/// <summary>
		/// Defines the discovery mode.
		/// </summary>
		private DiscoveryMode _discoveryMode;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetDiscoveryMode"/> class.
		/// </summary>
		/// <param name="discoveryMode">The discovery mode</param>
		/// <param name="userCallback">Comm callback method</param>
		/// <param name="stateObject">state object</param>
		/// <param name="commAgent">communication agent</param>
		public TaskSetDiscoveryMode(DiscoveryMode discoveryMode, AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
			: base(userCallback, stateObject, commAgent)
		{
			// The mode is sent unchanged to the programming service when the task runs.
			_discoveryMode = discoveryMode;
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
			// The mode is a programmer setting, so neither instrument handle is used and no
			// programmer lock is taken here.
			programmingService.SetDiscoveryMode(_discoveryMode);
		}
	}
}
