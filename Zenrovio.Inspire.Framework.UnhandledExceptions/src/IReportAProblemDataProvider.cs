/*
 * Supplies every display string of the report-a-problem screen, grouped by screen, together with
 * the application metadata sent with each upload. Properties ending in Format are composite format
 * strings that take one argument. The view model passes the support email into
 * SendLogFilesErrorMessageFormat and ZipFileName into the save-to-desktop formats. ZipFileName
 * names both the zip in the log directory and its desktop copy, and one fixed value of it switches
 * zipping to the installer files. ContactMeInfoTooltip also serves as the validation message for
 * empty contact fields.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public interface IReportAProblemDataProvider
    {
        // Experiencing an issue
        string ExperiencingAnIssueSubHeader { get; }
        string ExperiencingAnIssueMessage { get; }

        string Description { get; }
        string OptionalGhostText { get; }

        string ContactName { get; }
        string EmailOrPhoneNumber { get; }
        string AccountNumber { get; }
        string ContactMe { get; }

        string ContactMeInfoTooltip { get; }

        string Required { get; }

        string LogFile { get; }
        string ZipFileName { get; }

        string SendLogFiles { get; }
        string SendLogFilesErrorMessageFormat { get; }
        string SaveToDesktop { get; }
        string SaveToDesktopConfirmationHeader { get; }
        string SaveToDesktopConfirmationMessageFormat { get; }
        string SaveToDesktopFailedMessage { get; }
        string OK { get; }
        string SaveToDesktopAndClear { get; }
        string SaveToDesktopAndClearConfirmationMessageFormat { get; }
        string SaveToDesktopAndClearFailedMessage { get; }

        // LogFilesSent
        string ThankYouSubHeader { get; }
        string LogFilesSentMessage { get; }

        // PreviousSubmissions
        string PreviousSubmissionsSubHeader { get; }
        string PreviousSubmissionsMessage { get; }
        string PreviousSubmissionsTableHeader { get; }
        string PreviousSubmissionsDateTimeColumnHeader { get; }
        string PreviousSubmissionsCodeColumnHeader { get; }
        string PreviousSubmissionsIssueColumnHeader { get; }

        // Toolbar
        string ViewPreviousSubmissions { get; }
        string BackToReportAProblem { get; }
        string Close { get; }
        string Done { get; }

        // Data	
        string Application { get; }
        string Country { get; }
        string TargetAudience { get; }
        string Locale { get; }
        string ApplicationVersion { get; }
        string LogFilename { get; }
    }
}
