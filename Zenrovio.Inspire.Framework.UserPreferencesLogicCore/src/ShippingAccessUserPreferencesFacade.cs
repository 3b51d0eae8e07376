/*
 * Exposes shipping preferences as typed properties over UserPrefManager. Getters read the current
 * value, and setters store a pending value. For the bill-to and ship-to account numbers and for
 * Contact, the setter also keeps a list of remembered entries. It loads the pending Option table's
 * "value" column into a Hashtable, adds the new value if it is non-empty and not already listed,
 * and saves the list as pending options before saving the pending string. The Options getters
 * return one named table from the preference's dataset, and DatasetTables supplies those table
 * names.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
    public class ShippingAccessUserPreferencesFacade : CommonDelegateUserPreferencesFacade
    {
        /// <summary>
        /// Table names inside each preference's DataSet. AccountNumber, OrderNumber and Contact all
        /// name the same "Option" table, each read from its own preference's dataset.
        /// ShippingSubsetReadOnlyAccessUserPreferenceFacade also reads these names.
        /// </summary>
        internal struct DatasetTables
        {
            public static readonly string AccountNumber = "Option";
            public static readonly string OrderNumber = "Option";
            public static readonly string Type = "Type";
            public static readonly string Language = "Language";
            public static readonly string Warranty = "Warranty";
            public static readonly string Contact = "Option";
        }


        public ShippingAccessUserPreferencesFacade() : base() {}

        #region Access

        /// <summary>
        /// Setting a value also records it in the pending option list, so the list grows with each
        /// distinct non-empty entry.
        /// </summary>
        public string BillToAccountNumber
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.BillToAccountNumber); }
            set
            {
                Hashtable optionsList = new Hashtable();
                // Reads from the Pending source rather than the default one, so values entered
                // earlier in the same pending session are kept. A missing Option table becomes an
                // empty table.
                DataTable pendingTable = UserPrefManager.GetDatasetPreference(UserPreferencesManager.PreferenceSource.Pending, UserPreference.BillToAccountNumber).Tables[
                    DatasetTables.AccountNumber] ?? new DataTable();

                if (pendingTable == null)
                {
                    pendingTable = this.BillToAccountNumberOptions ?? new DataTable();
                }

                // Hashtable.Add throws ArgumentException on a duplicate key, so the pending table
                // must not hold the same value twice.
                foreach (DataRow dr in pendingTable.Rows)
                {
                    optionsList.Add(dr["value"], dr["value"]);
                }

                // The non-short-circuit & evaluates both sides. Example: with {"A1"} pending,
                // setting "B2" stores {"A1","B2"} as options, while setting "A1" or "" leaves the
                // options untouched. A null value makes ContainsKey throw ArgumentNullException.
                if (!optionsList.ContainsKey(value) & value != string.Empty)
                {
                    optionsList.Add(value, value);
                    UserPrefManager.SetPendingOptionsPreference(UserPreference.BillToAccountNumber, optionsList);
                }

                // Runs for every value, including empty, so clearing the field removes the choice
                // but keeps the remembered options.
                UserPrefManager.SetPendingStringPreference(UserPreference.BillToAccountNumber, value);

            }
        }

        /// <summary>
        /// The getter reads the current Option table. The setter replaces the pending options with
        /// the table's "value" column converted to strings, where repeated values throw and a null
        /// table throws NullReferenceException.
        /// </summary>
        public DataTable BillToAccountNumberOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.BillToAccountNumber).Tables[DatasetTables.AccountNumber]; }
            set
            {
                Hashtable optionsList = new Hashtable();

                foreach (DataRow dr in value.Rows)
                {
                    optionsList.Add(dr["value"].ToString(), dr["value"].ToString());
                }

                UserPrefManager.SetPendingOptionsPreference(UserPreference.BillToAccountNumber, optionsList);

            }
        }

        /// <summary>
        /// Same history-keeping pattern as BillToAccountNumber, applied to the ShipToAccountNumber
        /// preference.
        /// </summary>
        public string ShipToAccountNumber
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.ShipToAccountNumber); }
            set
            {
                Hashtable optionsList = new Hashtable();
                DataTable pendingTable = UserPrefManager.GetDatasetPreference(UserPreferencesManager.PreferenceSource.Pending, UserPreference.ShipToAccountNumber).Tables[
                    DatasetTables.AccountNumber] ?? new DataTable();

                if (pendingTable == null)
                {
                    pendingTable = this.ShipToAccountNumberOptions ?? new DataTable();
                }

                foreach (DataRow dr in pendingTable.Rows)
                {
                    optionsList.Add(dr["value"], dr["value"]);
                }

                if (!optionsList.ContainsKey(value) & value != string.Empty)
                {
                    optionsList.Add(value, value);
                    UserPrefManager.SetPendingOptionsPreference(UserPreference.ShipToAccountNumber, optionsList);
                }

                UserPrefManager.SetPendingStringPreference(UserPreference.ShipToAccountNumber, value);

            }
        }

        /// <summary>
        /// Mirrors BillToAccountNumberOptions for the ship-to account number.
        /// </summary>
        public DataTable ShipToAccountNumberOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.ShipToAccountNumber).Tables[DatasetTables.AccountNumber]; }
            set
            {
                Hashtable optionsList = new Hashtable();

                foreach (DataRow dr in value.Rows)
                {
                    optionsList.Add(dr["value"].ToString(), dr["value"].ToString());
                }

                UserPrefManager.SetPendingOptionsPreference(UserPreference.ShipToAccountNumber, optionsList);

            }
        }

        /// <summary>
        /// Stored as a DateTime tick count in text form.
        /// </summary>
        public DateTime RemindMeDateTime
        {
            get
            {
                string timeString = UserPrefManager.GetStringPreference(UserPreference.AccountNumberRemindMe);
                long time = Int64.MinValue;
                // TryParse overwrites time with 0 on failure, so a missing or unparsable string
                // gives DateTime.MinValue rather than Int64.MinValue, which DateTime's constructor
                // would reject.
                Int64.TryParse(timeString, out time);
                return new DateTime(time);
            }
            set
            {
                // Invariant formatting keeps the digits free of culture-specific characters, so
                // the getter's Int64.TryParse reads them back.
                UserPrefManager.SetPendingStringPreference(UserPreference.AccountNumberRemindMe,
                    value.Ticks.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Unlike the account numbers, setting this keeps no option history; its options are
        /// read-only here.
        /// </summary>
        public string PurchaseOrderNumber
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.PurchaseOrderNumber); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.PurchaseOrderNumber, value); }
        }

        public DataTable PurchaseOrderNumberOptions
        {
            get { 
                return UserPrefManager.GetDatasetPreference(UserPreference.PurchaseOrderNumber).Tables[DatasetTables.OrderNumber];
            }
        }

        /// <summary>
        /// ShippingType, ShipToType and ServiceType each read a table named Type, but each from its
        /// own preference's dataset.
        /// </summary>
        public int ShippingType
        {
            get { return UserPrefManager.GetIntPreference(UserPreference.ShippingType); }
            set { UserPrefManager.SetPendingIntPreference(UserPreference.ShippingType, value); }
        }

        public DataTable ShippingTypeOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.ShippingType).Tables[DatasetTables.Type]; }
        }

        public int ShipToType
        {
            get { return UserPrefManager.GetIntPreference(UserPreference.ShipToType); }
            set { UserPrefManager.SetPendingIntPreference(UserPreference.ShipToType, value); }
        }

        public DataTable ShipToTypeOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.ShipToType).Tables[DatasetTables.Type]; }
        }

        public int LanguageBooklet
        {
            get { return UserPrefManager.GetIntPreference(UserPreference.LanguageBooklet); }
            set { UserPrefManager.SetPendingIntPreference(UserPreference.LanguageBooklet, value); }
        }

        public DataTable LanguageBookletOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.LanguageBooklet).Tables[DatasetTables.Language]; }
        }
        
        /// <summary>
        /// OrderWarranty and RepairWarranty both read a table named Warranty from their own
        /// datasets.
        /// </summary>
        public int OrderWarranty
        {
            get { return UserPrefManager.GetIntPreference(UserPreference.OrderWarranty); }
            set { UserPrefManager.SetPendingIntPreference(UserPreference.OrderWarranty, value); }
        }

        public DataTable OrderWarrantyOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.OrderWarranty).Tables[DatasetTables.Warranty]; }
        }
        
        public int RepairWarranty
        {
            get { return UserPrefManager.GetIntPreference(UserPreference.RepairWarranty); }
            set { UserPrefManager.SetPendingIntPreference(UserPreference.RepairWarranty, value); }
        }

        public DataTable RepairWarrantyOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.RepairWarranty).Tables[DatasetTables.Warranty]; }
        }
        
        public int ServiceType
        {
            get { return UserPrefManager.GetIntPreference(UserPreference.ServiceType); }
            set { UserPrefManager.SetPendingIntPreference(UserPreference.ServiceType, value); }
        }

        public DataTable ServiceTypeOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.ServiceType).Tables[DatasetTables.Type]; }
        }

        /// <summary>
        /// The five address lines are plain pending strings with no option list or history.
        /// </summary>
        public string ShipToAddress1
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.ShipToAddress1); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ShipToAddress1, value); }
        }

        public string ShipToAddress2
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.ShipToAddress2); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ShipToAddress2, value); }
        }

        public string ShipToAddress3
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.ShipToAddress3); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ShipToAddress3, value); }
        }

        public string ShipToAddress4
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.ShipToAddress4); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ShipToAddress4, value); }
        }

        public string ShipToAddress5
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.ShipToAddress5); }
            set { UserPrefManager.SetPendingStringPreference(UserPreference.ShipToAddress5, value); }
        }


        #endregion

        #region ContactNameField

        /// <summary>
        /// Keeps a history of entered contacts the same way the account-number setters do, stored
        /// under the Contact preference.
        /// </summary>
        public string Contact
        {
            get { return UserPrefManager.GetStringPreference(UserPreference.Contact); }
            set
            {
                Hashtable optionsList = new Hashtable();
                // Reads the pending Contact dataset, and a missing Option table again becomes an
                // empty table.
                DataTable pendingTable = UserPrefManager.GetDatasetPreference(UserPreferencesManager.PreferenceSource.Pending, UserPreference.Contact).Tables[DatasetTables.Contact] ?? new DataTable();

                if (pendingTable == null)
                {
                    pendingTable = this.ShipToAccountNumberOptions ?? new DataTable();
                }

                foreach (DataRow dr in pendingTable.Rows)
                {
                    optionsList.Add(dr["value"], dr["value"]);
                }

                // Same rule as the account numbers: only a new non-empty name is added and saved
                // as pending options.
                if (!optionsList.ContainsKey(value) & value != string.Empty)
                {
                    optionsList.Add(value, value);
                    UserPrefManager.SetPendingOptionsPreference(UserPreference.Contact, optionsList);
                }

                UserPrefManager.SetPendingStringPreference(UserPreference.Contact, value);

            }
        }

        /// <summary>
        /// Read-only view of the remembered contacts in the Contact dataset's Option table.
        /// </summary>
        public DataTable ContactOptions
        {
            get { return UserPrefManager.GetDatasetPreference(UserPreference.Contact).Tables[DatasetTables.Contact]; }
        }

        #endregion
    }

}
