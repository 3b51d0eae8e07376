using System.IO;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Fitting.Communications.Tests
{
    public class FittingCommunicationAgentTests
    {
        private const string BleHandle = "Type=bleprogrammer,Name=Noahlink Wireless,comport=COM7,firmwareversion=3";

        static FittingCommunicationAgentTests()
        {
            // SDKAppSettings cuts "file:///" off the code base, which under Mono leaves a path relative to "/".
            Directory.SetCurrentDirectory("/");
            // The agent's factory joins the config path and the assembly name with '\', which names no file here,
            // so the loader falls back to the communications base assembly itself.
            LateBoundConfigLoader.FallbackAssembly = typeof(HIAProgrammingService).Assembly;
            CommunicationsService.StartupCommunications();
        }

        [Fact]
        public void AReconnectStateThatTheAgentDidNotCaptureIsIgnored()
        {
            // The agent creates its own programming service through its factory, on a programmer that is not attached.
            var agent = new FittingCommunicationAgent(CommunicationsLibrary.Hia, null, BleHandle, true, null);
            InstrumentContentTypes fittingMda = InstrumentContentTypes.FittingMda;
            agent.SetBlocksRead(Side.Left, fittingMda);
            agent.SetInstrumentCompletelyRead(Side.Left, true);

            agent.RestoreReconnectState(Side.Left, new object());
            agent.RestoreReconnectState(Side.Left, null);

            Assert.Same(fittingMda, agent.GetBlocksRead(Side.Left));
            Assert.True(agent.IsInstrumentCompletelyRead(Side.Left));
            Assert.False(agent.CheckForReconnect(Side.Left, new object()));
            Assert.False(agent.CheckForReconnect(Side.Left, null));
        }
    }
}
