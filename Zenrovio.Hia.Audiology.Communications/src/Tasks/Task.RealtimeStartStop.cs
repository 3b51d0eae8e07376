using Zenrovio.Framework;
using System.Reflection;
using Zenrovio.Framework.Logging;
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// The realtime start stop
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskRealtimeStartStop : CommunicationAgent.Task
	{
		/// <summary>
		/// The turn on
		/// </summary>
		private bool _turnOn;

		/// <summary>
		/// The real time data flags
		/// </summary>
		private RealTimeDataFlags _realTimeDataFlags;

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskRealtimeStartStop" /> class.
		/// </summary>
		/// <param name="userCallback">The user callback</param>
		/// <param name="stateObject">The state object</param>
		/// <param name="commAgent">The communications agent</param>
		/// <param name="side">The side</param>
		/// <param name="turnOn">if set to <c>true</c> [turn on]</param>
		/// <param name="realTimeDataFlags">The real time data flags</param>
		/// <param name="initiator">Specifies that the Task was initiated by the framework or the user.</param>
		public TaskRealtimeStartStop(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, bool turnOn, RealTimeDataFlags realTimeDataFlags, InstrumentOperationInitiator initiator)
			: base(userCallback, stateObject, commAgent, initiator, side, turnOn ? InstrumentOperation.RealTimeDataStart : InstrumentOperation.RealTimeDataStop)
		{
			// The direction is also fixed in the base operation type (start or stop), so it must
			// not change after construction.
			_turnOn = turnOn;
			_realTimeDataFlags = realTimeDataFlags;
			// High priority lets a start or stop run ahead of queued normal tasks, including
			// polling that it controls.
			Priority = TaskPriority.High;
		}

		/// <summary>
		/// Gets a value indicating whether [should gather wireless statistics].
		/// </summary>
		/// <value><c>true</c> if [should gather wireless statistics]; otherwise, <c>false</c>.</value>
		public override bool ShouldGatherWirelessStatistics
		{
			get
			{
				return true;
			}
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
		/// Removes the model changed, this needs to be done before the stop realtime is called
		/// </summary>
		/// <param name="rightInstrument">The right instrument</param>
		/// <param name="leftInstrument">The left instrument</param>
		/// <exception cref="Zenrovio.Hia.Audiology.Communications.InstrumentHandleNullException">IAudiologyInstrument handle is NULL</exception>
		internal override void PreProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
		{
			// The base pre-processing runs first; the null check below throws only after that.
			base.PreProcessOnMainThread(rightInstrument, leftInstrument);
			// Only the first non-null instrument is checked, so when both are present a missing
			// AudiologyInstrument on the right one is not detected here.
			Instrument activeInstrument = leftInstrument ?? rightInstrument;

			if (activeInstrument == null || activeInstrument.AudiologyInstrument == null)
			{
				throw new InstrumentHandleNullException(_side,"IAudiologyInstrument handle is NULL");
			}
			// For a stop, the model-change handlers are removed on the main thread before the comm
			// thread stops the measurement. That way no model change is forwarded to a measurement
			// that is ending.
			if (!_turnOn)
			{
				if (leftInstrument != null)
				{
					// Removing a handler that was never added does nothing, so a stop without an
					// earlier start is harmless here.
					leftInstrument.AudiologyInstrument.Model.ModelChanged -= CommunicationAgent.GetCurrentProgrammingService().RealTimeData_leftModelChanged;
				}
				if (rightInstrument != null)
				{
					rightInstrument.AudiologyInstrument.Model.ModelChanged -= CommunicationAgent.GetCurrentProgrammingService().RealTimeData_rightModelChanged;
				}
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
			IAudiologyInstrumentHandle ih = leftInstrumentHandle ?? rightInstrumentHandle;
			using (programmingService.CreateLock())
			{
				if (_turnOn)
				{
					// Start and stop run under the programmer lock so that no other task talks to
					// the programmer in between.
					programmingService.StartRealtimeMeasurement(ih, Side);
				}
				else
				{
					programmingService.StopRealtimeMeasurement(ih, Side);
				}
			}
		}

		/// <summary>
		/// Post processing on GUI Thread before callback
		/// </summary>
		/// <param name="rightInstrument">The right instrument</param>
		/// <param name="leftInstrument">The left instrument</param>
		internal override void PostProcessOnMainThread(Instrument rightInstrument, Instrument leftInstrument)
		{
			// The handlers are attached only after the start has run. A failed start that ends
			// before post-processing then leaves nothing attached.
			base.PostProcessOnMainThread(rightInstrument, leftInstrument);
			// Each successful start adds one more subscription, so two starts without a stop in
			// between deliver every model change twice.
			if (_turnOn)
			{
				if (leftInstrument != null)
				{
					leftInstrument.AudiologyInstrument.Model.ModelChanged += CommunicationAgent.GetCurrentProgrammingService().RealTimeData_leftModelChanged;
				}
				if (rightInstrument != null)
				{
					rightInstrument.AudiologyInstrument.Model.ModelChanged += CommunicationAgent.GetCurrentProgrammingService().RealTimeData_rightModelChanged;
				}
			}	
		}
	}
}
