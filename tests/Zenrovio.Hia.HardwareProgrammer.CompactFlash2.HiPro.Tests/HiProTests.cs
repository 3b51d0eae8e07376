using System;
using Xunit;
using Zenrovio.Hia.HardwareProgrammer;
using Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional;

namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2.HiPro.Tests
{
    /// <summary>
    /// The HI-PRO connection reads HiPro.ini through kernel32's GetPrivateProfileString, which Mono lacks, so only the
    /// parts that do not open a connection run here.
    /// </summary>
    public class HiProTests
    {
        private class CountingLock : IHiProLock
        {
            public int Locks, Unlocks;
            public void Lock() { Locks++; }
            public void Unlock() { Unlocks++; }
        }

        [Fact]
        public void Nested_transactions_unlock_once_after_the_outermost_ends()
        {
            var hiProLock = new CountingLock();
            var transaction = new HiProLockCoordinator(hiProLock);
            transaction.Increment();

            transaction.Dispose();
            Assert.Equal(0, hiProLock.Unlocks);
            Assert.False(transaction.IsDisposed);

            transaction.Dispose();
            Assert.Equal(1, hiProLock.Locks);
            Assert.Equal(1, hiProLock.Unlocks);
            Assert.True(transaction.IsDisposed);

            Assert.ThrowsAny<Exception>(() => new HiProLockCoordinator(null));
        }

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
