using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    /// <summary>
    /// Sorted list of protocol objects keyed by instrument handle, ordered by the comparer below,
    /// which compares handle identity fields rather than references.
    /// </summary>
    public class FirmwareProtocolDictionary : SortedList<InstrumentHandle, IFirmwareProtocol>
    {
        public FirmwareProtocolDictionary()
            : base(new FPDComparer())
        {
        }

        // used to determine if InstrumentHandles are equal.
        // an InstrumentHandle has Programmer, ProgrammerChannel, FirmwareConfig.FirmwareId, FirmwareConfig.FittingBreakingVersion
        // FirmwareConfig.FittingCompatibleVersion, FirmwareConfig.PlatformID, FirmwareConfig.PlatformVersion
        private class FPDComparer : IComparer<InstrumentHandle>
        {
            /// <summary>
            /// Nulls sort first and two nulls are equal. Non-null handles return 0 only when every
            /// listed field matches, otherwise -1, so the result is not antisymmetric and the
            /// sorted order between unequal handles is not meaningful.
            /// </summary>
            public int Compare(InstrumentHandle itemx, InstrumentHandle itemy)
            {
                // case 1
                if (itemx == null)
                {
                    if (itemy == null)
                        return 0;
                    else
                        return -1;
                }
                else
                {
                    if (itemy == null)
                        return 1;
                    else
                    {
                        //case 2... both not null.
                        if (itemx.Programmer == itemy.Programmer
                            && itemx.ProgrammerChannel == itemy.ProgrammerChannel
                            && itemx.FirmwareConfig.FirmwareID == itemy.FirmwareConfig.FirmwareID
                            && itemx.FirmwareConfig.FittingBreakingVersion == itemy.FirmwareConfig.FittingBreakingVersion
                            && itemx.FirmwareConfig.FittingCompatibleVersion == itemy.FirmwareConfig.FittingCompatibleVersion
                            && itemx.FirmwareConfig.PlatformID == itemy.FirmwareConfig.PlatformID
                            && itemx.FirmwareConfig.PlatformVersion == itemy.FirmwareConfig.PlatformVersion)
                        {
                            return 0; // handles are equal
                        }
                        else
                        {
                            // Both unequal orders give -1, so binary-search lookups for a
                            // non-matching key may land on either side.
                            return -1;
                        }
                    }
                }
            }
        }
    }
}
