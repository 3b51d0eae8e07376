namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The icon of a message box that the patient database asks the host to show.
    /// </summary>
    public enum IconTypes
    {
        Error,
        Warning,
        Question,
        Exclamation,
        Information,
        Info
    }
}
