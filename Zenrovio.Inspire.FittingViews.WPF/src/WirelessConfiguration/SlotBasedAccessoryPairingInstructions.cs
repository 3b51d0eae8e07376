/*
 * Holds one accessory's display name, pairing instruction text and image path. All three are set
 * once in the constructor and read by the pairing instructions list.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    public class SlotBasedAccessoryPairingInstructions
    {
        public SlotBasedAccessoryPairingInstructions(string name, string instructions, string imagePath)
        {
            AccessoryName = name;
            PairingInstructions = instructions;
            ImagePath = imagePath;
        }

        public string AccessoryName { get; }

        public string PairingInstructions { get; }

        public string ImagePath { get; }
    }
}
