namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// Lets one module launch an action in another module; handed to the API at the program's start.
    /// </summary>
    public interface IPatientBaseActionToken
    {
    }
}
