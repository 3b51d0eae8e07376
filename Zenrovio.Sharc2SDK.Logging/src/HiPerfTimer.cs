using System.Runtime.InteropServices;  // DllImport

namespace Zenrovio.Sharc2SDK.Logging
{
    /// <summary>
    /// High-definition performance timer.
    /// </summary>
    public class HiPerfTimer
    {
        /// <summary>
        /// Raw counter ticks captured by Start and Stop; both stay 0 until called, so durations
        /// read before then are computed from zero.
        /// </summary>
        private long startTime;
        private long stopTime;
        /// <summary>
        /// Counter ticks per second, or 0 when the frequency query fails; every duration and
        /// snapshot returns 0 in that case instead of dividing by zero.
        /// </summary>
        private long freq;

        #region Windows API Calls
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);
        #endregion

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

        /// <summary>
        /// A call to this method starts the timer. It is implied that the user will follow a call to Start() with one to Stop().
        /// </summary>
        public void Start()
        {
            QueryPerformanceCounter(out startTime);
        }

        /// <summary>
        /// A call to this method stops the timer.
        /// </summary>
        public void Stop()
        {
            QueryPerformanceCounter(out stopTime);
        }

        /// <summary>
        /// The timed duration in seconds, including the fraction part. This property is only valid after calling Start() followed by Stop().
        /// </summary>
        public double DurationInSeconds
        {
            get
            {
                if (freq != 0)
                {
                    // Example: start 1,000, stop 3,500,000, freq 10,000,000 gives 3,499,000 /
                    // 10,000,000 = 0.3499 seconds.
                    return (((double)(stopTime - startTime)) / ((double)freq));
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The timed duration in milliseconds. This property is only valid after calling Start() followed by Stop().
        /// </summary>
        public double DurationInMs
        {
            get
            {
                if (freq != 0)
                {
                    // Multiplying by 1000.0 first turns the tick difference into a double before
                    // the division, so no precision is lost to integer division.
                    return 1000.0 * (stopTime - startTime) / freq;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The timed duration in seconds rounded to the nearest integer. This property is only valid after calling Start() followed by Stop().
        /// </summary>
        public long DurationInWholeSeconds
        {
            get
            {
                return RoundToNearestInteger(DurationInSeconds);
            }
        }

        /// <summary>
        /// Truncates toward zero and then rounds up only when the fraction is strictly above 0.5,
        /// so 2.5 gives 2 and 2.51 gives 3. For negative inputs the fraction is never positive, so
        /// -2.7 gives -2.
        /// </summary>
        private static long RoundToNearestInteger(double dValue)
        {
            long lValue = (long)dValue;

            double diff = dValue - lValue;

            if ((diff) > 0.5)
            {
                lValue++;
            }

            return lValue;
        }

        /// <summary>
        /// The timed duration in milliseconds rounded to the nearest integer. This property is only valid after calling Start() followed by Stop().
        /// </summary>
        public long DurationInWholeMs
        {
            get
            {
                return RoundToNearestInteger(DurationInMs);
            }
        }

        /// <summary>
        /// The time measured by the timer since the Start() function was called. Unlike DurationInSeconds, this property does not require Stop() be called.
        /// </summary>
        public double SnapShotInSeconds
        {
            get
            {
                long currentTime = 0;
                if (freq != 0)
                {
                    // Reads the counter now without touching stopTime, so a snapshot can be taken
                    // any number of times while the timer runs.
                    QueryPerformanceCounter(out currentTime);
                    return ((double)(currentTime - startTime)) / ((double)freq);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The time measured by the timer in milliseconds since the Start() function was called. Unlike DurationInms, this property does not require Stop() be called.
        /// </summary>
        public double SnapShotInMs
        {
            get
            {
                long currentTime = 0;

                if (freq != 0)
                {
                    QueryPerformanceCounter(out currentTime);
                    return 1000.0 * (currentTime - startTime) / freq;
                }
                else
                {
                    return 0;                    
                }
            }
        }

        /// <summary>
        /// The time measured by the timer in seconds rounded to the nearest integer since the Start() function was called. Unlike DurationInSeconds, this property does not require Stop() be called.
        /// </summary>
        public long SnapShotInWholeSeconds
        {
            get
            {
                return RoundToNearestInteger(SnapShotInSeconds);
            }
        }

        /// <summary>
        /// The time measured by the timer in milliseconds rounded to the nearest integer since the Start() function was called. Unlike DurationInMs, this property does not require Stop() be called.
        /// </summary>
        public long SnapShotInWholeMs
        {
            get
            {
                return RoundToNearestInteger(SnapShotInMs);
            }
        }
    }
}
