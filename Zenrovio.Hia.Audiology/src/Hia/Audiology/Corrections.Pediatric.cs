using System;

namespace Zenrovio.Hia.Audiology
{
    public static partial class Corrections
    {
        private const double DaysPerYear = 365.25;

        /// <summary>
        /// Pediatric (lower) REM tone levels are used for a client under 18 years old today, the
        /// pediatric age rule of the program's birth date handling (BirthDateManager.IsPediatric).
        /// An unknown birth date (DateTime.MinValue) counts as an adult.
        /// </summary>
        public static bool ShouldUsePediatricToneLevels(DateTime birthDate)
        {
            return (DateTime.Now - birthDate).TotalDays / DaysPerYear < 18;
        }
    }
}
