/*
 * Drives an AccessPoint that has no remote session and checks what each call returns, how often
 * RemoteDisconnected fires, and that Dispose can be called more than once.
 */
using System;
using Xunit;
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;

namespace Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint.Tests
{
    public class AccessPointTests
    {
        /// <summary>
        /// The code the access point returns from calls made without a connected remote session.
        /// </summary>
        private const int DisconnectErrorCode = 99;

        [Fact]
        public void WithoutRemoteSessionTheAccessPointIsNotConnectedAndSessionStartReportsDisconnect()
        {
            using (AccessPoint accessPoint = new AccessPoint())
            {
                Assert.False(accessPoint.IsConnected);
                Assert.Equal(DisconnectErrorCode, accessPoint.StartSession());
            }
        }

        [Fact]
        public void FirstFailedCallRaisesRemoteDisconnectedOnceAndLaterCallsShortCircuit()
        {
            using (AccessPoint accessPoint = new AccessPoint())
            {
                int disconnects = 0;
                accessPoint.RemoteDisconnected += (s, e) => disconnects++;

                // The first failing call raises RemoteDisconnected. After that, the Begin calls
                // return null and the End calls return the disconnect code, and the count staying
                // at one shows that they do not raise the event again.
                Assert.Equal(DisconnectErrorCode, accessPoint.SendCodeWithData(7, null));
                Assert.Equal(1, disconnects);

                Assert.Null(accessPoint.BeginConnectToRemote(null, "Remote1"));
                Assert.Null(accessPoint.BeginDisconnectFromRemote(null));
                Assert.Equal(DisconnectErrorCode, accessPoint.EndConnectToRemote(null));
                Assert.Equal(DisconnectErrorCode, accessPoint.EndSession());
                Assert.Equal(1, disconnects);
            }
        }

        [Fact]
        public void DisposeTwiceIsHarmless()
        {
            AccessPoint accessPoint = new AccessPoint();
            accessPoint.Dispose();
            accessPoint.Dispose();
            Assert.False(accessPoint.IsConnected);
        }
    }
}
