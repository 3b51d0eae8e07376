namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// Logs a user in to the patient database.
    /// </summary>
    public interface ILogin
    {
        ILoginData Login(string username, string password);
    }
}
