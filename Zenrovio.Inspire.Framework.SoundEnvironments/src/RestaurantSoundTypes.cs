/*
 * Keys for the restaurant scene. The first six reuse HomeSoundTypes' "character" strings, and
 * AmbientNoise holds "mcChandelier".
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class RestaurantSoundTypes
    {
        public const String CenterTable = "character1";
        public const String Waiter = "character2";
        public const String Piano = "character3";
        public const String FrontLeftCrowd = "character4";
        public const String FrontRightCrowd = "character5";
        public const String RearRightCrowd = "character6";
        public const String AmbientNoise = "mcChandelier";
        public const String RearTableDishes = "mcRearTableDishes";
    }
}
