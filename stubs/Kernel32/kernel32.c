/* Stand-in for the Windows kernel32.dll functions that the programs call through DllImport and that Mono on
   Linux lacks: the high-resolution performance counter, read from the monotonic clock in nanoseconds. */
#include <stdint.h>
#include <time.h>

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
        return 0;
    *count = (int64_t)now.tv_sec * 1000000000LL + now.tv_nsec;
    return 1;
}
