namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// Firmware image slot. Only slots 0 and 1 are read from the programmer; INVALID means not read yet.
    /// </summary>
    public enum IMAGE_SLOT_IDENTIFIER : byte
    {
        ZERO = 0x00,
        ONE = 0x01,
        INVALID = 0x63
    }

    /// <summary>
    /// RF profile selector, sent as one byte.
    /// </summary>
    public enum RF_PROFILE : byte
    {
    }

    /// <summary>
    /// Size code of a flash erase, sent as one byte.
    /// </summary>
    public enum FLASH_SIZE : byte
    {
    }
}
