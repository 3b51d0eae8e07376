using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Hia.Audiology.Communications
{
	/// <summary>
	/// Task Executive
	/// This is an Agent Thread for all tasks.
	/// Runs one background thread per programmer.
	/// Singleton.
	/// </summary>
	class TaskExecutive : ITaskExecutive
	{
		#region Variables
		protected static readonly log4net.ILog m_log =
			log4net.LogManager.GetLogger(typeof(TaskExecutive));

		// A thread safe singleton requires a marking object
		static readonly object _syncroot = new object();
		static TaskExecutive s_instance = null;

		/// <summary>
		/// Flag indicating the thread is running
		/// </summary>
		private bool _isRunning = false;

		/// <summary>
		/// Agent threads keyed by programmer handle
		/// </summary>
		private Dictionary<string, AgentThread> _allThreads = new Dictionary<string, AgentThread>();

		internal class ThreadPrioritizer
		{
			private static readonly log4net.ILog _logger =
				log4net.LogManager.GetLogger(typeof(ThreadPrioritizer));

			public ThreadPrioritizer(Thread thread, bool start)
			{
				_thread = thread;

				try
				{
					string enaText = ConfigurationManager.AppSettings["TaskExecutive.ThreadBursting.Enabled"];

					// A missing setting turns bursting on. A value that fails to parse drops into
					// the catch block and falls back to the defaults.
					_enabled = (enaText == null) ? true : bool.Parse(enaText);

					string burstText = ConfigurationManager.AppSettings["TaskExecutive.ThreadBursting"];

					// The setting format is "Priority:ms" entries separated by commas, for example
					// "AboveNormal:100,Lowest:300". This matches what PriorityState.ToString
					// produces.
					string[] burstStates = ((burstText == null) ? GetDefaultStates() : burstText).Split(',');

					_bursts = new PriorityState[burstStates.Length];

					for (int n = 0; n < burstStates.Length; n++)
					{
						_bursts[n] = PriorityState.Parse(burstStates[n]);
					}
				}
				catch (Exception e)
				{
					BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1);
					_logger.Warn(string.Format(CultureInfo.InvariantCulture,
						"ThreadPrioritizer failed to initialize: {0}\n" +
						"Assigning default settings", e.Message), e);

					_enabled = true;
					// The default array is shared across instances. This is fine because
					// PriorityState is a value type and is only ever read.
					_bursts = _defaultStates;
				}

				_logger.Info(ToString());

				// When bursting is disabled, no prioritizer thread exists and Start and Shutdown
				// do nothing.
				if (_enabled)
				{
					_prioritizer = new Thread(Manage);
					_prioritizer.Name = "CommPrioritizer";
					_prioritizer.Priority = ThreadPriority.Highest;
					_prioritizer.IsBackground = true;

					if (start)
						Start();
				}
			}

			private string GetDefaultStates()
			{
				StringBuilder sb = new StringBuilder();

				for (int n = 0; n < _defaultStates.Length; n++)
				{
					if (sb.Length != 0)
						sb.Append(",");

					sb.Append(_defaultStates[n]);
				}

				return sb.ToString();
			}

			public void Start()
			{
				if (_prioritizer == null || _run == true)
					return;

				_run = true;

				_prioritizer.Start();
			}

			public void Shutdown()
			{
				if (_prioritizer == null || !_run)
					return;

				// Join would throw on an unstarted thread, so this waits until the thread has
				// started.
				while (_prioritizer.ThreadState == System.Threading.ThreadState.Unstarted)
					Thread.Sleep(10);

				_run = false;

				_prioritizer.Join();
				_prioritizer = null;
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();

				sb.AppendFormat(CultureInfo.InvariantCulture, "{0}:\n", GetType().FullName);
				sb.AppendFormat(CultureInfo.InvariantCulture, "Enabled: {0}\n", _enabled);

				for (int n = 0; n < _bursts.Length; n++)
				{
					sb.AppendFormat(CultureInfo.InvariantCulture, "State[{0}]: {1}\n",
						n, _bursts[n]);
				}

				return sb.ToString();
			}

			private void Manage()
			{
				bool logged = false;

				while (_run)
				{
					try
					{
						// Cycles through the priority states forever. Each state sets the worker's
						// priority and then sleeps for its duration, so the worker alternates high
						// and low bursts.
						for (int i = 0; i < _bursts.Length && _run; i++)
							_bursts[i].Execute(_thread);
					}
					catch (Exception e)
					{
						if (!logged)
						{
							_logger.Warn(string.Format(CultureInfo.InvariantCulture,
								"Failed to adjust thread priority: {0}. Subsequent errors, if any, will be " +
								"suppressed.", e.Message), e);

							logged = true;
						}
					}
				}
			}

			public ThreadPriority LowestPriority
			{
				get 
				{
					ThreadPriority priority = ThreadPriority.Highest;

					for (int n = 0; n < _bursts.Length; n++)
					{
						// Returns the minimum across all states, or Highest if the state array is
						// empty.
						if (priority > _bursts[n].Priority)
							priority = _bursts[n].Priority;
					}

					return priority;
				}
			}

			private Thread _thread, _prioritizer;
			private bool _enabled, _run;
			private PriorityState[] _bursts;

			private struct PriorityState
			{
				public int Duration;
				public ThreadPriority Priority;

				public void Execute(Thread thread)
				{
					// During a thread abort, the prioritizer stops touching the worker's priority
					// and skips the sleep.
					if ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
						return;

					try
					{
						if (thread.Priority != Priority)
							thread.Priority = Priority;
					}
					finally
					{
						// The sleep runs even if setting the priority throws, so a failure cannot
						// turn the loop into a busy spin.
						Thread.Sleep(Duration);
					}
				}

				public static PriorityState Parse(string source)
				{
					if (source == null)
						throw new ArgumentNullException("source");

					string[] token = source.Split(':');

					if (token.Length != 2)
						throw new ArgumentException(source, "source");

					return new PriorityState(int.Parse(token[1],
							CultureInfo.InvariantCulture),
						(ThreadPriority)(Enum.Parse(typeof(ThreadPriority), token[0])));
				}

				public override string ToString()
				{
					return string.Format(CultureInfo.InvariantCulture,
						"{0}:{1}", Priority, Duration);
				}

				public PriorityState(int duration, ThreadPriority priority)
				{
					Duration = duration;
					Priority = priority;
				}
			}

			private static PriorityState[] _defaultStates = new PriorityState[]
			{
				new PriorityState(100, ThreadPriority.AboveNormal),
				new PriorityState(300, ThreadPriority.Lowest)
			};
		}
		#endregion

		#region Task Executive
		private string getThreadName()
		{
			Thread aThread = Thread.CurrentThread;
			return aThread.Name;
		}

		// standard log entry leader - to make it easier to cannibalize the output
		private string getPreamble()
		{
			string aString = getThreadName() + " - ";
			return aString;
		}

		// Log info
		internal void LogInfoEntry(string message)
		{
			if (m_log.IsInfoEnabled)
			{
				m_log.Info(getPreamble() + message);
			}
		}

		// Log info with exception
		internal void LogInfoEntry(string message, Exception e)
		{
			if (m_log.IsInfoEnabled)
			{
				m_log.Info(getPreamble() + message, e);
			}
		}

		// Log debug
		internal void LogDebugEntry(string message)
		{
			if (m_log.IsDebugEnabled)
			{
				m_log.Debug(getPreamble() + message);
			}
		}

		// Log debug with exception
		internal void LogDebugEntry(string message, Exception e)
		{
			if (m_log.IsDebugEnabled)
			{
				m_log.Debug(getPreamble() + message, e);
			}
		}

		private TaskExecutive()
		{
		}

		/// <summary>
		/// Singleton instance
		/// </summary>
		public static TaskExecutive Instance
		{
			get
			{
				lock (_syncroot)
				{
					if (s_instance == null)
						s_instance = new TaskExecutive();

					return s_instance;
				}
			}
		}

		public bool IsRunning
		{
			get { return _isRunning; }
		}

		public void Startup()
		{
			_isRunning = true;
		}

		/// <summary>
		/// Shut down all agent threads
		/// </summary>
		public void Shutdown()
		{
			lock (_syncroot)
			{
				_isRunning = false;

				foreach (AgentThread agentThread in _allThreads.Values)
				{
					agentThread.Shutdown();
				}

				// The dictionary is replaced rather than cleared. Later AddTask calls then create
				// fresh workers once Startup has run again.
				_allThreads = new Dictionary<string, AgentThread>();
			}
		}

		/// <summary>
		/// Schedule a task on the agent thread of its programmer,
		/// creating and starting that thread when needed.
		/// </summary>
		/// <param name="task">Task object</param>
		public bool AddTask(CommunicationAgent.Task task)
		{
			lock (_syncroot)
			{
				TestPreconditions();

				string programmerHandle = string.Empty;

				if (task.CommunicationAgent != null && !string.IsNullOrEmpty(task.CommunicationAgent.ProgrammerHandle))
				{
					programmerHandle = task.CommunicationAgent.ProgrammerHandle;
				}

				AgentThread agentThread = null;

				// Tasks without a programmer handle share a single thread keyed by the empty
				// string.
				if (_allThreads.ContainsKey(programmerHandle))
				{
					agentThread = _allThreads[programmerHandle];
				}
				else
				{
					agentThread = new AgentThread(programmerHandle, this);
					_allThreads.Add(programmerHandle, agentThread);
					// The thread is started under the singleton lock, so concurrent AddTask calls
					// for a new handle create exactly one worker.
					agentThread.StartThread();
				}

				return agentThread.AddTask(task);
			}
		}

		public void DeleteAllTaskToneGenerationTasks(bool invokeCallBack)
		{
			lock (_syncroot)
			{
				TestPreconditions();

				foreach (AgentThread agentThread in _allThreads.Values)
				{
					agentThread.DeleteAllTaskToneGenerationTasks(invokeCallBack);
				}
			}
		}

		/// <summary>
		/// Clear the programmer failure mode flag for the given programmer.
		/// </summary>
		/// <param name="programmerSerialNumber"></param>
		public void ClearProgrammerFailureMode(string programmerSerialNumber)
		{
			lock (_syncroot)
			{
				foreach (AgentThread agentThread in _allThreads.Values)
				{
					if (agentThread.SerialNumber == programmerSerialNumber)
					{
						agentThread.ClearProgrammerFailureMode();
					}
				}
			}
		}

		/// <summary>
		/// Abort the Programming tasks for the provided CommunicationAgent.
		/// </summary>
		/// <param name="commAgent"></param>
		public void AbortTasksForCommunicationAgent(CommunicationAgent commAgent)
		{
			// Looks up the thread before the running check, so an unknown agent is ignored even
			// when the executive is stopped.
			AgentThread agentThread = GetAgentThreadForCommAgent(commAgent);

			if (agentThread != null)
			{
				TestPreconditions();
				agentThread.AbortTasksForCommunicationAgent(commAgent);
			}
		}

		private AgentThread GetAgentThreadForCommAgent(CommunicationAgent commAgent)
		{
			lock (_syncroot)
			{
				AgentThread result = null;

				if (commAgent == null && _allThreads.ContainsKey(string.Empty))
				{
					result = _allThreads[string.Empty];
				}
				else if (commAgent != null)
				{
					foreach (KeyValuePair<string, AgentThread> entry in _allThreads)
					{
						if (entry.Key == commAgent.ProgrammerHandle)
						{
							result = entry.Value;
							break;
						}
					}
				}

				return result;
			}
		}

		/// <summary>
		/// If someone executed any other task recently, there is no need to execute the ping.
		/// </summary>
		/// <param name="side"></param>
		/// <param name="span"></param>
		/// <param name="serialNumber"></param>
		/// <returns></returns>
		public bool ShouldExecutePingTask(Side side, TimeSpan span, string serialNumber)
		{
			lock (_syncroot)
			{
				foreach (AgentThread agentThread in _allThreads.Values)
				{
					if (agentThread.SerialNumber == serialNumber)
					{
						return agentThread.ShouldExecutePingTask(side, span);
					}
				}

				// A serial number with no worker always pings.
				return true;
			}
		}

		public void ResetCommunicationTimeStamps()
		{
			lock (_syncroot)
			{
				foreach (AgentThread agentThread in _allThreads.Values)
				{
					agentThread.ResetCommunicationTimeStamps();
				}
			}
		}

		/// <summary>
		/// Test preconditions
		/// </summary>
		private void TestPreconditions()
		{
			if (!_isRunning)
				throw new InvalidOperationException(
					"Communications thread not initialized");
		}
		#endregion


		#region Converted from the Task Executive Agent code written for the Framework
		/// <summary>
		/// Time stamp used for scheduling tasks.
		/// Time stamps are non-canonical. All comparisons made
		/// between two time stamps expect that the two time stamps
		/// are within Int32.MaxValue msecs of each other.  If this
		/// assumption is violated, the comparision returns garbage,
		/// just like using Byte.Parse on a big integer does.
		/// 
		/// Instead of cluttering up every piece of code that
		/// schedules a task, this calss remaps AgentTimeStamp so
		/// that timestamp used in the agent lops off the last sign
		/// bit.  Meaning that all comparisions are no longer between
		/// different time instants. Comparing two stamps A and B is now
		/// basically an integer comparison (albeit hidden).
		/// </summary>
		public class TimeStamp : IComparable
		{
			private static Stopwatch _timer = Stopwatch.StartNew();

			/// <summary>
			/// Used for _timestamp -> Int32.MaxValue;
			/// </summary>
			public static readonly TimeStamp MaxValue = new TimeStamp(Int32.MaxValue);

			/// <summary>
			/// Used for _timestamp -> Int32.MinValue;
			/// </summary>
			public static readonly TimeStamp MinValue = new TimeStamp(Int32.MinValue);

			/// <summary>
			/// used for time in msecs.
			/// </summary>
			private int _timestamp;

			private TimeStamp()
			{
				// The stopwatch's elapsed milliseconds are cast to int, so after about 24.8 days
				// the value wraps into the negative range. The comparison and arithmetic operators
				// are built to tolerate that wrap.
				_timestamp = (int)_timer.ElapsedMilliseconds;
			}

			/// <summary>
			/// Builds a stamp from a raw millisecond value without reading the clock; used only for
			/// the MaxValue and MinValue sentinels and for results of the arithmetic operators.
			/// </summary>
			private TimeStamp(int timestamp)
			{
				_timestamp = timestamp;
			}

			/// <summary>
			/// Static property to get canonical instance of the current stamp.
			/// </summary>
			public static TimeStamp Now
			{
				get
				{
					return new TimeStamp();
				}
			}

			#region Overloaded operators
			public override int GetHashCode() { return _timestamp.GetHashCode(); }
			override public string ToString()
			{
				return _timestamp.ToString(CultureInfo.InvariantCulture);
			}

			public override bool Equals(object obj)
			{
				if (obj == null || obj.GetType() != typeof(TimeStamp))
					return false;

				return (int)this == (int)(TimeStamp)obj;
			}

			static public bool operator <(TimeStamp lhs, TimeStamp rhs)
			{
				// A null stamp sorts before any non-null stamp, and two nulls are neither less nor
				// greater than each other.
				if ((object)lhs == null)
				{
					if ((object)rhs != null)
						return true;

					return false;
				}

				return lhs.CompareTo(rhs) < 0;
			}

			static public bool operator <=(TimeStamp lhs, TimeStamp rhs)
			{
				return lhs < rhs || lhs == rhs;
			}

			static public bool operator >(TimeStamp lhs, TimeStamp rhs)
			{
				if ((object)lhs == null)
					return false;

				return lhs.CompareTo(rhs) > 0;
			}

			static public bool operator >=(TimeStamp lhs, TimeStamp rhs)
			{
				return lhs > rhs || lhs == rhs;
			}

			static public bool operator ==(TimeStamp lhs, TimeStamp rhs)
			{
				if ((object)lhs == null)
					return ((object)rhs == null);

				return lhs.Equals(rhs);
			}

			static public bool operator !=(TimeStamp lhs, TimeStamp rhs)
			{
				return !(lhs == rhs);
			}

			static public TimeDiff operator -(TimeStamp end, TimeStamp start)
			{
				// The raw int difference is taken in long, so it cannot overflow here. When it is
				// negative but the stamps compare end-after-start, end has wrapped past
				// Int32.MaxValue and the ring distance is used instead.
				long diff = (int)end - (int)start;

				if (diff < 0 && end > start)
				{
					// Since this is a non-canonical time instant,
					// we must take into account the fact that the
					// actual difference between the two instants might
					// require wrapping around (two points A and B in a ring imagination).
					diff += 0xFFFFFFFF;
				}

				// Int32.MaxValue is excluded from the valid range, so a difference of exactly that
				// size also throws. CommunicationsThreadProc catches this and runs the next task
				// at once.
				if (diff < Int32.MinValue || diff >= Int32.MaxValue)
				{
					throw new OverflowException("The difference between start and end exceeds valid range of [Int32.MinValue, Int32.MaxValue)");
				}

				return TimeDiff.FromMilliseconds((int)diff);
			}

			static public TimeStamp operator +(TimeStamp timestamp, TimeDiff duration)
			{
				// Adding past Int32.MaxValue wraps into the negative range, which matches how the
				// stamp clock itself wraps. For example, MaxValue - 1 plus 5 ms gives MinValue +
				// 3.
				long result = (long)timestamp + (int)duration;

				if (result >= Int32.MaxValue)
				{
					// Wrap the result around past Int32.MaxValue into the negative range.
					result = (Int64)Int32.MinValue + (result - Int32.MaxValue);
				}

				return new TimeStamp((int)result);
			}

			static public TimeStamp operator -(TimeStamp timestamp, TimeDiff duration)
			{
				// This is the mirror of the wrap in addition. Going below Int32.MinValue continues
				// down from Int32.MaxValue.
				long result = (long)timestamp - (int)duration;

				if (result < Int32.MinValue)
				{
					// Reverse the roll over that happens with subtraction.
					result = Int32.MaxValue - ((Int64)Int32.MinValue - result);
				}

				return new TimeStamp((int)result);
			}

			static public explicit operator int(TimeStamp timestamp)
			{
				return timestamp._timestamp;
			}

			static public explicit operator long(TimeStamp timestamp)
			{
				return timestamp._timestamp;
			}

			#endregion
			#region Implementation of IComparable
			public int CompareTo(object obj)
			{
				// A null or foreign object always compares as less than this stamp, and CompareTo
				// never throws on it.
				if (obj == null || obj.GetType() != typeof(TimeStamp))
					return 1;

				int comp = 0, rhs = ((TimeStamp)obj)._timestamp;

				if (rhs != _timestamp)
				{
					// Special care must be taken when the time-value represented by this time stamp
					// is close to the Int32.MaxValue/MinValue boundary. When the value is close to this boundary,
					// time stamps that appear before this timestamp may have overflowed from Int32.MaxValue/MinValue
					// and, hence, must be considered to be later than this time stamp and vice versa.
					if (_timestamp == MaxValue._timestamp)
						comp = 1;
					else if (rhs == MaxValue._timestamp)
						comp = -1;
					else
					{
						// Compute the median value within the space allocated to the time stamps.
						// If the time-value of the time stamp being compared to is less than the median value,
						// it means that it appeared before the time stamp.
						long median = ((long)MaxValue._timestamp - (long)MinValue._timestamp) >> 1;
						int m, n;

						if (_timestamp < rhs)
						{
							m = _timestamp;
							n = rhs;

							// Time stamps appear before this time stamp.
							comp = -1;
						}
						else
						{
							m = rhs;
							n = _timestamp;

							// Time stamps appear after this time stamp.
							comp = 1;
						}

						// Uses long arithmetic so that the gap between two ints of opposite sign
						// cannot overflow.
						if ((long)n - (long)m > median)
						{
							// Negate the result (if this time stamp is less than rhs result of -1,
							// then this time stamp is greater than rhs with result 1).
							comp = -comp;
						}
					}
				}

				return comp;
			}
			#endregion
		}

		/// <summary>
		/// Time difference used for scheduling the time between two Time Stamps.
		/// This class encapsulates duration based on the _timestamp unit (mseconds).
		/// </summary>
		public class TimeDiff : IComparable
		{
			public static readonly TimeDiff Zero = new TimeDiff(0);

			private int _duration;

			private TimeDiff(int duration)
			{
				// Any value below -1 collapses to -1, which WaitHandle treats as an infinite wait.
				// So a negative result of the TimeDiff subtraction operator never reads as a large
				// negative timeout.
				_duration = (duration < -1) ? -1 : duration;
			}

			public static TimeDiff FromMilliseconds(int milliseconds)
			{
				return new TimeDiff(milliseconds);
			}

			public static TimeDiff FromMilliseconds(double milliseconds)
			{
				// The value is rounded half away from zero before truncation to int, so 1.5 ms
				// becomes 2 ms.
				return new TimeDiff((int)Math.Round(milliseconds, MidpointRounding.AwayFromZero));
			}

			#region Overloaded operators
			public override int GetHashCode() { return _duration.GetHashCode(); }
			override public string ToString()
			{
				return _duration.ToString(CultureInfo.InvariantCulture);
			}

			public override bool Equals(object obj)
			{
				if (obj == null || obj.GetType() != typeof(TimeDiff))
					return false;

				return (int)this == (int)(TimeDiff)obj;
			}

			static public TimeDiff operator -(TimeDiff lhs, TimeDiff rhs)
			{
				return new TimeDiff(lhs._duration - rhs._duration);
			}

			static public bool operator <(TimeDiff lhs, TimeDiff rhs)
			{
				if ((object)lhs == null)
				{
					if ((object)rhs != null)
						return true;

					return false;
				}

				return lhs.CompareTo(rhs) < 0;
			}

			static public bool operator <=(TimeDiff lhs, TimeDiff rhs)
			{
				return lhs < rhs || lhs == rhs;
			}

			static public bool operator >(TimeDiff lhs, TimeDiff rhs)
			{
				if ((object)lhs == null)
					return false;

				return lhs.CompareTo(rhs) > 0;
			}

			static public bool operator >=(TimeDiff lhs, TimeDiff rhs)
			{
				return lhs > rhs || lhs == rhs;
			}

			static public bool operator ==(TimeDiff lhs, TimeDiff rhs)
			{
				if ((object)lhs == null)
					return ((object)rhs == null);

				return lhs.Equals(rhs);
			}

			static public bool operator !=(TimeDiff lhs, TimeDiff rhs)
			{
				return !(lhs == rhs);
			}

			static public explicit operator int(TimeDiff duration)
			{
				return duration._duration;
			}
			#endregion

			#region Implementation of IComparable
			public int CompareTo(object obj)
			{
				if (obj == null || obj.GetType() != typeof(TimeDiff))
					return 1;

				int rhs = (int)(TimeDiff)obj;

				if (_duration < rhs)
					return -1;

				else if (_duration == rhs)
					return 0;

				return 1;
			}
			#endregion
		}

		/// <summary>
		/// Task Queue
		/// </summary>
		internal class TaskList
		{
			#region Variables
			protected static readonly log4net.ILog m_log =
			log4net.LogManager.GetLogger(typeof(TaskList));

			internal string SerialNumber { get; private set; }

			private string getThreadName()
			{
				Thread aThread = Thread.CurrentThread;
				return aThread.Name;
			}

			// standard log entry leader - to make it easier to cannibalize the output
			private string getPreamble()
			{
				string aString = getThreadName() + " - ";
				return aString;
			}

			// Log info
			private void LogInfoEntry(string message)
			{
				if (m_log.IsInfoEnabled)
				{
					m_log.Info(getPreamble() + message);
				}
			}

			// Log info with exception
			private void LogInfoEntry(string message, Exception e)
			{
				if (m_log.IsInfoEnabled)
				{
					m_log.Info(getPreamble() + message, e);
				}
			}

			// Log debug
			private void LogDebugEntry(string message)
			{
				if (m_log.IsDebugEnabled)
				{
					m_log.Debug(getPreamble() + message);
				}
			}

			// Log debug with exception
			private void LogDebugEntry(string message, Exception e)
			{
				if (m_log.IsDebugEnabled)
				{
					m_log.Debug(getPreamble() + message, e);
				}
			}

			/// <summary>
			/// Task queue mutex
			/// </summary>
			private object _taskQueueMutex = new object();

			/// <summary>
			/// Time between waiting tasks
			/// </summary>
			private readonly static TimeDiff timeIncrement = TimeDiff.FromMilliseconds(1);

			/// <summary>
			/// Scheduling lists
			/// </summary>
			private SortedList[] _taskLists = new SortedList[2];

			/// <summary>
			/// Executing task
			/// </summary>
			private CommunicationAgent.Task _executingTask;


			/// <summary>
			/// Set when the Programmer fails due to COM Exception or remote failure
			/// Once set, no ping tasks are run until a programming task starts.
			/// It is reset when CommunicationAgent.reset() method is called.
			/// </summary>
			private bool _inProgrammerFailureMode = false;

			/// <summary>
			/// Last communication time left
			/// </summary>
			private TimeStamp _leftLastCommunicationTime;

			/// <summary>
			/// Last communication time right
			/// </summary>
			private TimeStamp _rightLastCommunicationTime;
			#endregion

			/// <summary>
			/// Initializes a new instance of the <see cref="T:TaskList"/> class.
			/// </summary>
			public TaskList(string serialNumber)
			{
				SerialNumber = serialNumber;

				_taskLists[(int)TaskPriority.High] = new SortedList();
				_taskLists[(int)TaskPriority.Normal] = new SortedList();
			}

			/// <summary>
			/// Record the last update time
			/// </summary>
			/// <param name="side">side to update</param>
			/// <param name="time">update time</param>
			private void UpdateTimeStamp(Side side, TimeStamp time)
			{
				// A connection-status task counts as contact only for sides that reported
				// Connected. Wireless-level tasks never count.
				if (_executingTask is CommunicationAgent.TaskGetInstrumentConnectionStatus)
				{
					CommunicationAgent.TaskGetInstrumentConnectionStatus task = (CommunicationAgent.TaskGetInstrumentConnectionStatus)_executingTask;
					if (task.StatusDictionary.ContainsKey(side) && task.StatusDictionary[side] == InstrumentConnectionStatus.Connected)
					{
						UpdateTimeStampDictionary(side, time);
					}
				}
				else if (!(_executingTask is TaskGetWirelessAidLevels)) 
				{
					UpdateTimeStampDictionary(side, time);
				}
			}

			private void UpdateTimeStampDictionary(Side side, TimeStamp timestamp)
			{
				if (side == Side.Left)
				{
					_leftLastCommunicationTime = timestamp;
				}
				else if (side == Side.Right)
				{
					_rightLastCommunicationTime = timestamp;
				}
			}

			/// <summary>
			/// Execute pending waiting tasks.
			/// </summary>
			/// <param name="nextTaskTime">
			/// Receives next due waiting task time.
			/// </param>
			public void ExecuteNextWaitingTask(out TimeStamp nextTaskTime)
			{
				// Lists are scanned in index order, so the list stored at the TaskPriority.High
				// index must sort before the Normal index for priority to hold.
				foreach (SortedList _taskList in _taskLists)
				{
					TimeStamp taskTime;

					// Get next waiting task
					lock (_taskQueueMutex)
					{
						// This function removes waiting task from the queue.
						_executingTask = GetNextWaitingTask(_taskList, out taskTime);
					}

					if (_executingTask != null)
					{
						// Execute task
						bool retry;
						// Assumes that the task's ToString returns a type name that Type.GetType
						// can resolve. If it cannot, taskType is null and the log line below
						// throws.
						Type taskType = Type.GetType(_executingTask.ToString());

						LogInfoEntry("Start task: " + taskType.Name + " Side(s): " + _executingTask.Side.ToString());
						TimeStamp startTime = TimeStamp.Now;

						// Execute runs outside the queue lock, so other threads can add or abort
						// tasks while a long device call is in progress.
						_executingTask.Execute(out retry);

						TimeStamp finishTime = TimeStamp.Now;
						TimeDiff duration = finishTime - startTime;

						LogInfoEntry("End Task: Duration: " + taskType.Name + " Side(s): " + _executingTask.Side.ToString() + ",  " + duration.ToString() + " msecs");

						// Only tasks that succeed refresh the last-communication time.
						// ShouldExecutePingTask relies on this time to decide whether a ping is
						// still needed.
						if (_executingTask.Exception == null)
						{
							switch (_executingTask.Side)
							{
								case Side.Left:
									{
										LogInfoEntry("Update Left Communication Time. Task: " + taskType.Name);
										UpdateTimeStamp(Side.Left, finishTime);
										break;
									}

								case Side.Right:
									{
										LogInfoEntry("Update Right Communication Time. Task: " + taskType.Name);
										UpdateTimeStamp(Side.Right, finishTime);
										break;
									}

								case Side.Binaural:
									{
										LogInfoEntry("Update Left Communication Time. Task: " + taskType.Name);
										UpdateTimeStamp(Side.Left, finishTime);
										LogInfoEntry("Update Right Communication Time. Task: " + taskType.Name);
										UpdateTimeStamp(Side.Right, finishTime);
										break;
									}
							}
						}

						bool __isProgrammerRecoveryTask = IsProgrammerRecoveryTask(_executingTask);
						bool __isProgrammerFailure =
							IsProgrammerInFailureMode(_executingTask.Exception);

						// A recovery task that hits a programmer failure does not raise failure
						// mode again, because recovery tasks must still be able to run while the
						// flag is set.
						if (__isProgrammerFailure && !__isProgrammerRecoveryTask)
						{
							lock (_taskQueueMutex)
							{
								// Failure mode is only ever set for a thread that has a programmer
								// serial number. The thread without a specific programmer keeps
								// accepting every task.
								if (!String.IsNullOrEmpty(SerialNumber)) _inProgrammerFailureMode = true;
							}
						}

						// Lock [re]acquire as most operations are expected to
						// follow this instruction.
						lock (_taskQueueMutex)
						{
							// Interrupted exiting tasks aren't rescheduled (they're shutting down).
							// Aborted tasks aren't rescheduled either (they need to quit after Execute).
							// A null interval means the task isn't rescheduled.
							if (!retry && _executingTask.RepeatDuration != TimeDiff.Zero &&
								_executingTask.Exception == null && _executingTask == _taskList[taskTime])
							{
								// Reschedule it after its repeat duration postioned from its
								// start time. This is why start times are stored instead of
								// end times.
								TimeStamp nextTaskStart = startTime + _executingTask.RepeatDuration;

								// The start time may be is far enough in the past as to prevent the
								// next waiting task call from making progress.
								if (nextTaskStart < TimeStamp.Now)
									nextTaskStart = TimeStamp.Now;

								// Reschedule task
								AddTask(nextTaskStart, _executingTask);
							}

							// Rescheduling happens before this removal. AddTask searches for a
							// free slot, so the new key never collides with taskTime, which is
							// still present at that point.
							_taskList.Remove(taskTime);

							// While in failure mode, every queued task marked
							// AbortOnProgrammerFailure is removed and aborted after each
							// non-recovery task. Keys are first collected and then removed,
							// because a SortedList cannot be changed while it is being enumerated.
							if (!String.IsNullOrEmpty(SerialNumber) && _inProgrammerFailureMode && !__isProgrammerRecoveryTask)
							{
								List<CommunicationAgent.Task> tasksToBeAborted = new List<CommunicationAgent.Task>();

								foreach (SortedList type in _taskLists)
								{
									List<TimeStamp> toBeDeletedKeys = new List<TimeStamp>();

									foreach (TimeStamp addedTaskTime in type.Keys)
									{
										CommunicationAgent.Task addedTask = (CommunicationAgent.Task)type[addedTaskTime];

										if (addedTask.AbortOnProgrammerFailure)
										{
											tasksToBeAborted.Add(addedTask);
											toBeDeletedKeys.Add(addedTaskTime);
										}
									}

									foreach (TimeStamp addedTaskTime in toBeDeletedKeys)
									{
										type.Remove(addedTaskTime);
									}
								}

								foreach (CommunicationAgent.Task abortedTask in tasksToBeAborted)
								{
									LogInfoEntry("Aborting task: " + abortedTask.ToString() + " On Side(s): " + abortedTask.Side.ToString());
									abortedTask.Abort();
								}
							}

							_executingTask = null;
						}

						// At most one task runs per call. The High list is checked first, so due
						// High tasks always win over Normal ones.
						break;
					}
				}

				// Get next waiting task time
				nextTaskTime = GetNextTaskTime();
			}

			/// <summary>
			/// Checks the exception to determine if it signifies the programmer put itself in Failure Mode.
			/// </summary>
			/// <param name="ex"></param>
			/// <returns></returns>
			private bool IsProgrammerInFailureMode(Exception ex)
			{
				if (ex == null) return false;

				if (ex is ProgrammerNotRespondingException) return true;

				if (ex is RemoteProgrammerException) return true;

				return false;
			}

			/// <summary>
			/// Clears the Programmer Failure Mode flag
			/// </summary>
			public void ClearProgrammerFailureMode()
			{
				lock (_taskQueueMutex)
				{
					_inProgrammerFailureMode = false;
				}
			}

			/// <summary>
			/// Aborts the Programming task for the provided CommunicationAgent.
			/// </summary>
			/// <param name="commAgent"></param>
			public void AbortTasksForCommunicationAgent(CommunicationAgent commAgent)
			{
				List<CommunicationAgent.Task> toBeAbortedTasks = new List<CommunicationAgent.Task>();

				lock (_taskQueueMutex)
				{
					foreach (SortedList _taskList in _taskLists)
					{
						List<TimeStamp> toBeDeletedKeys = new List<TimeStamp>();

						foreach (TimeStamp addedTaskTime in _taskList.Keys)
						{
							CommunicationAgent.Task addedTask = (CommunicationAgent.Task)_taskList[addedTaskTime];

							// The running task is skipped because it is still inside Execute.
							// Aborts run after the lock is released, so callbacks cannot deadlock
							// against the queue.
							if (addedTask.CommunicationAgent == commAgent &&
								_executingTask != addedTask)
							{
								toBeAbortedTasks.Add(addedTask);
								toBeDeletedKeys.Add(addedTaskTime);
							}
						}

						foreach (TimeStamp addedTaskTime in toBeDeletedKeys)
						{
							_taskList.Remove(addedTaskTime);
						}
					}
				}

				foreach (CommunicationAgent.Task taskToAbort in toBeAbortedTasks)
				{
					taskToAbort.Abort();
				}
			}

			public void AbortAllTasks()
			{
				List<CommunicationAgent.Task> toBeAbortedTasks = new List<CommunicationAgent.Task>();

				lock (_taskQueueMutex)
				{
					foreach (SortedList _taskList in _taskLists)
					{
						List<TimeStamp> toBeDeletedKeys = new List<TimeStamp>();

						foreach (TimeStamp addedTaskTime in _taskList.Keys)
						{
							CommunicationAgent.Task addedTask = (CommunicationAgent.Task)_taskList[addedTaskTime];

							if (_executingTask != addedTask)
							{
								toBeAbortedTasks.Add(addedTask);
								toBeDeletedKeys.Add(addedTaskTime);
							}
						}

						foreach (TimeStamp addedTaskTime in toBeDeletedKeys)
						{
							_taskList.Remove(addedTaskTime);
						}
					}
				}

				foreach (CommunicationAgent.Task taskToAbort in toBeAbortedTasks)
				{
					LogDebugEntry("AbortAllTasks: Aborting task -> " + taskToAbort.ToString() +
						" On Side(s): " + taskToAbort.Side.ToString());
					taskToAbort.Abort();
				}
			}

			public void DeleteAllTaskToneGenerationTasks(bool InvokeCallBack)
			{
				List<CommunicationAgent.Task> toBeAbortedTasks = new List<CommunicationAgent.Task>();

				lock (_taskQueueMutex)
				{
					foreach (SortedList _taskList in _taskLists)
					{
						List<TimeStamp> toBeDeletedKeys = new List<TimeStamp>();

						foreach (TimeStamp addedTaskTime in _taskList.Keys)
						{
							CommunicationAgent.Task addedTask = (CommunicationAgent.Task)_taskList[addedTaskTime];

							if (_executingTask != addedTask && addedTask is Zenrovio.Hia.Audiology.Communications.Tasks.TaskToneGeneration)
							{
                                toBeAbortedTasks.Add(addedTask);
								toBeDeletedKeys.Add(addedTaskTime);
							}
						}

						foreach (TimeStamp addedTaskTime in toBeDeletedKeys)
						{
							_taskList.Remove(addedTaskTime);
						}
					}
				}

				foreach (CommunicationAgent.Task taskToAbort in toBeAbortedTasks)
				{
                    LogDebugEntry("DeleteAllTaskToneGenerationTasks: Deleting task -> " + taskToAbort.ToString() +
                        " On Side(s): " + taskToAbort.Side.ToString());
                    // When InvokeCallBack is false, tone tasks are removed from the queue without
                    // Abort being called.
                    if (InvokeCallBack)
                        taskToAbort.Abort();
				}
			}


			/// <summary>
			/// Schedule a task.
			/// </summary>
			/// <param name="task">
			/// Task object
			/// </param>
			public bool AddTask(CommunicationAgent.Task task)
			{
				return AddTask(TimeStamp.Now, task);
			}

			/// <summary>
			/// Schedule a task.
			/// This method can be used to reschedule failed tasks.
			/// </summary>
			/// <param name="startTime">Start time</param>
			/// <param name="task">
			/// Task object
			/// </param>
			private bool AddTask(TimeStamp startTime, CommunicationAgent.Task task)
			{
				bool result = false;

				lock (_taskQueueMutex)
				{
					bool __isProgRecoveryTask = IsProgrammerRecoveryTask(task);

					// The first clause is true whenever a serial number exists, so the
					// failure-mode checks only apply to the non-programmer thread. In practice its
					// flag is never set, so that thread accepts every task.
					if (!String.IsNullOrEmpty(SerialNumber) || (!_inProgrammerFailureMode) || (_inProgrammerFailureMode && __isProgRecoveryTask))
					{
						// Get task list
						SortedList taskList = GetTaskList(task.Priority);

						// Find unique start slot
						while (taskList.ContainsKey(startTime))
							startTime += timeIncrement;

						try
						{
							// Add task to list
							taskList.Add(startTime, task);
							result = true;
						}
						catch (SystemException e)
						{
							LogInfoEntry("AddTask: Exception while adding task -> " + e.ToString());
							LogInfoEntry("AddTask: Aborting task -> " + task.ToString() + " On Side(s): " + task.Side.ToString());
							task.Abort();
						}
					}
					else
					{
						// Tasks rejected here are aborted rather than silently dropped.
						task.Abort();
					}
				}

				return result;
			}

			/// <summary>
			/// Get next waiting task
			/// </summary>
			/// <param name="taskList">List of tasks to search in</param>
			/// <param name="timeKey">
			/// If added to the list, the time at which a task was added.
			/// </param>
			/// <returns>
			/// Next waiting task or null
			/// </returns>
			private CommunicationAgent.Task GetNextWaitingTask(SortedList taskList,
				out TimeStamp timeKey)
			{
				timeKey = TimeStamp.MinValue;

				// The lock is re-entrant, so taking it here is harmless when the caller already
				// holds it.
				lock (_taskQueueMutex)
				{
					if (taskList.Count < 1)
						return null;

					CommunicationAgent.Task result = null;

					TimeStamp tmp_taskTime = (TimeStamp)taskList.GetKey(0);

					// Only the earliest key is inspected. A task is returned only once it is due.
					// The task is not removed here, because the caller removes it after execution.
					if (tmp_taskTime <= TimeStamp.Now)
					{
						result = (CommunicationAgent.Task)taskList.GetByIndex(0);
						timeKey = tmp_taskTime;
					}

					return result;
				}
			}

			/// <summary>
			/// Get task list of specified priority
			/// </summary>
			/// <param name="priority">Task priority</param>
			/// <returns>Task list</returns>
			private SortedList GetTaskList(TaskPriority priority)
			{
				switch (priority)
				{
					case TaskPriority.High:
						{
							return _taskLists[(int)TaskPriority.High];
						}

					case TaskPriority.Normal:
						{
							return _taskLists[(int)TaskPriority.Normal];
						}

					default:
						{
							throw new ArgumentOutOfRangeException("Unsupported TaskPriority");
						}
				}
			}

			#region Communication Behavior
			/// <summary>
			/// Gets the due time of next waiting task e.g. GetNextTaskTime
			/// </summary>
			/// <returns>Next task execution time</returns>
			private TimeStamp GetNextTaskTime()
			{
				TimeStamp result = TimeStamp.MaxValue;

				lock (_taskQueueMutex)
				{
					foreach (SortedList _taskList in _taskLists)
					{
						if (_taskList.Count < 1)
							continue;

						TimeStamp tmp_taskTime = (TimeStamp)(_taskList.GetKey(0));

						// `<=` uses the wrap-aware comparison, so the earliest due time across
						// both lists is found even across the int wrap. MaxValue is returned when
						// both lists are empty.
						if (tmp_taskTime <= result)
							result = tmp_taskTime;
					}
				}

				return result;
			}

			/// <summary>
			/// Determine if the task is the Programmer Recovery task or any of the recovery task
			/// </summary>
			/// <param name="task"></param>
			/// <returns></returns>
			bool IsProgrammerRecoveryTask(CommunicationAgent.Task task)
			{
				return task is TaskProgrammerRecovery ||
					 task is TaskCloseProgrammingService ||
					 task is TaskNoOperationCompletionMarker ||
					 task is Zenrovio.Hia.Audiology.Communications.Tasks.TaskProgrammerDetectProgrammerTypes ||
					 task is Zenrovio.Hia.Audiology.Communications.Tasks.TaskProgrammerDetectAll;
			}


			/// <summary>
			/// Determines whether a ping task should be placed on the queue for execution.
			/// 
			/// Ping tasks shouldn't be queued when other tasks have been excuted recently
			/// since the other tasks would have determined probed the instrument.
			/// </summary>
			/// <param name="side"></param>
			/// <param name="span"></param>
			/// <returns></returns>
			public bool ShouldExecutePingTask(Side side, TimeSpan span)
			{
				// Any side whose last successful contact is at least span old makes the ping
				// worthwhile. For Both, one stale side is enough.
				TimeDiff duration = TimeDiff.FromMilliseconds(span.TotalMilliseconds);
				TimeStamp now = TimeStamp.Now;

				return GetTimeStamps(side).Any(timestamp => now - timestamp >= duration);
			}

			public void ResetCommunicationTimeStamps()
			{
				// These fields are written without the queue lock; GetValueOrDefault handles a
				// null stamp by falling back.
				_leftLastCommunicationTime = null;
				_rightLastCommunicationTime = null;
			}

			private TimeStamp GetValueOrDefault(Side side)
			{
				TimeStamp stamp = (side == Side.Left ? _leftLastCommunicationTime :
					_rightLastCommunicationTime);

				// With no recorded contact, the time is taken as two polling intervals ago, so the
				// first ping check for that side is treated as stale.
				return stamp ?? (TimeStamp.Now -
					TimeDiff.FromMilliseconds(SDKAppSettings.AudiologyCommunicationsPollingIntervalInMs * 2));
			}

			private IEnumerable<TimeStamp> GetTimeStamps(Side side)
			{
				switch (side)
				{
					case Side.Binaural:
						yield return GetValueOrDefault(Side.Left);
						yield return GetValueOrDefault(Side.Right);
						break;

					case Side.Left:
						yield return GetValueOrDefault(Side.Left);
						break;

					case Side.Right:
						yield return GetValueOrDefault(Side.Right);
						break;
				}
			}
			#endregion
		}

		/// <summary>
		/// Agent Thread
		/// Executes scheduled tasks.
		/// </summary>
		internal class AgentThread
		{
			#region Variables
			internal string _programmerHandle;
			private TaskExecutive _taskExecutive;

			internal string SerialNumber { get; private set; }

			/// <summary>
			/// Communication background thread
			/// </summary>
			internal Thread _commThread;

			/// <summary>
			/// Communications thread startup complete event
			/// </summary>
			internal AutoResetEvent _commThreadStartupComplete =
				new AutoResetEvent(false);

			/// <summary>
			/// Communication thread event use to wake the thread
			/// </summary>
			internal AutoResetEvent _wakeThreadEvent =
				new AutoResetEvent(false);

			/// <summary>
			/// Communication thread shut down event
			/// </summary>
			internal AutoResetEvent _shutdownCommThreadEvent =
				new AutoResetEvent(false);

			/// <summary>
			/// Wait on the communication thread to exit
			/// </summary>
			internal AutoResetEvent _commThreadExitingEvent =
				new AutoResetEvent(false);

			/// <summary>
			/// Timeout default
			/// </summary>
			private readonly static TimeDiff timeoutDefault =
				TimeDiff.FromMilliseconds(-1);

			/// <summary>
			/// Tasks to execute
			/// </summary>
			internal TaskList _tasks;

			private bool _isRunning = false;

			internal ThreadPrioritizer _prioritizer;
			#endregion

			internal AgentThread(string progHandle, TaskExecutive taskExec)
			{
				_programmerHandle = progHandle;
				_taskExecutive = taskExec;

				// Initialize tasks
				if (_programmerHandle == string.Empty)
				{
					SerialNumber = string.Empty;
				}
				else
				{
					// An empty handle means the shared thread for tasks without a programmer. Its
					// empty serial number turns off failure-mode handling.
					SerialNumber = ProgrammerHandleParser.ParseHandle(_programmerHandle, false).SerialNumber;
				}
				_tasks = new TaskList(SerialNumber);
			}

			internal void StartThread()
			{
				// Initialize thread control signals and startup sequence
				_commThreadStartupComplete.Reset();
				_commThreadExitingEvent.Reset();

				// Start communication thread
				_commThread = new Thread(CommunicationsThreadProc);
				_commThread.IsBackground = true;

				_isRunning = true;

				// Prioritize the thread
				_prioritizer = new ThreadPrioritizer(_commThread, false);
				// The thread starts at the lowest configured burst priority. Before the
				// prioritizer starts, this is its only priority.
				_commThread.Priority = _prioritizer.LowestPriority;
				// The apartment state must be set before Start. Device calls made on this thread
				// run in an STA.
				_commThread.SetApartmentState(ApartmentState.STA);

				{
					// Name the background thread
					string threadName = "CommBGThread_";

					if (_programmerHandle.Length > 0)
					{
						threadName += ProgrammerHandleParser.ParseHandle(_programmerHandle, false).DisplayName;
						threadName += "_SN";
						threadName += ProgrammerHandleParser.ParseHandle(_programmerHandle, false).SerialNumber;
					}
					else
					{
						threadName += "NonProgrammerSpecific";
					}
					_commThread.Name = threadName;
				}

				_commThread.Start();

				// Blocks until the worker has started, so the prioritizer cannot start adjusting a
				// thread that has not yet begun.
				_commThreadStartupComplete.WaitOne();

				// Start the thread casting on a separate thread
				_prioritizer.Start();
			}

			/// <summary>
			/// Entry point for the communication thread.
			/// </summary>
			private void CommunicationsThreadProc()
			{
				try
				{
					// Thread created and running, signal the waiting thread
					_commThreadStartupComplete.Set();

					// Array of wait handles
					WaitHandle[] waitHandles = new WaitHandle[]
				{
					_wakeThreadEvent, _shutdownCommThreadEvent
				};

					// Execute waiting tasks until we receive termination event
					bool exit = false;
					while (!exit)
					{
						TimeStamp nextTaskTime;

						// Execute tasks and get time of next waiting task
						_tasks.ExecuteNextWaitingTask(out nextTaskTime);

						TimeDiff timeout;

						// Calculate time out
						if (nextTaskTime == TimeStamp.MaxValue)
						{
							timeout = timeoutDefault;
						}
						else
						{
							try
							{
								TimeStamp currentTime = TimeStamp.Now;
								timeout = nextTaskTime - currentTime;

								// if the currentTime increments so that execution time is past nextTaskTime
								// then right here timeout would go negative.  This should be caught and taken care
								// of below.
								if (timeout < TimeDiff.Zero)
								{
									timeout = TimeDiff.Zero;
								}
							}
							catch (OverflowException)
							{
								// Execute next waiting task event
								timeout = TimeDiff.Zero;
							}
						}

						// A zero timeout skips the blocking wait, but still polls shutdown so that
						// a busy queue cannot prevent exit.
						if (timeout != TimeDiff.Zero)
						{
							// Wait for a next waiting task execution time or termination event
							int index = WaitHandle.WaitAny(waitHandles,
								(int)timeout, false);

							if (index != WaitHandle.WaitTimeout)
							{
								// Check if it is termination event 
								if (waitHandles[index] == _shutdownCommThreadEvent)
									exit = true;
							}
						}
						else
						{
							// Use zero timeout to check if the agent is terminating
							// otherwise thread spins while there are no tasks waiting
							bool result =
								_shutdownCommThreadEvent.WaitOne((int)(TimeDiff.Zero), false);

							if (result)
							{
								exit = true;
							}
						}
					}
				}
				catch (Exception e)
				{
					_taskExecutive.LogInfoEntry("Abnormal exit due to an exception.", e);
					CommunicationsService.FireSystemFailureEvent(e);

					_isRunning = false;
				}

				// Signal shut down
				_commThreadExitingEvent.Set();
			}

			/// <summary>
			/// Shut down communication background thread
			/// https://msdn.microsoft.com/en-us/library/vstudio/0ww43y3b(v=vs.100).aspx
			/// http://stackoverflow.com/questions/15441097/why-does-this-cause-an-intermittent-thread-join-exception?rq=1
			/// 
			/// This method should be called a single time by a thread signalling the
			/// background thread to exit.  This should happen specifically from the UI
			/// thread which shut this thing down.
			/// </summary>
			internal void Shutdown()
			{
				_isRunning = false;

				bool joinSucceeded = true;

				TimeSpan joinTimeSpan = new TimeSpan(0, 0, 0, 5);

				// The prioritizer is stopped before the worker, so it does not keep changing the
				// priority of a thread that is exiting.
				StopPrioritizer();

				if (_commThread != null)
				{
					// Kill pending tasks
					AbortAllTasks();

					// Signal exit
					_shutdownCommThreadEvent.Set();

					// Must wait here to let (it may not exit by itself) the thread shut down.
					_commThreadExitingEvent.WaitOne();
					try
					{
						// Wait to join with the thread for up to 5 seconds.
						// If this doesn't return true then the thread did not
						// shut down so there is nothing we can do to avoid problems.
						joinSucceeded = _commThread.Join(joinTimeSpan);

						if (!joinSucceeded)
						{
							// If the join didn't succeed then capture the state of the thread.
							// to make debugging this much easier.
							_taskExecutive.LogInfoEntry("Communication Background thread did not join within the time allocated.");
							_taskExecutive.LogInfoEntry("Communication Background thread state is -> " + _commThread.ThreadState.ToString());
							_taskExecutive.LogInfoEntry("Communication Background thread IsAlive state -> " + _commThread.IsAlive.ToString());
							_taskExecutive.LogInfoEntry("Communication Background thread -> " + _commThread.ToString());
						}

					}
					catch (System.ArgumentOutOfRangeException aoore)
					{
						// If an exception happened then log it with the state of the background
						// thread so we can better understand what happend.
						_taskExecutive.LogInfoEntry("Main UI Thread exception while shutting down the Communications Background thread exception.", aoore);
					}
					catch (System.Threading.ThreadStateException tse)
					{
						// If an exception happened then log it with the state of the background
						// thread so we can better understand what happend.
						_taskExecutive.LogInfoEntry("Main UI Thread exception while shuting down the Communication Background thread exception.", tse);
					}

					// NOTE: This abdicates responsibility for the thread.
					// The thread itself *must* exit, or it is left in
					// a zombie state.
					_commThread = null;
					// The event is reset so that a later StartThread on this object does not exit
					// immediately.
					_shutdownCommThreadEvent.Reset();
				}
			}

			/// <summary>
			/// Abort all tasks
			/// </summary>
			private void AbortAllTasks()
			{
				_tasks.AbortAllTasks();
			}

			/// <summary>
			/// Stops and discards the prioritizer.
			/// </summary>
			private void StopPrioritizer()
			{
				if (_prioritizer != null)
				{
					_prioritizer.Shutdown();
					_prioritizer = null;
				}
			}

			#region Public statics
			/// <summary>
			/// Test preconditions
			/// </summary>
			private void TestPreconditions()
			{
				if (!_isRunning)
					throw new InvalidOperationException(
						"Communications thread not initialized");
			}

			/// <summary>
			/// Schedule a task.
			/// </summary>
			/// <param name="task">Task object</param>
			public bool AddTask(CommunicationAgent.Task task)
			{
				// Make sure service is running
				TestPreconditions();

				// Add task
				bool result = _tasks.AddTask(task);

				// Wake up thread if task was added
				if (result)
				{
					// Set wake event
					_wakeThreadEvent.Set();
				}

				return result;
			}

			public void DeleteAllTaskToneGenerationTasks(bool InvokeCallBack)
			{
				// Make sure service is running
				TestPreconditions();

				_tasks.DeleteAllTaskToneGenerationTasks(InvokeCallBack);
			}

			/// <summary>
			/// Clear the programmer failure mode flag.
			/// </summary>
			public void ClearProgrammerFailureMode()
			{
				_tasks.ClearProgrammerFailureMode();
			}

			/// <summary>
			/// Abort the Programming tasks for the provided CommunicationAgent.
			/// </summary>
			/// <param name="commAgent"></param>
			public void AbortTasksForCommunicationAgent(CommunicationAgent commAgent)
			{
				// Make sure service is running
				TestPreconditions();

				_tasks.AbortTasksForCommunicationAgent(commAgent);
			}

			/// <summary>
			/// If someone executed any other task recently, there is no need to execute the ping.
			/// </summary>
			/// <param name="side"></param>         
			/// <param name="span"></param>         
			/// <returns></returns>
			public bool ShouldExecutePingTask(Side side, TimeSpan span)
			{
				return _tasks.ShouldExecutePingTask(side, span);
			}

			public void ResetCommunicationTimeStamps()
			{
				_tasks.ResetCommunicationTimeStamps();
			}
			#endregion


		}
		#endregion
	}
}
