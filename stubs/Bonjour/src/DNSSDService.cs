// Stand-in for Apple's Bonjour SDK DNSSDService (COM interop, which no registry serves): browses, resolves and looks up addresses over multicast DNS through Makaretu.Dns.Multicast.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Makaretu.Dns;

namespace Bonjour
{
    /// <summary>
    /// A new DNSSDService is the connection: it owns the multicast DNS socket and starts the operations.
    /// Each operation is a DNSSDService of its own that asks on the network (again after 1, 2, 4, ... seconds
    /// while it has no answer, a browse for ever) and reports what the answers add until it is stopped.
    /// Results go to the operation's event manager; the flags and interface index given are handed back
    /// as they came, since every query goes out on all interfaces.
    /// </summary>
    public class DNSSDService
    {
        private const string DefaultDomain = "local";
        private static readonly TimeSpan LongestRequery = TimeSpan.FromHours(1);

        private readonly object sync = new object();
        private DNSSDService connection;
        private Message query;
        private bool continuous;
        private Func<DNSSDService, IList<ResourceRecord>, bool> answer;
        private MulticastService mdns;
        private Timer requery;
        private TimeSpan interval = TimeSpan.FromSeconds(1);
        private bool answered;
        private bool stopped;

        /// <summary>
        /// Opens the multicast DNS socket on every interface that is up; throws when it cannot.
        /// </summary>
        public DNSSDService()
        {
            mdns = new MulticastService();
            mdns.Start();
        }

        private DNSSDService(DNSSDService connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Reports each instance of regtype (e.g. "_http._tcp") in domain (null: local) through ServiceFound,
        /// and through ServiceLost when it says goodbye.
        /// </summary>
        public DNSSDService Browse(DNSSDFlags flags, uint ifIndex, string regtype, string domain, DNSSDEventManager eventManager)
        {
            domain = string.IsNullOrEmpty(domain) ? DefaultDomain : domain.TrimEnd('.');
            regtype = regtype.TrimEnd('.');
            DomainName typeName = DomainName.Join(new DomainName(regtype), new DomainName(domain));
            HashSet<DomainName> instances = new HashSet<DomainName>();
            return Start(Query(typeName, DnsType.PTR), true, (operation, records) =>
            {
                bool relevant = false;
                foreach (PTRRecord pointer in records.OfType<PTRRecord>().Where(record => record.Name == typeName))
                {
                    relevant = true;
                    string serviceName = pointer.DomainName.Labels[0];
                    if (pointer.TTL > TimeSpan.Zero && instances.Add(pointer.DomainName))
                    {
                        eventManager.RaiseServiceFound(operation, flags, ifIndex, serviceName, regtype, domain);
                    }
                    else if (pointer.TTL == TimeSpan.Zero && instances.Remove(pointer.DomainName))
                    {
                        eventManager.RaiseServiceLost(operation, flags, ifIndex, serviceName, regtype, domain);
                    }
                }
                return relevant;
            });
        }

        /// <summary>
        /// Reports the host, port and TXT record of one instance through ServiceResolved, again when they change,
        /// and the host's IPv4 addresses that come with them through AddressFound.
        /// </summary>
        public DNSSDService Resolve(DNSSDFlags flags, uint ifIndex, string serviceName, string regtype, string domain, DNSSDEventManager eventManager)
        {
            domain = string.IsNullOrEmpty(domain) ? DefaultDomain : domain.TrimEnd('.');
            DomainName fullName = DomainName.Join(new DomainName(new[] { serviceName }), new DomainName(regtype.TrimEnd('.')), new DomainName(domain));
            Message message = Query(fullName, DnsType.SRV);
            message.Questions.Add(new Question { Name = fullName, Type = DnsType.TXT, Class = DnsClass.IN });
            SRVRecord resolved = null;
            HashSet<string> addresses = new HashSet<string>();
            return Start(message, false, (operation, records) =>
            {
                SRVRecord location = records.OfType<SRVRecord>().FirstOrDefault(record => record.Name == fullName && record.TTL > TimeSpan.Zero);
                if (location != null && (resolved == null || resolved.Target != location.Target || resolved.Port != location.Port))
                {
                    resolved = location;
                    Makaretu.Dns.TXTRecord text = records.OfType<Makaretu.Dns.TXTRecord>().FirstOrDefault(record => record.Name == fullName);
                    TXTRecord txtRecord = new TXTRecord(text == null ? Enumerable.Empty<string>() : text.Strings);
                    eventManager.RaiseServiceResolved(operation, flags, ifIndex, fullName.ToString(), location.Target.ToString(), location.Port, txtRecord);
                }
                if (resolved != null)
                {
                    ReportAddresses(operation, eventManager, flags, ifIndex, resolved.Target.ToString(), resolved.Target, DnsType.A, records, addresses);
                }
                return location != null;
            });
        }

        /// <summary>
        /// Reports each address of hostname in the family asked for through AddressFound.
        /// </summary>
        public DNSSDService GetAddrInfo(DNSSDFlags flags, uint ifIndex, DNSSDAddressFamily addressFamily, string hostname, DNSSDEventManager eventManager)
        {
            return Lookup((uint)flags, ifIndex, hostname, addressFamily == DNSSDAddressFamily.kDNSSDAddressFamily_IPv6 ? DnsType.AAAA : DnsType.A, DnsClass.IN, eventManager);
        }

        /// <summary>
        /// Asks the network again for the address records (type rrtype, class rrclass) of fullName and reports
        /// each address that answers through AddressFound.
        /// </summary>
        public DNSSDService Reconfirm(uint flags, uint ifIndex, string fullName, int rrtype, int rrclass, DNSSDEventManager eventManager)
        {
            return Lookup(flags, ifIndex, fullName, (DnsType)rrtype, (DnsClass)rrclass, eventManager);
        }

        /// <summary>
        /// Ends this operation; on the connection it closes the multicast DNS socket, and so ends every operation.
        /// </summary>
        public void Stop()
        {
            lock (sync)
            {
                stopped = true;
                if (requery != null)
                {
                    requery.Dispose();
                }
                if (connection != null)
                {
                    connection.mdns.AnswerReceived -= OnAnswer;
                }
                else
                {
                    mdns.Dispose();
                }
            }
        }

        private DNSSDService Lookup(uint flags, uint ifIndex, string name, DnsType type, DnsClass klass, DNSSDEventManager eventManager)
        {
            if (string.IsNullOrEmpty(name))
            {
                DNSSDService failed = new DNSSDService(this) { stopped = true };
                eventManager.RaiseOperationFailed(failed, DNSSDError.kDNSSDError_BadParam);
                return failed;
            }
            DomainName host = new DomainName(name.TrimEnd('.'));
            Message message = Query(host, type);
            message.Questions[0].Class = klass;
            HashSet<string> addresses = new HashSet<string>();
            return Start(message, false, (operation, records) => ReportAddresses(operation, eventManager, (DNSSDFlags)flags, ifIndex, name, host, type, records, addresses));
        }

        /// <summary>
        /// Raises AddressFound for each address of host of the given type among records that was not reported before;
        /// tells whether records held any.
        /// </summary>
        private static bool ReportAddresses(DNSSDService operation, DNSSDEventManager eventManager, DNSSDFlags flags, uint ifIndex, string hostname, DomainName host, DnsType type, IList<ResourceRecord> records, HashSet<string> reported)
        {
            bool relevant = false;
            foreach (AddressRecord record in records.OfType<AddressRecord>().Where(record => record.Name == host && record.Type == type && record.TTL > TimeSpan.Zero))
            {
                relevant = true;
                DNSSDAddressFamily family = record.Address.AddressFamily == AddressFamily.InterNetworkV6 ? DNSSDAddressFamily.kDNSSDAddressFamily_IPv6 : DNSSDAddressFamily.kDNSSDAddressFamily_IPv4;
                if (reported.Add(record.Address.ToString()))
                {
                    eventManager.RaiseAddressFound(operation, flags, ifIndex, hostname, family, record.Address.ToString(), (uint)record.TTL.TotalSeconds);
                }
            }
            return relevant;
        }

        private static Message Query(DomainName name, DnsType type)
        {
            Message message = new Message();
            message.Questions.Add(new Question { Name = name, Type = type, Class = DnsClass.IN });
            return message;
        }

        private DNSSDService Start(Message message, bool continuous, Func<DNSSDService, IList<ResourceRecord>, bool> answer)
        {
            DNSSDService operation = new DNSSDService(this) { query = message, continuous = continuous, answer = answer };
            mdns.AnswerReceived += operation.OnAnswer;
            operation.requery = new Timer(state => operation.Ask(), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            operation.requery.Change(TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            return operation;
        }

        private void Ask()
        {
            lock (sync)
            {
                if (stopped || connection.stopped || (answered && !continuous))
                {
                    return;
                }
                connection.mdns.SendQuery(query);
                requery.Change(interval, Timeout.InfiniteTimeSpan);
                interval = interval < LongestRequery ? interval + interval : LongestRequery;
            }
        }

        private void OnAnswer(object sender, MessageEventArgs e)
        {
            lock (sync)
            {
                if (!stopped && answer(this, e.Message.Answers.Concat(e.Message.AdditionalRecords).ToList()))
                {
                    answered = true;
                }
            }
        }
    }
}
