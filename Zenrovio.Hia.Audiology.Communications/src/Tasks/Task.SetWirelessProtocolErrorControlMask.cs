using Zenrovio.Framework;
using System;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Purpose : Sets the wireless protocol error control mask that governs which types of fault protocols are enabled.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskSetWirelessProtocolErrorControlMask : CommunicationAgent.Task
	{
		/// <summary>
		/// Denotes which types of fault protocols are enabled
		/// </summary>
		private Byte _protocolErrorControlMask;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetWirelessProtocolErrorControlMask"/> class.
		/// </summary>
		/// <param name="protocolErrorControlMask">The protocol error control mask.</param>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		public TaskSetWirelessProtocolErrorControlMask(Byte protocolErrorControlMask, AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
			: base(userCallback, stateObject, commAgent)
		{
			// The mask is passed as one byte; how the bits map to fault protocols is defined by
			// the programming service.
			_protocolErrorControlMask = protocolErrorControlMask;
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
			// A programmer setting, so the instrument handles are not used.
			programmingService.SetWirelessProtocolErrorControlMask(_protocolErrorControlMask);
		}
	}
}
