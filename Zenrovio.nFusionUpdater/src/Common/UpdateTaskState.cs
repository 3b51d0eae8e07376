/*
 * Declares the enums that describe an update and how it is handled: the progress of one update,
 * the kind of update, the user's choice of when to install, a schedule's day and hour, and the
 * state of a task. The choice and scheduling members carry LocalizableDescription attributes
 * holding string keys, so their display text is looked up rather than taken from the member name.
 */
namespace Zenrovio.nFusionUpdater.Common
{
    public enum UpdateState
    {
        /// <summary>
        /// None is 0, so a default or never-assigned UpdateState reads as None rather than as any
        /// step that was reached.
        /// </summary>
        None,
        Downloaded,
        Extracted,
        Installed,
        Error
    }
    /// <summary>
    /// Patch is 0, so it is what an unassigned UpdateType holds.
    /// </summary>
    public enum UpdateType
    {
        Patch, FullInstall, NewApplication
    }

    /// <summary>
    /// Values follow declaration order, from AfterInspireCloses as 0 to Now as 5. Now is the only
    /// member without a LocalizableDescription key.
    /// </summary>
    public enum UpdateInstallChoice
    {
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_ScheduleChoice_NextTimeInspireCloses")]
        AfterInspireCloses,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_ScheduleChoice_Tomorrow")]
        Tomorrow,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_ScheduleChoice_NextWeek")]
        NextWeek,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_ScheduleChoice_DeleteUpdate")]
        DeleteUpdate,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_ScheduleChoice_ReDownloadUpdate")]
        ReDownloadUpdate,
        Now
    }

    /// <summary>
    /// Never is 0, and the seven day members run from 1 to 7 starting with Sunday. Each is one
    /// above the matching System.DayOfWeek value: EveryWednesday is 4 and DayOfWeek.Wednesday is 3.
    /// EveryDay is 8, so adding or moving members shifts these numbers.
    /// </summary>
    public enum SchedulerFrequency
    {
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_Never")]
        Never,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EverySunday")]
        EverySunday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EveryMonday")]
        EveryMonday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EveryTuesday")]
        EveryTuesday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EveryWednesday")]
        EveryWednesday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EveryThursday")]
        EveryThursday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EveryFriday")]
        EveryFriday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EverySaturday")]
        EverySaturday,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerFrequency_EveryDay")]
        EveryDay
    }
    /// <summary>
    /// Each hour member's value equals its hour: At0000 is 0 and At1700 is 17, so 0 to 23 cover the
    /// day. AtStartup is 24, just past that range, so its value cannot be read as an hour.
    /// </summary>
    public enum SchedulerTime
    {
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0000")]
        At0000,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0100")]
        At0100,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0200")]
        At0200,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0300")]
        At0300,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0400")]
        At0400,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0500")]
        At0500,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0600")]
        At0600,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0700")]
        At0700,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0800")]
        At0800,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At0900")]
        At0900,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1000")]
        At1000,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1100")]
        At1100,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1200")]
        At1200,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1300")]
        At1300,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1400")]
        At1400,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1500")]
        At1500,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1600")]
        At1600,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1700")]
        At1700,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1800")]
        At1800,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At1900")]
        At1900,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At2000")]
        At2000,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At2100")]
        At2100,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At2200")]
        At2200,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_At2300")]
        At2300,
        [LocalizableDescription("Zenrovio_nFusionUpdater_Common_SchedulerTime_AtStartup")]
        AtStartup
    }
    /// <summary>
    /// None is 0 and so is the default. After it, NotStarted through Canceled run from 1 to 4, and
    /// Warning, Error and Attention take 5, 6 and 7.
    /// </summary>
    public enum TaskState { None, NotStarted, InProgress, Completed, Canceled, Warning, Error, Attention }
}
