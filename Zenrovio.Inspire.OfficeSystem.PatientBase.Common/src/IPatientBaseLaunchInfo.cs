namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// With which module and which action the program was launched from the patient database.
    /// </summary>
    public interface IPatientBaseLaunchInfo
    {
        IPatientBaseAction Action { get; }

        int ModuleId { get; }
    }
}
