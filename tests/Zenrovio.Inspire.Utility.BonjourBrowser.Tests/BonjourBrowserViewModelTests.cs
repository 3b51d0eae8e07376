/*
 * Checks that the browser view model lists a service announced on this machine, resolves a chosen
 * one to host, port and IPv4 address, and drops it once the announcer withdraws it. Each test
 * instance advertises its own profile under a random instance name and disposes the announcer
 * afterwards, so the browser is matched only against this test's service. The browser changes
 * DiscoveredRemotes from its own thread, so reads go through a helper that retries a copy the
 * browser disturbed, and waits poll with SpinUntil up to a fifteen-second bound.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Makaretu.Dns;
using Xunit;

namespace Zenrovio.Inspire.Utility.BonjourBrowser.Tests
{
    /// <summary>
    /// The browser browses "_inspire-space._tcp"; each test announces such a service on this machine over multicast DNS.
    /// </summary>
    public class BonjourBrowserViewModelTests : IDisposable
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

        readonly ServiceDiscovery announcer = new ServiceDiscovery();
        /// <summary>
        /// The N format gives 32 hex digits with no dashes, and the first eight are enough to keep
        /// this instance name apart from services left by other runs.
        /// </summary>
        readonly ServiceProfile profile = new ServiceProfile("remote-" + Guid.NewGuid().ToString("N").Substring(0, 8), "_inspire-space._tcp", 5123);

        public BonjourBrowserViewModelTests()
        {
            // Advertise lets the announcer answer queries for the profile, and Announce sends it
            // out unasked, so a browser started later can find it either way.
            announcer.Advertise(profile);
            announcer.Announce(profile);
        }

        public void Dispose()
        {
            announcer.Dispose();
        }

        // Built off any synchronization context, so the browser's callbacks come on its own thread, as on a UI thread they come in turn.
        static BonjourBrowserViewModel StartBrowser() => Task.Run(() => new BonjourBrowserViewModel()).Result;

        RemoteService Listed(BonjourBrowserViewModel browser)
        {
            while (true)
            {
                try
                {
                    // The list is copied before the search, null entries are skipped, and null
                    // comes back while the service is not listed yet.
                    return browser.DiscoveredRemotes.ToArray().FirstOrDefault(remote => remote != null && remote.ServiceName == profile.InstanceName.ToString());
                }
                catch (ArgumentException)
                {
                    // The browser's callback thread changed the list while it was copied: read it again.
                }
            }
        }

        [Fact]
        public void ListsTheAnnouncedServiceAndResolvesTheChosenOneToHostPortAndAddress()
        {
            var browser = StartBrowser();
            Assert.True(SpinWait.SpinUntil(() => Listed(browser) != null, Wait), "the announced service was not listed");
            var remote = Listed(browser);
            Assert.Equal("_inspire-space._tcp", remote.RegType);
            // The address stays at this placeholder until a service is chosen and resolved.
            Assert.Equal("Retrieving...", remote.Address);

            // Choosing the service is what starts resolving its host and address.
            browser.ConnectedRemoteService = remote;

            Assert.True(SpinWait.SpinUntil(() => remote.Address != "Retrieving..." && remote.HostName != "Retrieving...", Wait),
                "the chosen service got no host and address");
            Assert.Equal(profile.HostName.ToString(), remote.HostName);
            Assert.Equal(5123, remote.Port);
            var ownIPv4 = MulticastService.GetIPAddresses().Where(a => a.AddressFamily == AddressFamily.InterNetwork).Select(a => a.ToString());
            // The announcer runs on this machine, so the resolved address must be one of its own
            // IPv4 addresses.
            Assert.Contains(remote.Address, ownIPv4);
        }

        [Fact]
        public void AServiceThatSaysGoodbyeLeavesTheList()
        {
            var browser = StartBrowser();
            Assert.True(SpinWait.SpinUntil(() => Listed(browser) != null, Wait), "the announced service was not listed");

            // Unadvertise sends a goodbye for the profile, which the browser must act on within
            // the wait.
            announcer.Unadvertise(profile);

            Assert.True(SpinWait.SpinUntil(() => Listed(browser) == null, Wait), "the lost service stayed listed");
        }
    }
}
