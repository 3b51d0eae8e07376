/*
 * Defines byte-backed enums that the SDK passes for antenna type, node discovery, calibration data
 * slot, connection state, FEC control, flash size, heap monitoring and image slot selection.
 */
using System;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Numbering starts at 1, so default(ANTENNA_TYPE), which is 0, is not a named member; the same
    /// holds for CALIBRATION_DATA_TYPE and FEC_CONTROL.
    /// </summary>
    public enum ANTENNA_TYPE : Byte
    {
        HORIZONTAL = 1,
        VERTICAL = 2,
    }

    public enum AUTO_NODE_DISCOVERY_STATE : byte
    {
        Off = 0,
        On_Request = 1,
        Periodic = 2,
        Passive = 3
    }

    public enum CALIBRATION_DATA_TYPE : Byte
    {
        Primary_Calibration_Data_SAW_Filter_Slot_1 = 1,
        Primary_Calibration_Data_SAW_Filter_Slot_2 = 2,
        Secondary_Calibration_Data_SAW_Filter_Slot_1 = 3,
        Secondary_Calibration_Data_SAW_Filter_Slot_2 = 4,
    }

    public enum CONNECTION_STATE : byte
    {
        NO_CONNECTION = 0,

        ACTIVE = 1,

        RECOVERY = 2,

        RESYNCHRONIZE = 3
    }

    public enum FEC_CONTROL : Byte
    {
        NoFEC = 1,
        FECFirst15 = 2,
        FECAll = 3
    }

    public enum FLASH_SIZE : byte
    {
        SECTOR = 0x00,
        BLOCK = 0x01
    }

    public enum HEAP_MONITOR_STATE : byte
    {
        ENABLE = 0x01,
        DISABLE = 0x00,
    }

    public enum IMAGE_SLOT_IDENTIFIER : byte
    {
        ZERO = 0x00,
        ONE = 0x01,
        INVALID = 0x63
    }
}
