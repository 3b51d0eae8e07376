/*
 * Supplies the report-a-problem screens with their texts and with the application details that go
 * with a report. Every text property looks its string up through UITranslator on each read instead
 * of caching it. Several properties reuse keys that the log-files view model also uses for its
 * message boxes, such as the compress-files result header, which serves here as the
 * save-to-desktop confirmation header. Country, target audience and locale are fixed by the
 * constructor, while the application name, zip file name and log file name are constants.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public class InspireReportAProblemDataProvider : IReportAProblemDataProvider
    {
        /// <summary>
        /// The three values are stored as given, null included, and cannot change after
        /// construction.
        /// </summary>
        public InspireReportAProblemDataProvider(string country, string targetAudience, string locale)
        {
            Country = country;
            TargetAudience = targetAudience;
            Locale = locale;
        }

        #region IReportAProblemDataProvider Implementation
        public string ExperiencingAnIssueSubHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExperiencingAnIssueSubHeader);
        public string ExperiencingAnIssueMessage => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ExperiencingAnIssueMessage);
        public string Description => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Description);
        public string OptionalGhostText => UITranslator.GetString(InspireStringEnums.InspireStringKeys.OptionalGhostText);
        public string ContactName => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ContactName);
        public string EmailOrPhoneNumber => UITranslator.GetString(InspireStringEnums.InspireStringKeys.EmailOrPhoneNumber);
        public string AccountNumber => UITranslator.GetString(InspireStringEnums.InspireStringKeys.AccountNumber);
        public string ContactMe => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ContactMe);
        public string ContactMeInfoTooltip => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ContactMeInfoTooltip);
        public string Required => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Required);

        public string LogFile => UITranslator.GetString(InspireStringEnums.InspireStringKeys.LogFile);
        /// <summary>
        /// A fixed name for the zip built from the logs; this class only names it and does no
        /// zipping.
        /// </summary>
        public string ZipFileName => "InspireLogs.z_p";
        public string SendLogFiles => UITranslator.GetString(InspireStringEnums.InspireStringKeys.SendLogFiles);
        public string SendLogFilesErrorMessageFormat => UITranslator.GetString(InspireStringEnums.InspireStringKeys.SendLogFilesErrorMessageFormat);

        public string SaveToDesktop => UITranslator.GetString(InspireStringEnums.InspireStringKeys.SaveToDesktop);
        /// <summary>
        /// The confirmation header shares its key with the compress-files result header rather than
        /// having its own.
        /// </summary>
        public string SaveToDesktopConfirmationHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.CompressFilesResultConfirmationHeader);
        public string SaveToDesktopConfirmationMessageFormat => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ZipFileMovedToDesktopMessageFormat);
        public string SaveToDesktopFailedMessage => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ErrorMovingZipFileMessage);

        public string OK => UITranslator.GetString(InspireStringEnums.InspireStringKeys.OK);

        public string SaveToDesktopAndClear => UITranslator.GetString(InspireStringEnums.InspireStringKeys.SaveToDesktopAndClear);
        public string SaveToDesktopAndClearConfirmationMessageFormat => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ZipFileLogsClearedMessageFormat);
        public string SaveToDesktopAndClearFailedMessage => UITranslator.GetString(InspireStringEnums.InspireStringKeys.UnableToSaveAndClearMesssage);

        /// <summary>
        /// The thank-you header is read from the message-sent key.
        /// </summary>
        public string ThankYouSubHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReportAProblemMessageSentSubHeader);
        public string LogFilesSentMessage => UITranslator.GetString(InspireStringEnums.InspireStringKeys.LogFilesSentMessage);

        public string PreviousSubmissionsSubHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.PreviousSubmissionsSubHeader);
        public string PreviousSubmissionsMessage => UITranslator.GetString(InspireStringEnums.InspireStringKeys.PreviousSubmissionsMessage);        
        public string PreviousSubmissionsTableHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.PreviousSubmissionsTableHeader);        
        /// <summary>
        /// The column headers reuse the general Date_Time, Code and Issue keys.
        /// </summary>
        public string PreviousSubmissionsDateTimeColumnHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Date_Time);        
        public string PreviousSubmissionsCodeColumnHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Code);        
        public string PreviousSubmissionsIssueColumnHeader => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Issue);       

        public string ViewPreviousSubmissions => UITranslator.GetString(InspireStringEnums.InspireStringKeys.ViewPreviousSubmissionsButtonTitle);
        public string BackToReportAProblem => UITranslator.GetString(InspireStringEnums.InspireStringKeys.BackToReportAProblem);
        public string Close => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Close);
        public string Done => UITranslator.GetString(InspireStringEnums.InspireStringKeys.Done);

        /// <summary>
        /// A constant application name that does not change with the UI language.
        /// </summary>
        public string Application => "Inspire";
        public string Country { get; }
        public string TargetAudience { get; }
        public string Locale { get; }
        /// <summary>
        /// A new VersionNumberProvider is created on every read.
        /// </summary>
        public string ApplicationVersion => new VersionNumberProvider().PFSVersionDisplay;
        /// <summary>
        /// The same name that the log-files view model treats specially, adding telehear logs when
        /// zipping and clearing cloud logs.
        /// </summary>
        public string LogFilename => "pfsnet.log";
        #endregion
    }
}
