using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// Class to manage and encapsulate HiPro transaction coordination which can then be utilized in a using clause for easy use
    /// </summary>
    class HiProLockCoordinator : IDisposable
    {
        /// <summary>
        /// Shared lock that is taken once in the constructor and released once when the count
        /// reaches zero.
        /// </summary>
        private IHiProLock _lockProvider;

        /// <summary>
        /// Starts at 1 to count the outermost holder. Every Increment must be matched by one
        /// Dispose before the lock is released.
        /// </summary>
        private int _nestedTransactionCount = 1;

        /// <summary>
        /// Creates the coordinator using the supplied lock provider
        /// </summary>
        /// <param name="lockProvider">Locking mechanism that controls locking</param>
        public HiProLockCoordinator(IHiProLock lockProvider)
        {
            if (lockProvider == null)
            {
                // A null provider is rejected before anything is locked, so no unlock is ever
                // owed.
                throw new Exception("LockProvider needs to be valid");
            }

            _lockProvider = lockProvider;

            HiProLogger.LogDebugEntry("HiProTransaction -- Lock");
            // The lock is taken in the constructor, so creating the coordinator in a using
            // statement guarantees the paired Dispose.
            _lockProvider.Lock();
        }

        /// <summary>
        /// Call to dispose after a HiPro communication has ended
        /// </summary>
        public void Dispose()
        {
            // Only the final Dispose unlocks. Any Dispose beyond the matching count drives the
            // count negative and unlocks nothing.
            if (Decrement() == 0)
            {
                HiProLogger.LogDebugEntry("HiProTransaction -- Unlock");
                _lockProvider.Unlock();

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Call to increment the number of inner layers of communication
        /// </summary>
        public void Increment()
        {
            HiProLogger.LogDebugEntry("HiProTransaction -- Increment");
            // Interlocked keeps the count correct when threads nest transactions concurrently.
            Interlocked.Increment(ref _nestedTransactionCount);
        }

        /// <summary>
        /// Call to decrement the number of inner layers of communication
        /// </summary>
        private int Decrement()
        {
            HiProLogger.LogDebugEntry("HiProTransaction -- Decrement");
            return Interlocked.Decrement(ref _nestedTransactionCount);
        }

        /// <summary>
        /// Returns whether the outermost layer has been disposed and the lock released
        /// </summary>
        public bool IsDisposed { get; private set; }
    }
}
