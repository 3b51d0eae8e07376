using System.IO;
using Xunit;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Communications.Tasks;
using Zenrovio.Hia.Audiology.CommunicationsBase.Hia;
using Zenrovio.Hia.HardwareProgrammer;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia.Tests
{
    public class HIAProgrammerDetectorTests
    {
        private const string BleHandle = "Type=bleprogrammer,Name=Noahlink Wireless,comport=COM7,firmwareversion=3";

        static HIAProgrammerDetectorTests()
        {
            // SDKAppSettings cuts "file:///" off the code base, which under Mono leaves a path relative to "/".
            Directory.SetCurrentDirectory("/");
            // The agent's factory joins the config path and the assembly name with '\', which names no file here,
            // so the loader falls back to the communications base assembly itself.
            LateBoundConfigLoader.FallbackAssembly = typeof(HIAProgrammerDetector).Assembly;
        }

        [Fact]
        public void TheAgentsDetectAllTaskFindsNoProgrammerWhenNoDeviceIsAttached()
        {
            var task = new TaskProgrammerDetectAll(CommunicationsLibrary.Hia, null, null, null);

            task.ExecuteBodyOnCommThread();

            Assert.NotNull(task.ProgrammerHandles);
            Assert.Empty(task.ProgrammerHandles);
        }

        [Fact]
        public void ASingleHandleIsReportedAbsentAndABlacklistedSearchFindsNothing()
        {
            var detector = new HIAProgrammerDetector();

            Assert.False(detector.Detect(BleHandle));
            Assert.Empty(detector.Detect(new[] { "zenrovio.hia.hardwareprogrammer.ble" }));
        }

        [Fact]
        public void EngineeringFailuresReachTheCallerAsCommunicationsExceptions()
        {
            var remote = Assert.Throws<Communications.RemoteProgrammerException>(() => ExceptionMapper.MapAndThrowEngineeringException(
                new HardwareProgrammer.RemoteProgrammerException("busy", HardwareProgrammer.RemoteProgrammerServerType.ProgrammingServer, HardwareProgrammer.RemoteProgrammerError.ProgrammerInUse)));
            Assert.Equal(Communications.RemoteProgrammerServerType.ProgrammingServer, remote.ServerType);
            Assert.Equal(Communications.RemoteProgrammerError.ProgrammerInUse, remote.RemoteProgrammerError);

            var hybrid = Assert.Throws<Communications.HybridIdNotFoundException>(() => ExceptionMapper.MapAndThrowEngineeringException(
                new Engineering.FirmwareCommunications.HybridIdNotFoundException("unknown hybrid", 42)));
            Assert.Equal(42, hybrid.ApplicationId);

            // Anything without its own mapping still ends in a throw, keeping the original as the inner exception.
            var original = new Engineering.EngineeringException("no driver");
            var other = Assert.Throws<AudiologyLowLevelException>(() => ExceptionMapper.MapAndThrowEngineeringException(original));
            Assert.Same(original, other.InnerException);
        }
    }
}
