/*
 * Collects usage-tracking events for PatientBase. For each workflow (launch, first launch, joining
 * the cloud, ProHear import), callers set the public properties and then call the matching Track
 * method. When TrackData.DataTrackingActive is on, and for the three later workflows their start
 * flag is set, that method packs the properties into a string dictionary keyed by
 * PatientBaseTrackDataConstants names and hands it to TrackData.TrackGenericDictionary. It then
 * resets that group's properties to their defaults. Launch tracking also reads the active local
 * database, PatientBaseConfig.SyncInterval, user counts and the installed manufacturer count.
 * Database and client actions are sent as single entries and keep no state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.PatientBase.Config;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataTracking
{
    /// <summary>
    /// The properties set by callers and the Track call that reads them must go through the same
    /// instance, because the state lives in its instance properties.
    /// </summary>
    public class PatientBaseDataTrackingManager
    {
        /// <summary>
        /// Starts every tracked group at the same defaults the Track methods restore after sending.
        /// The forgot-password flags are not assigned here and keep the bool default of false.
        /// </summary>
        public PatientBaseDataTrackingManager()
        {
            // Data tracking properties
            FirstLaunch = false;
            FoundProHear = false;
            ImportPromptConfirmation = false;
            JoinTheCloudPromptConfirmation = false;
            FirstLaunchFinished = false;
            JoiningTheCloud = false;
            JoinCloudStartedFromMenu = false;
            CompanyId = Guid.Empty;
            JoinCloudDownloadSeconds = 0;
            CloudRecordCount = 0;
            JoinCloudLocalRecordCount = 0;
            JoinCloudLinkedClientCount = 0;
            JoinCloudFinished = false;
            ImportingProHear = false;
            ImportedFromMenu = false;
            ImportRecordCount = 0;
            ImportTransferSeconds = 0;
            ImportLinkedClientCount = 0;
            ImportFinished = false;
            DatabaseId = Guid.Empty;
            Manufacturer = string.Empty;
            CurrentDatabase = string.Empty;
            SyncInterval = string.Empty;
        }

        /// <summary>
        /// Callers set this before TrackPatientBaseLaunch. If it is left at Guid.Empty, the launch
        /// event is filed under the no-login feature name.
        /// </summary>
        public Guid DatabaseId { get; set; }
        public string Manufacturer { get; set; }
        /// <summary>
        /// These two are private, so they are filled only inside TrackPatientBaseLaunch from the
        /// active database and the config, and they are cleared after each launch event.
        /// </summary>
        private string CurrentDatabase { get; set; }
        private string SyncInterval { get; set; }
        /// <summary>
        /// The forgot-password flags are not reset by TrackPatientBaseLaunch, so once set they are
        /// reported again on later launch events from this instance.
        /// </summary>
        public bool ForgotPasswordClicked { get; set; }
        public bool ForgotPasswordValidationKeyAccepted { get; set; }

        /// <summary>
        /// Track launching of PatientBase
        /// </summary>
        public void TrackPatientBaseLaunch()
        {
            // When tracking is inactive, the whole body is skipped, including the reset, so
            // DatabaseId and Manufacturer keep whatever the caller set.
            if (TrackData.DataTrackingActive)
            {
                try
                {
                    SqlPatientBaseDataProvider dataProvider = new SqlPatientBaseDataProvider();
                    // The active database may be null, and that case is reported as "Local" below.
                    Data.Common.ILocalDatabaseMetadata activeDb = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();

                    // This is computed inside the try, so a failure while reading manufacturers
                    // drops the whole launch event.
                    int mfrCount = GetManufacturerCount();

                    // IsCloudEnabled is nullable, so only an explicit true counts as Cloud; null,
                    // false or no active database all give "Local" with "Not Cloud".
                    if (activeDb != null &&  activeDb.IsCloudEnabled.HasValue && activeDb.IsCloudEnabled.Value)
                    {
                        CurrentDatabase = "Cloud";
                        // A SyncInterval of 0 means manual syncing. Any other value becomes text,
                        // for example 30 becomes "30 Minutes".
                        if (PatientBaseConfig.SyncInterval == 0)
                        {
                            SyncInterval = "Manual";
                        }
                        else
                        {
                            // The invariant culture keeps the number free of locale-specific digit
                            // grouping.
                            SyncInterval = PatientBaseConfig.SyncInterval.ToString(CultureInfo.InvariantCulture) + " Minutes";
                        }
                    }
                    else
                    {
                        CurrentDatabase = "Local";
                        SyncInterval = "Not Cloud";
                    }

                    // Dictionary.Add throws on a duplicate key, so every key added to this
                    // dictionary must be a distinct constant.
                    Dictionary<string, string> tePatientBaseLaunch = new Dictionary<string, string>();
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_DB_ID, DatabaseId.ToString());
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_MANUFACTURER, Manufacturer);
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_MANUFACTURER_COUNT, mfrCount.ToString(CultureInfo.InvariantCulture));
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_CURRENT_DB, CurrentDatabase);
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_SYNC_INTERVAL, SyncInterval);

                    Dictionary<string, int> userCountInfo = dataProvider.GetUserCountInfo();
                    int total;
                    int nonAdmin;
                    // TryGetValue sets the out value to 0 when a key is missing, so an absent
                    // count is reported as "0" instead of failing.
                    userCountInfo.TryGetValue("UserCount", out total);
                    userCountInfo.TryGetValue("NonAdminCount", out nonAdmin);
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_TOTAL_USER_COUNT, total.ToString(CultureInfo.InvariantCulture));
                    tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_NON_ADMIN_USER_COUNT, nonAdmin.ToString(CultureInfo.InvariantCulture));

                    // Both forgot-password entries are added only when the button was clicked, and
                    // bool.ToString gives "True" or "False".
                    if (ForgotPasswordClicked)
                    {
                        tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_FORGOTPASSWORD_CLICKED, ForgotPasswordClicked.ToString(CultureInfo.InvariantCulture));
                        tePatientBaseLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_LAUNCH_FORGOTPASSWORD_VALDATION_SUCCEDED, ForgotPasswordValidationKeyAccepted.ToString(CultureInfo.InvariantCulture));
                    }

                    // Guid.Empty here means no caller supplied a database ID before this call, so
                    // the event uses the "User canceled login" feature name.
                    if (DatabaseId == Guid.Empty)
                    {
                        TrackData.TrackGenericDictionary(PatientBaseTrackDataConstants.FEATURE_PATIENTBASE_LAUNCH_NOLOGIN, tePatientBaseLaunch);
                    }
                    else
                    {
                        TrackData.TrackGenericDictionary(PatientBaseTrackDataConstants.FEATURE_PATIENTBASE_LAUNCH, tePatientBaseLaunch);
                    }
                }
                catch (Exception) { }

                // Clears the per-launch values whether or not the send succeeded, so the next
                // launch event starts from empty strings and Guid.Empty.
                DatabaseId = Guid.Empty;
                Manufacturer = string.Empty;
                CurrentDatabase = string.Empty;
                SyncInterval = string.Empty;
            }
        }

        /// <summary>
        /// Track first time run of PatientBase
        /// </summary>
        public bool FirstLaunch { get; set; }
        public bool FoundProHear { get; set; }
        public bool ImportPromptConfirmation { get; set; }
        public bool JoinTheCloudPromptConfirmation { get; set; }
        public bool FirstLaunchFinished { get; set; }
        /// <summary>
        /// Sends nothing unless FirstLaunch was set to true; otherwise the flags stay as they are.
        /// </summary>
        public void TrackFirstLaunch()
        {
            if (TrackData.DataTrackingActive && FirstLaunch)
            {
                try
                {
                    Dictionary<string, string> tePatientBaseFirstLaunch = new Dictionary<string, string>();
                    // Because of the guard, FirstLaunch is always true here, so "Start" is always
                    // "True". The two prompt answers use "Yes" and "No" instead of "True" and
                    // "False".
                    tePatientBaseFirstLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_FIRST_LAUNCH_START, FirstLaunch ? "True" : "False");
                    tePatientBaseFirstLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_FIRST_LAUNCH_FOUND_PROHEAR, FoundProHear ? "True" : "False");
                    tePatientBaseFirstLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_FIRST_LAUNCH_IMPORT_PROMPT, ImportPromptConfirmation ? "Yes" : "No");
                    tePatientBaseFirstLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_FIRST_LAUNCH_CLOUD_PROMPT, JoinTheCloudPromptConfirmation ? "Yes" : "No");
                    tePatientBaseFirstLaunch.Add(PatientBaseTrackDataConstants.PATIENTBASE_FIRST_LAUNCH_FINISH, FirstLaunchFinished ? "True" : "False");

                    TrackData.TrackGenericDictionary(PatientBaseTrackDataConstants.FEATURE_PATIENTBASE_FIRST_LAUNCH, tePatientBaseFirstLaunch);
                }
                catch (Exception) { }

                // Resets the first-launch flags even when sending threw, so a failed attempt is
                // not retried with stale values.
                FirstLaunch = false;
                FoundProHear = false;
                ImportPromptConfirmation = false;
                JoinTheCloudPromptConfirmation = false;
                FirstLaunchFinished = false;
            }
        }


        /// <summary>
        /// Track joining the PatientBase database to the cloud
        /// </summary>
        public bool JoiningTheCloud { get; set; }
        public bool JoinCloudStartedFromMenu { get; set; }
        public Guid CompanyId { get; set; }
        public double JoinCloudDownloadSeconds { get; set; }
        public int CloudRecordCount { get; set; }
        public int JoinCloudLocalRecordCount { get; set; }
        public int JoinCloudLinkedClientCount { get; set; }
        public bool JoinCloudFinished { get; set; }
        /// <summary>
        /// Sends nothing unless JoiningTheCloud is true, and the values set for the cloud join stay
        /// in place until then.
        /// </summary>
        public void TrackJoinTheCloud()
        {
            if (TrackData.DataTrackingActive && JoiningTheCloud)
            {
                try
                {
                    Dictionary<string, string> tePatientBaseJoinCloud = new Dictionary<string, string>();
                    // When JoinCloudStartedFromMenu is false, the start is reported as "Launched
                    // from Initial Run".
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_START, JoinCloudStartedFromMenu ? "Launched from Menu" : "Launched from Initial Run");
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_COMPANY_ID, CompanyId.ToString());
                    // The seconds are a double written with the invariant culture, for example
                    // 12.5 becomes "12.5" with a dot regardless of locale.
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_DOWNLOAD_TIME, JoinCloudDownloadSeconds.ToString(CultureInfo.InvariantCulture));
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_CLOUD_RECORD_COUNT, CloudRecordCount.ToString(CultureInfo.InvariantCulture));
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_LOCAL_RECORD_COUNT, JoinCloudLocalRecordCount.ToString(CultureInfo.InvariantCulture));
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_LINKED_RECORD_COUNT, JoinCloudLinkedClientCount.ToString(CultureInfo.InvariantCulture));
                    tePatientBaseJoinCloud.Add(PatientBaseTrackDataConstants.PATIENTBASE_JOIN_THE_CLOUD_FINISH, JoinCloudFinished ? "True" : "False");

                    TrackData.TrackGenericDictionary(PatientBaseTrackDataConstants.FEATURE_PATIENTBASE_JOIN_THE_CLOUD, tePatientBaseJoinCloud);
                }
                catch (Exception) { }

                // Restores every join-the-cloud property to its constructor default after the
                // attempt.
                JoiningTheCloud = false;
                JoinCloudStartedFromMenu = false;
                CompanyId = Guid.Empty;
                JoinCloudDownloadSeconds = 0;
                CloudRecordCount = 0;
                JoinCloudLocalRecordCount = 0;
                JoinCloudLinkedClientCount = 0;
                JoinCloudFinished = false;
            }
        }


        /// <summary>
        /// Track ProHear Import of PatientBase
        /// </summary>
        public bool ImportingProHear { get; set; }
        public bool ImportedFromMenu { get; set; }
        public int ImportRecordCount { get; set; }
        public double ImportTransferSeconds { get; set; }
        public int ImportLinkedClientCount { get; set; }
        public bool ImportFinished { get; set; }
        /// <summary>
        /// Sends nothing unless ImportingProHear is true. It reports where the import began, the
        /// counts, the transfer time and whether it finished.
        /// </summary>
        public void TrackProHearImport()
        {
            if (TrackData.DataTrackingActive && ImportingProHear)
            {
                Dictionary<string, string> tePatientBaseImport = new Dictionary<string, string>();
                // When ImportedFromMenu is false, the start is reported as "Launched from Initial
                // Run".
                tePatientBaseImport.Add(PatientBaseTrackDataConstants.PATIENTBASE_IMPORT_STARTED, ImportedFromMenu ? "Launched from Menu" : "Launched from Initial Run");
                tePatientBaseImport.Add(PatientBaseTrackDataConstants.PATIENTBASE_IMPORT_RECORD_COUNT, ImportRecordCount.ToString(CultureInfo.InvariantCulture));
                tePatientBaseImport.Add(PatientBaseTrackDataConstants.PATIENTBASE_IMPORT_TRANSFER_SECONDS, ImportTransferSeconds.ToString(CultureInfo.InvariantCulture));
                tePatientBaseImport.Add(PatientBaseTrackDataConstants.PATIENTBASE_IMPORT_LINKED_CLIENT_COUNT, ImportLinkedClientCount.ToString(CultureInfo.InvariantCulture));
                tePatientBaseImport.Add(PatientBaseTrackDataConstants.PATIENTBASE_IMPORT_FINISH, ImportFinished ? "True" : "False");

                TrackData.TrackGenericDictionary(PatientBaseTrackDataConstants.FEATURE_PATIENTBASE_IMPORT, tePatientBaseImport);

                // Restores the import properties to their constructor defaults, ready for the next
                // import.
                ImportingProHear = false;
                ImportedFromMenu = false;
                ImportRecordCount = 0;
                ImportTransferSeconds = 0;
                ImportLinkedClientCount = 0;
                ImportFinished = false;
            }
        }


        /// <summary>
        /// Track Database Actions
        /// </summary>
        /// <param name="action"></param>
        public void TrackDatabaseAction(string action)
        {
            // The same constant serves as both the feature name and the single key, and the action
            // text is the value. This method does not check DataTrackingActive.
            TrackData.TrackGenericDictionarySingleEntry(PatientBaseTrackDataConstants.PATIENTBASE_DATABASE_ACTION, PatientBaseTrackDataConstants.PATIENTBASE_DATABASE_ACTION, action);
        }

        /// <summary>
        /// Track Client Actions
        /// </summary>
        /// <param name="action"></param>
        public void TrackClientAction(string action)
        {
            // Works like TrackDatabaseAction but uses the client-action constant as both the
            // feature name and the key.
            TrackData.TrackGenericDictionarySingleEntry(PatientBaseTrackDataConstants.PATIENTBASE_CLIENT_ACTION, PatientBaseTrackDataConstants.PATIENTBASE_CLIENT_ACTION, action);
        }

        // Get installed manufacturer count
        private int GetManufacturerCount()
        {
            // Returns 0 when the provider reports no manufacturer array; otherwise it returns the
            // number of entries.
            int result = 0;

            VersionNumberProvider vnp = new VersionNumberProvider();
            string[] installedManufacturers = vnp.InstalledManufacturers;

            if (installedManufacturers != null)
            {
                result = installedManufacturers.Count();
            }

            return result;
        }

    }

}
