using System;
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
        static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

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

        int IndexOfAnnounced()
        {
            while (true)
            {
                try
                {
                    return Array.FindIndex(remoteControl.DiscoveredRemotes.ToArray(), remote => remote != null && remote.ServiceName == profile.InstanceName.ToString());
                }
                catch (ArgumentException)
                {
                    // The browse's callback thread changed the list while it was copied: read it again.
                }
            }
        }

        [Fact]
        public void ChoosingTheAnnouncedRemoteConnectsToItsPortAndSendsTheCodesFlagged()
        {
            var connected = new ManualResetEventSlim();
            remoteControl.Connected += (sender, e) => connected.Set();
            remoteControl.StartUpRemote("_inspire-space._tcp");
            Assert.True(SpinWait.SpinUntil(() => IndexOfAnnounced() >= 0, Wait), "the announced remote was not listed");
            int index = IndexOfAnnounced();
            RemoteService chosen = remoteControl.DiscoveredRemotes[index];

            // The program chooses on the UI thread; the connect is posted to the chooser's context.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            remoteControl.SetSelectedRemoteIndex(index, null);

            Assert.True(connected.Wait(Wait), "the app did not connect to the remote");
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
    }
}
