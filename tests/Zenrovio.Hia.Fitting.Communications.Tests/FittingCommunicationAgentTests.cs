using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Hia.Fitting.Communications.Tests
{
    public class FittingCommunicationAgentTests
    {
        // The programming service stands in for the programmer: it has no instrument on either side.
        private readonly Mock<IProgrammingService> _service = new Mock<IProgrammingService>();

        private FittingCommunicationAgent CreateAgentWithoutDevice()
        {
            Directory.SetCurrentDirectory("/");
            LateBoundConfigLoader.FallbackAssembly = typeof(FittingCommunicationAgentTests).Assembly;
            CommunicationsService.StartupCommunications();
            return new FittingCommunicationAgent(CommunicationsLibrary.Hia, null, "NoProgrammer", true, _service.Object);
        }

        [Fact]
        public void EachSideKeepsItsOwnReadStateAndNoInstrumentWithoutADevice()
        {
            FittingCommunicationAgent agent = CreateAgentWithoutDevice();
            InstrumentContentTypes fittingMda = InstrumentContentTypes.FittingMda;

            agent.SetBlocksRead(Side.Left, fittingMda);
            agent.SetReadComplete(Side.Right, true);
            agent.SetVoiceLanguageInEEPROM(Side.Left, 3);

            Assert.Same(fittingMda, agent.GetBlocksRead(Side.Left));
            Assert.NotSame(fittingMda, agent.GetBlocksRead(Side.Right));
            Assert.True(agent.IsReadComplete(Side.Right));
            Assert.False(agent.IsReadComplete(Side.Left));
            Assert.Equal(3, agent.GetVoiceLanguageInEEPROM(Side.Left));
            Assert.Equal(0, agent.GetVoiceLanguageInEEPROM(Side.Right));
            Assert.Null(agent.AudiologyInstrument(Side.Left));
            Assert.Null(agent.Identity(Side.Right));
        }

        [Fact]
        public void ReconnectStatePutsBackTheSidesReadProgressAndIgnoresForeignState()
        {
            FittingCommunicationAgent agent = CreateAgentWithoutDevice();
            InstrumentContentTypes fittingMda = InstrumentContentTypes.FittingMda;
            agent.SetBlocksRead(Side.Left, fittingMda);
            agent.SetInstrumentCompletelyRead(Side.Left, true);
            object state = agent.CaptureReconnectState(Side.Left);

            agent.SetBlocksRead(Side.Left, null);
            agent.SetInstrumentCompletelyRead(Side.Left, false);
            agent.RestoreReconnectState(Side.Left, new object());
            agent.RestoreReconnectState(Side.Left, null);
            Assert.Null(agent.GetBlocksRead(Side.Left));

            agent.RestoreReconnectState(Side.Left, state);
            Assert.Same(fittingMda, agent.GetBlocksRead(Side.Left));
            Assert.True(agent.IsInstrumentCompletelyRead(Side.Left));
            _service.Verify(s => s.UpdateProgrammerFirmwareDefinitionProgrammerReference(null), Times.Once);
        }

        [Fact]
        public void OnlyACapturedStateIsCheckedAgainstTheProgrammer()
        {
            FittingCommunicationAgent agent = CreateAgentWithoutDevice();
            _service.Setup(s => s.HybridIdsMatch(null, null)).Returns(true);

            Assert.False(agent.CheckForReconnect(Side.Left, new object()));
            _service.Verify(s => s.HybridIdsMatch(It.IsAny<IAudiologyInstrumentHandle>(), It.IsAny<IAudiologyInstrumentHandle>()), Times.Never);

            Assert.True(agent.CheckForReconnect(Side.Left, agent.CaptureReconnectState(Side.Left)));
        }
    }
}
