namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.PatientBrowser
{
    /// <summary>
    /// How the patient browser's search box is used: Localized lists only the clients that match
    /// a search term; LocalizedKeyword is set while all clients are shown, the term only narrowing them.
    /// </summary>
    public enum SearchMode
    {
        Localized,
        LocalizedKeyword
    }
}
