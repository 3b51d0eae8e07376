/*
 * Each radio capability is a single bit, so flags combine with bitwise OR: ReadRegisters |
 * TrimAndTune is 0x5. Every member, up to 0x8000, fits in the 16-bit value ReadRFCapabilities
 * reads.
 */
using System;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra2
{
    [Flags]
    public enum RFCapabilities
    {
        ReadRegisters = 0x1,   
        WriteRegisters = 0x2,  
        TrimAndTune = 0x4,      
        AdvancedBitErrorRateTransmit = 0x8,
        AdvancedBitErrorRateReceive = 0x10,  
        AdvancedBitErrorRateEcho = 0x20,      
        AdvancedBitErrorRateStop = 0x40,      
        StartContinuousWave = 0x80,
        StopContinuousWave = 0x100,     
        StartExtendedContWave = 0x200,
        ManufacturingTests = 0x400,
        ProtocolProcessingActive = 0x8000,
    }
}
