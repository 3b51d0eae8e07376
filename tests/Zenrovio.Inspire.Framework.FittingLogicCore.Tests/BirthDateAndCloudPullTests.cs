/*
 * Tests two static services: BirthDateManager keeps a birth date entered without an office system,
 * and CloudFittingFunctions' background pull still takes requests after one that failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Xunit;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Tests
{
    public class BirthDateAndCloudPullTests
    {
        // Without an office system, a birth date entered in the program is what later reads see.
        [Fact]
        public void Birth_date_set_without_office_system_is_kept_for_age_checks()
        {
            // The birth date is static state, so it is reset before and after to leave the default
            // for other tests.
            BirthDateManager.Reset();
            Assert.True(BirthDateManager.IsUsingDefaultBirthdate);
            BirthDateManager.SetBirthDate(DateTime.Today.AddYears(-5));
            Assert.True(BirthDateManager.IsPediatric());
            Assert.False(BirthDateManager.IsUsingDefaultBirthdate);
            BirthDateManager.Reset();
        }

        private static bool _probeEnumerated;

        private static IEnumerable<FittingInstrument> Probe()
        {
            // The iterator body runs only on enumeration, so the flag proves a pull actually
            // walked the instruments.
            _probeEnumerated = true;
            yield return null;
        }

        // A background pull that fails still lets the next pull request start.
        [Fact]
        public void Pull_request_after_a_failed_pull_still_runs()
        {
            CloudFittingFunctions.PullDataForHearingAidsAsync(new FittingInstrument[] { null });
            var watch = Stopwatch.StartNew();
            // Requests repeat every 20 ms until one has enumerated Probe or five seconds pass,
            // since the pulls run in the background.
            while (!_probeEnumerated && watch.Elapsed < TimeSpan.FromSeconds(5))
            {
                CloudFittingFunctions.PullDataForHearingAidsAsync(Probe());
                Thread.Sleep(20);
            }
            Assert.True(_probeEnumerated);
        }
    }
}
