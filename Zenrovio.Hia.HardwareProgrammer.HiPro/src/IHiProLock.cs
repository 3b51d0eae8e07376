namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// To be paired with a HiProLockCoordinator. Defines the interface for a lock control mechanism which controls communication with the HiPro
    /// </summary>
    public interface IHiProLock
    {
        /// <summary>
        /// Each Lock must be matched by exactly one Unlock.
        /// </summary>
        void Lock();
        /// <summary>
        /// Called by the coordinator only once the outermost transaction has ended.
        /// </summary>
        void Unlock();
    }
}
