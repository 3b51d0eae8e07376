using System;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Flags enum, so the two storage targets combine with ForceAll and NoMemoryToEEPROMRefresh
    /// into one value.
    /// </summary>
    [Flags]
    public enum InstrumentWriteOptions
    {
        Volatile = 0x01,
        NonVolatile = 0x02,
        VolatileAndNonVolatile = Volatile | NonVolatile,
        ForceAll = 0x04,
        NoMemoryToEEPROMRefresh = 0x08

    }
}
