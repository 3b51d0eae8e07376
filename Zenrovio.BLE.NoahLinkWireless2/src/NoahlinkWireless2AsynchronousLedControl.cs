using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BLEInterfaces;
using Nibelung2.CPD;
using Zenrovio.Hia;

namespace BLE.NoahLinkWireless2
{
    /// <summary>
    /// Encapsulates the logic to run a <see cref="Task"/> which will update the state of the Noahlink wireless device's
    /// LEDs to reflect the last posted state of LEDs.
    /// </summary>
    /// <remarks>
    /// <para>This control was necessary due to the reentrancy problem that can emerge with the newer Noahlink wireless
    /// devices (revision B0 and higher):  when a BLE Central connects to them, the process of initial NPConnect routine
    /// has been observed to hang indefinitely without the call to <see cref="ILedControl.SetLedsAsync"/> succeeding.
    /// One theorized root cause is that the connect initialization logic (and LED commanding call specifically) are
    /// happening (by default) on thread(s) from our managed thread pool; even a newly created thread (like under the
    /// <see cref="Task"/> namespace), however, will be re-entered since these are pseudo-multitasked/virtualized.
    /// When a new connection event comes in, it can result in the same thread (which is waiting for connection to
    /// complete) being reentered, which results in a deadlock. This causes a hang, and on some unfortunate Central's
    /// (like Huawei W09 phones), the failure to LED command properly completes (because LED writes to the new Noahlink
    /// wireless devices are serialized acknowledged <see cref="IBLECharacteristic.writeValue"/> calls, and CoreBluetooth
    /// ignores requests to write to the aforementioned 'Acknowledged' characteristic when a write is currently in
    /// progress), poo then spills out into the aforementioned hang. The hang then results in HI-5464.</para>
    /// <para>This class was created as a workaround to result in all LED commanding to take place on a new,
    /// dedicated <see cref="Task"/> that doesn't receive any reentrancy concerns. This ultimately solves the problem.
    /// </para>
    /// </remarks>
    internal class NoahlinkWireless2AsynchronousLedControl
    {
        /// <summary>
        /// A signal which variably represents the state of whether requests to modify LED states should be processed
        /// by the private <see cref="_ledControlAsynchronousWorker"/> Task.
        /// </summary>
        /// <remarks>
        /// Unlike <see cref="_ledModificationEnqueuedEvent"/>, this property is intended to remain in the last
        /// acknowledged <see cref="_ledRequestsPaused"/> state until the paused state changes via
        /// <see cref="PauseLedStateModificationsAndWaitUntilAcknowledged"/>.
        /// </remarks>
        private readonly AsyncManualResetEvent _ledPauseStateBeingAlteredEvent = new AsyncManualResetEvent();

        /// <summary>
        /// A signal which will remain set to the completed state (at all times except on the first iteration @ thread
        /// start one LED modification is being requested, but the worker thread isn't spun up yet). This signal means
        /// that the LED state being modified when it is set is definitively in a non-paused state; this allows
        /// <see cref="PauseLedStateModificationsAndWaitUntilAcknowledged"/> to block until a pause acknowledgement can
        /// be guaranteed.
        /// </summary>
        /// <remarks>
        /// The default set state is important so that we can exit <see cref="PauseLedStateModificationsAndWaitUntilAcknowledged"/>
        /// properly on the first iteration where we're about to spin up <see cref="_ledControlAsynchronousWorker"/> in
        /// <see cref="StartWorkerAndWaitForWorkerToSpinUp"/>.
        /// </remarks>
        private readonly AsyncManualResetEvent _ledModificationInProgressEvent = new AsyncManualResetEvent();

        /// <summary>
        /// A signal which represents the presence of at least one LED state modification request pending in the
        /// <see cref="_ledStateRequests"/> queue which has yet to be examined.
        /// </summary>
        /// <remarks>
        /// Since this is an 'AutoResetting' signal, it will reset as a result of being awaited in
        /// <see cref="LedControlTaskRoutine"/>.
        /// </remarks>
        private readonly AsyncAutoResetEvent _ledModificationEnqueuedEvent = new AsyncAutoResetEvent();

        /// <summary>
        /// Manages the access of <see cref="_ledRequestsPaused"/> and <see cref="_ledStateRequests"/>.
        /// </summary>
        private readonly object _ledControlStateLock = new object();

        /// <summary>
        /// A <see cref="CancellationTokenSource"/> which manages the pending cancellation state of the
        /// <see cref="_ledControlAsynchronousWorker"/>.
        /// </summary>
        private readonly CancellationTokenSource
            _ledControlRoutineCancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Stores pending requests until they can be fulfilled by the <see cref="_ledControlAsynchronousWorker"/>.
        /// </summary>
        private readonly
            ConcurrentQueue<NoahlinkWirelessTwoLedStateRequest> _ledStateRequests =
                new ConcurrentQueue<NoahlinkWirelessTwoLedStateRequest>();

        /// <summary>
        /// Neither this gate nor its lock is a substitute for _ledControlStateLock, which alone
        /// guards the paused flag.
        /// </summary>
        private readonly SemaphoreSlim _pauseResumeCallGate = new SemaphoreSlim(initialCount: 1);
        /// <summary>
        /// Serialises pause and resume callers so that a pause and its wait for acknowledgement
        /// cannot interleave with a resume.
        /// </summary>
        private readonly object _pauseResumeCallLock = new object();

        /// <summary>
        /// The <see cref="Task"/> which will have its <see cref="LedControlTaskRoutine"/> run in a segregated
        /// segmented execution context (and contingent upon all the other members' state in
        /// <see cref="NoahlinkWireless2AsynchronousLedControl"/>).
        /// </summary>
        private Task _ledControlAsynchronousWorker;

        /// <summary>
        /// The <see cref="ILedControl"/> instance which will actually perform the LED commanding process.
        /// </summary>
        private readonly ILedControl _ledControl;

        /// <summary>
        /// The last known state of the left side Noahlink wireless device that we communicated with to commande the
        /// LEDs.
        /// </summary>
        private LedPattern _leftLed;

        /// <summary>
        /// The last known state of the right side Noahlink wireless device that we communicated with to commande the
        /// LEDs.
        /// </summary>
        private LedPattern _rightLed;

        /// <summary>
        /// Set to 1 once by Dispose through Interlocked, so concurrent Dispose calls run teardown
        /// only once.
        /// </summary>
        private int _disposedFlag;

        /// <summary>
        /// A state flag which represents whether <see cref="StartWorkerAndWaitForWorkerToSpinUp"/> has been invoked.
        /// </summary>
        private int _workerStartedFlag;

        /// <summary>
        /// A flag which, while set, holds back LED commanding by the <see cref="_ledControlAsynchronousWorker"/> while
        /// posted LED state requests are still accepted, until <see cref="ResumeLedStateModifications"/> is invoked.
        /// This is useful for GATT procedures which must run without LED writes interleaving with them.
        /// </summary>
        private bool _ledRequestsPaused;

        /// <summary>
        /// Lets the starter block until the worker routine has actually begun running.
        /// </summary>
        private readonly ManualResetEventSlim _workerStartedEvent = new ManualResetEventSlim();

        public NoahlinkWireless2AsynchronousLedControl(ILedControl ledControl)
        {
            _ledControl = ledControl ?? throw new ArgumentNullException(nameof(ledControl));
        }

        /// <summary>
        /// Only the first call starts the worker; later calls return without waiting.
        /// </summary>
        public void StartWorkerAndWaitForWorkerToSpinUp()
        {
            ThrowIfDisposed();
            if (Interlocked.CompareExchange(ref _workerStartedFlag, 1, 0) == 0)
            {
                // Set before the worker exists so that a pause issued now does not wait on a
                // modification that has not begun.
                _ledModificationInProgressEvent.Set();
                _workerStartedEvent.Reset();
                _ledControlAsynchronousWorker = Task.Run(() => LedControlTaskRoutine());
                try
                {
                    // The wait ends when the routine signals, or throws if Dispose cancels first;
                    // either way the start call then returns.
                    _workerStartedEvent.Wait(_ledControlRoutineCancellationTokenSource.Token);
                }
                catch
                {
                    // Don't care this signal can be cancelled.
                }
            }
        }

        /// <summary>
        /// Enqueues an LED state request to the <see cref="_ledStateRequests"/> queue.
        /// <param name="leftSide">The commands for the left side LED.</param>
        /// <param name="rightSide">The commands for the right side LED.</param>
        /// </summary>
        /// <remarks>
        /// Normally a queue/queue consumer pattern is overkill, but it is neccessary here because here is a scenario
        /// which mandates it; consider this scenario:
        /// <code><![CDATA[
        ///         1 Bluetooth Event - SetLedState
        ///         2 Bluetooth Event - SetLedState
        ///         3 Worker routine SetLedState
        ///         4 Worker routine SetLedState                    -- Order matters!
        /// ]]></code>
        /// If modifications were applied directly, there would be no single-instance reentrancy management lock capable
        /// of guaranteeing that the correct LED state request was the last to be applied. Instead, we phase it out to
        /// its own single-threaded context, while enqueueing pending requests; this guaruantees that the last LED
        /// state request which could be made would have, in fact, been applied last.
        ///
        /// Refer to the documentation on <see cref="NoahlinkWireless2AsynchronousLedControl"/> for more information on
        /// the tertiary (but unforseen) effects that this class was devised to solve.
        /// </remarks>
        public void PostNoahlinkWirelessLedControlRequest(LedPattern? leftSide, LedPattern? rightSide)
        {
            // Requests are accepted while paused; they queue up and are applied after resume.
            ThrowIfDisposed();
            _ledStateRequests.Enqueue(new NoahlinkWirelessTwoLedStateRequest(leftSide, rightSide));
            // Several posts before the worker wakes leave one held signal, which is enough because
            // the worker drains the whole queue each pass.
            _ledModificationEnqueuedEvent.Set();
        }

        private void ThrowIfDisposed()
        {
            // A compare-exchange of 0 with 0 serves as an atomic read that never changes the flag.
            if (Interlocked.CompareExchange(ref _disposedFlag, value: 0, comparand: 0) == 1)
            {
                throw new ObjectDisposedException(nameof(NoahlinkWireless2AsynchronousLedControl));
            }
        }

        /// <summary>
        /// The routine which runs in the asynchronous Task context, responsible for sifting through the enqueued LED
        /// state modification requests and fulfilling them in the order in which they were enqueued.
        /// </summary>
        /// <remarks>
        /// <para>The tasks encapsulated in this routine were designed to completely serialize LED state modification,
        /// which is why <see cref="_ledModificationInProgressEvent"/> is reset before an LED state modification is
        /// applied, and is set again once it concludes. This satisfies our mandate that, when
        /// <see cref="PauseLedStateModificationsAndWaitUntilAcknowledged"/> is invoked and then exits, there is
        /// guaranteed to be no LED commanding operations in progress; they have all been stopped from commencing.</para>
        /// </remarks>
        private async Task LedControlTaskRoutine()
        {
            // Released first so StartWorkerAndWaitForWorkerToSpinUp can return before any request
            // is handled.
            _workerStartedEvent.Set();

            while (!_ledControlRoutineCancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // Requests are applied strictly in enqueue order, so the last posted state is
                    // the last one written.
                    while (_ledStateRequests.TryDequeue(out NoahlinkWirelessTwoLedStateRequest request))
                    {
                        var ledsModified = false;
                        // A null side leaves that LED's last state as it is; an equal pattern
                        // causes no write.
                        if (request.LeftSide is var leftSidePattern && leftSidePattern.HasValue &&
                            !leftSidePattern.GetValueOrDefault().Equals(_leftLed))
                        {
                            // The remembered state is updated before the write, so if the write
                            // fails the same pattern is not resent by a later equal request.
                            _leftLed = leftSidePattern.Value;
                            ledsModified = true;
                        }

                        if (request.RightSide is var rightSidePattern && rightSidePattern.HasValue &&
                            !rightSidePattern.GetValueOrDefault().Equals(_rightLed))
                        {
                            _rightLed = rightSidePattern.Value;
                            ledsModified = true;
                        }

                        if (ledsModified)
                        {
                            // Reset while deciding whether to write, so a concurrent pause waits
                            // until the decision is made.
                            _ledModificationInProgressEvent.Reset();
                            try
                            {
                                bool waitedForResume;
                                do
                                {
                                    Task ledPauseStateAlteredWaitTask = Task.CompletedTask;
                                    waitedForResume = false;
                                    lock (_ledControlStateLock)
                                    {
                                        // The paused check and the wait setup are under the same lock
                                        // that pause and resume use, so a resume cannot slip between
                                        // them.
                                        if (_ledRequestsPaused)
                                        {
                                            ledPauseStateAlteredWaitTask = _ledPauseStateBeingAlteredEvent.WaitAsync(
                                                _ledControlRoutineCancellationTokenSource.Token);
                                            waitedForResume = true;
                                            // While parked waiting for resume no write is in progress,
                                            // so a pauser may proceed.
                                            _ledModificationInProgressEvent.Set();
                                        }
                                        else
                                        {
                                            // Reset again after a resume, so a pause that arrives
                                            // from here on waits for the write.
                                            _ledModificationInProgressEvent.Reset();
                                        }
                                    }

                                    // The wait for resume happens outside the lock; Dispose cancels
                                    // it.
                                    await ledPauseStateAlteredWaitTask.ConfigureAwait(continueOnCapturedContext: false);
                                } while (waitedForResume);

                                if (ledsModified)
                                {
                                    // Runs with the in-progress event reset, so a pause that
                                    // arrives now waits for this write to finish.
                                    _ledControl.SetLedsAsync(_leftLed, _rightLed,
                                        _ledControlRoutineCancellationTokenSource.Token).AwaitSynchronously();
                                }
                            }
                            finally
                            {
                                // Always set again, even on failure or cancellation, so a pauser
                                // is never left blocked.
                                _ledModificationInProgressEvent.Set();
                            }
                        }
                    }

                    // Consumes the signal; a post made after the drain above leaves it held, so no
                    // request is missed.
                    await _ledModificationEnqueuedEvent.WaitAsync(
                        _ledControlRoutineCancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false);
                }
                catch (OperationCanceledException)
                {
                    // Cancellation only comes from Dispose, so the routine ends.
                    return;
                }
                catch (Exception exception)
                // Fire and forget operation. Should never happen, but we catch and swallow Exceptions anyways.
                {
                    // Other failures are logged and the loop continues with the next request.
                    BLELogging.LogString(
                        string.Format(
                            provider: CultureInfo.InvariantCulture,
                            format: "Caught {0} attempting to set Noahlink Wireless LED state.",
                            arg0: exception.Message), addTimestamp: true);
                }
            }
        }

        /// <summary>
        /// On return no LED write is running and none will start until ResumeLedStateModifications
        /// is called.
        /// </summary>
        public void PauseLedStateModificationsAndWaitUntilAcknowledged()
        {
            ThrowIfDisposed();
            lock (_pauseResumeCallLock)
            {
                PauseLedStateModifications();
                // Returns once the worker is idle or parked on the pause; throws if Dispose
                // cancels the wait.
                _ledModificationInProgressEvent.Wait(_ledControlRoutineCancellationTokenSource.Token);
            }
        }

        public void ResumeLedStateModifications()
        {
            ThrowIfDisposed();
            lock (_pauseResumeCallLock)
            {
                ResumeLedStateModificationsAndSignalTask();
            }
        }

        private void ResumeLedStateModificationsAndSignalTask()
        {
            lock (_ledControlStateLock)
            {
                // Resuming when not paused does nothing, so calls need not be balanced.
                if (!_ledRequestsPaused)
                {
                    return;
                }

                _ledRequestsPaused = false;
                // Releases a worker parked waiting for resume.
                _ledPauseStateBeingAlteredEvent.Set();
            }
        }

        private void PauseLedStateModifications()
        {
            lock (_ledControlStateLock)
            {
                // Pausing twice does nothing; a single resume then undoes it.
                if (_ledRequestsPaused)
                {
                    return;
                }

                _ledRequestsPaused = true;
                // The worker checks the flag under this lock before waiting, so it sees a reset
                // event whenever paused is true.
                _ledPauseStateBeingAlteredEvent.Reset();
            }
        }

        public void Dispose()
        {
            // Cancel any pending LED commanding requests on synchronized Task. Should be executed first ALWAYS so
            // the pending LED commanding requests actually exit before attempting to Dispose of the synchronizing
            // event!!!
            if (Interlocked.CompareExchange(ref _disposedFlag, value: 1, comparand: 0) != 0)
            {
                return;
            }

            // Cancellation must come first so a worker waiting on a signal or a write exits before
            // the sources are disposed.
            _ledControlRoutineCancellationTokenSource.Cancel();
            try
            {
                // Throws if Dispose is called before StartWorkerAndWaitForWorkerToSpinUp, because
                // the worker is then null; the catch swallows this.
                _ledControlAsynchronousWorker.AwaitSynchronously();
            }
            catch
            {
                // Cancellation will backlash here. Do nothing
            }

            _ledControlRoutineCancellationTokenSource.Dispose();
            _workerStartedEvent.Dispose();
        }
    }
}
