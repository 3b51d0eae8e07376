namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The buttons of a message box that the patient database asks the host to show.
    /// </summary>
    public enum ButtonTypes
    {
        OK,
        OKCancel,
        YesNo,
        YesNoCancel,
        /// <summary>
        /// Send anyway / cancel, for an e-mail that was blocked.
        /// </summary>
        EmailBlocked
    }
}
