using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Makaretu.Dns;
using Xunit;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace;
using Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.Tests
{
    /// <summary>
    /// SoundPoint (subjective space): the fitting screen finds the SoundPoint remote app, which announces
    /// "_inspire-space._tcp" over Bonjour, and talks to it over a socket. The test is the remote: it listens on
    /// a port of this machine and announces it over multicast DNS.
    /// </summary>
    public class SoundPointRemoteTests : IDisposable
    {
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(40);

        readonly TcpListener listener = new TcpListener(IPAddress.Any, 0);
        readonly ServiceDiscovery announcer = new ServiceDiscovery();
        readonly ServiceProfile profile;
        readonly RemoteControl remoteControl = new RemoteControl();
        readonly SynchronizationContext testContext = SynchronizationContext.Current;

        public SoundPointRemoteTests()
        {
            listener.Start();
            profile = new ServiceProfile("soundpoint-" + Guid.NewGuid().ToString("N").Substring(0, 8), "_inspire-space._tcp",
                (ushort)((IPEndPoint)listener.LocalEndpoint).Port);
            profile.AddProperty("ProtoVer", "2.1");
            announcer.Advertise(profile);
            announcer.Announce(profile);
        }

        public void Dispose()
        {
            remoteControl.Disconnect();
            remoteControl.StopRemote();
            announcer.Dispose();
            listener.Stop();
            SynchronizationContext.SetSynchronizationContext(testContext);
        }

        // The program makes the remote control and chooses on the UI thread, so the Bonjour results (posted to the context of
        // the thread that made their manager) run one at a time between the UI's own reads of the list. This is that thread's
        // queue: the test posts into it and runs it while it waits.
        sealed class UiThreadQueue : SynchronizationContext
        {
            readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state) => posted.Add(() => d(state));

            public bool RunUntil(Func<bool> done)
            {
                DateTime end = DateTime.UtcNow + SoundPointRemoteTests.Wait;
                while (!done())
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !posted.TryTake(out Action next, left))
                    {
                        return done();
                    }
                    next();
                }
                return true;
            }
        }

        readonly UiThreadQueue uiThread = new UiThreadQueue();

        int IndexOfAnnounced() =>
            remoteControl.DiscoveredRemotes.ToList().FindIndex(remote => remote.ServiceName == profile.InstanceName.ToString());

        // The user's choice is a message of the UI thread, as a click is: the Bonjour results queued before it (another
        // remote on this network leaving, say) run first, so none of them moves the index between reading and selecting.
        RemoteService ChooseAnnounced()
        {
            RemoteService chosen = null;
            uiThread.Post(state =>
            {
                int index = IndexOfAnnounced();
                chosen = remoteControl.DiscoveredRemotes[index];
                remoteControl.SetSelectedRemoteIndex(index, null);
            }, null);
            Assert.True(uiThread.RunUntil(() => chosen != null), "the remote was not chosen");
            return chosen;
        }

        [Fact]
        public void ChoosingTheAnnouncedRemoteConnectsToItsPortAndSendsTheCodesFlagged()
        {
            SynchronizationContext.SetSynchronizationContext(uiThread);
            bool connected = false;
            remoteControl.Connected += (sender, e) => connected = true;
            remoteControl.StartUpRemote("_inspire-space._tcp");
            Assert.True(uiThread.RunUntil(() => IndexOfAnnounced() >= 0), "the announced remote was not listed");
            RemoteService chosen = ChooseAnnounced();

            Assert.True(uiThread.RunUntil(() => connected), "the app did not connect to the remote");
            Assert.True(remoteControl.IsConnected);
            Assert.Equal(((IPEndPoint)listener.LocalEndpoint).Port, chosen.Port);
            Assert.True(chosen.SupportsProtocolVersion);

            using (TcpClient remote = listener.AcceptTcpClient())
            {
                remote.ReceiveTimeout = (int)Wait.TotalMilliseconds;
                remoteControl.SendCodeWithData(0x05, "ab");
                var received = new byte[3];
                int count = 0;
                while (count < received.Length)
                {
                    count += remote.GetStream().Read(received, count, received.Length - count);
                }
                Assert.Equal(new byte[] { 0x85, (byte)'a', (byte)'b' }, received);
            }
        }

        [Fact]
        public void AChoiceThatCouldNotBePostedLeavesTheNextChoiceFreeToConnect()
        {
            SynchronizationContext.SetSynchronizationContext(uiThread);
            bool connected = false;
            remoteControl.Connected += (sender, e) => connected = true;
            remoteControl.StartUpRemote("_inspire-space._tcp");
            Assert.True(uiThread.RunUntil(() => IndexOfAnnounced() >= 0), "the announced remote was not listed");

            // A thread without a synchronization context cannot post the resolve, so this choice fails and the list is cleared.
            SynchronizationContext.SetSynchronizationContext(null);
            remoteControl.SetSelectedRemoteIndex(IndexOfAnnounced(), null);
            Assert.False(remoteControl.IsConnected);

            SynchronizationContext.SetSynchronizationContext(uiThread);
            remoteControl.StartUpRemote("_inspire-space._tcp");
            Assert.True(uiThread.RunUntil(() => IndexOfAnnounced() >= 0), "the announced remote was not listed again");
            ChooseAnnounced();

            Assert.True(uiThread.RunUntil(() => connected), "the app did not connect to the remote");
        }
    }
}
