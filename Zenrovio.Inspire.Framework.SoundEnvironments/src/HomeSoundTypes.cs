/*
 * Keys for the home scene's sounds use positional strings "character1" to "character12".
 * RestaurantSoundTypes gives character1 to character6 to different sounds, so the string alone
 * does not say which sound is meant.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class HomeSoundTypes
    {
        public const String Dog = "character1";
        public const String PeopleOnCouch = "character2";
        public const String Blender = "character3";
        public const String PeopleAtCounter = "character4";
        public const String Sink = "character5";
        public const String ExhaustFan = "character6";
        public const String FryingPan = "character7";
        public const String Fridge = "character8";
        public const String Wind = "character9";
        public const String BirdBath = "character10";
        public const String SlidingDoor = "character11";
        public const String PlasmaScreen = "character12";
    }
}
