/*
 * Immutable pair of optional left and right LED patterns; the LED worker leaves a side unchanged
 * when that side is null.
 */
using Nibelung.CPD;

namespace BLE.NoahLinkWireless
{
    public readonly struct NoahlinkWirelessLedStateRequest
    {
        public LedPattern? LeftSide { get; }
        public LedPattern? RightSide { get; }

        public NoahlinkWirelessLedStateRequest(LedPattern? leftSide, LedPattern? rightSide)
        {
            LeftSide = leftSide;
            RightSide = rightSide;
        }
    }
}
