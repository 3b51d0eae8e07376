namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// Manages the user accounts of the patient database (adding, updating, passwords).
    /// </summary>
    public interface IPatientBaseUserManager
    {
    }
}
