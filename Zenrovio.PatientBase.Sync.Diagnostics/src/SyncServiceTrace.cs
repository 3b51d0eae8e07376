/*
 * Supplies one shared trace writer bound to the "SyncServiceTrace" TraceSource, reached through
 * SyncServiceTrace.Instance.
 */
namespace Zenrovio.PatientBase.Sync.Diagnostics {
    using System.Diagnostics;

    public sealed class SyncServiceTrace : TraceWriterBase {

        private static volatile SyncServiceTrace _instance;


        private SyncServiceTrace()
        {
            Source = new TraceSource("SyncServiceTrace");
        }


        public static SyncServiceTrace Instance {
            get {
                if (_instance == null) {
                    // Double-checked locking: the second null check stops two threads that both
                    // passed the first check from each creating an instance.
                    lock (typeof(SyncServiceTrace)) {
                        if (_instance == null) {
                            _instance = new SyncServiceTrace();
                        }
                    }
                }

                return _instance;
            }
        }
    }
}
