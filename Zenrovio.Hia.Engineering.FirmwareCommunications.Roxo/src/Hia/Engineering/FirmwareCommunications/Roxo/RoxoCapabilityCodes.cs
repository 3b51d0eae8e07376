namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    /// <summary>
    /// Bits of the capability word the Roxo 101 protocol reads from the instrument (the same word
    /// as <see cref="Roxo100Capabilities"/>). Each value is the bit the Roxo Wireless 300 protocol
    /// tests in the same place (block copy 0x8000/0x4000, tone remapping 0x8000000, fixed tone
    /// codes 0x10000000, real-time versions 0x800000/0x20000000, tone sequences 0x400000,
    /// self-diagnostics 0x2000000, REM 0x1000000). ENVIRONMENTAL_ADAPTIVE_DIR_SUPPORTED takes the
    /// next bit in sequence.
    /// </summary>
    public enum FirmwareCapabilityFlags : uint
    {
        NONE                                    = 0,
        ALLOW_HOST_GENERIC_BLOCK_COPY           = 0x00004000,
        BLOCK_COPY_SUPPORTED                    = 0x00008000,
        COMMON_RECEIVER_CHANNELS_SUPPORTED      = 0x00400000,
        IOC_SIGNAL_LEVELS_DOES_NOT_REPORT_EQ    = 0x00800000,
        REM_SUPPORTED                           = 0x01000000,
        ADPT_DYNRNG_SUPPORTED                   = 0x02000000,
        PECS_HAS_131Hz_BURST_TONE               = 0x08000000,
        BUZZER_CONTROL_SUPPORTED                = 0x10000000,
        PECS_IOC_BROADBAND_POWER_LEVEL_SUPPORTED = 0x20000000,
        ENVIRONMENTAL_ADAPTIVE_DIR_SUPPORTED    = 0x40000000,
    }

    /// <summary>
    /// Radio capability bits read with the radio "check commands" sub-command. The values are the
    /// bits the Roxo Wireless 300 protocol tests for the same radio commands, in the same order.
    /// </summary>
    public enum FirmwareCapabilityFlag
    {
        RF_CW_SUPPORTED             = 0x0004,
        RF_ECHO_SUPPORTED           = 0x0008,
        RF_RX_SUPPORTED             = 0x0010,
        RF_TX_SUPPORTED             = 0x0020,
        RF_CW_DISABLE_SUPPORTED     = 0x0040,
        RF_ECHO_DISABLE_SUPPORTED   = 0x0080,
        RF_RX_DISABLE_SUPPORTED     = 0x0100,
        RF_TX_DISABLE_SUPPORTED     = 0x0200,
        RF_ENABLED                  = 0x8000,
    }

    /// <summary>
    /// Capability bits the Roxo 102 protocol tests. SSI_Is9Tone is the bit that keeps fixed tones
    /// at their own value (0x10000000 in the Roxo Wireless 300 protocol) and SSI_IsRem is the REM
    /// bit of <see cref="Roxo100Capabilities"/>. SSI_Pecs10and9 takes the next bit in sequence.
    /// </summary>
    public enum SSICapabilityFlags : uint
    {
        SSI_IsRem       = 0x01000000,
        SSI_Is9Tone     = 0x10000000,
        SSI_Pecs10and9  = 0x20000000,
    }

    /// <summary>
    /// Roxo 200 tone codes for the fixed-frequency tones. The values are the codes the Roxo
    /// Wireless 300 protocol sends in the same places of its tone mapping (0x80 to 0x89, and 0x8B
    /// for the long tone).
    /// </summary>
    public enum Roxo200PecsTypeCode
    {
        X488HzSingle    = 0x80,
        X488HzMultiple  = 0x81,
        X950HzSingle    = 0x82,
        X950HzMultiple  = 0x83,
        X1920HzSingle   = 0x84,
        X1920HzMultiple = 0x85,
        X2900HzSingle   = 0x86,
        X2900HzMultiple = 0x87,
        X3900HzSingle   = 0x88,
        X3900HzMultiple = 0x89,
        LongSpeech      = 0x8B,
    }

    /// <summary>
    /// Memory space codes returned for a memory group; the values are the ones noted beside
    /// GetTypeCodeForMemoryGroup (EEPROM = 0, EEPROM1 = 1, EEPROM2 = 2, RAM = 3).
    /// </summary>
    public enum Roxo100Address_Space
    {
        EEPROM  = 0,
        EEPROM1 = 1,
        EEPROM2 = 2,
        RAM     = 3,
    }

    /// <summary>
    /// Programmer commands sent before the capabilities are read. StartHasspel is command 64, the
    /// command the Roxo 100 protocol sends in the same place.
    /// </summary>
    public enum TestModeBasicBackwardsCommand
    {
        StartHasspel = 64,
    }
}
