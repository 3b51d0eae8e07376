/*
 * Measures elapsed time with the Windows high-resolution performance counter through kernel32
 * calls. The constructor reads the counter frequency once. Start and Stop store raw tick readings,
 * and the Duration properties subtract them and divide by that frequency, so both calls must
 * happen before a duration means anything. The SnapShot properties read the counter at call time
 * and convert that absolute value without using Start. If the frequency query fails, the frequency
 * is zero and every conversion returns 0 instead of dividing.
 */
using System.Runtime.InteropServices;

namespace Zenrovio.SpeedPortProgrammerSDK.Logging
{
    internal class HiPerfTimer
    {
        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceCounter")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);
        private long startTime, stopTime;
        /// <summary>
        /// Ticks per second; zero marks the counter as unavailable.
        /// </summary>
        private long freq;

        // Constructor
        public HiPerfTimer()
        {
            startTime = 0;
            stopTime = 0;

            if (QueryPerformanceFrequency(out freq) == false)
            {
                // high-performance counter not supported
                freq = 0;
            }
        }

        // Start the timer
        public void Start()
        {
            QueryPerformanceCounter(out startTime);
        }

        // Stop the timer
        public void Stop()
        {
            QueryPerformanceCounter(out stopTime);
        }

        // Returns the duration of the timer (in seconds)
        public double DurationInSeconds { get { if (freq == 0) { return 0; } else { return (double)(stopTime - startTime) / freq; }}}
        /// <summary>
        /// Multiplying by 1000 before dividing keeps the sub-second part; with freq 10,000,000 and
        /// 15,000,000 elapsed ticks the result is 1500 ms.
        /// </summary>
        public double DurationInMs { get { if (freq == 0) { return 0; } return (1000.0 * (stopTime - startTime)) / freq; } }

        public long DurationInWholeSeconds
        {
            get
            {
                return RoundToNearestInteger(DurationInSeconds);
            }
        }

        /// <summary>
        /// Truncates toward zero, then adds one only when the remaining fraction is above 0.5: 1.6
        /// gives 2, but 1.5 gives 1. Negative inputs stay truncated because their fraction is never
        /// above 0.5.
        /// </summary>
        private static long RoundToNearestInteger(double dValue)
        {
            long nInt = (long)(dValue);
            dValue -= nInt;

            if (dValue > 0.5)
            {
                ++nInt;
            }

            return nInt;
        }

        public long DurationInWholeMs
        {
            get
            {
                return RoundToNearestInteger(DurationInMs);
            }
        }

        public double SnapShotInSeconds {  get
        {
                long lCurrentTime = 0;

                if (freq == 0) { return 0; }
                else {
                    QueryPerformanceCounter(out lCurrentTime);
                    // Absolute counter reading converted to seconds, not the time since Start.
                    return ((double)(lCurrentTime)) / freq;
                }
            }
        }
        public double SnapShotInMs
        {
            get
            {
                long lCurrentTime = 0;
                if (freq == 0) { return 0; }
                else
                {
                    QueryPerformanceCounter(out lCurrentTime);
                    return 1000.0 * lCurrentTime / freq;
                }
            }
        }

        public long SnapShotInWholeSeconds
        {
            get
            {
                return RoundToNearestInteger(SnapShotInSeconds);
            }
        }

        public long SnapShotInWholeMs
        {
            get
            {
                return RoundToNearestInteger(SnapShotInMs);
            }
        }
    }
}
