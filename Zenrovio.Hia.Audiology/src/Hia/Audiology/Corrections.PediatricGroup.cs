using System;

namespace Zenrovio.Hia.Audiology
{
    public static partial class Corrections
    {
        /// <summary>
        /// The pediatric group of a client born on the given date, by age in years today (365.25 days a
        /// year, as ShouldUsePediatricToneLevels): Group1 under 7, Group2 from 7 to under 12, Group3 from
        /// 12 to under 18 (the age bands the HIA base names Age_0_to_6, Age_7_to_11, Age_12_to_18), Adult
        /// from 18. An unknown birth date (DateTime.MinValue) counts as an adult.
        /// </summary>
        public static PediatricGroup PediatricGroupFromBirthDate(DateTime birthDate)
        {
            double ageInYears = (DateTime.Now - birthDate).TotalDays / DaysPerYear;
            if (ageInYears < 7)
            {
                return PediatricGroup.Group1;
            }
            if (ageInYears < 12)
            {
                return PediatricGroup.Group2;
            }
            if (ageInYears < 18)
            {
                return PediatricGroup.Group3;
            }
            return PediatricGroup.Adult;
        }
    }
}
