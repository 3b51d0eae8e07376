/*
 * Holds one process-wide client birth date in static state and derives age checks from it. Every
 * read goes through GetBirthDate, which, under a lock, prefers the office system's current client
 * date, otherwise keeps a date set locally, otherwise falls back to a fixed default, and then
 * clamps future dates to the current time. Local changes are refused while the office-system date
 * is in effect, and any change raises a weakly referenced event. The static constructor clears the
 * state and, when an office system root exists, hands it Reset so it can clear the state too.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class BirthDateManager
    {
        /// <summary>
        /// This is the fallback when no other date is known; a locally set date equal to it is also
        /// reported as the default.
        /// </summary>
        public static readonly DateTime DefaultBirthday = new DateTime(1935, 1, 8);
        /// <summary>
        /// This is the average year length including leap days, so age is elapsed days divided by
        /// it; for example, 3652.5 days gives 10.0 years.
        /// </summary>
        private const double NUMBER_OF_DAYS_IN_YEAR = 365.25;
        /// <summary>
        /// Only GetBirthDate takes this lock; Reset and SetBirthDate do not.
        /// </summary>
        private static readonly object lockObj = new object();

        static BirthDateManager()
        {
            // Reset leaves the date at MinValue, which GetBirthDate treats as having no local date
            // and replaces with the default.
            Reset();

            if (OfficeSystemRoot.Instance != null)
            {
                OfficeSystemRoot.Instance.ResetBirthday = () => Reset();
            }
        }

        public static void Reset()
        {
            _BirthDate = DateTime.MinValue;
            _BirthdateIsDefault = false;
            _BirthDateCameFromOfficeSystem = false;
        }


        public static void UseDefaultBirthdate()
        {
            // GetBirthDate calls this only after clearing the office-system flag, so the guard in
            // SetBirthDate does not throw on that path.
            _BirthdateIsDefault = true;
            SetBirthDate(DefaultBirthday);
        }


        public static bool IsUsingDefaultBirthdate
        {
            get
            {
                // This refreshes the flags from the office system before reading them; the
                // argument has no effect.
                GetBirthDate(true);
                return _BirthdateIsDefault;
            }
        }

        
        public static void SetBirthDate(DateTime value)
        {
            // The flag reflects the most recent GetBirthDate call, which is the only place that
            // sets or clears it.
            if (_BirthDateCameFromOfficeSystem)
            {
                throw new InvalidOperationException("Inspire cannot modify the birthdate read from the Office System");
            }

            // Assigning the same date again raises no event.
            if (_BirthDate != value)
            {
                _BirthDate = value;

                if (_BirthDateChanged != null)
                {
                    _BirthDateChanged.Invoke(null, new EventArgs());
                }
            }
        }


// ReSharper disable UnusedParameter
        public static DateTime GetBirthDate(bool ignored)
        {
            // Every call re-reads the office system; without one, it keeps a date set here or
            // falls back to the default date and raises the event if the date changed.
            lock (lockObj)
            {
                if (TryGetBirthDateFromOfficeSystem())
                {
                    _BirthDateCameFromOfficeSystem = true;
                    _BirthdateIsDefault = false;
                }
                else
                {
                    // When an office-system date goes away, the copy left in _BirthDate is
                    // discarded in favour of the default instead of being kept as a local date.
                    bool hadOfficeSystemDate = _BirthDateCameFromOfficeSystem;
                    _BirthDateCameFromOfficeSystem = false;
                    if (hadOfficeSystemDate || _BirthDate == DateTime.MinValue)
                    {
                        UseDefaultBirthdate();
                    }
                    else
                    {
                        _BirthdateIsDefault = _BirthDate == DefaultBirthday;
                    }
                }
                VerifyBirthDate();
                return _BirthDate;
            }
        }
        // ReSharper restore UnusedParameter


        public static double GetClientAgeInYears()
        {
            // This uses local time; a birth date clamped to now gives 0 years, and reaching 18
            // years takes about 6574.5 days.
            return (DateTime.Now - GetBirthDate(true)).TotalDays / NUMBER_OF_DAYS_IN_YEAR;
        }


        /// <summary>
        /// The three age checks share the 18-year boundary, and an age of exactly 18.0 counts as
        /// adult.
        /// </summary>
        public static bool IsExperienceManagerSupported()
        {
            return GetClientAgeInYears() >= 18;
        }


        public static bool IsPediatric()
        {
            return GetClientAgeInYears() < 18;
        }


        public static bool IsValidForSubjectiveSpace()
        {
            return GetClientAgeInYears() >= 18;
        }


        public static PediatricGroup OfficeSystemPediatricGroup
        {
            // The argument is ignored, so this reads the same date as every other member.
            get { return Corrections.PediatricGroupFromBirthDate(GetBirthDate(false)); }
        }


        public static bool IsSelfCheckSupported
        {
            get { return OfficeSystemPediatricGroup != PediatricGroup.Group1; }
        }


        public static bool IsFBCInitializationSupported
        {
            get { return OfficeSystemPediatricGroup != PediatricGroup.Group1; }
        }


        [WeakEvent("_BirthDateChanged")]
        public static event EventHandler BirthDateChanged
        {
            add => WeakMulticastDelegate<EventHandler>.Add(ref _BirthDateChanged, value);
            remove => WeakMulticastDelegate<EventHandler>.Remove(ref _BirthDateChanged, value);
        }


        public static bool BirthDateCameFromOfficeSystem
        {
            get { return _BirthDateCameFromOfficeSystem; }
        }

        
        private static void VerifyBirthDate()
        {
            // A birth date in the future is replaced by the current time, so computed ages are not
            // negative.
            if (DateTime.Compare(_BirthDate, DateTime.Now) > 0)
            {
                _BirthDate = DateTime.Now;
            }
        }


        /// <returns>true if the current client's birthdate is available from the office system</returns>
        private static bool TryGetBirthDateFromOfficeSystem()
        {
            // Each link of the office-system chain must exist, and a MinValue date counts as no
            // date; _BirthDate is overwritten only when every check passes.
            if (OfficeSystemManager.CurrentRoot == null)
            {
                return false;
            }

            if (OfficeSystemManager.CurrentRoot.CurrentUser == null)
            {
                return false;
            }

            if (OfficeSystemManager.CurrentRoot.CurrentClient == null)
            {
                return false;
            }

            if (OfficeSystemManager.CurrentRoot.CurrentClient.BirthDate == DateTime.MinValue)
            {
                return false;
            }

            _BirthDate = OfficeSystemManager.CurrentRoot.CurrentClient.BirthDate;
            return true;
        }


        private static bool _BirthDateCameFromOfficeSystem;
        private static bool _BirthdateIsDefault;
        private static DateTime _BirthDate = DateTime.MinValue;
        private static WeakMulticastDelegate<EventHandler> _BirthDateChanged;
    }
}
