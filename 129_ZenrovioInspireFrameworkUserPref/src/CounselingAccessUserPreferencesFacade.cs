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
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue7Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue7Select, value); }
        }

        public string ProductValue7Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue7Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue7Notes, value); }
        }

        public bool ProductValue6Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue6Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue6Select, value); }
        }

        public string ProductValue6Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue6Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue6Notes, value); }
        }

        public bool ProductValue5Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue5Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue5Select, value); }
        }
        public string ProductValue5Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue5Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue5Notes, value); }
        }
        
        public bool ProductValue4Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue4Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue4Select, value); }
        }

        public string ProductValue4Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue4Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue4Notes, value); }
        }

        public bool ProductValue3Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue3Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue3Select, value); }
        }

        public string ProductValue3Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue3Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue3Notes, value); }
        }

        public bool ProductValue2Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue2Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue2Select, value); }
        }
        public string ProductValue2Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue2Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue2Notes, value); }
        }

        public bool ProductValue1Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingProdValue1Select); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingProdValue1Select, value); }
        }

        public string ProductValue1Notes
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue1Notes); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.CounselingProdValue1Notes, value); }
        }

        /// <summary>
        /// The Opal style flags are separate keys from the plain styles of the same name. For
        /// example, StyleOpalCICSelected and StyleCICSelected are stored independently.
        /// </summary>
        public bool StyleIICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleIIC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleIIC, value); }
        }

        public bool StyleOpalRICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalRIC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalRIC, value); }
        }

        public bool StyleOpalRIC13Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalRIC13); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalRIC13, value); }
        }

        public bool StyleOpalCICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalCIC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalCIC, value); }
        }

        public bool StyleOpalITCSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalITC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalITC, value); }
        }

        public bool StyleOpalHSSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalHS); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalHS, value); }
        }

        public bool StyleOpalITESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalITE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalITE, value); }
        }

        public bool StyleOpalMiniBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalMiniBTE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalMiniBTE, value); }
        }

        public bool StyleOpalBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleOpalBTE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleOpalBTE, value); }
        }

        public bool StyleCICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleCIC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleCIC, value); }
        }

        public bool StyleITCSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleITC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleITC, value); }
        }

        public bool StyleHSSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleHS); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleHS, value); }
        }

        public bool StyleITESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleITE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleITE, value); }
        }

        public bool StyleRICSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleRIC); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleRIC, value); }
        }

        public bool StyleRIC10Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleRIC10); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleRIC10, value); }
        }

        public bool StyleRIC13Selected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleRIC13); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleRIC13, value); }
        }

        public bool StyleBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleBTE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleBTE, value); }
        }

        public bool StyleMiniBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStyleMiniBTE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStyleMiniBTE, value); }
        }

        public bool StylePowerBTESelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingStylePowerBTE); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingStylePowerBTE, value); }
        }

        public bool AccessoryAdvancedRemoteSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingAccessoryAdvRemote); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingAccessoryAdvRemote, value); }
        }

        public bool AccessoryIntermediateRemoteSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingAccessoryIntermedRemote); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingAccessoryIntermedRemote, value); }
        }

        public bool AccessoryBasicRemoteSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingAccessoryBasicRemote); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingAccessoryBasicRemote, value); }
        }

        public bool AccessoryTVStreamerSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingAccessoryTVStreamer); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingAccessoryTVStreamer, value); }
        }

        public bool AccessoryCPEDSelected
        {
            get { return UserPrefManager.GetBoolPreference(UserPreference.CounselingAccessoryCPED); }
            set { UserPrefManager.SetPendingBoolPreference(UserPreference.CounselingAccessoryCPED, value); }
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
                case 1: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue4Notes);
                case 2: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue3Notes);
                case 3: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue2Notes);
                case 4: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue1Notes);
                case 5: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue7Notes);
                case 6: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue6Notes);
                case 7: return UserPrefManager.GetStringPreference(UserPreference.CounselingProdValue5Notes);
                // Returning an empty string means callers cannot tell an unknown ID from a tier
                // whose notes are blank.
                default: return string.Empty;
            }
        }
	}
}
