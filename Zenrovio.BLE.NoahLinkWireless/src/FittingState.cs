/*
 * Lists the five states a fitting can be in, from not in fitting to error.
 */
namespace BLE.NoahLinkWireless
{
    public enum FittingState
    {
        NotInFitting,
        Discovery,
        InFittingIdle,
        InFittingActive,
        Error
    }
}
