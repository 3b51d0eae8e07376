using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    /// <summary>
    /// Change events for every counseling preference in the access facade, one for each key. Each
    /// event name matches its property name with "Changed" appended.
    /// </summary>
    public class CounselingTabUserPreferencesFacade : CounselingAccessUserPreferencesFacade
    {
        /// <summary>
        /// Each add or remove goes to the shared delegate for the key that getMyDelegate returns.
        /// If a key in an accessor is changed, handlers are attached to a different preference's
        /// notifications, with no compile error.
        /// </summary>
        public event UserPreferenceChangedEventHandler ProductValue7SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue7Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue7Select).m_handler -= value; }
        }

        /// <summary>
        /// The selected flag and the notes of a tier are separate keys. Changing a note raises only
        /// the notes event, never the selected event.
        /// </summary>
        public event UserPreferenceChangedEventHandler ProductValue7NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue7Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue7Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue6SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue6Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue6Select).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue6NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue6Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue6Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue5SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue5Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue5Select).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue5NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue5Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue5Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue4SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue4Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue4Select).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue4NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue4Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue4Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue3SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue3Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue3Select).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue3NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue3Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue3Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue2SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue2Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue2Select).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue2NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue2Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue2Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue1SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue1Select).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue1Select).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue1NotesChanged
        {
            add { getMyDelegate(UserPreference.CounselingProdValue1Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingProdValue1Notes).m_handler -= value; }
        }

        /// <summary>
        /// The style events follow the same per-key pattern. An Opal event and the plain event of
        /// the same style are raised for different keys, so a listener that needs both must
        /// subscribe to both.
        /// </summary>
        public event UserPreferenceChangedEventHandler StyleIICSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleIIC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleIIC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalRICSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalRIC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalRIC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalRIC13SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalRIC13).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalRIC13).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalCICSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalCIC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalCIC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalITCSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalITC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalITC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalHSSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalHS).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalHS).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalITESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalITE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalITE).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalMiniBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalMiniBTE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalMiniBTE).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleOpalBTE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleOpalBTE).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleCICSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleCIC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleCIC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleITCSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleITC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleITC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleHSSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleHS).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleHS).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleITESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleITE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleITE).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleRICSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleRIC).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleRIC).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleRIC10SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleRIC10).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleRIC10).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleRIC13SelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleRIC13).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleRIC13).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleBTE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleBTE).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleMiniBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStyleMiniBTE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStyleMiniBTE).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StylePowerBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingStylePowerBTE).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingStylePowerBTE).m_handler -= value; }
        }

        /// <summary>
        /// The accessory events use the shortened key names (AdvRemote, IntermedRemote). The event
        /// names are spelled out in full.
        /// </summary>
        public event UserPreferenceChangedEventHandler AccessoryAdvancedRemoteSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingAccessoryAdvRemote).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingAccessoryAdvRemote).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AccessoryIntermediateRemoteSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingAccessoryIntermedRemote).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingAccessoryIntermedRemote).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AccessoryBasicRemoteSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingAccessoryBasicRemote).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingAccessoryBasicRemote).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AccessoryTVStreamerSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingAccessoryTVStreamer).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingAccessoryTVStreamer).m_handler -= value; }
        }

        /// <summary>
        /// Subscribing the same handler twice adds it twice to the chain, so it runs twice for each
        /// change until it is removed twice.
        /// </summary>
        public event UserPreferenceChangedEventHandler AccessoryCPEDSelectedChanged
        {
            add { getMyDelegate(UserPreference.CounselingAccessoryCPED).m_handler += value; }
            remove { getMyDelegate(UserPreference.CounselingAccessoryCPED).m_handler -= value; }
        }
    }
}
