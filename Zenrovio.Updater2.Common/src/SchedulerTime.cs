/*
 * Scheduled hour of the day; each hour member's value equals its hour (At1300 is 13), and
 * AtStartup is 24.
 */
namespace Zenrovio.Updater2.Common
{
	public enum SchedulerTime
	{
		At0000 = 0,
		At0100,
		At0200,
		At0300,
		At0400,
		At0500,
		At0600,
		At0700,
		At0800,
		At0900,
		At1000,
		At1100,
		At1200,
		At1300,
		At1400,
		At1500,
		At1600,
		At1700,
		At1800,
		At1900,
		At2000,
		At2100,
		At2200,
		At2300,
		AtStartup
	}
}
