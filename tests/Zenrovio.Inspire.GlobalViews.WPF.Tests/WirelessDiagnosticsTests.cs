/*
 * Builds the wireless diagnostics view model without a programmer and works on its test collection
 * directly. Cancelling must flag every test and subtest, and resetting a running test must stop it
 * without raising TestCompleted.
 */
using System.Linq;
using Xunit;
using Zenrovio.Inspire.GlobalViews.WPF.WirelessCommunicationDiagnostics;

namespace Zenrovio.Inspire.GlobalViews.WPF.Tests
{
    /// <summary>
    /// The wireless diagnostics' test sequence without a programmer.
    /// </summary>
    public class WirelessDiagnosticsTests
    {
        [Fact]
        public void CancelMarksEveryTestAndSubtestCancelled()
        {
            TestCollection tests = new WirelessCommViewModel().Tests;

            tests.Cancel();

            Assert.All(tests, t => Assert.True(t.IsCancelled));
            Assert.All(tests.SelectMany(t => t.SubTests), s => Assert.True(s.IsCancelled));
        }

        [Fact]
        public void ResetOfARunningTestDoesNotCompleteIt()
        {
            TestCollection tests = new WirelessCommViewModel().Tests;
            // Marked running by hand; the zero count below shows Reset clears the flag without
            // completing the test.
            tests[0].IsRunning = true;
            int completions = 0;
            tests[0].TestCompleted += (s, e) => completions++;

            tests.Reset();

            Assert.Equal(0, completions);
            Assert.False(tests[0].IsRunning);
        }
    }
}
