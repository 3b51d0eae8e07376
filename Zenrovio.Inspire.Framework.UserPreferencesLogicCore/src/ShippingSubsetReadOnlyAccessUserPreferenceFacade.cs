/*
 * Gives read-only access to four shipping preferences: both account numbers, the purchase order
 * number and the contact. Callers choose the source through UserPreferencesManagerProxy.Manager. A
 * map filled in the constructor both limits which preferences are accepted and names the options
 * table to return for each one. Any other preference throws ArgumentOutOfRangeException before the
 * manager is called.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class ShippingSubsetReadOnlyAccessUserPreferenceFacade
    {
        /// <summary>
        /// Maps each allowed preference to its options table name taken from DatasetTables.
        /// </summary>
        private Hashtable _PreferenceToOptionTableMap = new Hashtable();

        public ShippingSubsetReadOnlyAccessUserPreferenceFacade()
        {
            _PreferenceToOptionTableMap.Add(UserPreference.BillToAccountNumber, ShippingAccessUserPreferencesFacade.DatasetTables.AccountNumber);
            _PreferenceToOptionTableMap.Add(UserPreference.ShipToAccountNumber, ShippingAccessUserPreferencesFacade.DatasetTables.AccountNumber);
            _PreferenceToOptionTableMap.Add(UserPreference.PurchaseOrderNumber, ShippingAccessUserPreferencesFacade.DatasetTables.OrderNumber);
            _PreferenceToOptionTableMap.Add(UserPreference.Contact, ShippingAccessUserPreferencesFacade.DatasetTables.Contact);
        }

        public string GetValue(UserPreferencesManager.PreferenceSource preferenceSource, UserPreference preference)
        {

            if (!_PreferenceToOptionTableMap.Contains(preference))
            {
                throw new ArgumentOutOfRangeException("preference");
            }

            // Returns the stored string from the chosen source; the options table plays no part
            // here.
            return UserPreferencesManagerProxy.Manager.GetStringPreference(preferenceSource, preference);

        }

        public DataTable GetOptions(UserPreferencesManager.PreferenceSource preferenceSource, UserPreference preference)
        {

            if (!_PreferenceToOptionTableMap.Contains(preference))
            {
                throw new ArgumentOutOfRangeException("preference");
            }

            DataSet dataset = UserPreferencesManagerProxy.Manager.GetDatasetPreference(preferenceSource, preference);
            // DataTableCollection's string indexer returns null when the dataset has no table with
            // that name, so callers can receive null.
            return dataset.Tables[_PreferenceToOptionTableMap[preference].ToString()];
        }
    }
}
