/*
 * Adds streaming usage to the version-two log: total stream time and a daily average, also as
 * formatted text.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IDataLogV4 : IDataLogV2
    {
        string AverageDailyStreamingUsageInHoursPerDayFormattedString { get; }
        TimeSpan AverageDailyStreamingUsageInHoursPerDay { get; }
        TimeSpan AidStreamTime { get; }
    }
}
