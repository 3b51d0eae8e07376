/*
 * Exercises the remote programmer client's shared state with no session or server present: the
 * plugin channel factory, the singleton manager's location lookup and its password encryption.
 */
using System.Collections.Generic;
using Xunit;
using Zenrovio.RemoteProgrammerClient;
using Comm = Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.RemoteProgrammerClient.Tests
{
    public class RemoteProgrammerClientTests
    {
        [Fact]
        public void PluginChannelIsRefusedWhileNoRemoteSessionIsOpen()
        {
            Assert.False(PluginChannelFactory.IsSessionConnected);

            // Without a session the factory refuses the channel, raising the Communications
            // exception with the hardware programmer's exception as its inner one.
            var ex = Assert.Throws<Comm.RemoteProgrammerException>(() => PluginChannelFactory.CreateSessionChannel("SoundPointPlugin"));

            Assert.Equal(Comm.RemoteProgrammerError.SessionNotEstablished, ex.RemoteProgrammerError);
            Assert.IsType<Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerException>(ex.InnerException);
        }

        [Fact]
        public void UnreachableRegistrationServerIsMappedAndLeavesNoLocations()
        {
            RemoteProgrammerManager manager = RemoteProgrammerManager.Instance;

            // The registration server cannot be reached, so the error is reported as a timeout of
            // that server.
            var ex = Assert.Throws<Comm.RemoteProgrammerException>(() => manager.SetLocationCodes(new List<string> { "LOC1" }));

            Assert.Equal(Comm.RemoteProgrammerServerType.RegistrationServer, ex.ServerType);
            Assert.Equal(Comm.RemoteProgrammerError.ServerTimeout, ex.RemoteProgrammerError);
            // The codes are kept even though no locations came back.
            Assert.Empty(manager.Locations);
            Assert.Equal(new List<string> { "LOC1" }, manager.LocationCodes);
        }

        [Fact]
        public void SavedPasswordDecryptsToWhatWasEncryptedAndNoneToEmpty()
        {
            RemoteProgrammerManager manager = RemoteProgrammerManager.Instance;

            string encrypted = manager.Encrypt("s3cret-Pw");

            Assert.NotEqual("s3cret-Pw", encrypted);
            Assert.Equal("s3cret-Pw", manager.Decrypt(encrypted));
            // A null saved password decrypts to an empty string.
            Assert.Equal(string.Empty, manager.Decrypt(null));
        }
    }
}
