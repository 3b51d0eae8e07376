/*
 * Keeps one process-wide gender value. GetGender reads the gender from the office system's current
 * client under a lock, and once that read yields male or female it overwrites the stored value and
 * latches a flag. After the flag is latched, SetGender throws. Before that, SetGender raises
 * GenderChanged only when the value actually changes. A value taken from the office system does
 * not raise the event.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Framework;
using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class GenderManager
    {
        private static readonly object lockObj = new object();
        /// <summary>
        /// Once set to true it is never reset, so SetGender stays blocked for the rest of the
        /// process.
        /// </summary>
        private static bool _GenderCameFromOfficeSystem= false;
        private static Gender _Gender = Gender.Unknown;
        

        public static void SetGender( Gender value )
        {
            if ( _GenderCameFromOfficeSystem )
            {
                throw new InvalidOperationException("Inspire cannot modify the gender read from the Office System");
            }

            // Setting the current value again raises no event.
            if (_Gender != value)
            {
                _Gender = value;
                if( _GenderChanged!=null )
                {
                    _GenderChanged.Invoke( null, new EventArgs() );
                }
            }
        }

        /// <summary>
        /// The weak delegate list lets subscribers be collected without unsubscribing.
        /// </summary>
        private static WeakMulticastDelegate<EventHandler> _GenderChanged;
        [WeakEvent("_GenderChanged")]
        public static event EventHandler GenderChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _GenderChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _GenderChanged, value); }
        }

        public static Gender GetGender()
        {
            lock (lockObj)
            {
                // Runs on every call, so a later client change in the office system also replaces
                // the stored gender.
                if ( TryGetGenderFromOfficeSystem() )
                {
                    _GenderCameFromOfficeSystem = true;
                }

                return _Gender;
            }
        }

        private static bool TryGetGenderFromOfficeSystem()
        {
            // Returns false, leaving the stored gender untouched, unless there is an office system
            // root with both a current user and a current client.
            if ( OfficeSystemManager.CurrentRoot == null )
            {
                return false;
            }

            if (OfficeSystemManager.CurrentRoot.CurrentUser == null)
            {
                return false;
            }

            if ( OfficeSystemManager.CurrentRoot.CurrentClient == null )
            {
                return false;
            }

            var gender = OfficeSystemManager.CurrentRoot.CurrentClient.Gender;
            const int genderMale = 1;

            // The client's gender code is compared with the local genderMale and genderFemale
            // constants.
            if (gender == genderMale)
            {
                _Gender = Gender.Male;
                return true;
            }

            const int genderFemale = 2;
            if ( gender == genderFemale )
            {
                _Gender = Gender.Female;
                return true;
            }

            // Any other code leaves _Gender unchanged and does not latch the flag.
            return false;
        }

    }
}
