using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// Which instrument memory a captured write transaction is meant for.
    /// </summary>
    public enum WriteTransactionTarget
    {
        /// <summary>The RAM blocks only.</summary>
        Volatile,
        /// <summary>The non-volatile (EEPROM) blocks that the RAM blocks map to.</summary>
        NonVolatile,
        /// <summary>The RAM blocks, then copied by the instrument into their EEPROM blocks.</summary>
        VolatileCopiedToNonVolatile,
        /// <summary>The EEPROM buffers, first made copies of their RAM blocks.</summary>
        WriteExtendedEeprom,
        LiveInstrumentMemory,
        NonVolatileInstrumentMemory,
        LiveAndNonVolatileInstrumentMemory
    }
}
