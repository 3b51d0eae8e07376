/*
 * Holds the feature names and property keys used by PatientBaseDataTrackingManager. Each feature
 * name identifies one tracked event, and each property name is a key in that event's dictionary.
 * Some key strings, such as "Started", "Finish" and "Linked Client Count", appear in more than one
 * feature. They never share a dictionary, so Dictionary.Add does not collide on them.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataTracking
{
    public class PatientBaseTrackDataConstants
    {
        // Data Tracking Feature Names
        public const string FEATURE_PATIENTBASE_LAUNCH = "PatientBase Launch";
        /// <summary>
        /// This name is used instead of FEATURE_PATIENTBASE_LAUNCH when DatabaseId is Guid.Empty at
        /// launch tracking time.
        /// </summary>
        public const string FEATURE_PATIENTBASE_LAUNCH_NOLOGIN = "PatientBase Launch - User canceled login";

        // Data Tracking Constant Property Names
        public const string PATIENTBASE_LAUNCH_DB_ID = "Unique Database ID";
        public const string PATIENTBASE_LAUNCH_MANUFACTURER = "Manufacturer";
        public const string PATIENTBASE_LAUNCH_MANUFACTURER_COUNT = "Manufacturer Count";
        public const string PATIENTBASE_LAUNCH_CURRENT_DB = "Current Database";
        public const string PATIENTBASE_LAUNCH_SYNC_INTERVAL = "Sync Interval";
        public const string PATIENTBASE_LAUNCH_TOTAL_USER_COUNT = "Total User Count";
        public const string PATIENTBASE_LAUNCH_NON_ADMIN_USER_COUNT = "Non-Admin User Count";
        public const string PATIENTBASE_LAUNCH_FORGOTPASSWORD_CLICKED = "Forgot Password button clicked";
        public const string PATIENTBASE_LAUNCH_FORGOTPASSWORD_VALDATION_SUCCEDED = "Forgot Password validation key accepted";

        #region Feature: First run of PatientBase

        /// <summary>
        /// TrackFirstLaunch sends these keys, with "Start" and "Finish" as True/False and the
        /// prompt keys as Yes/No.
        /// </summary>
        public const string FEATURE_PATIENTBASE_FIRST_LAUNCH = "PatientBase DB First Launch";
        public const string PATIENTBASE_FIRST_LAUNCH_START = "Start";
        public const string PATIENTBASE_FIRST_LAUNCH_FOUND_PROHEAR = "Found ProHear";
        public const string PATIENTBASE_FIRST_LAUNCH_IMPORT_PROMPT = "Import Prompt";
        public const string PATIENTBASE_FIRST_LAUNCH_CLOUD_PROMPT = "Join the Cloud Prompt";
        public const string PATIENTBASE_FIRST_LAUNCH_FINISH = "Finish";

        #endregion

        #region Feature: Joining the Cloud

        /// <summary>
        /// TrackJoinTheCloud sends these keys. "Started" holds either "Launched from Menu" or
        /// "Launched from Initial Run".
        /// </summary>
        public const string FEATURE_PATIENTBASE_JOIN_THE_CLOUD = "PatientBase Join the Cloud";
        public const string PATIENTBASE_JOIN_THE_CLOUD_START = "Started";
        public const string PATIENTBASE_JOIN_THE_CLOUD_COMPANY_ID = "Company ID";
        public const string PATIENTBASE_JOIN_THE_CLOUD_DOWNLOAD_TIME = "Download Seconds";
        public const string PATIENTBASE_JOIN_THE_CLOUD_CLOUD_RECORD_COUNT = "Cloud Record Count";
        public const string PATIENTBASE_JOIN_THE_CLOUD_LOCAL_RECORD_COUNT = "Local Record Count";
        public const string PATIENTBASE_JOIN_THE_CLOUD_LINKED_RECORD_COUNT = "Linked Client Count";
        public const string PATIENTBASE_JOIN_THE_CLOUD_FINISH = "Finish";

        #endregion

        #region Feature: Importing from ProHear

        /// <summary>
        /// TrackProHearImport sends these keys. "Started" and "Finish" here are the same strings as
        /// in Join the Cloud but belong to a different event.
        /// </summary>
        public const string FEATURE_PATIENTBASE_IMPORT = "PatientBase Import";
        public const string PATIENTBASE_IMPORT_STARTED = "Started";
        public const string PATIENTBASE_IMPORT_RECORD_COUNT = "Record Count";
        public const string PATIENTBASE_IMPORT_TRANSFER_SECONDS = "Transfer Seconds";
        public const string PATIENTBASE_IMPORT_LINKED_CLIENT_COUNT = "Linked Client Count";
        public const string PATIENTBASE_IMPORT_FINISH = "Finish";

        #endregion

        #region Feature: Database Actions

        /// <summary>
        /// This string serves as both the feature name and the single entry key in
        /// TrackDatabaseAction.
        /// </summary>
        public const string PATIENTBASE_DATABASE_ACTION = "PatientBase Database Action";
        /// <summary>
        /// When passed to TrackDatabaseAction, each of these is sent as the value under
        /// PATIENTBASE_DATABASE_ACTION.
        /// </summary>
        public const string DB_ACTION_NEW = "New";
        public const string DB_ACTION_SET_MANUAL = "Manually Set Active";
        public const string DB_ACTION_SYNC_NOW = "Sync Now";
        public const string DB_ACTION_UPGRADE_LEGACY_CHOOSE = "Upgrade Legacy after Choose";
        public const string DB_ACTION_UPGRADE_LEGACY_STARTUP = "Upgrade Legacy on Startup";

        #endregion

        #region Feature: Client Actions

        /// <summary>
        /// This string serves as both the feature name and the single entry key in
        /// TrackClientAction.
        /// </summary>
        public const string PATIENTBASE_CLIENT_ACTION = "PatientBase Client Action";
        /// <summary>
        /// "New" is the same text as DB_ACTION_NEW, so the two events differ only by their feature
        /// name.
        /// </summary>
        public const string CLIENT_ACTION_NEW = "New";
        public const string CLIENT_ACTION_EDIT = "Edit";
        public const string CLIENT_ACTION_DELETE = "Delete";
        public const string CLIENT_ACTION_LINK = "Link";
        public const string CLIENT_ACTION_UNLINK = "Unlink";
        public const string CLIENT_ACTION_MERGE = "Merge";

        #endregion
    }
}
