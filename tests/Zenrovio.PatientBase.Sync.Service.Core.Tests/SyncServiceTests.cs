/*
 * Exercises the sync service core with no database: the agent's queued sync against refused or
 * silent servers, the scheduler's startup delay and restart, and the service's fault reporting.
 * The static constructor adds one Recorder to the sync trace source at full level, and every test
 * shares it. Its events pile up across tests, so the cancel test counts start events relative to
 * those already recorded.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Synchronization;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Tests;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Diagnostics;
using Xunit;

namespace Zenrovio.PatientBase.Sync.Service.Tests
{
    public class SyncServiceTests
    {
        // Nothing listens on port 1 of this machine, so every connection is refused at once.
        private const string Local = "Server=127.0.0.1,1;Database=Local;User ID=sync;Password=localsecret;Connect Timeout=2";
        private const string Cloud = "Server=127.0.0.1,1;Database=Cloud;User ID=sync;Password=cloudsecret;Connect Timeout=2";

        // Collects the sync trace: event id and formatted text.
        private class Recorder : TraceListener
        {
            /// <summary>
            /// A concurrent queue, because the agent's worker adds events while the test thread
            /// counts them.
            /// </summary>
            public readonly ConcurrentQueue<Tuple<int, string>> Events = new ConcurrentQueue<Tuple<int, string>>();
            public override void TraceEvent(TraceEventCache c, string s, TraceEventType t, int id, string message) => Events.Enqueue(Tuple.Create(id, message));
            /// <summary>
            /// String.Format fills in the arguments so that matches see the final text; null
            /// arguments leave the format as it is.
            /// </summary>
            public override void TraceEvent(TraceEventCache c, string s, TraceEventType t, int id, string format, params object[] args) => Events.Enqueue(Tuple.Create(id, args == null ? format : string.Format(format, args)));
            /// <summary>
            /// TraceListener's Write and WriteLine must be overridden; they are left empty so that
            /// only TraceEvent calls are kept.
            /// </summary>
            public override void Write(string message) { }
            public override void WriteLine(string message) { }
            /// <summary>
            /// Polls until at least count recorded events match, and returns false after 30000 ms.
            /// Callers assert on that result, so a sync that never reports fails the test instead
            /// of hanging.
            /// </summary>
            public bool WaitFor(Func<Tuple<int, string>, bool> match, int count = 1) => SpinWait.SpinUntil(() => Events.Count(match) >= count, 30000);
        }

        /// <summary>
        /// Static, so the single listener added in the static constructor is the one every test
        /// reads.
        /// </summary>
        private static readonly Recorder Trace = new Recorder();

        // The service machine's settings file, with the defaults; without it the first read tries to
        // create one with Windows permissions, which Mono cannot set.
        static SyncServiceTests()
        {
            PatientBaseSettingsFile.Ensure();
            // All levels, so that errors and informational start events both reach the recorder.
            SyncServiceTrace.Instance.Switch.Level = SourceLevels.All;
            SyncServiceTrace.Instance.TraceListeners.Add(Trace);
        }

        [Fact]
        public void QueuedSyncRunsOnTheAgentAndAnUnreachableCloudEndsItWithoutStoppingTheAgent()
        {
            var agent = new SyncAgent();
            try
            {
                // Synchronize hands the request to the agent; its outcome is seen only in the
                // trace.
                agent.Synchronize(Local, Cloud, "2.1", new SyncScope(Guid.NewGuid()), false, SyncDirectionOrder.DownloadAndUpload);
                Assert.True(Trace.WaitFor(e => e.Item2.StartsWith("Error processing sync")));

                // The cloud check failed first, and its trace hides the password.
                var connectionError = Trace.Events.First(e => e.Item1 == (int)TraceEvents.CloudConnectionError).Item2;
                // The trace shows Initial Catalog for the Database key given above, so the
                // connection string was rebuilt before it was logged.
                Assert.Contains("Initial Catalog=Cloud", connectionError);
                Assert.DoesNotContain("cloudsecret", connectionError);

                // The worker survives the failure and takes the next request.
                agent.Synchronize(Local.Replace("Local", "Other"), Cloud, "2.1", new SyncScope(Guid.NewGuid()), true);
                // Count 2: the first request's failure already supplies one match, so only a
                // second failure passes.
                Assert.True(Trace.WaitFor(e => e.Item2.StartsWith("Error processing sync"), 2));
            }
            finally
            {
                // Cancel and Dispose sit in finally, so the agent is shut down even when an
                // assertion fails.
                agent.Cancel();
                agent.Dispose();
            }
        }

        [Fact]
        public void CancelWhileThePassChecksAnUnansweringServerReturnsOnceThePassEnds()
        {
            // A cloud server that takes the connection and never answers: the check waits out its timeout.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            // Port 0 lets the system choose a free port, which is read back into the connection
            // string. The listener accepts the connection but never answers, so the check waits
            // out the 3-second Connect Timeout.
            string cloud = "Server=127.0.0.1," + ((IPEndPoint)silent.LocalEndpoint).Port + ";Database=Cloud;User ID=sync;Password=cloudsecret;Connect Timeout=3";
            var agent = new SyncAgent();
            try
            {
                // Earlier tests' start events are already in the shared recorder, so the wait
                // below looks for one more than this count.
                int started = Trace.Events.Count(e => e.Item1 == (int)TraceEvents.StartSyncAction);
                agent.Synchronize(Local, cloud, "2.1", new SyncScope(Guid.NewGuid()), false);
                Assert.True(Trace.WaitFor(e => e.Item1 == (int)TraceEvents.StartSyncAction, started + 1));

                // Cancel runs on a pool task, so a Cancel that never returns fails the 30-second
                // Wait instead of blocking the test.
                Assert.True(Task.Run(() => agent.Cancel()).Wait(30000));
            }
            finally
            {
                agent.Dispose();
                silent.Stop();
            }
        }

        [Fact]
        public void SchedulerWaitsForTheStartupDelayButARestartSyncsAtOnce()
        {
            int runs = 0;
            var ran = new ManualResetEventSlim();
            // The callback counts runs and sets the event, so the test sees both whether sync ran
            // and how often.
            var scheduler = new SyncScheduler(() => { Interlocked.Increment(ref runs); ran.Set(); });
            try
            {
                scheduler.StartSyncScheduler(); // first run after StartupDelay minutes
                // No run within 500 ms shows that the first run is held back.
                Assert.False(ran.Wait(500));

                scheduler.RestartSyncTimer();
                Assert.True(ran.Wait(5000));
                // Exactly one run: the restart caused it, and the delayed first run had not yet
                // come.
                Assert.Equal(1, runs);
            }
            finally
            {
                scheduler.StopSyncScheduler();
                scheduler.Dispose();
            }
        }

        [Fact]
        public void ASchedulerThatWasNeverStartedDisposesWithoutError()
        {
            // Cloud sync off: the scheduler is made but its timer never started.
            var scheduler = new SyncScheduler(() => { });

            // Record.Exception returns null when the action throws nothing.
            Assert.Null(Record.Exception(() => scheduler.Dispose()));
        }

        [Fact]
        public void AFailedOperationReachesTheClientAsAFaultNamingIt()
        {
            var service = new PatientBaseSyncService();
            try
            {
                // Local is refused, so the operation fails while reading a database setting. The
                // client sees a FaultException whose detail names the operation and carries the
                // failure's message.
                var fault = Assert.Throws<FaultException<SyncServiceFault>>(() => service.DoInitialSync(Local, Guid.NewGuid(), Guid.NewGuid()));

                Assert.Equal("DoInitialSync", fault.Detail.Operation);
                Assert.Contains("usp_GetDatabaseSetting", fault.Detail.Message);
            }
            finally
            {
                // In finally, so the service is disposed even when an assertion fails.
                service.Dispose();
            }
        }
    }
}
