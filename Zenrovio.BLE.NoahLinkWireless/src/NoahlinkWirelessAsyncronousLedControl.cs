using BLEInterfaces;
using Nibelung.CPD;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace BLE.NoahLinkWireless
{
    /// <summary>
    /// Class that, when started, periodically checks for LED state updates to push to the 
    /// Zenrovio Wirelss Noahlink.  Required because the BLE stack does not allow writing to
    /// BLE characteristics if already writing to another.
    /// </summary>
    public sealed class NoahlinkWirelessAsyncronousLedControl : IDisposable
    {
        private Task                                                _ledControlAsynchronousWorker;
        private readonly AsyncAutoResetEvent                        _ledModificationEnqueuedEvent = new AsyncAutoResetEvent();
        private readonly object                                     _ledControlStateLock = new object();
        private readonly CancellationTokenSource                    _ledControlRoutineCancellationTokenSource = new CancellationTokenSource();
        private readonly ConcurrentQueue<NoahlinkWirelessLedStateRequest> _ledStateRequests = new ConcurrentQueue<NoahlinkWirelessLedStateRequest>();
        private readonly AsyncManualResetEvent                      _ledModificationInProgressEvent = new AsyncManualResetEvent();
        private readonly AsyncManualResetEvent                      _ledPauseStateBeingAlteredEvent = new AsyncManualResetEvent();
        private readonly ManualResetEventSlim                       _workerStartedEvent = new ManualResetEventSlim();
        private readonly ILedControl                                _ledControl;
        private readonly SemaphoreSlim                              _pauseResumeCallGate = new SemaphoreSlim(1);
        private readonly object                                     _pauseResumeCallLock = new object();

        private LedPattern                                          _leftLed;
        private LedPattern                                          _rightLed;
        private int                                                 _disposedFlag;
        private int                                                 _workerStartedFlag;
        private bool                                                _ledRequestsPaused;

        public NoahlinkWirelessAsyncronousLedControl(ILedControl ledControl)
        {
            if (ledControl == null)
            {
                throw new ArgumentNullException(nameof(ledControl));
            }

            _ledControl = ledControl;
        }

        /// <summary>
        /// Starts the LED thread if the LED thread has not already been started, and waits until the LED thread has been
        /// started.
        /// </summary>
        /// <remarks>
        /// 
        /// This method must be called before calling <see cref="PauseLedStateModificationsAndWaitUntilAcknowledged"/> or
        /// <see cref="ResumeLedStateModifications"/>.  Calling those methods before calling this method will not result in
        /// any sort of task synchronization as the state of the LED control boolean that is checked only by the background
        /// task that is subsequently spun up will be overwritten.
        /// 
        /// </remarks>
        public void StartWorkerAndWaitForWorkerToSpinUp()
        {
            ThrowIfDisposed();

            // Only the first caller sees 0 and starts the worker; later calls return at once
            // without waiting.
            if(Interlocked.CompareExchange(ref _workerStartedFlag, 1, 0) == 0)
            {
                // Starts signalled so a pause issued before any LED write completes immediately
                // instead of blocking.
                _ledModificationInProgressEvent.Set();

                _workerStartedEvent.Reset();
                _ledControlAsynchronousWorker = Task.Run(LedControlTaskRoutine);
                try
                {
                    // Blocks until the worker has run its first line, so pause and resume only
                    // take effect once the worker is running.
                    _workerStartedEvent.Wait(_ledControlRoutineCancellationTokenSource.Token);
                }
                catch
                {
                    // We could not successfully wait for the task to spin up.  Just ignore
                    // the exception and continue.
                }
            }
        }

        /// <summary>
        /// Posts a request for the Wireless Noahlink to potentially set its LEDs to a certain pattern.  Note that 
        /// the LED request is not immediately executed, and is instead queued up in a <see cref="ConcurrentQueue{T}"/>.
        /// </summary>
        /// <param name="leftSide">
        /// The pattern to set for the left side.  If it gets set to <c>null</c> the request will be ignored and the left
        /// side's LED state will not get altered.
        /// </param>
        /// <param name="rightSide">
        /// The pattern to set for the right side.  If it gets set to <c>null</c> the request will be ignored and the right
        /// side's LED state will not get altered.
        /// </param>
        public void PostNoahlinkWirelessLedControlRequest(LedPattern? leftSide, LedPattern? rightSide)
        {
            ThrowIfDisposed();

            _ledStateRequests.Enqueue(new NoahlinkWirelessLedStateRequest(leftSide, rightSide));
            _ledModificationEnqueuedEvent.Set();
        }

        private void ThrowIfDisposed()
        {
            if (Interlocked.CompareExchange(ref _disposedFlag, 0, 0) == 1)
            {
                throw new ObjectDisposedException(nameof(NoahlinkWirelessAsyncronousLedControl));
            }
        }

        /// <summary>
        /// Thread that runs in perpetuity and checks every so often if any more Wireless Noahlink LED state Modifications need
        /// to be made.
        /// </summary>
        private async Task LedControlTaskRoutine()
        {
            _workerStartedEvent.Set();

            while(!_ledControlRoutineCancellationTokenSource.IsCancellationRequested)
            {
                try
                {
                    // Process LED state modification requests until the queue is empty.
                    while (_ledStateRequests.TryDequeue(out NoahlinkWirelessLedStateRequest ledState))
                    {
                        var ledsModified = false;
                        // A null side keeps the last pattern, and an equal pattern is skipped, so
                        // SetLeds is called only on a real change.
                        if(ledState.LeftSide is LedPattern leftSideRequest &&
                           !leftSideRequest.Equals(_leftLed))
                        {
                            _leftLed     = leftSideRequest;
                            ledsModified = true;
                        }

                        if (ledState.RightSide is LedPattern rightSideRequest &&
                            !rightSideRequest.Equals(_rightLed))
                        {
                            _rightLed    = rightSideRequest;
                            ledsModified = true;
                        }

                        if (ledsModified)
                        {
                            // Marks a write in progress;
                            // PauseLedStateModificationsAndWaitUntilAcknowledged waits for this to
                            // be set again.
                            _ledModificationInProgressEvent.Reset();
                            try
                            {
                                bool waitedForResume;
                                do
                                {
                                    Task pauseResumeWaitTask = Task.CompletedTask;
                                    waitedForResume = false;

                                    lock (_ledControlStateLock)
                                    {
                                        // Checked under the same lock Pause uses, so a pause either
                                        // lands before this check and holds the write back, or after
                                        // it and waits for the write to finish.
                                        if (_ledRequestsPaused)
                                        {
                                            pauseResumeWaitTask = _ledPauseStateBeingAlteredEvent.WaitAsync(_ledControlRoutineCancellationTokenSource.Token);
                                            waitedForResume = true;
                                            // Signals the pausing caller right away because this
                                            // iteration will now block until resume instead of
                                            // writing.
                                            _ledModificationInProgressEvent.Set();
                                        }
                                        else
                                        {
                                            _ledModificationInProgressEvent.Reset();
                                        }
                                    }

                                    // Awaited outside the lock so Resume can take the lock and set the
                                    // event; awaiting inside would deadlock.
                                    await pauseResumeWaitTask.ConfigureAwait(false);
                                } while (waitedForResume);

                                if(ledsModified)
                                {
                                    // Sends both sides together, using the stored pattern for any
                                    // side the request left null.
                                    _ledControl.SetLeds(_leftLed, _rightLed);
                                }
                            }
                            finally
                            {
                                // Always reset to signalled, even if SetLeds throws, so a pausing
                                // caller is never left waiting.
                                _ledModificationInProgressEvent.Set();
                            }
                        }
                    }

                    // Auto-reset wait: one Set wakes the loop once, and posts made while draining
                    // are picked up by the next drain.
                    await _ledModificationEnqueuedEvent.WaitAsync(_ledControlRoutineCancellationTokenSource.Token).ConfigureAwait(false);
                }
                catch(OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Logs and keeps looping so one failed write does not stop later requests from
                    // being processed.
                    BLELogging.LogString(string.Format(CultureInfo.InvariantCulture,"Caught {0} attempting to set Noahlink Wireless LED state.", ex.Message), true);
                }
            }
        }

        /// <summary>
        /// Pause requests for the Wireless Noahlink to have its LEDs modified, and blocks our thread until
        /// the LED modifications have been blocked.
        /// </summary>
        public void PauseLedStateModificationsAndWaitUntilAcknowledged()
        {
            ThrowIfDisposed();

            // Serialises pause and resume so a resume cannot interleave between setting the flag
            // and waiting for acknowledgement.
            lock(_pauseResumeCallLock)
            {
                PauseLedStateModifications();
                // Returns once no write is running, or once the worker has acknowledged the pause
                // by blocking.
                _ledModificationInProgressEvent.Wait(_ledControlRoutineCancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Resume Wireless Noahlink LED modification processing.
        /// </summary>
        public void ResumeLedStateModifications()
        {
            ThrowIfDisposed();

            lock (_pauseResumeCallLock)
            {
                ResumeLedStateModificationsAndSignalTask();
            }
        }

        /// <summary>
        /// Helper method for <see cref="ResumeLedStateModifications"/>.  Acknowledges the resumption of
        /// LED state modifications.
        /// </summary>
        private void ResumeLedStateModificationsAndSignalTask()
        {
            lock (_ledControlStateLock)
            {
                // Resuming when not paused does nothing, so extra resume calls are harmless.
                if (!_ledRequestsPaused)
                {
                    return;
                }

                _ledRequestsPaused = false;
                _ledPauseStateBeingAlteredEvent.Set();
            }
        }

        /// <summary>
        /// Helper method for <see cref="PauseLedStateModificationsAndWaitUntilAcknowledged"/>.
        /// Acknowledges the pause of LED state modifications.
        /// </summary>
        private void PauseLedStateModifications()
        {
            lock (_ledControlStateLock)
            {
                // Pausing twice keeps a single pause; one resume undoes it.
                if(_ledRequestsPaused)
                {
                    return;
                }

                _ledRequestsPaused = true;
                // Reset before the worker can read the flag, so a blocked write waits for the next
                // Resume.
                _ledPauseStateBeingAlteredEvent.Reset();
            }
        }


        public void Dispose()
        {
            if(Interlocked.CompareExchange(ref _disposedFlag, 1, 0) != 0)
            {
                return;
            }

            // Cancellation unblocks the worker from either wait, and the loop then exits through
            // OperationCanceledException.
            _ledControlRoutineCancellationTokenSource.Cancel();
            try
            {
                // Assumes the worker was started; exceptions from the finished task are ignored on
                // disposal.
                _ledControlAsynchronousWorker.GetAwaiter().GetResult();
            }
            catch
            {
            }

            _ledControlRoutineCancellationTokenSource.Dispose();
            _workerStartedEvent.Dispose();
        }
    }
}
