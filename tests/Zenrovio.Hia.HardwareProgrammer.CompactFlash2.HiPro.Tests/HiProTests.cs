using Xunit;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional;

namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2.HiPro.Tests
{
    /// <summary>
    /// The HI-PRO connection reads HiPro.ini through kernel32's GetPrivateProfileString, which Mono lacks, so only the
    /// parts that do not open a connection run here (the port lock that transactions take is the connection's own).
    /// </summary>
    public class HiProTests
    {
        [Fact]
        public void Detection_on_a_port_with_no_hipro_finds_none()
        {
            var handle = new ProgrammerHandle(ProgrammerType.HIPRO);
            handle.Properties["ComPort"] = "7";

            Assert.False(new HiProProgrammerDetector().Detect(handle));
            Assert.False(new HiProDetector().Detect(7));
            Assert.False(HiProFactory.Exists(7));
            // No HIPRO.INI names a port.
            Assert.Equal(0, new HiProDetector().DetectComPortUsingWindowsHiProINIFile());
            Assert.False(new HiProDetector().DetectUseUSBUsingWindowsHiProINIFile());
        }
    }
}
