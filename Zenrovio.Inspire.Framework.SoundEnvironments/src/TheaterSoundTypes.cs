/*
 * Keys for the theater scene's three sounds, each starting with an underscore.
 */
using System;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public class TheaterSoundTypes
    {
        public const String JazzBand = "_jazzBand";
        public const String Podium = "_podium";
        public const String Choir = "_choir";
    }
}
