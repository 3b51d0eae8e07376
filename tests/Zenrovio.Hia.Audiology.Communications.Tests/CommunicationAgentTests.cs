using System;
using System.IO;
using Moq;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Hia.Audiology.Communications.Tests
{
    public class CommunicationAgentTests
    {
        private readonly Mock<IProgrammingService> _service = new Mock<IProgrammingService>();

        private CommunicationAgent CreateAgentWithoutDevice()
        {
            // No programmer detector assembly is installed beside the tests.
            Directory.SetCurrentDirectory("/");
            LateBoundConfigLoader.FallbackAssembly = typeof(CommunicationAgentTests).Assembly;
            return new CommunicationAgent(CommunicationsLibrary.Hia, null, "NoProgrammer", CommunicationAgentThreadedState.SingleThreaded, true, _service.Object);
        }

        [Fact]
        public void AnAgentWithNoDeviceRefusesReadAndWriteAndLeavesTheSlotEmpty()
        {
            CommunicationAgent agent = CreateAgentWithoutDevice();

            var read = Assert.Throws<CommunicationsException>(() => agent.CreateInstrument(Side.Left));
            Assert.Contains("Must do Detect and Identify before Read", read.Message);
            IInstrumentWriteTransaction write = agent.CaptureInstrumentWriteTransaction(
                new WriteTransactionInstructions(Side.Left, InstrumentContentTypes.FittingMda, InstrumentWriteOptions.VolatileAndNonVolatile));

            Assert.Null(write);
            Instrument slot = agent.GetInstrument(Side.Left);
            Assert.Null(slot.AudiologyInstrument);
            Assert.Null(slot.HiaAudiologyInstrumentHandle);
            _service.Verify(s => s.WriteTransaction(It.IsAny<IAudiologyInstrumentHandle>(), It.IsAny<IInstrumentWriteTransaction>()), Times.Never);
        }

        [Fact]
        public void OnlyTheLeftAndRightSlotsExist()
        {
            CommunicationAgent agent = CreateAgentWithoutDevice();

            Assert.Throws<ArgumentException>(() => agent.CaptureInstrumentWriteTransaction(
                new WriteTransactionInstructions(Side.Binaural, InstrumentContentTypes.FittingMda, InstrumentWriteOptions.VolatileAndNonVolatile)));
        }
    }
}
