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
            /// listed field matches, otherwise they are ordered by channel, then the firmware config
            /// fields in the listed order, then the programmer.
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
                            // Order field by field so that unequal handles compare consistently.
                            int result = CompareField(itemx.ProgrammerChannel, itemy.ProgrammerChannel);
                            if (result == 0)
                                result = CompareField(itemx.FirmwareConfig.FirmwareID, itemy.FirmwareConfig.FirmwareID);
                            if (result == 0)
                                result = CompareField(itemx.FirmwareConfig.FittingBreakingVersion, itemy.FirmwareConfig.FittingBreakingVersion);
                            if (result == 0)
                                result = CompareField(itemx.FirmwareConfig.FittingCompatibleVersion, itemy.FirmwareConfig.FittingCompatibleVersion);
                            if (result == 0)
                                result = CompareField(itemx.FirmwareConfig.PlatformID, itemy.FirmwareConfig.PlatformID);
                            if (result == 0)
                                result = CompareField(itemx.FirmwareConfig.PlatformVersion, itemy.FirmwareConfig.PlatformVersion);
                            // ProgrammerHandle is not IComparable, so programmers are ordered by their text.
                            if (result == 0)
                                result = string.CompareOrdinal(
                                    itemx.Programmer == null ? null : itemx.Programmer.ToString(),
                                    itemy.Programmer == null ? null : itemy.Programmer.ToString());
                            return result;
                        }
                    }
                }
            }

            private static int CompareField<T>(T x, T y)
            {
                return Comparer<T>.Default.Compare(x, y);
            }
        }
    }
}
