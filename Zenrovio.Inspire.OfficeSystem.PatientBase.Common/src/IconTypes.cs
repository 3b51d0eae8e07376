namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The icon of a message box that the patient database asks the host to show. Exclamation is
    /// Warning and Information is Info, as in WinForms' MessageBoxIcon.
    /// </summary>
    public enum IconTypes
    {
        Error,
        Warning,
        Question,
        Info,
        Exclamation = Warning,
        Information = Info
    }
}
