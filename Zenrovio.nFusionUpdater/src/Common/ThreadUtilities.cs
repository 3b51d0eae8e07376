using System.Threading;
using Zenrovio.nFusionUpdater.Common;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Helper methods for threading
    /// </summary>
    public static class ThreadUtilities {

        public delegate void methodToRunOnNewThread();

        /// <summary>
        /// Run a method on a new thread to avoid total UI lockup.
        /// </summary>
        /// <param name="method">the void method of type methodToRunOnNewThread to run.</param>
        public static void RunOnNewThread(methodToRunOnNewThread method) {
            // Captured on the calling thread, because a trace taken inside the new thread shows
            // only that thread's own frames.
            var fullStackTrace = System.Environment.StackTrace;
            var thread = new System.Threading.Thread(new System.Threading.ThreadStart(() => {
                try {
                    // Every exception is caught because an unhandled one on a thread ends the
                    // process. The caller gets no result or error back. The thread is a foreground
                    // thread, so it keeps the process alive until it finishes.
                    method();
                } catch (System.Exception ex) {
                    // Catch our exceptions here
                    ErrorLog.LogException(ex, "Running method on new thread.\r\n\r\n" + fullStackTrace);
                }
            }));
            thread.Start();
        }
    }
}
