/*
 * Maps each counseling choice onto its own preference key through UserPrefManager. Bool keys are
 * read with GetBoolPreference and staged with SetPendingBoolPreference, and the string keys use
 * the string pair of calls. The product tiers are declared from 7 down to 1, each with a selected
 * key and a notes key, followed by the style flags and then the accessory flags.
 * GetNotesFromProductID is the only member with logic: it turns a product ID into one tier's notes
 * key and reads it the same way the notes getters do. Nothing is stored in the facade, so every
 * call goes to the manager again.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	/// <summary>
	/// Staged access to the counseling choices: seven product tiers, each with a selected flag and
	/// a notes string, plus device styles and accessories. Setters only stage pending values, so
	/// getters may keep returning the stored value until the pending changes are applied.
	/// </summary>
	public class CounselingAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
	{
        /// <summary>
        /// The tier properties are numbered by the preference key number. The order used by
        /// GetNotesFromProductID is different.
        /// </summary>
        public bool ProductValue7Selected
        {
            // Only the notes keys can be reached by product ID. The selected flags, this one
            // included, have no such lookup.
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue7Selected); }
            // Stages only this key and clears no other tier flag, so as far as this class goes
            // several tiers can be selected at once.
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue7Selected, value); }
        }

        public string ProductValue7Notes
        {
            // Product ID 5 reads this key, because IDs 5 to 7 read tier 12 minus the ID, and 12
            // minus 5 is 7.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue7Notes); }
            // The text goes to SetPendingStringPreference as given, without being trimmed or
            // checked for null here.
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue7Notes, value); }
        }

        public bool ProductValue6Selected
        {
            // Like every getter in this class, it asks the manager on each call and keeps no copy.
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue6Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue6Selected, value); }
        }

        public string ProductValue6Notes
        {
            // Product ID 6 reads this key. This is the one case where the tier number and the ID
            // are equal, since 12 minus 6 is 6.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue6Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue6Notes, value); }
        }

        public bool ProductValue5Selected
        {
            // Tier 5 closes the upper group of tiers, whose notes sit at product IDs 5 to 7.
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue5Selected); }
            // A tier's flag and its notes are separate keys, so staging the flag leaves the notes
            // key untouched.
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue5Selected, value); }
        }
        public string ProductValue5Notes
        {
            // Product ID 7 reads this key, since 12 minus 7 gives tier 5.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue5Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue5Notes, value); }
        }
        
        public bool ProductValue4Selected
        {
            // Tier 4 opens the lower group, whose notes are read by IDs 1 to 4 as tier 5 minus the
            // ID.
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue4Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue4Selected, value); }
        }

        public string ProductValue4Notes
        {
            // Product ID 1 reads this key, since 5 minus 1 is 4. It is the first case in
            // GetNotesFromProductID.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue4Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue4Notes, value); }
        }

        public bool ProductValue3Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue3Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue3Selected, value); }
        }

        public string ProductValue3Notes
        {
            // Product ID 2 reads this key, since 5 minus 2 gives tier 3.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue3Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue3Notes, value); }
        }

        public bool ProductValue2Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue2Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue2Selected, value); }
        }
        public string ProductValue2Notes
        {
            // Product ID 3 reads this key, since 5 minus 3 gives tier 2.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue2Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue2Notes, value); }
        }

        public bool ProductValue1Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.ProductValue1Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.ProductValue1Selected, value); }
        }

        public string ProductValue1Notes
        {
            // Product ID 4 reads this key, since 5 minus 4 gives tier 1. It is the last case of
            // the lower group.
            get { return UserPrefManager.GetStringPreference(UserPreference.ProductValue1Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ProductValue1Notes, value); }
        }

        /// <summary>
        /// The Opal style flags are separate keys from the plain styles of the same name. For
        /// example, StyleOpalCICSelected and StyleCICSelected are stored independently.
        /// </summary>
        public bool StyleIICSelected
        {
            // IIC has no Opal counterpart among these properties, so this single key is its only
            // flag.
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleIICSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleIICSelected, value); }
        }

        public bool StyleOpalRICSelected
        {
            // The Opal styles include RIC and RIC13 but not RIC10, which only the plain set has.
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalRICSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalRICSelected, value); }
        }

        public bool StyleOpalRIC13Selected
        {
            // Opal RIC13 and Opal RIC are different keys, so staging one stages nothing for the
            // other.
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalRIC13Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalRIC13Selected, value); }
        }

        public bool StyleOpalCICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalCICSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalCICSelected, value); }
        }

        public bool StyleOpalITCSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalITCSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalITCSelected, value); }
        }

        public bool StyleOpalHSSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalHSSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalHSSelected, value); }
        }

        public bool StyleOpalITESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalITESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalITESelected, value); }
        }

        public bool StyleOpalMiniBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalMiniBTESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalMiniBTESelected, value); }
        }

        public bool StyleOpalBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleOpalBTESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleOpalBTESelected, value); }
        }

        public bool StyleCICSelected
        {
            // The plain styles start here. Each one mirrors an Opal key except RIC10 and PowerBTE,
            // which appear only in this set.
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleCICSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleCICSelected, value); }
        }

        public bool StyleITCSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleITCSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleITCSelected, value); }
        }

        public bool StyleHSSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleHSSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleHSSelected, value); }
        }

        public bool StyleITESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleITESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleITESelected, value); }
        }

        public bool StyleRICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleRICSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleRICSelected, value); }
        }

        public bool StyleRIC10Selected
        {
            // RIC10 has no Opal equivalent, so no Opal flag shares its name.
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleRIC10Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleRIC10Selected, value); }
        }

        public bool StyleRIC13Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleRIC13Selected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleRIC13Selected, value); }
        }

        public bool StyleBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleBTESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleBTESelected, value); }
        }

        public bool StyleMiniBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.StyleMiniBTESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StyleMiniBTESelected, value); }
        }

        public bool StylePowerBTESelected
        {
            // PowerBTE, like IIC and RIC10, has no Opal counterpart.
            get { return UserPrefManager.GetBoolPreference(UserPreference.StylePowerBTESelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.StylePowerBTESelected, value); }
        }

        public bool AccessoryAdvancedRemoteSelected
        {
            // The three remote levels are separate booleans, so staging one of them here does not
            // unset the other two.
            get { return UserPrefManager.GetBoolPreference(UserPreference.AccessoryAdvancedRemoteSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.AccessoryAdvancedRemoteSelected, value); }
        }

        public bool AccessoryIntermediateRemoteSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.AccessoryIntermediateRemoteSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.AccessoryIntermediateRemoteSelected, value); }
        }

        public bool AccessoryBasicRemoteSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.AccessoryBasicRemoteSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.AccessoryBasicRemoteSelected, value); }
        }

        public bool AccessoryTVStreamerSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.AccessoryTVStreamerSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.AccessoryTVStreamerSelected, value); }
        }

        public bool AccessoryCPEDSelected
        {
            // The accessory keys are reached only through their own properties. No product ID or
            // other lookup in this class reads them.
            get { return UserPrefManager.GetBoolPreference(UserPreference.AccessoryCPEDSelected); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.AccessoryCPEDSelected, value); }
        }

        /// <summary>
        /// Maps a product ID to that tier's notes, and the mapping is not the identity. IDs 1 to 4
        /// read Notes4 down to Notes1, and IDs 5 to 7 read Notes7, Notes6 and Notes5. So ID 2 gives
        /// ProductValue3Notes, and ID 5 gives ProductValue7Notes. Zero, negative values and IDs
        /// above 7 return an empty string and never throw. Reading ProductValue4Notes directly must
        /// match ID 1. If the tier keys are reordered, this table has to be changed along with
        /// them.
        /// </summary>
        public string GetNotesFromProductID(int id)
        {
            // Each case calls GetStringPreference directly, so it returns what that getter returns
            // for the key. For a staged notes value, that may not be the pending text.
            switch(id)
            {
                // Lower group: IDs 1 to 4 read tier 5 minus the ID, so ID 1 reads tier 4 and ID 4
                // reads tier 1.
                case 1: return UserPrefManager.GetStringPreference(UserPreference.ProductValue4Notes);
                case 2: return UserPrefManager.GetStringPreference(UserPreference.ProductValue3Notes);
                case 3: return UserPrefManager.GetStringPreference(UserPreference.ProductValue2Notes);
                case 4: return UserPrefManager.GetStringPreference(UserPreference.ProductValue1Notes);
                // Upper group: IDs 5 to 7 read tier 12 minus the ID, so ID 5 reads tier 7 and ID 7
                // reads tier 5.
                case 5: return UserPrefManager.GetStringPreference(UserPreference.ProductValue7Notes);
                case 6: return UserPrefManager.GetStringPreference(UserPreference.ProductValue6Notes);
                case 7: return UserPrefManager.GetStringPreference(UserPreference.ProductValue5Notes);
                // Returning an empty string means callers cannot tell an unknown ID from a tier
                // whose notes are blank.
                default: return string.Empty;
            }
        }
	}
}
