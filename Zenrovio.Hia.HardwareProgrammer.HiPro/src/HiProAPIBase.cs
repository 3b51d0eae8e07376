using System.Runtime.InteropServices;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// Declares the HIPro API functions that do not require the instance of an Aid
    /// </summary>
    static class HiProAPIBase
    {
        /// <summary>
        /// Native HiPro API library loaded through P/Invoke with the stdcall convention.
        /// </summary>
        const string HIPRO3_API_DLL_NAME = "HIP32401.DLL";
        /// <summary>
        /// Locks this application to allow it to use the com ports when other HiPro applications might be running
        /// </summary>
        /// <returns>A bool indication of success</returns>
        [DllImport(HIPRO3_API_DLL_NAME, EntryPoint = "LockComPort", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool LockComPort();
        /// <summary>
        /// Unlocks the coms port to allow other applications to access the HiPro
        /// Note each lock must be matched by an unlock
        /// </summary>
        /// <returns>A bool indication of success</returns>
        [DllImport(HIPRO3_API_DLL_NAME, EntryPoint = "UnLockComPort", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnLockComPort();
    }
}
