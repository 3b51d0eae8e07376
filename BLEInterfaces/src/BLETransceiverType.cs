/*
 * Names the kind of transceiver; Unknown, zero, is the default value.
 */
namespace BLEInterfaces
{
    public enum BLETransceiverType
    {
        Unknown = 0,
        TruLink = 1,
        NoahLinkWireless = 2,
        NoahLinkWireless2 = 3,
        NordicBLE = 4,
        ZenvaTec = 5
    }
}
