using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// This interface will be implemented by the following programmer:
    /// 1.  Verify LPT
    /// 2.  Verify USB
    /// 3.  Verify Analyzer
    /// 4.  Verify BLE
    /// 5.  Verify CVB1
    /// </summary>
    public interface ILockingProgrammer
    {
        /// <summary>
        /// Create a lock to Activate the programmer.
        /// </summary>
        /// <returns></returns>
        IDisposable CreateLock();
    }
}
