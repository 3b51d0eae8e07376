/*
 * Computes the next daily or weekly run time from a frequency and an hour, arms a one-shot timer
 * for it, and raises TaskTimeArrived when it fires. Nothing runs until SetPreferences is called. A
 * frequency of Never or a time of AtStartup removes the timer instead. Each firing re-arms the
 * timer before raising the event.
 */
using System;
using Zenrovio.nFusionUpdater.Common;
using System.Timers;

namespace Zenrovio.nFusionUpdater.WindowsService
{
	public class Scheduler : IDisposable
	{
		private SchedulerFrequency frequency;
		private SchedulerTime time;
		private Timer timer;

	    public Scheduler()
	    {

	    }

		/// <summary>
		/// Called when Preferences.TaskTime arrives.
		/// </summary>
		public event EventHandler TaskTimeArrived;

		public void SetPreferences(SchedulerFrequency newFrequency, SchedulerTime newTime)
		{
			frequency = newFrequency;
			time = newTime;

			SetTimer();
		}

		/// <summary>
		/// Reuses an existing timer, stopping it before it is given a new interval.
		/// </summary>
		private void SetTimer()
		{
			if (frequency == SchedulerFrequency.Never || time == SchedulerTime.AtStartup)
			{
				DisposeTimer();
				return;
			}

			if (null == timer)
			{
				timer = new Timer();
				timer.AutoReset = false;
				timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
			}
			else
			{
				timer.Stop();
			}

			// CalculateTaskTime always returns a future time, which keeps the interval positive as
			// Timer.Interval requires.
			TimeSpan timerDelay = CalculateTaskTime() - DateTime.Now;
			timer.Interval = timerDelay.TotalMilliseconds;
			timer.Start();
		}

		private DateTime CalculateTaskTime()
		{
			// The extra second pushes a task time that is due right now to the next occurrence, so
			// re-arming at the moment of firing does not schedule the same time again.
			DateTime now = DateTime.Now + TimeSpan.FromSeconds(1);

			if (frequency == SchedulerFrequency.EveryDay)
			{
				// Determine next task date (today), is treated like a daily or once at start.
				var result = DateTime.Today + SchedulerTimeToTimeSpan(time);

				// If time has already passed today, start tomorrow.
				if (result < now)
				{
					result += TimeSpan.FromDays(1);
				}

				return result;
			}
			else if (frequency >= SchedulerFrequency.EverySunday && frequency <= SchedulerFrequency.EverySaturday)
			{
				DayOfWeek taskDayOfWeek = ConvertFrequencyToDayOfWeek();

				// Calculate number of days from this day to task day of week.
				var numDaysToAdd = taskDayOfWeek - now.DayOfWeek;
				var result = DateTime.Today + SchedulerTimeToTimeSpan(time) + TimeSpan.FromDays(numDaysToAdd);

				// If task has already passed this week, start next week.
				if (result < DateTime.Now)
				{
					result += TimeSpan.FromDays(7);
				}

				return result;
			}
			else
			{
				throw new InvalidOperationException("Cannot calculate task time when frequency = Never");
			}
		}

		private static TimeSpan SchedulerTimeToTimeSpan(SchedulerTime time)
		{
			if (time == SchedulerTime.AtStartup)
			{
				throw new InvalidOperationException("Cannot convert SchedulerTime.AtStartup to TimeSpan.");
			}

			// The enum's integer value is taken as the hour of the day, e.g. 3 gives 03:00.
			return TimeSpan.FromHours((int)time);
		}

		private DayOfWeek ConvertFrequencyToDayOfWeek()
		{
			switch (frequency)
			{
				case SchedulerFrequency.EverySunday:
					return DayOfWeek.Sunday;
				case SchedulerFrequency.EveryMonday:
					return DayOfWeek.Monday;
				case SchedulerFrequency.EveryTuesday:
					return DayOfWeek.Tuesday;
				case SchedulerFrequency.EveryWednesday:
					return DayOfWeek.Wednesday;
				case SchedulerFrequency.EveryThursday:
					return DayOfWeek.Thursday;
				case SchedulerFrequency.EveryFriday:
					return DayOfWeek.Friday;
				case SchedulerFrequency.EverySaturday:
					return DayOfWeek.Saturday;
				default:
					throw new InvalidOperationException("Cannot convert " + frequency.ToString() + " to DayOfWeek");
			}
		}

		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				HandleTimerElapsed();
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "Scheduler timer elapsed");
				throw;
			}
		}

		/// <summary>
		/// Re-arming before raising the event schedules the next occurrence even if a handler
		/// throws.
		/// </summary>
		protected void HandleTimerElapsed()
		{
			SetTimer();
			OnTaskTimeArrived();
		}

		private void OnTaskTimeArrived()
		{
			if (null != TaskTimeArrived)
			{
				TaskTimeArrived(this, EventArgs.Empty);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Implemented explicitly, so it is reachable only through an IDisposable reference; any
		/// exception is logged and rethrown.
		/// </summary>
		void IDisposable.Dispose()
		{
			try
			{
				DisposeTimer();
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "Scheduler constructor");
				throw;
			}
		}

		private void DisposeTimer()
		{
			if (null != timer)
			{
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}

		#endregion
	}
}
