namespace Zenrovio.PatientBase.Config
{
    /// <summary>
    /// Marks the patient base settings object; no caller reads the settings through this interface.
    /// </summary>
    public interface IPatientBaseSettings
    {
    }
}
