using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel.Composition;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// The data-log summary's measurements (daily use, battery life, streaming, input-level ranges),
    /// formatted as the data logs format their own summary strings.
    /// </summary>
    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class DataLoggingSummaryViewModel
    {
        /// <summary>
        /// The summary screen's logged volume use of each fitted ear (the volume control view model is the one the
        /// fine-tuning screen shares); the screen's director deactivates it when the screen unloads.
        /// </summary>
        [ImportingConstructor]
        public DataLoggingSummaryViewModel(IFittingViewModelContext context, VolumeControlViewModel volumeControlViewModel)
        {
            UserVolumeData = new UserVolumeDataMapping(
                CreateUserVolumeData(context.LeftInstrument, volumeControlViewModel),
                CreateUserVolumeData(context.RightInstrument, volumeControlViewModel));
        }

        public UserVolumeDataMapping UserVolumeData { get; private set; }

        private static UserVolumeData CreateUserVolumeData(FittingInstrument fittingInstrument, VolumeControlViewModel volumeControlViewModel)
        {
            return fittingInstrument != null && fittingInstrument.Instrument != null
                ? new UserVolumeData(fittingInstrument, volumeControlViewModel)
                : null;
        }

        /// <summary>
        /// Battery life is shown only from this many batteries on: one battery is always in use, so
        /// fewer give no history.
        /// </summary>
        private const int MinimumBatteryCountForBatteryLife = 4;

        /// <summary>
        /// One displayed input-level range and the firmware levels added together into it.
        /// </summary>
        public class FirmwareInputLevelMapping
        {
            public FirmwareInputLevelMapping(FirmwareInputLevel[] combinedLevels, string label)
            {
                CombinedLevels = combinedLevels;
                Label = label;
            }

            public FirmwareInputLevel[] CombinedLevels { get; private set; }

            public string Label { get; private set; }
        }

        /// <summary>
        /// The displayed input-level ranges, lowest first: below 40 dB, 10 dB ranges up to 90 dB,
        /// above 90 dB.
        /// </summary>
        public static FirmwareInputLevelMapping[] GetFirmwareInputLevelMappings()
        {
            return new[]
            {
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Below40 }, "<40"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between40and45, FirmwareInputLevel.Between45and50 }, "40-50"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between50and55, FirmwareInputLevel.Between55and60 }, "50-60"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between60and65, FirmwareInputLevel.Between65and70 }, "60-70"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between70and75, FirmwareInputLevel.Between75and80 }, "70-80"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Between80and85, FirmwareInputLevel.Between85and90 }, "80-90"),
                new FirmwareInputLevelMapping(new[] { FirmwareInputLevel.Above90 }, ">90")
            };
        }

        /// <summary>
        /// Hours per battery, rounded to whole hours and put into the text of the given key; the data
        /// log's "none" text while fewer than four batteries are logged or under half an hour is
        /// measured.
        /// </summary>
        public static FormattedMeasurement GetFormattedMeasurementForBatteryLife(IDataLogV1 dataLog, TimeSpan timePerBattery, bool showUnits, InspireStringKeys formatKey)
        {
            if (dataLog == null)
            {
                return null;
            }

            int hours = Convert.ToInt32(Math.Round(timePerBattery.TotalHours, MidpointRounding.AwayFromZero));
            string displayText = AudiologyTranslator.GetString(AudiologyStringKeys.dataLogNoneString);
            if (dataLog.BatteryCount >= MinimumBatteryCountForBatteryLife && hours > 0)
            {
                displayText = showUnits
                    ? string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(formatKey), hours)
                    : hours.ToString(CultureInfo.CurrentCulture);
            }

            return new FormattedMeasurement(timePerBattery.TotalHours, displayText);
        }

        /// <summary>
        /// Hours per day with the given number of decimals (rounded half away from zero), followed by
        /// the hours-per-day unit when asked; a negative value is not available.
        /// </summary>
        public static string GetFormattedDataLogString(IDataLogV1 dataLog, double hoursPerDay, int decimals, bool showUnits)
        {
            if (dataLog == null || hoursPerDay < 0)
            {
                return AudiologyTranslator.GetString(AudiologyStringKeys.notAvailable);
            }

            double rounded = Math.Round(hoursPerDay, decimals, MidpointRounding.AwayFromZero);
            string value = rounded.ToString("F" + decimals.ToString(CultureInfo.InvariantCulture), CultureInfo.CurrentCulture);
            return showUnits
                ? string.Format(CultureInfo.CurrentCulture, "{0} {1}", value, AudiologyTranslator.GetString(AudiologyStringKeys.hoursPerDay))
                : value;
        }

        /// <summary>
        /// Daily streaming hours as the streaming data log words them: not available below zero,
        /// "less than an hour" under half an hour, else whole hours per day.
        /// </summary>
        public static FormattedMeasurement GetFormattedMeasurementForAverageDailyStreamingUsage(IDataLogV4 dataLog, TimeSpan streamingPerDay, bool showUnits)
        {
            if (dataLog == null)
            {
                return null;
            }

            double totalHours = streamingPerDay.TotalHours;
            string displayText;
            if (totalHours < 0)
            {
                displayText = AudiologyTranslator.GetString(AudiologyStringKeys.notAvailable);
            }
            else if (totalHours > 0 && totalHours < 0.5)
            {
                displayText = AudiologyTranslator.GetString(AudiologyStringKeys.lessThanAnHourAvgDailyUsage);
            }
            else
            {
                int hours = Convert.ToInt32(Math.Round(totalHours, MidpointRounding.AwayFromZero));
                displayText = showUnits
                    ? string.Format(CultureInfo.CurrentCulture, "{0} {1}", hours, AudiologyTranslator.GetString(AudiologyStringKeys.hoursPerDay))
                    : hours.ToString(CultureInfo.CurrentCulture);
            }

            return new FormattedMeasurement(totalHours, displayText);
        }

        /// <summary>
        /// Adds the rounding remainder (100 less the sum) to the first largest percentage, so the
        /// rounded percentages add up to 100.
        /// </summary>
        public static void CorrectPercentageRounding(Dictionary<int, FormattedMeasurement> percentages, int sum)
        {
            FormattedMeasurement largest = percentages.Values.Where(p => p != null).OrderByDescending(p => p.Measurement).FirstOrDefault();
            if (largest == null)
            {
                return;
            }

            largest.Measurement += 100 - sum;
            largest.Formatted = largest.Measurement.ToString(CultureInfo.InvariantCulture);
        }
    }
}
