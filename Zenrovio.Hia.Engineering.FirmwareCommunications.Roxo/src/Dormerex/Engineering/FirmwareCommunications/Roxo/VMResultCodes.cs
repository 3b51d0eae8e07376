/*
 * Internal enum mapping numeric result codes to names: zero is OK, the others name a failed
 * checksum area or a missing end-of-application marker.
 */
using System.IO.Ports;
using Zenrovio.Hia.Engineering.Firmware.Data;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Roxo
{
    internal enum VMResultCodes
    {
        VMRC_OK = 0,
        VMRC_BootloaderChecksumInvalid = 1,
        /// <summary>
        /// The values skip numbers, so casting an unlisted code such as 2 gives an unnamed enum
        /// value.
        /// </summary>
        VMRC_SDAChecksumInvalid = 3,
        VMRC_FATChecksumInvalid = 4,
        VMRC_FirmwareChecksumInvalid = 9,
        VMRC_EndOfAppMarkerMissing = 13
    }
}
