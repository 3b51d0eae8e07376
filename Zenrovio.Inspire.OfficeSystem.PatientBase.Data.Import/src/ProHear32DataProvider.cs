/*
 * Reads customers, their phones, their home address and a filtered set of actions from an ODBC
 * source, and maps them into PbClient and PbActionData objects for import. FetchData first fills
 * ClientList with the ids of customers that have a last name. GetClientData builds one client from
 * such an id and sets its SourceId, and GetActionsForClient queries by that SourceId and stamps
 * the client's most recent action date. Every query goes through GetData, which opens a fresh
 * connection from ConnectionString, so that property must be set before any fetch. Static readers
 * turn database nulls into null, zero or a default date.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Globalization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import
{
    public class ProHear32DataProvider : IDataProvider
    {
        /// <summary>
        /// Only the id and last name are selected, because FetchData needs nothing else to filter
        /// and collect ids.
        /// </summary>
        private const string CustomerListQuery = "select customer_id, Cu_lname from customer where cust_status_id <> 1002";

        /// <summary>
        /// The single "?" is bound positionally by GetData. The columns are later read with
        /// different casing, which works because DataRow column lookup falls back to a
        /// case-insensitive match.
        /// </summary>
        private const string CustomerQuery = "select customer_id, Cu_Fname, Cu_lname, " +
            "Cu_Middle, Cu_sex_cd, Cu_brth_dat, Cu_ssn, Cu_Add_Date, cu_cmt_txt " +
            "from customer where customer_id = ?";

        /// <summary>
        /// Joins through customer_address and keeps one address type; Address uses the result only
        /// when exactly one row comes back.
        /// </summary>
        private const string AddressQuery = "select a.ad_street1, a.ad_street2, a.ad_city, " +
            "a.ad_state, a.ad_zipcode, a.ad_country from address a " +
            "join customer_address ca on ca.address_id = a.address_id " +
            "where ca.customer_id = ? and ca.address_type_id = 1000";

        /// <summary>
        /// Returns every phone of the customer together with its type id and type description,
        /// which PhoneNumbers uses to pick home, work and mobile numbers.
        /// </summary>
        private const string PhoneQuery = "select p.ph_number, ct.customer_phone_type_id, ct.cpt_description " +
            "from phone p join customer_phone cp on cp.phone_id = p.phone_id " +
            "join customer_phone_type ct on ct.customer_phone_type_id = cp.customer_phone_type_id " +
            "where cp.customer_id = ?";

        /// <summary>
        /// Actions are reached through the customer's sessions and limited to fixed module ids and
        /// data type codes. customer_id is selected so that each action keeps its source customer
        /// id.
        /// </summary>
        private const string ActionQuery = "select a.action_id, ns.customer_id, a.moduleid, a.datatypecode, a.datafmtcodestd, " +
            "a.datafmtcodeext, a.description, a.actiongroup, a.lastmodifieddate, a.publicdata, a.privatedata " +
            "from action a join noahsession ns on ns.noahsession_id = a.noahsession_id " +
            "where ns.customer_id = ? and a.moduleid in (0, 589836, 10747908, 589934, 2752555, 2752562, 10747905, 10747911, 2949184) " +
            "and a.datatypecode in (1, 129, 130, 131, 132)";

        public event EventHandler<ImportProgressEventArgs> ImportProgress;

        /// <summary>
        /// DatabaseType defaults to Local; the public setter lets callers change it afterwards.
        /// </summary>
        public ProHear32DataProvider()
        {
            DatabaseType = DatabaseType.Local;
        }

        /// <summary>
        /// Must be set before FetchData or any Get call, since GetData builds a new OdbcConnection
        /// from it for every query.
        /// </summary>
        public string ConnectionString { get; set; }

        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// Stays null after FetchData if the list query returns no rows and nothing was assigned
        /// beforehand.
        /// </summary>
        public List<object> ClientList { get; set; }

        /// <summary>
        /// Raises FetchDataList before querying, then collects customer ids as trimmed strings in
        /// query order.
        /// </summary>
        public void FetchData()
        {
            OnImportProgress(new ImportProgressEventArgs(ImportEvent.FetchDataList));

            var rows = GetData(CustomerListQuery).Rows;
            foreach (DataRow row in rows)
            {
                // An existing list is kept rather than replaced, so a second call appends the ids
                // again.
                if (ClientList == null)
                {
                    ClientList = new List<object>();
                }

                var clientId = GetStringValue(row, "customer_id");
                // Customers whose last name is null, or blank after trimming, are skipped even
                // though their id was read.
                if (!string.IsNullOrEmpty(GetStringValue(row, "Cu_lname")))
                {
                    ClientList.Add(clientId);
                }
            }
        }

        /// <summary>
        /// Returns null unless the customer query yields exactly one row, so both a missing and a
        /// duplicated id give null. Otherwise it runs two more queries, for phones and for the
        /// address, each on its own connection.
        /// </summary>
        public IPbClient GetClientData(object clientId)
        {
            IPbClient client = null;

            // clientId is bound as given here but as a string in the phone and address queries.
            var clients = GetData(CustomerQuery, clientId);

            if (clients != null && clients.Rows.Count == 1)
            {
                var cust = clients.Rows[0];

                client = new PbClient();

                // GetActionsForClient later queries by this SourceId, so it must hold the source
                // customer id.
                client.SourceId = clientId.ToString();
                client.FirstName = GetStringValue(cust, "cu_fname");
                client.LastName = GetStringValue(cust, "cu_lname");
                client.MiddleName = GetStringValue(cust, "cu_middle");
                client.Gender = GetGender(cust);
                // Sets BirthDate and BirthdateWasNull together; an unparsable date leaves
                // BirthDate at its default.
                GetBirthdate(cust, client);

                var phone = new PhoneNumbers(GetData(PhoneQuery, clientId.ToString()));

                client.HomePhone = phone.HomePhone;
                client.WorkPhone = phone.WorkPhone;
                client.MobilePhone = phone.MobilePhone;

                var address = new Address(GetData(AddressQuery, clientId.ToString()));

                client.AddressLine1 = address.AddressLine1;
                client.AddressLine2 = address.AddressLine2;
                client.City = address.City;
                client.State = address.State;
                client.PostalCode = address.PostalCode;
                client.Country = address.Country;

                client.Comments = GetStringValue(cust, "cu_cmt_txt");
                // A null add date falls back to the current UTC time, so that value differs from
                // run to run.
                client.LastModifiedDate = GetDateTime(cust, "cu_add_date", DateTime.UtcNow);
                client.LastModifiedBy = new LastModifiedBy();
                // These flags are set to the same values for every client built here, whatever the
                // source row holds.
                client.UnlinkedWasNull = true;
                client.MergedWithParentWasNull = true;
                client.Active = true;
                client.ImportedFromPh = true;
            }

            return client;
        }

        /// <summary>
        /// Returns null, not an empty list, when the client is null or has no matching actions. As
        /// a side effect it sets client.MostRecentActionDate to the latest UTC last-modified time
        /// among the rows, or to DateTime.MinValue when there are none.
        /// </summary>
        public List<IPbActionData> GetActionsForClient(IPbClient client)
        {
            List<IPbActionData> actions = null;
            DateTime mostRecentActionDate = DateTime.MinValue;

            if (client != null)
            {
                // Queries by the string SourceId that GetClientData set.
                var acts = GetData(ActionQuery, client.SourceId);
                
                foreach (DataRow actionRow in acts.Rows)
                {
                    if (actions == null)
                    {
                        actions = new List<IPbActionData>();
                    }

                    var action = new PbActionData();

                    action.SourceId = GetStringValue(actionRow, "action_id");
                    action.SourceClientId = GetStringValue(actionRow, "customer_id");
                    action.Description = GetStringValue(actionRow, "description");
                    action.DataTypeCode = (ActionType)Convert.ToInt32(actionRow["datatypecode"],
                                                                      CultureInfo.InvariantCulture);
                    int moduleId = Convert.ToInt32(actionRow["moduleid"], CultureInfo.InvariantCulture);
                    // Only left or right fittings replace a zero module id with a fixed id. For
                    // example, a fitting with moduleid 0 gets 611670, while a non-fitting action
                    // with moduleid 0 keeps 0.
                    if (action.DataTypeCode == ActionType.FittingLeft || action.DataTypeCode == ActionType.FittingRight)
                    {
                        if (moduleId == 0)
                        {
                            action.ModuleId = 611670;
                        }
                        else
                        {
                            action.ModuleId = moduleId;
                        }
                    }
                    else
                    {
                        action.ModuleId = moduleId;
                    }

                    // A null lastmodifieddate becomes the current UTC time, and that value also
                    // counts toward the most recent date below.
                    var mostRecentDate = GetDateTime(actionRow, "lastmodifieddate", DateTime.UtcNow);
                    action.LastModifiedDate = mostRecentDate;
                    action.DataTypeFormat = GetIntValue(actionRow, "datafmtcodestd");
                    action.DataTypeFormatExt = GetIntValue(actionRow, "datafmtcodeext");
                    // A null actiongroup falls back to the action's own last-modified time. That
                    // time is already UTC from GetDateTime, so ToUniversalTime leaves it
                    // unchanged.
                    action.ActionGroup = GetDateTime(actionRow, "actiongroup", mostRecentDate.ToUniversalTime());
                    action.LastModifiedBy = new LastModifiedBy();

                    // Running maximum: rows dated t1 and then t2 with t2 > t1 leave t2, whatever
                    // their order.
                    if (mostRecentDate > mostRecentActionDate)
                    {
                        mostRecentActionDate = mostRecentDate;
                    }

                    // A null or zero-length public blob leaves PublicData unset.
                    if (actionRow["publicdata"] != DBNull.Value)
                    {
                        byte[] publicData = (byte[])actionRow["publicdata"];
                        if (publicData.Length > 0)
                        {
                            // For fittings the first two bytes are dropped before encoding, so a
                            // 10-byte blob encodes 8 bytes; other types encode the whole blob.
                            if (action.DataTypeCode == ActionType.FittingLeft || action.DataTypeCode == ActionType.FittingRight)
                            {
                                var tempData = new byte[publicData.Length - 2];
                                for (int i = 0; i < tempData.Length; i++)
                                {
                                    tempData[i] = publicData[i + 2];
                                }
                                action.PublicData = Convert.ToBase64String(tempData);
                            }
                            else
                            {
                                action.PublicData = Convert.ToBase64String(publicData);
                            }
                        }
                    }

                    // Private data is kept only for non-fitting actions; fittings never get
                    // PrivateData even when the column has a value.
                    if (actionRow["privatedata"] != DBNull.Value && action.DataTypeCode != ActionType.FittingLeft && action.DataTypeCode != ActionType.FittingRight)
                    {
                        action.PrivateData = Convert.ToBase64String((byte[])actionRow["privatedata"]);
                    }

                    actions.Add(action);
                }
                // Reached even when no rows came back, in which case the date is
                // DateTime.MinValue.
                client.MostRecentActionDate = mostRecentActionDate;
            }

            return actions;
        }

        /// <summary>
        /// Raises ImportProgress with this provider as sender and does nothing when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnImportProgress(ImportProgressEventArgs e)
        {
            if (ImportProgress != null)
            {
                ImportProgress(this, e);
            }
        }

        /// <summary>
        /// Runs one query on a new connection and returns the first result table; the connection is
        /// disposed before the table is returned.
        /// </summary>
        private DataTable GetData(string query, params object[] parameters)
        {
            using (var con = new OdbcConnection(ConnectionString))
            {
                DataSet ds = new DataSet();

                using (var cm = new OdbcCommand(query))
                {
                    cm.Connection = con;
                    foreach (var parameter in parameters)
                    {
                        // ODBC binds parameters by position, so the "?" name is ignored and the
                        // arguments must follow placeholder order. A null argument is sent as
                        // DBNull.
                        cm.Parameters.AddWithValue("?", parameter ?? DBNull.Value);
                    }
                    var da = new OdbcDataAdapter(cm);
                    // Fill opens a closed connection itself and closes it again afterwards, which
                    // is why Open is never called.
                    da.Fill(ds);
                }

                return ds.Tables[0];
            }
        }

        /// <summary>
        /// Trims and lowercases the code, so " M " gives Male. A null column becomes "" and falls
        /// to Unknown, as does any other code.
        /// </summary>
        private Gender GetGender(DataRow row)
        {
            var sex = row["cu_sex_cd"].ToString().Trim().ToLowerInvariant();
            switch (sex)
            {
                case "m":
                    {
                        return Gender.Male;
                    }
                case "f":
                    {
                        return Gender.Female;
                    }
                default:
                    {
                        return Gender.Unknown;
                    }
            }
        }

        /// <summary>
        /// A null column turns into "", which TryParse rejects, so only the flag is set. Parsing
        /// uses the current culture.
        /// </summary>
        private void GetBirthdate(DataRow row, IPbClient currentClient)
        {
            DateTime birthDate;
            if (DateTime.TryParse(row["cu_brth_dat"].ToString(), out birthDate))
            {
                currentClient.BirthDate = birthDate;
                currentClient.BirthdateWasNull = false;
            }
            else
            {
                currentClient.BirthdateWasNull = true;
            }
        }

        /// <summary>
        /// Returns null for a database null and trimmed text otherwise, so a blank value becomes ""
        /// rather than null; that is why callers check IsNullOrEmpty.
        /// </summary>
        private static string GetStringValue(DataRow row, string columnName)
        {
            if (row[columnName] != DBNull.Value)
            {
                return row[columnName].ToString().Trim();
            }
            return null;
        }

        /// <summary>
        /// Returns defaultVal for a database null. Otherwise a value not already marked UTC is
        /// treated as local time and shifted to UTC.
        /// </summary>
        private static DateTime GetDateTime(DataRow row, string columnName, DateTime defaultVal)
        {
            if (row[columnName] != DBNull.Value)
            {
                return Convert.ToDateTime(row[columnName], CultureInfo.InvariantCulture).ToUniversalTime();
            }
            return defaultVal;
        }

        /// <summary>
        /// A database null yields 0, the same as a stored zero.
        /// </summary>
        private static int GetIntValue(DataRow row, string columnName)
        {
            if (row[columnName] != DBNull.Value)
            {
                return Convert.ToInt32(row[columnName], CultureInfo.InvariantCulture);
            }
            return 0;
        }

        #region HELPERS

        /// <summary>
        /// Sorts one customer's phone rows into home, work and mobile numbers as soon as it is
        /// constructed; a null table leaves all three null.
        /// </summary>
        private class PhoneNumbers
        {
            private readonly DataTable _phoneNumbers;

            public PhoneNumbers(DataTable phoneNumbers)
            {
                _phoneNumbers = phoneNumbers;
                Parse();
            }
            public string HomePhone { get; set; }
            public string WorkPhone { get; set; }
            public string MobilePhone { get; set; }

            private void Parse()
            {
                if (_phoneNumbers == null)
                    return;
                // When several rows share a slot, the last row read wins.
                foreach (DataRow row in _phoneNumbers.Rows)
                {
                    int phoneType = Convert.ToInt32(row["customer_phone_type_id"], CultureInfo.InvariantCulture);
                    switch (phoneType)
                    {
                        case 1000:
                            // Home Phone
                            HomePhone = GetStringValue(row, "ph_number");
                            break;
                        case 1001:
                            // Work Phone
                            WorkPhone = GetStringValue(row, "ph_number");
                            break;
                        // The description comes back trimmed and is compared in lowercase, so "
                        // Mobile " matches. Rows with other descriptions are ignored.
                        default:
                            var description = GetStringValue(row, "cpt_description");
                            if (description != null &&
                                (description.ToLowerInvariant().Equals("cell") ||
                                description.ToLowerInvariant().Equals("mobile")))
                            {
                                MobilePhone = GetStringValue(row, "ph_number");
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the fields of a single address row as soon as it is constructed.
        /// </summary>
        private class Address
        {
            private DataTable _addressTable;
            public Address(DataTable addressTable)
            {
                _addressTable = addressTable;
                Parse();
            }
            public string AddressLine1 { get; set; }
            public string AddressLine2 { get; set; }
            public string City { get; set; }
            public string State { get; set; }
            public string PostalCode { get; set; }
            public string Country { get; set; }

            private void Parse()
            {
                if (_addressTable == null)
                    return;
                // Zero rows or several rows leave every field null.
                if (_addressTable.Rows.Count != 1)
                    return;

                DataRow row = _addressTable.Rows[0];

                if (row == null)
                    return;

                string address;

                // Each field is copied only when it is non-empty after trimming, so blank columns
                // stay null rather than "".
                address = GetStringValue(row, "ad_street1");
                if (!String.IsNullOrEmpty(address))
                    AddressLine1 = address;

                address = GetStringValue(row, "ad_street2");
                if (!String.IsNullOrEmpty(address))
                    AddressLine2 = address;

                address = GetStringValue(row, "ad_city");
                if (!String.IsNullOrEmpty(address))
                    City = address;

                address = GetStringValue(row, "ad_state");
                if (!String.IsNullOrEmpty(address))
                    State = address;

                address = GetStringValue(row, "ad_zipcode");
                if (!String.IsNullOrEmpty(address))
                    PostalCode = address;

                address = GetStringValue(row, "ad_country");
                if (!String.IsNullOrEmpty(address))
                    Country = address;
            }
        }

        #endregion
    }
}
