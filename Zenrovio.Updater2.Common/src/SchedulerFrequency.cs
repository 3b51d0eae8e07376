/*
 * Schedule frequencies: never, a single weekday each week, or every day.
 */
namespace Zenrovio.Updater2.Common
{
	public enum SchedulerFrequency
	{
		Never = 0,
		EverySunday,
		EveryMonday,
		EveryTuesday,
		EveryWednesday,
		EveryThursday,
		EveryFriday,
		EverySaturday,
		EveryDay
	}
}
