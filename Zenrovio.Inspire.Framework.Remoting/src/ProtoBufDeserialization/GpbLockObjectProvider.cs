using System.Threading;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization
{
    /// <summary>
    /// Holds the single lock that every protobuf deserialization in this library shares.
    /// </summary>
    internal static class GpbLockObjectProvider
    {
        private static object _lockObject;

        public static object LockObject => LazyInit(ref _lockObject);

        // Lazy initialization of a reference is a thread safe operation because:
        // 1. Assigning a reference to a memory location is an atomic operation.
        // 2. Ensuring _lockObject is initialized only once is achieved via Interlocked.CompareExchange<T>
        public static T LazyInit<T>(ref T instance) where T : class, new()
        {
            if (instance == null)
            {
                // Threads that lose the race discard their new T. CompareExchange keeps the first
                // stored instance, so all callers get the same object.
                Interlocked.CompareExchange(ref instance, new T(), null);
            }

            return instance;
        }
    }
}
