using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ProHearImport
{
    /// <summary>
    /// An import from a ProHear 32 database file into the patient base: the import steps of
    /// <see cref="IImport"/> plus the path of the file the source connection opens.
    /// </summary>
    public interface IProHearImport : IImport
    {
        string DatabasePath { get; set; }
    }
}
