namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// A program module registered with the patient database; actions belong to the module that made them.
    /// </summary>
    public interface IPatientBaseModule
    {
        int ModuleId { get; set; }

        string Name { get; set; }

        string Path { get; set; }
    }
}
