/*
 * Adds a change event for each shipping preference on top of the access facade. Each add or remove
 * accessor attaches the handler to the m_handler delegate of the object that getMyDelegate returns
 * for that preference. Subscribers are therefore kept per preference rather than in fields of this
 * class. Raising the events happens outside this file.
 */
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class ShippingTabUserPreferencesFacade : ShippingAccessUserPreferencesFacade
    {

        public ShippingTabUserPreferencesFacade() : base() {}

        #region Tab
        
        /// <summary>
        /// Adding the same handler twice makes it run twice. Removing a handler that was never
        /// added leaves the delegate unchanged, as delegate -= does.
        /// </summary>
        public new event UserPreferenceChangedEventHandler BillToAccountNumberChanged
        {
            add { getMyDelegate(UserPreference.BillToAccountNumber).m_handler += value; }
            remove { getMyDelegate(UserPreference.BillToAccountNumber).m_handler -= value; }
        }

        /// <summary>
        /// Bound to the ShipToAccountNumber preference, separate from the bill-to event even though
        /// both share the Option table name.
        /// </summary>
        public new event UserPreferenceChangedEventHandler ShipToAccountNumberChanged
        {
            add { getMyDelegate(UserPreference.ShipToAccountNumber).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToAccountNumber).m_handler -= value; }
        }

        /// <summary>
        /// Tied to the purchase order number preference, whose setter keeps no option history.
        /// </summary>
        public new event UserPreferenceChangedEventHandler PurchaseOrderNumberChanged
        {
            add { getMyDelegate(UserPreference.PurchaseOrderNumber).m_handler += value; }
            remove { getMyDelegate(UserPreference.PurchaseOrderNumber).m_handler -= value; }
        }

        /// <summary>
        /// Each Type-based preference has its own event, so a ShippingType handler is not attached
        /// to the ShipToType or ServiceType holders.
        /// </summary>
        public new event UserPreferenceChangedEventHandler ShippingTypeChanged
        {
            add { getMyDelegate(UserPreference.ShippingType).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShippingType).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler ShipToTypeChanged
        {
            add { getMyDelegate(UserPreference.ShipToType).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToType).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler LanguageBookletChanged
        {
            add { getMyDelegate(UserPreference.LanguageBooklet).m_handler += value; }
            remove { getMyDelegate(UserPreference.LanguageBooklet).m_handler -= value; }
        }

        /// <summary>
        /// The two warranty preferences have separate events even though their option tables share
        /// the Warranty name.
        /// </summary>
        public new event UserPreferenceChangedEventHandler OrderWarrantyChanged
        {
            add { getMyDelegate(UserPreference.OrderWarranty).m_handler += value; }
            remove { getMyDelegate(UserPreference.OrderWarranty).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler RepairWarrantyChanged
        {
            add { getMyDelegate(UserPreference.RepairWarranty).m_handler += value; }
            remove { getMyDelegate(UserPreference.RepairWarranty).m_handler -= value; }
        }
        
        public new event UserPreferenceChangedEventHandler ServiceTypeChanged
        {
            add { getMyDelegate(UserPreference.ServiceType).m_handler += value; }
            remove { getMyDelegate(UserPreference.ServiceType).m_handler -= value; }
        }

        /// <summary>
        /// The five address events each use their own preference key, so a handler on one address
        /// line is not attached to the others.
        /// </summary>
        public new event UserPreferenceChangedEventHandler ShipToAddress1Changed
        {
            add { getMyDelegate(UserPreference.ShipToAddress1).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToAddress1).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler ShipToAddress2Changed
        {
            add { getMyDelegate(UserPreference.ShipToAddress2).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToAddress2).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler ShipToAddress3Changed
        {
            add { getMyDelegate(UserPreference.ShipToAddress3).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToAddress3).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler ShipToAddress4Changed
        {
            add { getMyDelegate(UserPreference.ShipToAddress4).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToAddress4).m_handler -= value; }
        }

        public new event UserPreferenceChangedEventHandler ShipToAddress5Changed
        {
            add { getMyDelegate(UserPreference.ShipToAddress5).m_handler += value; }
            remove { getMyDelegate(UserPreference.ShipToAddress5).m_handler -= value; }
        }

        /// <summary>
        /// Tied to the Contact preference, whose setter in the base class also stores pending
        /// contact options.
        /// </summary>
        public new event UserPreferenceChangedEventHandler ContactChanged
        {
            add { getMyDelegate(UserPreference.Contact).m_handler += value; }
            remove { getMyDelegate(UserPreference.Contact).m_handler -= value; }
        }
        
        #endregion
    }
}
