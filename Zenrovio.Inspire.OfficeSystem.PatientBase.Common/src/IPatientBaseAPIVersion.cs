namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Common
{
    /// <summary>
    /// The file version parts of the patient database API.
    /// </summary>
    public interface IPatientBaseAPIVersion
    {
        int FileMajorPart { get; set; }

        int FileMinorPart { get; set; }

        int FileBuildPart { get; set; }
    }
}
