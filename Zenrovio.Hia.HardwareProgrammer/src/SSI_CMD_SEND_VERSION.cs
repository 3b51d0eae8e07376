/*
 * Answers the version command by packing the firmware configuration into the general-purpose
 * buffer in one of four layouts, chosen by the instrument's application ID. It then sets the read
 * pointer to the start of that buffer. The checks run in order, so an ID caught by an earlier
 * branch never reaches a later one. IDs matched by none fall to the last layout.
 */
using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// 0x05 - SSI_CMD_SEND_VERSION
    /// </summary>
    #region _SSI_CMD_SEND_VERSION
    public class SSI_CMD_SEND_VERSION : CommandBase
    {
        public SSI_CMD_SEND_VERSION() : base()
        {

        }

        public SSI_CMD_SEND_VERSION(int commandID)
            : base(commandID)
        {

        }

        /// <summary>
        /// Example routing: AppID 160 or 161 takes the old layout and 162 the packed layout. IDs
        /// 70, 224 or 52 take the one-byte-per-field layout, while 163, 176 or 48 fall to the final
        /// layout.
        /// </summary>
        public override void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Byte  Data
            //   0   SpecID
            //   1   Hardware Version
            //   2   Breaking Version
            //   3   Firmware Version
            //   4   Compatible       Version (required for Tatra AID and other new architecture)

            if (ApplicationID.AppIDSupportsTheOldVersionFormat(vInst.AppID))
            {
                // old format/version
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = (Byte)vInst.FirmwareConfig.FirmwareID;
                // In the old layout, firmware ID, breaking version, platform ID and platform
                // version take one byte each. Only four bytes are written.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = (Byte)vInst.FirmwareConfig.FittingBreakingVersion;
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = (Byte)vInst.FirmwareConfig.PlatformID;
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = (Byte)vInst.FirmwareConfig.PlatformVersion;
                vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
            }
            else if (ApplicationID.AppIDSupportsTheNewVersionFormat(vInst.AppID))
            {
                // new version/format
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = (Byte)vInst.FirmwareConfig.PlatformID;
                // Platform version goes in bits 7–5 and the firmware ID's low five bits in bits
                // 4–0. For example, platform version 2 and firmware ID 3 give 0x40 | 0x03 = 0x43.
                // Platform version bits above the third are lost in the byte cast.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = (Byte)(((Byte)(vInst.FirmwareConfig.PlatformVersion << 5)) | ((Byte)(vInst.FirmwareConfig.FirmwareID & 0x1F)));
                // Bits 11–4 of the breaking version go into byte 2, so a breaking version of 0x123
                // gives 0x12.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = (Byte)((vInst.FirmwareConfig.FittingBreakingVersion & 0xFF0) >> 4);
                // The breaking version's low nibble sits above the compatible version's low
                // nibble. Breaking 0x123 with compatible 5 gives 0x35.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = (Byte)((((vInst.FirmwareConfig.FittingBreakingVersion & 0x00F) << 4)) | (vInst.FirmwareConfig.FittingCompatibleVersion & 0x00F));
                vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
            }
            else if (ApplicationID.IsTatra4AppID(vInst.AppID) || ApplicationID.IsTatra5AppID(vInst.AppID) || ApplicationID.IsFaradayAppID(vInst.AppID))
            {
                // new version/format 1 word for specid, platform v, and 2 for firmware/full FW version
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = (Byte)vInst.FirmwareConfig.PlatformID;
                // Five plain bytes, one per field, each cut to its low eight bits.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = (Byte)(vInst.FirmwareConfig.PlatformVersion);
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = (Byte)(vInst.FirmwareConfig.FirmwareID);
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = (Byte)(vInst.FirmwareConfig.FittingBreakingVersion);
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 4] = (Byte)(vInst.FirmwareConfig.FittingCompatibleVersion);
                vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
            }
            else
            {
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 0] = (Byte)vInst.FirmwareConfig.PlatformID;
                // Byte 1 is packed as in the ID 162 branch. Here, though, the breaking and
                // compatible versions each take a whole byte instead of sharing one.
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 1] = (Byte)(((Byte)(vInst.FirmwareConfig.PlatformVersion << 5)) | ((Byte)(vInst.FirmwareConfig.FirmwareID & 0x1F)));
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 2] = (Byte)(vInst.FirmwareConfig.FittingBreakingVersion);
                vInst.SSIControlStructure.Buffer[vInst.SSIControlStructure.GeneralPurposeBuffer_Offset + 3] = (Byte)(vInst.FirmwareConfig.FittingCompatibleVersion);
                vInst.ReadPointer = vInst.SSIControlStructure.GeneralPurposeBuffer_Offset;
            }
        }
    }
    #endregion
}
