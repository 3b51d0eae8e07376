/*
 * Estimates system-wide CPU load as a whole percentage by reading the Windows idle time twice, one
 * second apart.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;
using System.Threading;

namespace Zenrovio.Rpc
{
    public static class Win32
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GetSystemTimes(out FILETIME lpIdleTime,
                             out FILETIME lpKernelTime, out FILETIME lpUserTime);

        /// <summary>
        /// Blocks the calling thread for about one second. The idle time is summed over all
        /// processors, so it is divided by the processor count and compared with the elapsed time.
        /// Example: 10,000,000 ticks elapsed and 24,000,000 idle ticks on 4 processors give
        /// 6,000,000, so (10,000,000 − 6,000,000) × 100 / 10,000,000 = 40. The result is clamped to
        /// 0–100.
        /// </summary>
        public static int GetCpuLoad()
        {
            TimeSpan idle1, idle2;
            FILETIME idleTime1, idleTime2;
            FILETIME kernelTime, userTime;

            GetSystemTimes(out idleTime1, out kernelTime, out userTime);
            DateTime start1 = DateTime.Now;

            Thread.Sleep(1000);

            GetSystemTimes(out idleTime2, out kernelTime, out userTime);
            TimeSpan time = DateTime.Now - start1;

            idle1 = GetTimeSpanFromFileTime(idleTime1);
            idle2 = GetTimeSpanFromFileTime(idleTime2);

            double work = ((idle2.Ticks - idle1.Ticks) / Environment.ProcessorCount);

            int cpu = (int)((time.Ticks - work) * 100 / time.Ticks);
            if (cpu < 0) cpu = 0;
            if (cpu > 100) cpu = 100;

            return cpu;
        }

        /// <summary>
        /// FILETIME counts 100-nanosecond units in two 32-bit halves. The halves are joined into a
        /// 64-bit count, with the low half cast to uint so its top bit is not sign-extended, and
        /// then divided by 10,000 to give milliseconds.
        /// </summary>
        static TimeSpan GetTimeSpanFromFileTime(FILETIME time)
        {
            return TimeSpan.FromMilliseconds((ulong)(((long)time.dwHighDateTime << 32) + (uint)time.dwLowDateTime) / 10000d);
        }
    }
}
