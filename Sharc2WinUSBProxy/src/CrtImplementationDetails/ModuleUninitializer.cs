/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the current AppDomain
 * unloads or the process exits. The static constructor creates the lock and then the single
 * instance. That instance's constructor hooks one SingletonDomainUnload delegate to both events.
 * AddHandler pushes callbacks under the lock, and SingletonDomainUnload walks the stack under the
 * same lock, so a handler added from another thread during unload waits until the walk ends.
 */
namespace CrtImplementationDetails
{
    internal class ModuleUninitializer : System.Collections.Stack
    {
        /// <summary>
        /// Prepares the delegate for constrained execution before pushing it, so the callback is
        /// ready to run during unload. Because a Stack enumerates the last item pushed first,
        /// handlers added later run earlier.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                // The ref lockTaken form means Exit in finally runs only if the lock was actually
                // taken.
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the instance is published through _ModuleUninitializer,
            // so it exists before any AddHandler call can use it.
            @lock = new object();
            ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate serves both events, so the same walk over the stack runs on domain
            // unload and on process exit.
            System.EventHandler value = new System.EventHandler(this.SingletonDomainUnload);
            System.AppDomain.CurrentDomain.DomainUnload += value;
            System.AppDomain.CurrentDomain.ProcessExit += value;
        }

        [System.Runtime.ConstrainedExecution.PrePrepareMethod, System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, System.EventArgs arguments)
        {
            bool lockTaken = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                System.Collections.IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    // Enumeration is last-in first-out: if handler A is added and then handler B,
                    // B runs before A. Handlers are not popped as they run.
                    while (enumerator.MoveNext())
                    {
                        ((System.EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    // The non-generic IEnumerator does not require disposal, so the enumerator is
                    // disposed only if it implements IDisposable.
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        private static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;
    }
}
