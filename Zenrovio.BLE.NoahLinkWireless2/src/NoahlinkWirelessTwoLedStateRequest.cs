using Nibelung2.CPD;

namespace BLE.NoahLinkWireless2
{
    /// <summary>
    /// Encapsulates pending request LED patterns to set upon the left and right <see cref="ILedControl"/> instances.
    /// </summary>
    public struct NoahlinkWirelessTwoLedStateRequest
    {
        /// <summary>
        /// Null means leave that side's LED unchanged.
        /// </summary>
        public LedPattern? LeftSide { get; }
        public LedPattern? RightSide { get; }

        public NoahlinkWirelessTwoLedStateRequest(LedPattern? leftSide,
            LedPattern? rightSide)
        {
            LeftSide = leftSide;
            RightSide = rightSide;
        }
    }
}
