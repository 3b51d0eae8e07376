/*
 * Reminder intervals ordered by length from None at 0 to OneYear at 10.
 */
namespace Zenrovio.Hia.Audiology
{
    public enum ReminderDateInterval
    {
        None,
        OneWeek,
        TwoWeeks,
        ThreeWeeks,
        OneMonth,
        TwoMonths,
        ThreeMonths,
        FourMonths,
        SixMonths,
        ElevenMonths,
        OneYear
    }
}
