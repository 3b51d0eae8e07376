using System;
using System.Runtime.InteropServices;

namespace Zenrovio.Hia.Engineering
{
    public class HiPerfTimer
    {
        /// <summary>
        /// Windows-only P/Invoke. Both functions return false when the counter is not available.
        /// </summary>
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter( out long lpPerformanceCount );

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        long startTime, stopTime;
        long freq;

        public HiPerfTimer()
        {
            startTime = 0;
            stopTime = 0;

            // A frequency of 0 is the marker for no counter; every duration and snapshot then
            // returns 0.
            if (QueryPerformanceFrequency( out freq ) == false)
            {
                // high-performance counter not supported
                freq = 0;
            }
        }

        // Start Method -- Starts the timer
        public void Start()
        {
            // let the timer run
            QueryPerformanceCounter( out startTime );
        }

        // Stop Method -- Stops the timer
        public void Stop()
        {
            QueryPerformanceCounter( out stopTime );
        }

        // DurationInSeconds Property -- Returns the time elapsed in seconds
        public double DurationInSeconds
        {
            get
            {
                if (freq != 0)
                {
                    // Counts are divided by ticks per second. For example, 3,000,000 counts at
                    // 10,000,000 Hz is 0.3 s.
                    return (double)(stopTime - startTime) / (double)(freq);
                }
                else
                {
                    return 0.0;
                }
            }
        }

        // DurationInMs Property -- Returns the time elapsed in milli-seconds
        public double DurationInMs
        {
            get
            {
                // result is in ms
                if (freq != 0)
                {
                    // Multiplies before dividing so fractions of a millisecond are kept.
                    return 1000.0 * (stopTime - startTime) / freq;
                }
                else
                {
                    return 0.0;
                }

            }
        }

        public long DurationInWholeSeconds
        {
            get
            {
                return RoundToNearestInteger(DurationInSeconds);
            }
        }

        /// <summary>
        /// The cast truncates toward zero, so negative values round wrongly: -2.7 gives -2 because
        /// -2.7 - (-2) is -0.7.
        /// </summary>
        private static long RoundToNearestInteger(double dValue)
        {
            //Math.ceiling(123.2433) = 124, but Math.floor[123.2433) = 123. 
            //So we need to look at the decimal places and round to nearest.
            //Note we round EXACTLY .5 up to nearest integer. This is very important,
            //as obvious as it seams. 
            long lRval = (long)dValue;
            // A fraction of exactly .5 rounds up: 2.5 gives 3, where Math.Round would give 2.
            if (dValue - lRval >= .5)
            {
                lRval = lRval + 1;      //Round up to nearest integer!
            }
            return lRval;
        }

        public long DurationInWholeMs
        {
            get
            {
                return RoundToNearestInteger(DurationInMs);;
            }
        }

        public double SnapShotInSeconds
        {
            get
            {
                long temp = 0;
                if (freq != 0)
                {
                    QueryPerformanceCounter(out temp);

                    // An absolute counter reading, not a time since Start, so it only has meaning
                    // when compared with another snapshot.
                    return (double)temp / (double)(freq);
                }
                else
                {
                    return 0.0;
                }
            }
        }

        public double SnapShotInMs
        {
            get
            {
                long temp = 0;

                if (freq != 0)
                {
                    QueryPerformanceCounter(out temp);

                    // result is in ms
                    return 1000.0 * temp / freq;
                }
                else
                {
                    return 0f;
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
