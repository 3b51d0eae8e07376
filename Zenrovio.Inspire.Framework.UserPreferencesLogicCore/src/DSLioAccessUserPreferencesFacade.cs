/*
 * Presents the DSL preferences as typed properties over UserPrefManager. Each getter reads the
 * stored value with a Get call, and each setter hands the new value to a SetPending call rather
 * than a plain set. Enum preferences travel as their underlying integers and the birth date as an
 * invariant short-date string, so a property's getter and setter must use the same format. Change
 * notification is inherited from CommonDelegateUserPreferencesFacade, and this class adds no
 * events of its own.
 */
using System;
using Zenrovio.Hia.Audiology.TargetGeneration;
using System.Globalization;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
	/// Provides read/write access to user preferences for the DSLio module
	/// </summary>
	public class DSLioAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        #region DSLioAccessUserPreferencesFacade holder class
        
        /// <summary>
        /// Initializes a new instance of the DSLioAccessUserPreferencesFacade class.
        /// </summary>
        public DSLioAccessUserPreferencesFacade() : base() { }
        #endregion

        #region DSLio user preferences

        /// <summary>
        /// The subject's birthdate.
        /// </summary>
        public DateTime BirthDate
        {
            get
            {
                DateTime birthDate;

                string bd = UserPrefManager.GetStringPreference(UserPreference.BirthDate);

                // An empty stored string stands for no birth date and reads as today's date rather
                // than failing to parse. Any other string is parsed with the invariant culture,
                // which matches the format the setter writes.
                if (bd == "")
                    birthDate = DateTime.Today;
                else
                    birthDate = DateTime.Parse(bd, CultureInfo.InvariantCulture);

                return birthDate;
            }
            set
            {
                // The "d" format under the invariant culture is month/day/year, so 15 March 1990
                // is stored as "03/15/1990". Any time of day is dropped, and the getter parses
                // this string back with the same culture.
                UserPrefManager.SetPendingStringPreference(UserPreference.BirthDate,
					value.ToString("d", CultureInfo.InvariantCulture));
            }
        }
        
        /// <summary>
		/// Gets/sets the DSL transducer type user preference
		/// </summary>
		public DSLTransducerEnum TransducerType
        {
            get
            {
                // The cast does not check the stored integer against the enum's named members, so
                // an unknown number comes back as an unnamed enum value.
                return (DSLTransducerEnum)UserPrefManager.GetIntPreference(UserPreference.TransducerType);
            }
            set
            {
                // Stores the enum's integer value, which the getters of this class cast back the
                // same way.
                UserPrefManager.SetPendingIntPreference(UserPreference.TransducerType, (int)value);
            }
        }
        
        /// <summary>
        /// Gets/sets the HL to SPl Conversion user preference
        /// </summary>
        public DSLHLToSPLTransformEnum HLtoSPLConversion
        {
            get
            {
                return (DSLHLToSPLTransformEnum)UserPrefManager.GetIntPreference(UserPreference.HLtoSPLConversion);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.HLtoSPLConversion, (int)value);
            }
        }

        /// <summary>
        /// Gets/sets rear ear to 2cc conversion user preference
        /// </summary>
        public DSLHearingAidTransformEnum RearEarTo2ccCouplerConversion
        {
            get
            {
                return (DSLHearingAidTransformEnum)UserPrefManager.GetIntPreference(UserPreference.RearEarTo2ccCouplerConversion);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.RearEarTo2ccCouplerConversion, (int)value);
            }
        }

        /// <summary>
        /// Gets/sets Maximum Output user preference
        /// </summary>
        public DSLMaxOutEnum MaximumOutput
        {
            get
            {
                return (DSLMaxOutEnum)UserPrefManager 	.GetIntPreference(UserPreference.MaximumOutput);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.MaximumOutput, (int)value);
            }
        }

        /// <summary>
        /// Gets/sets speech spectrum user preference
        /// </summary>
        public DSLSpeechSpectrumEnum SpeechSpectrum
        {
            get
            {
                return (DSLSpeechSpectrumEnum)UserPrefManager.GetIntPreference(UserPreference.SpeechSpectrum);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.SpeechSpectrum, (int)value);
            }
        }

        /// <summary>
        /// Gets/sets hearing aid circuit user preference
        /// </summary>
        public DSLPrescriptionType HearingAidCircuit
        {
            get
            {
                return (DSLPrescriptionType)UserPrefManager.GetIntPreference(UserPreference.HearingAidCircuit);
            }
            set
            {
                UserPrefManager.SetPendingIntPreference(UserPreference.HearingAidCircuit, (int)value);
            }
        }
        #endregion



    }  
}
