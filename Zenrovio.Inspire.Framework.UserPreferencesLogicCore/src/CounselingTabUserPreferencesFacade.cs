/*
 * Publishes one change event for each counseling key, in the same order as the properties of the
 * access facade. Each add and remove looks up the holder for its key through getMyDelegate and
 * combines or removes the handler on that holder's m_handler field, so this class stores no
 * handlers itself. No event is raised here; a handler runs only when whatever owns m_handler
 * invokes it. The lookup is repeated on every add and remove, so both accessors of an event must
 * name the same key for an unsubscribe to reach the chain the handler joined.
 */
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
            // A handler added here joins the chain for the same key that the ProductValue7Selected
            // property setter stages.
            add { getMyDelegate(UserPreference.ProductValue7Selected).m_handler += value; }
            // Delegate subtraction removes the last matching occurrence, so if the handler was
            // added twice, one copy stays.
            remove { getMyDelegate(UserPreference.ProductValue7Selected).m_handler -= value; }
        }

        /// <summary>
        /// The selected flag and the notes of a tier are separate keys. Changing a note raises only
        /// the notes event, never the selected event.
        /// </summary>
        public event UserPreferenceChangedEventHandler ProductValue7NotesChanged
        {
            // Subscribes to tier 7's notes key, which GetNotesFromProductID reads for product ID
            // 5.
            add { getMyDelegate(UserPreference.ProductValue7Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue7Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue6SelectedChanged
        {
            // The tier events run from 7 down to 1, in the same order as the tier properties.
            add { getMyDelegate(UserPreference.ProductValue6Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue6Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue6NotesChanged
        {
            // Tier 6's notes key, which product ID 6 reads.
            add { getMyDelegate(UserPreference.ProductValue6Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue6Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue5SelectedChanged
        {
            add { getMyDelegate(UserPreference.ProductValue5Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue5Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue5NotesChanged
        {
            // Tier 5's notes key, which product ID 7 reads.
            add { getMyDelegate(UserPreference.ProductValue5Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue5Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue4SelectedChanged
        {
            add { getMyDelegate(UserPreference.ProductValue4Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue4Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue4NotesChanged
        {
            // Tier 4's notes key, which product ID 1 reads.
            add { getMyDelegate(UserPreference.ProductValue4Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue4Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue3SelectedChanged
        {
            add { getMyDelegate(UserPreference.ProductValue3Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue3Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue3NotesChanged
        {
            // Tier 3's notes key, which product ID 2 reads.
            add { getMyDelegate(UserPreference.ProductValue3Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue3Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue2SelectedChanged
        {
            add { getMyDelegate(UserPreference.ProductValue2Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue2Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue2NotesChanged
        {
            // Tier 2's notes key, which product ID 3 reads.
            add { getMyDelegate(UserPreference.ProductValue2Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue2Notes).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue1SelectedChanged
        {
            add { getMyDelegate(UserPreference.ProductValue1Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue1Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler ProductValue1NotesChanged
        {
            // Tier 1's notes key, which product ID 4 reads.
            add { getMyDelegate(UserPreference.ProductValue1Notes).m_handler += value; }
            remove { getMyDelegate(UserPreference.ProductValue1Notes).m_handler -= value; }
        }

        /// <summary>
        /// The style events follow the same per-key pattern. An Opal event and the plain event of
        /// the same style are raised for different keys, so a listener that needs both must
        /// subscribe to both.
        /// </summary>
        public event UserPreferenceChangedEventHandler StyleIICSelectedChanged
        {
            // IIC has no Opal event to pair with, so this is its only notification.
            add { getMyDelegate(UserPreference.StyleIICSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleIICSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalRICSelectedChanged
        {
            // Opal RIC and Opal RIC13 have separate events, and a handler on one is not in the
            // other's chain.
            add { getMyDelegate(UserPreference.StyleOpalRICSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalRICSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalRIC13SelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleOpalRIC13Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalRIC13Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalCICSelectedChanged
        {
            // Pairs with StyleCICSelectedChanged further down. Following CIC in both forms takes
            // both subscriptions.
            add { getMyDelegate(UserPreference.StyleOpalCICSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalCICSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalITCSelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleOpalITCSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalITCSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalHSSelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleOpalHSSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalHSSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalITESelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleOpalITESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalITESelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalMiniBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleOpalMiniBTESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalMiniBTESelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleOpalBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleOpalBTESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleOpalBTESelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleCICSelectedChanged
        {
            // The plain style events start here. RIC10 and PowerBTE, further down, have no Opal
            // events.
            add { getMyDelegate(UserPreference.StyleCICSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleCICSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleITCSelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleITCSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleITCSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleHSSelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleHSSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleHSSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleITESelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleITESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleITESelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleRICSelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleRICSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleRICSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleRIC10SelectedChanged
        {
            // RIC10 appears only in the plain set, so this is its only event.
            add { getMyDelegate(UserPreference.StyleRIC10Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleRIC10Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleRIC13SelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleRIC13Selected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleRIC13Selected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleBTESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleBTESelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StyleMiniBTESelectedChanged
        {
            add { getMyDelegate(UserPreference.StyleMiniBTESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StyleMiniBTESelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler StylePowerBTESelectedChanged
        {
            // PowerBTE has no Opal counterpart, so this is its only event.
            add { getMyDelegate(UserPreference.StylePowerBTESelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.StylePowerBTESelected).m_handler -= value; }
        }

        /// <summary>
        /// The accessory events use the shortened key names (AdvRemote, IntermedRemote). The event
        /// names are spelled out in full.
        /// </summary>
        public event UserPreferenceChangedEventHandler AccessoryAdvancedRemoteSelectedChanged
        {
            // Keyed by AccessoryAdvancedRemoteSelected, the same key that the matching property
            // setter stages.
            add { getMyDelegate(UserPreference.AccessoryAdvancedRemoteSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.AccessoryAdvancedRemoteSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AccessoryIntermediateRemoteSelectedChanged
        {
            // Each remote level has its own event, so a listener that follows all three remotes
            // subscribes three times.
            add { getMyDelegate(UserPreference.AccessoryIntermediateRemoteSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.AccessoryIntermediateRemoteSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AccessoryBasicRemoteSelectedChanged
        {
            add { getMyDelegate(UserPreference.AccessoryBasicRemoteSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.AccessoryBasicRemoteSelected).m_handler -= value; }
        }

        public event UserPreferenceChangedEventHandler AccessoryTVStreamerSelectedChanged
        {
            // Adding a null handler leaves the chain as it was, because combining a delegate with
            // null returns the other delegate.
            add { getMyDelegate(UserPreference.AccessoryTVStreamerSelected).m_handler += value; }
            remove { getMyDelegate(UserPreference.AccessoryTVStreamerSelected).m_handler -= value; }
        }

        /// <summary>
        /// Subscribing the same handler twice adds it twice to the chain, so it runs twice for each
        /// change until it is removed twice.
        /// </summary>
        public event UserPreferenceChangedEventHandler AccessoryCPEDSelectedChanged
        {
            add { getMyDelegate(UserPreference.AccessoryCPEDSelected).m_handler += value; }
            // Each remove undoes one add. Once the last handler for this key is removed, m_handler
            // becomes null.
            remove { getMyDelegate(UserPreference.AccessoryCPEDSelected).m_handler -= value; }
        }
    }
}
