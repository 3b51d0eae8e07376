using System;
using Zenrovio.Framework;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// Purpose : To enable and disable the firmware logging capabilities of the device pair.
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskSetWirelessEnabledAndFirmwareLoggingLevel : CommunicationAgent.Task
	{
		/// <summary>
		/// The logging enabled state
		/// </summary>
		private Boolean _loggingEnabled;

		/// <summary>
		/// The firmware logging level
		/// </summary>
		private UInt16 _firmwareLoggingLevel;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskSetWirelessEnabledAndFirmwareLoggingLevel"/> class.
		/// </summary>
		/// <param name="loggingEnabled">if set to <c>true</c> [logging enabled].</param>
		/// <param name="firmwareLoggingLevel">The firmware logging level.</param>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		public TaskSetWirelessEnabledAndFirmwareLoggingLevel(Boolean loggingEnabled, UInt16 firmwareLoggingLevel, AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent)
			: base(userCallback, stateObject, commAgent)
		{
			// Logging on or off and the level are sent together in one call; the level is passed
			// even when logging is disabled.
			_loggingEnabled = loggingEnabled;
			_firmwareLoggingLevel = firmwareLoggingLevel;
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
			// This is applied to the programmer regardless of side, and both handles are ignored.
			programmingService.EnableWirelessDebugLogging(_loggingEnabled, _firmwareLoggingLevel);
		}
	}
}
