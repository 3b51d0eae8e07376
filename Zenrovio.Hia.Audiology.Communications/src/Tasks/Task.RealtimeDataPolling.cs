using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Communications.Tasks
{
	/// <summary>
	/// The Task class used to poll for Realtime data in an asynchronous manner, with callback functionality
	/// </summary>
	[Obfuscation(Exclude = true)]
	public class TaskRealtimeDataPolling : CommunicationAgent.Task
	{
		/// <summary>
		/// The _RTD sleep time
		/// </summary>
		private readonly int _RTDSleepTime;

		/// <summary>
		/// The _collected data
		/// </summary>
		private List<IRealTimeData> _collectedData = new List<IRealTimeData>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TaskRealtimeDataPolling" /> class.
		/// </summary>
		/// <param name="userCallback">The user callback.</param>
		/// <param name="stateObject">The state object.</param>
		/// <param name="commAgent">The comm agent.</param>
		/// <param name="side">The side.</param>
		/// <param name="pollFrequency">The poll frequency.</param>
		public TaskRealtimeDataPolling(AsyncCallback userCallback, object stateObject, CommunicationAgent commAgent, Side side, TimeSpan pollFrequency)
			: base(userCallback, stateObject, commAgent, side)
		{
			//set the sleep between getrealtimedata calls for speed port(affects all speed port devices)
			if (pollFrequency != TimeSpan.Zero)
			{
				// A nonzero poll frequency switches the task to repeat on an auto-reset event;
				// with TimeSpan.Zero this stays at the base class default.
				UseAutoResetEvent = true;
			}
			// The repeat duration is set even when pollFrequency is zero, so a zero frequency
			// gives a zero-millisecond repeat duration rather than leaving the previous value.
			_repeatDuration = TaskExecutive.TimeDiff.FromMilliseconds(pollFrequency.TotalMilliseconds);
			// The sleep between reads applies only to speed port programmers that have an
			// audiology instrument on this side; every other case gets no extra sleep.
			if (!_commAgent.IsSpeedPort || _commAgent._instruments[side].AudiologyInstrument == null)
			{
				_RTDSleepTime = 0;
				return;
			}
			IAudiologyInstrument audiologyInstrument = _commAgent._instruments[side].AudiologyInstrument;
			// Instruments that support the Devsys protocol never get the configured sleep, even on
			// a speed port.
			if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FullSpeedRealTime))
			{
				_RTDSleepTime = 0;
				return;
			}
			// The RTDSleepTime app setting is in milliseconds, because it is passed straight to
			// Thread.Sleep.
			var sleepTimeSetting = ConfigurationManager.AppSettings["RTDSleepTime"];
			// A missing or unparsable setting leaves zero, which turns the sleep off.
			// NumberStyles.Any with the invariant culture accepts forms like " 250 " or "1,000",
			// so "1,000" becomes 1000 ms.
			if (!int.TryParse(sleepTimeSetting, NumberStyles.Any, CultureInfo.InvariantCulture, out _RTDSleepTime))
			{
				_RTDSleepTime = 0;
			}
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
		/// Gets the collected data.
		/// </summary>
		/// <returns></returns>
		public IRealTimeData[] GetCollectedData()
		{
			IRealTimeData[] ar;
			// Copy and clear under one lock so that a sample added by the comm thread is either in
			// this batch or in the next one, never lost and never returned twice.
			lock (this._collectedData)
			{
				ar = this._collectedData.ToArray();
				this._collectedData.Clear();
			}

			return ar;
		}
		/// <summary>
		/// Executes the body on comm thread.
		/// </summary>
		/// <param name="programmingService">The programming service.</param>
		/// <param name="rightInstrumentHandle">The right instrument handle.</param>
		/// <param name="leftInstrumentHandle">The left instrument handle.</param>
		protected override void ExecuteBodyOnCommThread(IProgrammingService programmingService, IAudiologyInstrumentHandle rightInstrumentHandle, IAudiologyInstrumentHandle leftInstrumentHandle)
		{
			IRealTimeData boardRTD = null;
			// A single handle carries the read; the left one is used when it is present, otherwise
			// the right one.
			IAudiologyInstrumentHandle ih = leftInstrumentHandle ?? rightInstrumentHandle;
			// The programmer lock is held only for the read itself, not while the sample is stored
			// or during the sleep.
			using (programmingService.CreateLock())
			{
				boardRTD = programmingService.GetRealtimeData(ih);
			}

			// The list is shared with GetCollectedData on other threads, so every access goes
			// through the same lock.
			lock (this._collectedData)
			{
				// The result is added even when it is null, so callers must expect null entries in
				// the collected array.
				this._collectedData.Add(boardRTD);
			}

			if (this._RTDSleepTime != 0)
			{
				// This sleep runs on the comm thread after the lock is released, so it delays this
				// task's next poll but not other tasks' access to the programmer.
				Thread.Sleep(this._RTDSleepTime);
			}
		}

		/// <summary>
		/// Called when [callback].
		/// </summary>
		protected override void FireCallbacks()
		{
			if (_asyncCallback != null)
			{
				try
				{
					// An exception thrown by the user callback is logged at Info and swallowed, so
					// a faulty callback cannot stop polling.
					this._asyncCallback(this);
				}
				catch (Exception ex)
				{
					BasicLogManager.GetLogger(this.GetType()).Info(this, ex);
				}
				
			}
		}

	}
}
