using System;
using System.IO;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.Communications.Tests
{
    public class CommunicationAgentTests
    {
        private const string BleHandle = "Type=bleprogrammer,Name=Noahlink Wireless,comport=COM7,firmwareversion=3";

        static CommunicationAgentTests()
        {
            // SDKAppSettings cuts "file:///" off the code base, which under Mono leaves a path relative to "/".
            Directory.SetCurrentDirectory("/");
            // The agent's factory joins the config path and the assembly name with '\', which names no file here,
            // so the loader falls back to the communications base assembly itself.
            LateBoundConfigLoader.FallbackAssembly = typeof(HIAProgrammingService).Assembly;
        }

        [Fact]
        public void AnAgentWithNoDeviceRefusesReadAndWriteAndLeavesTheSlotEmpty()
        {
            // The agent creates its own programming service through its factory, on a programmer that is not attached.
            var agent = new CommunicationAgent(CommunicationsLibrary.Hia, BleHandle, CommunicationAgentThreadedState.SingleThreaded, true);

            var read = Assert.Throws<CommunicationsException>(() => agent.CreateInstrument(Side.Left));
            Assert.Contains("Must do Detect and Identify before Read", read.Message);
            IInstrumentWriteTransaction write = agent.CaptureInstrumentWriteTransaction(
                new WriteTransactionInstructions(Side.Left, InstrumentContentTypes.FittingMda, InstrumentWriteOptions.VolatileAndNonVolatile));

            Assert.Null(write);
            Instrument slot = agent.GetInstrument(Side.Left);
            Assert.Null(slot.AudiologyInstrument);
            Assert.Null(slot.HiaAudiologyInstrumentHandle);

            // Only the left and right slots exist.
            Assert.Throws<ArgumentException>(() => agent.CaptureInstrumentWriteTransaction(
                new WriteTransactionInstructions(Side.Binaural, InstrumentContentTypes.FittingMda, InstrumentWriteOptions.VolatileAndNonVolatile)));
        }

        [Fact]
        public void ASingleThreadedAgentRunsABegunTaskBeforeItsEnd()
        {
            var agent = new CommunicationAgent(CommunicationsLibrary.Hia, BleHandle, CommunicationAgentThreadedState.SingleThreaded, true);

            IAsyncResult begun = agent.BeginExecuteTask(new TaskMute(null, null, agent, Side.Left, true));

            // The task has already met the detached programmer, and End reports that failure.
            Assert.True(begun.IsCompleted);
            var e = Assert.Throws<InvalidOperationException>(() => agent.EndExecuteTask<TaskMute>(begun));
            Assert.Contains("Unable to open BLE Programmer", e.Message);
        }

        [Fact]
        public void AWirelessCheckKeepsRunningAfterItsFirstStatisticsQueryFails()
        {
            // The service is never opened, so its first statistics query throws.
            var service = new HIAProgrammingService(BleHandle);
            var agent = new CommunicationAgent(CommunicationsLibrary.Hia, null, BleHandle, CommunicationAgentThreadedState.SingleThreaded, true, service);
            var ended = new System.Threading.ManualResetEvent(false);
            var task = new TaskCheckWirelessCommunications(null, null, agent, null, TimeSpan.FromSeconds(1), TimeSpan.FromHours(1), ar => ended.Set());

            typeof(TaskCheckWirelessCommunications).GetMethod("ExecuteBodyOnCommThread", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(task, new object[] { service, null, null });

            // One failed attempt of an hour-long check does not end it.
            Assert.Equal(100, task.FailedTransactionPercentage);
            Assert.False(ended.WaitOne(1000));
        }

        [Fact]
        public void AidsWithCompatibleFirmwareCanBeFitTogether()
        {
            // Platform 6 firmware 5 and 7 fit together; firmware 4 does not fit with 7.
            var fw5 = new WirelessAidDiscoveryInfo { PlatformID = 6, FirmwareID = 5 };
            var fw7 = new WirelessAidDiscoveryInfo { PlatformID = 6, FirmwareID = 7 };
            var fw4 = new WirelessAidDiscoveryInfo { PlatformID = 6, FirmwareID = 4 };

            Assert.True(fw5.CanBeFitTogether(fw7, out _, out _));
            Assert.False(fw4.CanBeFitTogether(fw7, out _, out _));
        }

        [Fact]
        public void ClonedWirelessStatisticsKeepEveryCounter()
        {
            var aid = new WirelessAidStatistics { MessageCount = 3, PacketsTxed = 5, SwitchToDiscovery = 7, Address = 9 }.Clone();
            Assert.Equal(new[] { 3, 5, 7, 9 }, new[] { aid.MessageCount, aid.PacketsTxed, aid.SwitchToDiscovery, aid.Address });

            var programmer = new WirelessProgrammerStatistics { ReceivePackets = 4, Address = 6 }.Clone();
            Assert.Equal(new[] { 4, 6 }, new[] { programmer.ReceivePackets, programmer.Address });
        }
    }
}
