using Moq;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Tests
{
    public class PhoneRelatedMemoryTests
    {
        private static IMemory Memory(MemoryEnvironment environment, string adjustmentName = null, int position = 0)
        {
            var adjustments = new MemoryAdjustments();
            if (adjustmentName != null)
            {
                var adjustment = new Mock<IMemoryAdjustment>();
                adjustment.SetupProperty(a => a.Position, position);
                adjustments.Add(adjustmentName, adjustment.Object);
            }

            var memory = new Mock<IMemory>();
            memory.Setup(m => m.MemoryEnvironment).Returns(environment);
            memory.Setup(m => m.Adjustments).Returns(adjustments);
            return memory.Object;
        }

        [Theory]
        [InlineData(MemoryEnvironment.Telecoil, null, 0, true)]
        [InlineData(MemoryEnvironment.TelecoilLoop, "TelecoilMicAttenuation", 4, true)]
        [InlineData(MemoryEnvironment.Autocoil, "TelecoilMicAttenuation", 2, false)]
        [InlineData(MemoryEnvironment.Normal, "E2EPhoneStreamingMode", 3, true)]
        [InlineData(MemoryEnvironment.Normal, "E2EPhoneStreamingMode", 1, false)]
        [InlineData(MemoryEnvironment.Normal, null, 0, false)]
        public void MemoryWithoutMicrophoneIsDetected(MemoryEnvironment environment, string adjustmentName, int position, bool expected)
        {
            Assert.Equal(expected, Memory(environment, adjustmentName, position).IsPhoneRelatedMemoryWithNoMic());
        }
    }
}
