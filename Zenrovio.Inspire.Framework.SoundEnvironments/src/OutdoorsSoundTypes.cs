/*
 * String keys for the outdoor scene's sounds, each equal to its field name. Water holds the same
 * string as HearingLossSimulatorSoundTypes.Water.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class OutdoorsSoundTypes
    {
        public const String Barbecue = "Barbecue";
        public const String Boat = "Boat";
        public const String Cook = "Cook";
        public const String DockConversation = "DockConversation";
        public const String DogAndPeople = "DogAndPeople";
        public const String LeftTable = "LeftTable";
        public const String Playground = "Playground";
        public const String RightTable = "RightTable";
        public const String Stereo = "Stereo";
        public const String Sun = "Sun";
        public const String Trees = "Trees";
        public const String Water = "Water";
    }
}
