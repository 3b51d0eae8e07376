/*
 * Groups five byte settings for an audio stream into one value type without behaviour.
 */
namespace Zenrovio.Hia.Engineering.FirmwareCommunications
{
    public struct AudioStreamSetup
    {
        public byte CoilVoltage;
        public byte CarrierFrequencyMultiplier;
        public byte ID;
        public byte NetworkRole;
        public byte BidirectionalStreamState;
    }
}
