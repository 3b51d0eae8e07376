// Stand-in for Apple's Bonjour SDK DNSSDEventManager (COM interop, which no registry serves): delivers the results of the operations it is handed to.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Bonjour
{
    /// <summary>
    /// Results arrive later than the call that starts an operation, one at a time and in order: on the
    /// synchronization context of the thread that created the manager (a UI thread), else on one callback
    /// thread shared by all managers.
    /// </summary>
    public class DNSSDEventManager
    {
        private static readonly BlockingCollection<Action> Callbacks = new BlockingCollection<Action>();
        private static Thread callbackThread;

        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public event _IDNSSDEvents_ServiceFoundEventHandler ServiceFound;

        public event _IDNSSDEvents_ServiceLostEventHandler ServiceLost;

        public event _IDNSSDEvents_ServiceResolvedEventHandler ServiceResolved;

        public event _IDNSSDEvents_AddressFoundEventHandler AddressFound;

        public event _IDNSSDEvents_OperationFailedEventHandler OperationFailed;

        internal void RaiseServiceFound(DNSSDService browser, DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain)
        {
            Deliver(() =>
            {
                if (ServiceFound != null)
                {
                    ServiceFound(browser, flags, ifIndex, serviceName, regtype, domain);
                }
            });
        }

        internal void RaiseServiceLost(DNSSDService browser, DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain)
        {
            Deliver(() =>
            {
                if (ServiceLost != null)
                {
                    ServiceLost(browser, flags, ifIndex, serviceName, regtype, domain);
                }
            });
        }

        internal void RaiseServiceResolved(DNSSDService service, DNSSDFlags flags, uint ifIndex, string fullname, string hostname, ushort port, TXTRecord record)
        {
            Deliver(() =>
            {
                if (ServiceResolved != null)
                {
                    ServiceResolved(service, flags, ifIndex, fullname, hostname, port, record);
                }
            });
        }

        internal void RaiseAddressFound(DNSSDService service, DNSSDFlags flags, uint ifIndex, string hostname, DNSSDAddressFamily addressFamily, string address, uint ttl)
        {
            Deliver(() =>
            {
                if (AddressFound != null)
                {
                    AddressFound(service, flags, ifIndex, hostname, addressFamily, address, ttl);
                }
            });
        }

        internal void RaiseOperationFailed(DNSSDService service, DNSSDError error)
        {
            Deliver(() =>
            {
                if (OperationFailed != null)
                {
                    OperationFailed(service, error);
                }
            });
        }

        private void Deliver(Action callback)
        {
            if (context != null)
            {
                context.Post(state => callback(), null);
                return;
            }
            lock (Callbacks)
            {
                if (callbackThread == null)
                {
                    callbackThread = new Thread(RunCallbacks) { IsBackground = true, Name = "DNSSD callbacks" };
                    callbackThread.Start();
                }
            }
            Callbacks.Add(callback);
        }

        private static void RunCallbacks()
        {
            foreach (Action callback in Callbacks.GetConsumingEnumerable())
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("DNSSD callback failed: {0}", e);
                }
            }
        }
    }
}
