/*
 * String keys for the hearing loss simulator's sounds, each equal to its field name.
 * OutdoorsSoundTypes.Water holds the same "Water" string.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class HearingLossSimulatorSoundTypes
    {
        public const String AdultMale = "AdultMale";
        public const String AdultFemale = "AdultFemale";
        public const String CellPhone = "CellPhone";
        public const String Child = "Child";
        public const String Lawnmower = "Lawnmower";
        public const String TaxiCab = "TaxiCab";
        public const String Tree = "Tree";
        public const String Water = "Water";
    }
}
