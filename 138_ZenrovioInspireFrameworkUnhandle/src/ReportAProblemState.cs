namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    /// <summary>
    /// Each value shows one panel of the view; the toolbar buttons follow the State setter.
    /// </summary>
    public enum ReportAProblemState
    {
        ExperiencingAnIssue,
        LogFilesSent,
        PreviousSubmissions,
        // Other-version names that 063 uses; no file gives their meaning or values.
        SubmitReport1,
        ViewSavedSubmissionsSplashPage,
    }
}
