/*
 * Screens of the report dialog; the view model's State setter chooses toolbar buttons from this
 * value.
 */
namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    public enum ReportAProblemState
    {
        ExperiencingAnIssue,
        LogFilesSent,
        PreviousSubmissions,
        // Names that Zenrovio.Inspire.Main uses.
        SubmitReport1,
        ViewSavedSubmissionsSplashPage,
    }
}
