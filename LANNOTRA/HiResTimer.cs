using System;

namespace LANNOTRA
{
    /// <summary>
    /// Millisecond clock on the platform's performance counter, for reply timeouts.
    /// </summary>
    public class HiResTimer
    {
        private long frequency = 0;

        public HiResTimer()
        {
            Platform.QueryPerformanceFrequency(ref frequency);
        }

        /// <summary>
        /// Milliseconds of the counter; only differences between two readings mean anything.
        /// </summary>
        public long Value
        {
            get
            {
                long count = 0;
                Platform.QueryPerformanceCounter(ref count);
                return count / (frequency / 1000);
            }
        }
    }
}
